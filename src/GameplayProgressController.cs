// The player's progress along the level's path, in percent of its bricks, saved with the best brick,
// combo, crowns and perfect combo into GameDataManager's per-level prefs; a marker on the path shows
// the best progress so far.
using UnityEngine;

public class GameplayProgressController : MonoBehaviour
{
	private static GameplayProgressController instance = null;
	public static GameplayProgressController Instance
	{
		get {
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(GameplayProgressController)) as GameplayProgressController;
				if( instance == null )
				{
					return null;
				}
			}
			return instance;
		}
	}

	public Transform bestProgressMarker;
	public TextMesh bestProgressText;

	Renderer[] markerRenderers;

	/// <summary>
	/// The ball's brick as a percent of the path: 0 on the first brick, 100 on the last.
	/// </summary>
	public float currentProgress
	{
		get {
			Brick brick = PlayerMovingTowards.Instance.currentPlayerBrick;
			if (brick == null)
			{
				return 0;
			}
			return brick.arrayDepth * 100f / (LevelManager.Instance.currentLevelInfo.pathLength - 1);
		}
	}

	void Start()
	{
		markerRenderers = bestProgressMarker.GetComponentsInChildren<Renderer>(true);
		LevelManager.Instance.OnLevelLoadIsDone += HandleOnLevelLoaded;
		HideMarkers();
	}

	/// <summary>
	/// Puts the marker on the best brick reached so far in this level, if any.
	/// </summary>
	void HandleOnLevelLoaded(int levelID)
	{
		int bestBrick = GameDataManager.Instance.GetIntPerLevelPrefs(GameDataManager.PrefsType.bestBrickIndex, levelID);
		Brick brick = SceneLookManager.Instance.GetBrickWithDepth(bestBrick);
		if (bestBrick == 0 || brick == null)
		{
			HideMarkers();
			return;
		}

		bestProgressMarker.position = brick.posCenter;
		bestProgressText.text = (int)(bestBrick * 100f / (LevelManager.Instance.currentLevelInfo.pathLength - 1)) + "%";
		bestProgressText.color = GameColorManager.Instance.GetGUIColorPathMarkerText();
		bestProgressMarker.gameObject.SetActive(true);
		ShowPathMarkersRenderers();
	}

	/// <summary>
	/// Keeps the best of each: progress, combo, crowns and the perfect combo for the level and mode
	/// played, and the best brick.
	/// </summary>
	public void SaveProgress()
	{
		GameDataManager data = GameDataManager.Instance;
		int levelID = GameManager.Instance.currentLevelID;
		bool hardMode = GameManager.Instance.UseHardMode;
		int progress = (int)currentProgress;

		if (progress > data.GetLevelProgress(levelID, hardMode))
		{
			data.SetIntPerLevelPrefs(hardMode ? GameDataManager.PrefsType.progressExtreme : GameDataManager.PrefsType.progress, levelID, progress);
		}
		Brick brick = PlayerMovingTowards.Instance.currentPlayerBrick;
		if (brick != null && brick.arrayDepth > data.GetIntPerLevelPrefs(GameDataManager.PrefsType.bestBrickIndex, levelID))
		{
			data.SetIntPerLevelPrefs(GameDataManager.PrefsType.bestBrickIndex, levelID, brick.arrayDepth);
		}
		if (PerfectTimeManager.Instance.currentMaxCombo > data.GetLevelMaxCombo(levelID, hardMode))
		{
			data.SetIntPerLevelPrefs(hardMode ? GameDataManager.PrefsType.maxComboExtreme : GameDataManager.PrefsType.maxCombo, levelID, PerfectTimeManager.Instance.currentMaxCombo);
		}
		if (PerfectTimeManager.Instance.CrownsCount > data.GetLevelCrowns(levelID, hardMode))
		{
			data.SetIntPerLevelPrefs(hardMode ? GameDataManager.PrefsType.crownsExtreme : GameDataManager.PrefsType.crowns, levelID, PerfectTimeManager.Instance.CrownsCount);
		}
		if (PerfectTimeManager.Instance.CurrentComboIsPerfect)
		{
			data.SetIntPerLevelPrefs(hardMode ? GameDataManager.PrefsType.isPerfectComboExtreme : GameDataManager.PrefsType.isPerfectCombo, levelID, 1);
		}
		data.Save();
	}

	public void HidePathMarkersRenderers()
	{
		for (int i = 0; i < markerRenderers.Length; i++)
		{
			markerRenderers[i].enabled = false;
		}
	}

	public void ShowPathMarkersRenderers()
	{
		for (int i = 0; i < markerRenderers.Length; i++)
		{
			markerRenderers[i].enabled = true;
		}
	}

	public void HideMarkers()
	{
		bestProgressMarker.gameObject.SetActive(false);
	}
}
