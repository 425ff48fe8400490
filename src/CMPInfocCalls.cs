// Stand-in for the Infoc analytics reports: each report is printed to the log with its values and the
// session id; the counters it carries (session id, revive times, diamonds got, retries per level) are the game's own.
using UnityEngine;

/// <summary>
/// All members are static, so the counters and source fields are shared by every caller, including
/// callers that use BELNERENInfocCalls.
/// </summary>
public class CMPInfocCalls
{
	/// <summary>
	/// Report joins each value's ToString, so enum values are logged by their member names;
	/// renaming a member changes the logged text.
	/// </summary>
	public enum AdsScene { empty, get_free_hp, get_hp_in_ball_store, revive, get_hearts_in_heart_store, skip_mission, end_of_level, get_keys_in_key_store, temp_unlock_level }
	public enum AdsType { interstitial, reward_video }
	public enum AdsAction { succes_show, fail_show, click_add, belated_ads_scene }
	public enum PurchaseItem { empty, lives_10, lives_30, lives_50, small_diamond_pack, medium_diamond_pack, large_diamond_pack, small_hearts_box, medium_hearts_box, large_hearts_box, keys_6, keys_20, keys_50, noAds24h, skinBoooaaaall }
	public enum PurchaseAction { display, click, success, fail }
	public enum Scene { shop }
	public enum GetLivesSource { main_page, begin_level }
	public enum GetLivesAction { display_interface, close_click, watch_video_click, pack_50_balls_click }
	public enum GetDiamondsSource { main_page, lives_page, mission_page, skin_page, result_page }
	public enum GetDiamondsAction { display_interface, return_click, small_diamond_box_click, medium_diamond_box_click, large_diamond_box_click }
	public enum ReviveAction { display_interface, continue_btn, close_btn }
	public enum MissionsSystemScene { main_page, enter_at_result_page, pause_scene, result_page }
	public enum MissionsSystemComplete { complete_0, complete_4 }
	public enum MissionsSystemAction { display_interface, open_chest }
	public enum LevelUnlockAction { unlock_temporary_click }
	public enum LevelUnlockScene { next_classical_mode }
	public enum CurrencyCirculationAction { produce }
	public enum CurrencyCirculationProduceSource { diamond_packPurchase, old_gamers }
	public enum CurrencyCirculationConsumeSource { none }

	// Kept in prefs, so each launch and each return after a long pause gets a new id.
	public static int infocSessionID
	{
		// Reads prefs on each access and returns 0 until a value is set. The setter doesn't call
		// PlayerPrefs.Save, so the id reaches disk when prefs are next saved.
		get { return PlayerPrefs.GetInt("infocSessionID", 0); }
		set { PlayerPrefs.SetInt("infocSessionID", value); }
	}

	/// <summary>
	/// Static, so one current source or scene holds for the whole run until a caller changes it.
	/// </summary>
	public static GetLivesSource getLivesSource;
	public static GetDiamondsSource getDiamondsSource;
	public static MissionsSystemScene missionsSystemScene;

	/// <summary>
	/// Kept only in memory for the run and reset only by ClearReviveTimes.
	/// </summary>
	static int reviveTimes;
	/// <summary>
	/// Grows through CurrencyCirculation's produce action and returns to 0 only through
	/// ClearDiamondsGetsInThisRound.
	/// </summary>
	static int diamondsGetsInThisRound;

	static void Report(string table, params object[] values)
	{
		// With session 3, Report("interface_click", "settings") logs "[Infoc] interface_click
		// session=3: settings". With no values, the colon part is left out.
		Debug.Log("[Infoc] " + table + " session=" + infocSessionID + (values.Length > 0 ? ": " + string.Join(", ", values) : ""));
	}

	public static int GetReviveTimes() { return reviveTimes; }
	public static void IncreaseReviveTimes() { reviveTimes++; }
	public static void ClearReviveTimes() { reviveTimes = 0; }
	public static int GetDiamondsGetsInThisRound() { return diamondsGetsInThisRound; }
	public static void ClearDiamondsGetsInThisRound() { diamondsGetsInThisRound = 0; }

	// How many times the level was completed before, per mode ("normal"/"extreme").
	public static int retryAmountForLevelID(int levelID, string levelType)
	{
		// The key is built from the level and mode; level 5 in extreme mode uses
		// "infocRetryAmount_5_extreme". A key that was never written reads as 0.
		return PlayerPrefs.GetInt("infocRetryAmount_" + levelID + "_" + levelType, 0);
	}

	public static void retryAmountIncreaseForLevelID(int levelID, string levelType)
	{
		// Read, add one, write back, so the first call for a level and mode stores 1.
		PlayerPrefs.SetInt("infocRetryAmount_" + levelID + "_" + levelType, retryAmountForLevelID(levelID, levelType) + 1);
	}

	/// <summary>
	/// Scene has a single member, so this always answers shop.
	/// </summary>
	public static Scene GetPurchaseScene() { return Scene.shop; }

	public static void DancingBallPublic() { Report("public"); }
	public static void GameShowStart() { Report("gameshow_start"); }
	public static void GameShowClose() { Report("gameshow_close"); }
	public static void ServiceActive() { Report("service_active"); }
	public static void InterfaceClickSettings() { Report("interface_click", "settings"); }
	public static void InterfaceClickMissions() { Report("interface_click", "missions"); }
	public static void InterfaceClickSkins() { Report("interface_click", "skins"); }
	public static void InterfaceClickRestorePurchase() { Report("interface_click", "restore_purchase"); }
	public static void InterfaceClickLeaderboards() { Report("interface_click", "leaderboards"); }
	public static void InterfaceClickLevels() { Report("interface_click", "levels"); }

	public static void Ads(AdsScene scene, AdsType type, AdsAction action, bool available, int counter, string reason = "")
	{
		// Every argument is logged, including an empty reason, which still adds a trailing ", "
		// item. The bool is printed as True or False.
		Report("ads", scene, type, action, available, counter, reason);
	}

	public static void Purchase(PurchaseItem item, PurchaseAction action, Scene scene, string orderId = "", int price = 0, string currency = "", string reason = "")
	{
		Report("purchase", item, action, scene, orderId, price, currency, reason);
	}

	public static void GetLives(int levelID, string levelName, int playerLevel, GetLivesSource source, GetLivesAction action)
	{
		Report("get_lives", levelID, levelName, playerLevel, source, action);
	}

	public static void GetDiamonds(int levelID, string levelName, int playerLevel, int amount, GetDiamondsSource source, GetDiamondsAction action)
	{
		Report("get_diamonds", levelID, levelName, playerLevel, amount, source, action);
	}

	// Produced diamonds count toward the diamonds got in this round.
	public static void CurrencyCirculation(CurrencyCirculationAction action, int amount, CurrencyCirculationProduceSource produceSource, CurrencyCirculationConsumeSource consumeSource)
	{
		// Only produce adds to the round total, and the amount is added as given: producing 50 and
		// then 20 makes it 70.
		if (action == CurrencyCirculationAction.produce)
			diamondsGetsInThisRound += amount;
		Report("currency_circulation", action, amount, produceSource, consumeSource);
	}

	/// <summary>
	/// The reviveTimes parameter hides the static counter, so the logged number is the one the
	/// caller passes, for example GetReviveTimes().
	/// </summary>
	public static void Revive(int levelID, string levelName, string levelType, ReviveAction action, int reviveTimes)
	{
		Report("revive", levelID, levelName, levelType, action, reviveTimes);
	}

	public static void LevelData(int levelID, string levelName, string levelType, int playerLevel, string ballName, string hatName, int progress, int maxCombo, int crowns, int reviveTimes, int diamondsGets, int sessionID)
	{
		// The sessionID argument is logged as a value, next to the session id that Report reads
		// from prefs.
		Report("level_data", levelID, levelName, levelType, playerLevel, ballName, hatName, progress, maxCombo, crowns, reviveTimes, diamondsGets, sessionID);
	}

	public static void LevelComplete(int levelID, string levelName, string levelType, int playerLevel, int retryAmount, int crowns)
	{
		Report("level_complete", levelID, levelName, levelType, playerLevel, retryAmount, crowns);
	}

	public static void LevelUnlock(int levelID, string levelName, string levelType, int playerLevel, LevelUnlockAction action, LevelUnlockScene scene)
	{
		Report("level_unlock", levelID, levelName, levelType, playerLevel, action, scene);
	}

	public static void MissionsSystem(int levelID, string levelName, int playerLevel, MissionsSystemScene scene, MissionsSystemComplete complete, MissionsSystemAction action)
	{
		Report("missions_system", levelID, levelName, playerLevel, scene, complete, action);
	}
}
