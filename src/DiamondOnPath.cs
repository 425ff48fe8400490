/*
 * A collectible diamond placed on a brick at a set percentage of the level path. ShowOnPath places
 * it and reveals it once its brick's show animation ends. A trigger contact reports the pickup and
 * plays a fade-and-grow, after which Hide unsubscribes and deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DiamondOnPath : MonoBehaviour
{
	int myPercentOfPath;
	int myID;

	Transform trans;
	Animation anim;
	Collider coll;
	Color c0, c1;
	Vector3 s1, s2;
	Material mat;
	Brick currentBrick;

	public void Init(int showOnPercent, int id)
	{
		trans = transform;
		myPercentOfPath = showOnPercent;
		myID = id;
		anim = GetComponentInChildren<Animation>();
		coll = GetComponent<BoxCollider>();
		coll.enabled = false;

		// Gives the first renderer's material instance to the rest, so one colour change in
		// AnimHide fades the whole diamond.
		foreach (var meshRenderer in GetComponentsInChildren<MeshRenderer>()) {
			if (mat == null)
				mat = meshRenderer.material;
			else
				meshRenderer.material = mat;
		}

		c1 = mat.color;
		c0 = c1;
		c0.a = 0;

		s1 = trans.localScale;
		s2 = s1 * 4f;
	}

	public void ShowOnPath()
	{
		// Percent of the path length, truncated: a path of 120 at 25 percent gives brick depth 30.
		int showOnBrick = (int)(LevelManager.Instance.currentLevelInfo.pathLength * (myPercentOfPath * 0.01f));
		currentBrick = SceneLookManager.Instance.GetBrickWithDepth(showOnBrick);
		if (currentBrick == null) {
			Debug.LogError("[GalmeLor] DiamondOnPath ::: ShowOnPath ::: showOnBrick = " + showOnBrick + ", currentBrick==null");
			return;
		}
		//if brick is not straight
		if (currentBrick.myBehaviourType != Brick.BlockBehaviour.walkOnPass)
			currentBrick = currentBrick.GetTargetNextBrick();
		
		trans.position = currentBrick.posCenter + currentBrick.trans.up * 0.75f;
		trans.rotation = currentBrick.trans.rotation;
		
		if (currentBrick.animShowType == Brick.BrickAnimType.nothing)
			HandleShowBrick();
		else
			currentBrick.OnShowBrickAnimCompleted += HandleShowBrick;
	}

	public void Hide()
	{
		if (currentBrick != null) {
			// Removes the handler added in ShowOnPath, so a later animation on that brick does not
			// show a hidden diamond again.
			currentBrick.OnShowBrickAnimCompleted -= HandleShowBrick;
			currentBrick = null;
		}
		
		anim.Stop();
		gameObject.SetActive(false);
	}

	void OnTriggerEnter(Collider c)
	{
		// The collider is turned off first, so another contact during the animation cannot collect
		// it again.
		coll.enabled = false;
		if (currentBrick == null)
			return;

		SceneDiamondsRewardManager.Instance.AddDiamondOnPath(myID, ParticlesManager.Instance.MainWorldToCameraWorldPosition(currentBrick.trans.position), GameManager.Instance.UseHardMode);
		SoundManager.Instance.Play(SoundManager.Sound.diamondCollect);
		StartCoroutine("AnimHide");
	}

	/// <summary>
	/// Grows to 4x scale while fading to transparent at 3.2 per real second, about 0.31 s, then
	/// hides.
	/// </summary>
	IEnumerator AnimHide()
	{
		float factor = 0;
		float speed = 3.2f;

		do {
			factor += Time.unscaledDeltaTime * speed;
			mat.color = Color.Lerp(c1, c0, factor);
			trans.localScale = Vector3.Lerp(s1, s2, factor);
			yield return null;
		} while (factor < 1);


		Hide();
	}

	void HandleShowBrick()
	{
		// Restores the scale and colour that AnimHide leaves behind, so a reused diamond looks
		// normal.
		trans.localScale = s1;
		coll.enabled = true;
		mat.color = c1;
		gameObject.SetActive(true);
		anim.Play("Idle");
	}
}
