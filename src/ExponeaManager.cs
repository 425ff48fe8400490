// Stand-in for the Exponea analytics SDK: level, game-state and video-ad events are printed to the log with their values.
using UnityEngine;

public class ExponeaManager : MonoBehaviour
{
	public enum Event { run_out_of_lives, ad_watched, ad_failed, ad_skipped }
	public enum VideoAdSource { unlock_level, get_lives, skip_mission, add_diamonds }
	public enum GameStateParameters { life_balance }
	public enum CauseOfResourcesSpend { energy_board, diamond_store, revive_store, dailyBonus_board, key_store }

	public class StartLevelParameters
	{
		public enum StartCause { menu, retry }
		public StartCause startCause;
	}

	public class EndLevelParameters
	{
		public enum LevelResult { win, loss, quit }
		public enum DeathCause { quit }
		public LevelResult levelResult;
		public DeathCause? deathCause;
	}

	public StartLevelParameters startLevelParameters = new StartLevelParameters();
	public EndLevelParameters endLevelParameters = new EndLevelParameters();

	private static ExponeaManager instance;
	// Found in the scene, or made on a new GameObject when the scene holds none.
	public static ExponeaManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ExponeaManager)) as ExponeaManager;
				if (instance == null)
					instance = new GameObject("ExponeaManager", typeof(ExponeaManager)).GetComponent<ExponeaManager>();
			}
			return instance;
		}
	}

	// The level parameters set by the game are sent when a level starts and ends.
	void Start()
	{
		if (GameManager.Instance == null)
			return;
		GameManager.Instance.OnGameStart += TrackStartLevel;
		GameManager.Instance.OnGameOver += TrackEndLevel;
		GameManager.Instance.OnGameLevelWin += TrackEndLevel;
	}

	void TrackStartLevel()
	{
		Debug.Log("[Exponea] start_level start_cause=" + startLevelParameters.startCause);
	}

	void TrackEndLevel()
	{
		Debug.Log("[Exponea] end_level level_result=" + endLevelParameters.levelResult + " death_cause=" + endLevelParameters.deathCause);
		endLevelParameters = new EndLevelParameters();
	}

	public void UpdateGameState(GameStateParameters parameter, int value)
	{
		Debug.Log("[Exponea] game_state " + parameter + "=" + value);
	}

	public void TrackEvent(Event e)
	{
		Debug.Log("[Exponea] " + e);
	}

	public void TrackVideoAdEvents(Event e, VideoAdSource source, string id, string levelName)
	{
		Debug.Log("[Exponea] " + e + " source=" + source + " id=" + id + " level=" + levelName);
	}
}
