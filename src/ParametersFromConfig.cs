// The game's values from the remote parameters; until the plugin manager is ready, or when a value is
// missing or does not parse, each keeps its default.
using System;

public static class ParametersFromConfig
{
	/// <summary>
	/// Nothing is cached: each read of a property asks for the remote parameter again, so a value
	/// that arrives later is picked up on the next read.
	/// </summary>
	public static int DAILY_FREE_HEARTS { get { return Int("DAILY_FREE_HEARTS", 5); } }
	public static bool DISABLE_WORLD_CUP_OFFER { get { return Bool("DISABLE_WORLD_CUP_OFFER", false); } }
	public static int GAME_CONTINUE_FROM_CHECKPOINT_BOARD_TIME_IN_SEC { get { return Int("GAME_CONTINUE_FROM_CHECKPOINT_BOARD_TIME_IN_SEC", 5); } }
	public static int GAME_ENERGY_INCREASE_INTERVAL_IN_SEC { get { return Int("GAME_ENERGY_INCREASE_INTERVAL_IN_SEC", 600); } }
	public static int GAME_ENERGY_INCREASE_INTERVAL_IN_SEC_IF_NO_VIDEO { get { return Int("GAME_ENERGY_INCREASE_INTERVAL_IN_SEC_IF_NO_VIDEO", 300); } }
	/// <summary>
	/// A non-empty remote value is returned exactly as it is, without any check of its form.
	/// </summary>
	public static string GAME_SHOW_GAMEOVER_AD_ON_LIVES { get { return Text("GAME_SHOW_GAMEOVER_AD_ON_LIVES", "3;6;9"); } }
	public static int GAME_START_ENERGY { get { return Int("GAME_START_ENERGY", 5); } }
	public static int HEARTS_AMOUNT_FOR_VIDEO_WATCH { get { return Int("HEARTS_AMOUNT_FOR_VIDEO_WATCH", 1); } }
	public static int MAX_REVIVES_PER_ONE_GAME { get { return Int("MAX_REVIVES_PER_ONE_GAME", 3); } }
	public static int NUMBER_OF_BALLS_REFILL_BY_VIDEO { get { return Int("NUMBER_OF_BALLS_REFILL_BY_VIDEO", 5); } }
	public static bool SHOW_REFILL_BY_VIDEO { get { return Bool("SHOW_REFILL_BY_VIDEO", true); } }
	public static int VIDEO_ADS_FOR_REVIVALS_AVAILABLE_DURING_ONE_DAY { get { return Int("VIDEO_ADS_FOR_REVIVALS_AVAILABLE_DURING_ONE_DAY", 5); } }
	public static int VIDEO_ADS_FOR_KEYS_AVAILABLE_DURING_ONE_DAY { get { return Int("VIDEO_ADS_FOR_KEYS_AVAILABLE_DURING_ONE_DAY", 5); } }
	public static int VIDEO_ADS_FOR_DIAMONDS_AVAILABLE_DURING_ONE_DAY { get { return Int("VIDEO_ADS_FOR_DIAMONDS_AVAILABLE_DURING_ONE_DAY", 5); } }
	public static int NUMBER_OF_KEYS_ADD_BY_VIDEO { get { return Int("NUMBER_OF_KEYS_ADD_BY_VIDEO", 1); } }
	public static bool SHOW_ADD_DIAMONDS_BY_VIDEO { get { return Bool("SHOW_ADD_DIAMONDS_BY_VIDEO", true); } }
	public static bool SHOW_TEMPORARY_UNLOCK_LEVEL_BY_VIDEO { get { return Bool("SHOW_TEMPORARY_UNLOCK_LEVEL_BY_VIDEO", true); } }
	public static bool SHOW_RATE_ME_POPUP { get { return Bool("SHOW_RATE_ME_POPUP", true); } }
	public static int NUMBER_OF_ROUNDS_OF_TEMPORARY_UNLOCKED_LEVEL_FOR_VIDEO { get { return Int("NUMBER_OF_ROUNDS_OF_TEMPORARY_UNLOCKED_LEVEL_FOR_VIDEO", 3); } }
	public static int AVAILABLE_MISSION_SKIP_WATCH_AD_COUNTER { get { return Int("AVAILABLE_MISSION_SKIP_WATCH_AD_COUNTER", 1); } }
	public static int WAIT_FOR_MISSIONS_SERVER_TIME_SEC { get { return Int("WAIT_FOR_MISSIONS_SERVER_TIME_SEC", 5); } }
	public static int GAME_NEW_MISSIONS_INTERVAL_IN_MIN { get { return Int("GAME_NEW_MISSIONS_INTERVAL_IN_MIN", 480); } }

	static string Text(string key, string defaultValue)
	{
		// Before the plugin manager is ready, the empty string stands in for the remote value, so
		// that case falls to the default just as a missing or null value does.
		string value = PluginManager.IsPluginManagerReady ? PluginManager.GetRemoteParameter(key) : string.Empty;
		return string.IsNullOrEmpty(value) ? defaultValue : value;
	}

	static int Int(string key, int defaultValue)
	{
		int value;
		// Text is given an empty default here, so a missing value reaches TryParse as "" and
		// fails. For example, "600" gives 600, while "abc", "10.5" or "99999999999" (too large for
		// an int) fall back to the default. A value such as "-5" parses and is returned, since no
		// range is checked.
		if (!Int32.TryParse(Text(key, string.Empty), out value))
		{
			// On failure TryParse leaves value at 0, so this line is what brings in the default.
			value = defaultValue;
		}
		return value;
	}

	static bool Bool(string key, bool defaultValue)
	{
		bool value;
		// Only "true" or "false" parse, in any letter case and with surrounding spaces. Values
		// like "1" or "yes" fail and keep the default.
		if (!bool.TryParse(Text(key, string.Empty), out value))
		{
			value = defaultValue;
		}
		return value;
	}
}
