// Combos and crowns from the timing of the player's taps: a tap close to the middle of its step is
// perfect and lights the light mesh under the ball; perfect taps in a row make the combo, and each
// perfect tap fills the crowns (a quarter of the level's input steps tapped perfectly fills one).
using System;
using UnityEngine;
using UnityEngine.UI;

public class PerfectTimeManager : MonoBehaviour
{
	private static PerfectTimeManager instance = null;
	public static PerfectTimeManager Instance
	{
		get {
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(PerfectTimeManager)) as PerfectTimeManager;
				if( instance == null )
				{
					return null;
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Greatest distance of a perfect tap from the middle of its step, in steps.
	/// </summary>
	const float perfectTapWindow = 0.15f;
	const float lightMeshTime = 0.15f;

	public Image[] crownFill;
	public GuiRectAnim guiAnim;
	public GameObject lightMesh;

	[NonSerialized]
	public bool dontShowLightMesh;
	[NonSerialized]
	public int currentMaxCombo;
	[NonSerialized]
	public bool currentComboIsBest;

	int currentCombo;
	int perfectTaps;
	int bestCombo;

	public int CrownsCount
	{
		get {
			int count = 0;
			for (int i = 0; i < crownFill.Length; i++)
			{
				if (crownFill[i].fillAmount >= 1f) count++;
			}
			return count;
		}
	}

	/// <summary>
	/// Every input step of the level tapped perfectly in one combo.
	/// </summary>
	public bool CurrentComboIsPerfect
	{
		get { return currentMaxCombo > 0 && currentMaxCombo >= LevelManager.Instance.currentLevelInfo.maxCombo; }
	}

	void Start()
	{
		GameManager.Instance.OnGameStart += HandleOnGameStart;
		GameManager.Instance.OnGameOver += HandleOnGameEnd;
		GameManager.Instance.OnGameLevelWin += HandleOnGameEnd;
		lightMesh.SetActive(false);
	}

	void HandleOnGameStart()
	{
		currentCombo = 0;
		currentMaxCombo = 0;
		perfectTaps = 0;
		currentComboIsBest = false;
		dontShowLightMesh = false;
		bestCombo = GameDataManager.Instance.GetLevelMaxCombo(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);

		for (int i = 0; i < crownFill.Length; i++)
		{
			crownFill[i].fillAmount = 0;
		}
		guiAnim.Show(null);
	}

	void HandleOnGameEnd()
	{
		guiAnim.Hide(null);
	}

	/// <summary>
	/// A good tap on an input step; error is its distance from the middle of the step, in steps.
	/// </summary>
	public void RegisterTap(float error)
	{
		if (error > perfectTapWindow)
		{
			currentCombo = 0;
			return;
		}

		currentCombo++;
		perfectTaps++;
		if (currentCombo > currentMaxCombo)
		{
			currentMaxCombo = currentCombo;
			currentComboIsBest = currentMaxCombo > bestCombo;
		}

		float crowns = perfectTaps * 4f / LevelManager.Instance.currentLevelInfo.maxCombo;
		for (int i = 0; i < crownFill.Length; i++)
		{
			crownFill[i].fillAmount = Mathf.Clamp01(crowns - i);
		}

		if (!dontShowLightMesh)
		{
			lightMesh.SetActive(true);
			CancelInvoke("HideLightMesh");
			Invoke("HideLightMesh", lightMeshTime);
		}
	}

	void HideLightMesh()
	{
		lightMesh.SetActive(false);
	}
}
