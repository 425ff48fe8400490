// Stand-in for the GameAnalytics and AppsFlyer SDK calls: each event is printed to the log with its values.
using UnityEngine;

public static class EventManager
{
	/// <summary>
	/// Each value becomes a design event id through DesignEventId; its underscores mark where the
	/// id splits into parts.
	/// </summary>
	public enum GAEventType
	{
		Session, Retention,
		ScrMainMenu_PlayGame, ScrMainMenu_PlayGameShowEnergy, ScrMainMenu_SettingsButton, ScrMainMenu_ChestButton, ScrMainMenu_EnergyButton,
		ScrLevelStart_Start, ScrLevelStart_Back, ScrLevelStart_Chest, ScrLevelStart_Energy,
		ScrEndGame_Back, ScrEndGame_Replay, ScrEndGame_Chest, ScrEndGame_Energy, ScrEndGame_openChestAvailable, ScrEndGame_openChestTap,
		ScrPause_Menu, ScrPause_Restart, ScrPause_Resume, ScrPause_Chest,
		ScrEnergy_Back, ScrEnergy_Buy_Tap, ScrEnergy_Buy_Purchased, ScrEnergy_Video_Tap, ScrEnergy_Video_Watched,
		ScrMissionScreen_BackButton, ScrMissionScreen_OpenChestAvailable, ScrMissionScreen_OpenChestTap,
		ScrSettings_SMBack,
		ScrRateMe_Safe_Yes, ScrRateMe_Safe_No, ScrRateMe_Unsafe_Yes, ScrRateMe_Unsafe_No
	}

	/// <summary>
	/// Only LEVEL_START_FUNNEL_X ends in _X, so it is the only value that TrackEvent treats as a
	/// funnel.
	/// </summary>
	public enum EventType { main_menu_play, main_menu_settings, level_start, LEVEL_START_FUNNEL_X }
	public enum GACurrencyDef { energy, exp }
	public enum ResourceItemType { Gameplay, Recorvery, ADS, IAP, level_up }
	public enum ResourceItemID { Lost_Game, Wait_Time, Watch_Video, Energy_Pack, level_up }

	// A design event id is the type's parts joined by ':', e.g. ScrEndGame:Back:<level>:Win.
	static string DesignEventId(GAEventType type)
	{
		// Every underscore turns into a colon. ScrEnergy_Video_Watched gives
		// ScrEnergy:Video:Watched, and ScrMainMenu_PlayGameShowEnergy gives
		// ScrMainMenu:PlayGameShowEnergy.
		return type.ToString().Replace('_', ':');
	}

	public static void TrackGAEvent(GAEventType type)
	{
		Debug.Log("[GameAnalytics] design " + DesignEventId(type));
	}

	public static void TrackGAEvent(GAEventType type, int value)
	{
		Debug.Log("[GameAnalytics] design " + DesignEventId(type) + " value=" + value);
	}

	public static void TrackGAEvent(GAEventType type, string levelName)
	{
		Debug.Log("[GameAnalytics] design " + DesignEventId(type) + ":" + levelName);
	}

	public static void TrackGAEvent(GAEventType type, string levelName, bool levelWin)
	{
		// The level name and the outcome become two more parts, so ScrEndGame_Replay with level
		// "Intro" and a loss logs ScrEndGame:Replay:Intro:Lose.
		Debug.Log("[GameAnalytics] design " + DesignEventId(type) + ":" + levelName + ":" + (levelWin ? "Win" : "Lose"));
	}

	// A name ending in _X is a funnel: the X is replaced by the parameter, e.g. LEVEL_START_FUNNEL_<level>.
	public static void TrackEvent(EventType type, string parameter)
	{
		string name = type.ToString();
		// Substring drops only the final X and keeps the underscore, so LEVEL_START_FUNNEL_X with
		// parameter 7 logs LEVEL_START_FUNNEL_7. Other names get the parameter after a space, or
		// nothing when the parameter is empty.
		if (name.EndsWith("_X"))
			Debug.Log("[Event] " + name.Substring(0, name.Length - 1) + parameter);
		else
			Debug.Log("[Event] " + name + (parameter == string.Empty ? "" : " " + parameter));
	}

	public static void LogProgressionEvent(GAProgressionStatus status, int levelID)
	{
		Debug.Log("[GameAnalytics] progression " + status + " level_" + levelID);
	}

	public static void LogProgressionLevelUpEvent()
	{
		// The player level is read from MissionsManager when this runs, so the logged value is
		// whatever level it holds at that moment.
		Debug.Log("[GameAnalytics] progression Complete player_level_" + MissionsManager.Instance.PlayerLevel);
	}

	public static void LogResourcessEvent(GACurrencyDef currency, GAResourceFlowType flow, ResourceItemType itemType, ResourceItemID itemID, int amount)
	{
		// The fields are logged in this order: flow, currency, amount, then item type and item id
		// joined by a colon.
		Debug.Log("[GameAnalytics] resource " + flow + " " + currency + " " + amount + " " + itemType + ":" + itemID);
	}

	public static void OnLevelStartAppsFlyerLogEvents()
	{
		LogAppsFlyerLevelEvent("level_start");
	}

	public static void OnLevelFailAppsFlyerLogEvents()
	{
		LogAppsFlyerLevelEvent("level_fail");
	}

	public static void OnLevelWinAppsFlyerLogEvents()
	{
		LogAppsFlyerLevelEvent("level_win");
	}

	static void LogAppsFlyerLevelEvent(string eventName)
	{
		// The three AppsFlyer level events differ only in the event name. The level name is read
		// from LevelManager's currentLevelInfo at call time, so it names whichever level is loaded
		// then.
		Debug.Log("[AppsFlyer] " + eventName + " level=" + LevelManager.Instance.currentLevelInfo.levelName);
	}
}
