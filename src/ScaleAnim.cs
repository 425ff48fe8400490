/*
 * Grows an object from nothing to the scale it has in the scene (the level preview's shadow), on
 * real time.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviour
{
	public float speed = 5f;

	private Transform trans;
	private Vector3 showScale;

	void Awake()
	{
		trans = transform;
		showScale = trans.localScale;
		enabled = false;
	}

	public void Show()
	{
		trans.localScale = Vector3.zero;
		enabled = true;
	}

	void Update()
	{
		trans.localScale = Vector3.MoveTowards(trans.localScale, showScale, showScale.magnitude * speed * Time.unscaledDeltaTime);
		if (trans.localScale == showScale) enabled = false;
	}
}
