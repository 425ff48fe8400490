/*
 * Stores the game's saved values under string keys built from PrefsType names, sending the typed
 * reads and writes through four static wrappers that use PM.CloudSave when its isAvailable flag is
 * set and ObscuredPrefs otherwise. Per-level values add a level suffix to the enum name, while
 * global values use the name alone. Each accessor accepts only the members listed in its switch
 * and logs an error for the rest. Level-unlock helpers build on the per-level accessors, Save
 * flushes both stores when the app pauses, and a logout wipes everything and notifies subscribers.
 */
using UnityEngine;

public class GameDataManager : MonoBehaviour
{
	/// <summary>
	/// Member names are the storage keys, because the accessors call ToString on them. Renaming or
	/// removing a member changes its key, so values already saved under the old name are no longer
	/// read.
	/// </summary>
	public enum PrefsType
	{
		progress,
		bestBrickIndex,
		crowns,
		levelUnlocked,
		energyInfinite,
		currentEnergy,
		nextEnergyIncreaseTime,
		noAds,
		temporaryUnlocked,
		tutorialWasShown,
		maxCombo,
		isPerfectCombo,
		UserTotalGamesPlayed,
		UserFT_LevelsFinished,
		UserGameWons,
		UserGameLosts,
		UserLastGamePlayedDate,
		UserFirstGamePlayedDate,
		UserLongestCombo,
		ABLevelTest,
		ShowRateMePopupWasShown,
		AppVersion,
		ABGameDesignTest,
		FirstLaunchDay,
		LastRetentionSendDay,
		SessionNumber,
		missionsData,
		lastUsedMissions,
		playerLevel,
		nextMissionsChangeTime,
		diamonds,
		chestToOpen,
		exp,
		missionChangeIntervalBrickIndex,
		progressExtreme,
		maxComboExtreme,
		crownsExtreme,
		isPerfectComboExtreme,
		levelIndexInMainMenu,
		energyInfinite24h,
		startEnergyInfinite24hTime,
		shownVideoClips,
		dust,
		freeTickets,
		energyFilling,
		revivals,
		lastReviveDailyBonusDateString,
		keys,
		startNoAds24hTime,
		noAds24h,
		temporaryUnlockedPlayCounter
	}

	/// <summary>
	/// notDetermined is the default value, so the static field starts in this state until
	/// ApplicationLaunchType first works out the real type.
	/// </summary>
	public enum ApplicationLaunchTypes
	{
		notDetermined,
		firstLaunch,
		firstLaunchAfterUpdate,
		normalLaunch
	}

	/// <summary>
	/// Cached singleton reference, filled lazily by Instance.
	/// </summary>
	private static GameDataManager instance;

	/// <summary>
	/// Holds the result of ApplicationLaunchType so detection runs once per run; assigning it
	/// directly skips that detection.
	/// </summary>
	public static ApplicationLaunchTypes applicationLaunchType;

	/// <summary>
	/// Returns the cached instance, or else finds one in the scene, or else creates a new
	/// GameObject carrying this component, whose Awake then subscribes to the logout event.
	/// </summary>
	public static GameDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Object.FindObjectOfType(typeof(GameDataManager)) as GameDataManager;
				if (instance == null)
				{
					GameObject gameObject = new GameObject("GameDataManager", typeof(GameDataManager));
					instance = gameObject.GetComponent<GameDataManager>();
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// Raised after a logout wipes the stored values, so listeners can reset any state they hold in
	/// memory.
	/// </summary>
	public static event System.Action DeletePrefsAfterLogOut;

	/// <summary>
	/// Hooks the logout wipe to PluginManager.LoggedOutGC when the component starts.
	/// </summary>
	private void Awake()
	{
		PluginManager.LoggedOutGC += DeleteLocalPrefsAfterLogOut;
	}

	/// <summary>
	/// Deletes both local and cloud data, then raises DeletePrefsAfterLogOut so subscribers see
	/// storage that is already empty.
	/// </summary>
	private void DeleteLocalPrefsAfterLogOut()
	{
		if (PluginsBinding.Instance.galmelorDebug)
		{
			Debug.Log("[GalmeLor] GameDataManager ::: DeleteLocalPrefsAfterLogOut");
		}
		PlayerPrefsDeleteAll(useCloud: true);
		if (GameDataManager.DeletePrefsAfterLogOut != null)
		{
			GameDataManager.DeletePrefsAfterLogOut();
		}
		// Written with Unity's PlayerPrefs rather than the wrapper, and only after the wipe and
		// the event, so this flag ends up at 0 after logout.
		PlayerPrefs.SetInt("GPGS_ENABLED", 0);
	}

	/// <summary>
	/// The key is the enum name followed by the level ID; for example, crowns with level 5 is
	/// stored under "crowns5".
	/// </summary>
	public void SetIntPerLevelPrefs(PrefsType type, int levelID, int val)
	{
		switch (type)
		{
		case PrefsType.progress:
		case PrefsType.bestBrickIndex:
		case PrefsType.crowns:
		case PrefsType.levelUnlocked:
		case PrefsType.temporaryUnlocked:
		case PrefsType.maxCombo:
		case PrefsType.isPerfectCombo:
		case PrefsType.progressExtreme:
		case PrefsType.maxComboExtreme:
		case PrefsType.crownsExtreme:
		case PrefsType.isPerfectComboExtreme:
		case PrefsType.temporaryUnlockedPlayCounter:
			PlayerPrefsSetInt(string.Concat(type, levelID), val);
			break;
		default:
			Debug.LogError("SetIntPrefs: PrefsType " + type + " missing in switch!");
			break;
		}
	}

	/// <summary>
	/// Returns defVal when the key has never been written, and 0 for a type not listed here.
	/// </summary>
	public int GetIntPerLevelPrefs(PrefsType type, int levelID, int defVal = 0)
	{
		switch (type)
		{
		case PrefsType.progress:
		case PrefsType.bestBrickIndex:
		case PrefsType.crowns:
		case PrefsType.levelUnlocked:
		case PrefsType.temporaryUnlocked:
		case PrefsType.maxCombo:
		case PrefsType.isPerfectCombo:
		case PrefsType.progressExtreme:
		case PrefsType.maxComboExtreme:
		case PrefsType.crownsExtreme:
		case PrefsType.isPerfectComboExtreme:
		case PrefsType.temporaryUnlockedPlayCounter:
			return PlayerPrefsGetInt(string.Concat(type, levelID), defVal);
		default:
			Debug.LogError("GetIntPrefs: PrefsType " + type + " missing in switch!");
			break;
		}
		return 0;
	}

	/// <summary>
	/// Adds the suffix as given, so crowns with suffix "5" maps to "crowns5", the same key the int
	/// overload uses for level 5.
	/// </summary>
	public void SetIntPerLevelPrefs(PrefsType type, string prefsSuffix, int val)
	{
		switch (type)
		{
		case PrefsType.progress:
		case PrefsType.bestBrickIndex:
		case PrefsType.crowns:
		case PrefsType.levelUnlocked:
		case PrefsType.temporaryUnlocked:
		case PrefsType.maxCombo:
		case PrefsType.isPerfectCombo:
		case PrefsType.progressExtreme:
		case PrefsType.maxComboExtreme:
		case PrefsType.crownsExtreme:
		case PrefsType.isPerfectComboExtreme:
		case PrefsType.temporaryUnlockedPlayCounter:
			PlayerPrefsSetInt(type + prefsSuffix, val);
			break;
		default:
			Debug.LogError("SetIntPrefs: PrefsType " + type + " missing in switch!");
			break;
		}
	}

	public int GetIntPerLevelPrefs(PrefsType type, string prefsSuffix, int defVal = 0)
	{
		switch (type)
		{
		case PrefsType.progress:
		case PrefsType.bestBrickIndex:
		case PrefsType.crowns:
		case PrefsType.levelUnlocked:
		case PrefsType.temporaryUnlocked:
		case PrefsType.maxCombo:
		case PrefsType.isPerfectCombo:
		case PrefsType.progressExtreme:
		case PrefsType.maxComboExtreme:
		case PrefsType.crownsExtreme:
		case PrefsType.isPerfectComboExtreme:
		case PrefsType.temporaryUnlockedPlayCounter:
			return PlayerPrefsGetInt(type + prefsSuffix, defVal);
		default:
			Debug.LogError("GetIntPrefs: PrefsType " + type + " missing in switch!");
			break;
		}
		return 0;
	}

	/// <summary>
	/// Global values use the bare enum name as their key, with no level suffix.
	/// </summary>
	public static void SetInt(PrefsType type, int val)
	{
		switch (type)
		{
		case PrefsType.energyInfinite:
		case PrefsType.currentEnergy:
		case PrefsType.nextEnergyIncreaseTime:
		case PrefsType.noAds:
		case PrefsType.tutorialWasShown:
		case PrefsType.UserTotalGamesPlayed:
		case PrefsType.UserGameWons:
		case PrefsType.UserGameLosts:
		case PrefsType.UserLastGamePlayedDate:
		case PrefsType.UserFirstGamePlayedDate:
		case PrefsType.UserLongestCombo:
		case PrefsType.ABLevelTest:
		case PrefsType.ShowRateMePopupWasShown:
		case PrefsType.ABGameDesignTest:
		case PrefsType.FirstLaunchDay:
		case PrefsType.LastRetentionSendDay:
		case PrefsType.SessionNumber:
		case PrefsType.playerLevel:
		case PrefsType.nextMissionsChangeTime:
		case PrefsType.diamonds:
		case PrefsType.chestToOpen:
		case PrefsType.exp:
		case PrefsType.missionChangeIntervalBrickIndex:
		case PrefsType.levelIndexInMainMenu:
		case PrefsType.energyInfinite24h:
		case PrefsType.startEnergyInfinite24hTime:
		case PrefsType.shownVideoClips:
		case PrefsType.dust:
		case PrefsType.freeTickets:
		case PrefsType.energyFilling:
		case PrefsType.revivals:
		case PrefsType.keys:
		case PrefsType.startNoAds24hTime:
		case PrefsType.noAds24h:
			PlayerPrefsSetInt(type.ToString(), val);
			break;
		default:
			Debug.LogError("SetInt: PrefsType " + type + " missing in switch!");
			break;
		}
	}

	/// <summary>
	/// The second group of cases reads the same bare-name keys as the first, but passes mergeMax
	/// false.
	/// </summary>
	public static int GetInt(PrefsType type, int defVal = 0)
	{
		switch (type)
		{
		case PrefsType.energyInfinite:
		case PrefsType.currentEnergy:
		case PrefsType.noAds:
		case PrefsType.tutorialWasShown:
		case PrefsType.UserTotalGamesPlayed:
		case PrefsType.UserGameWons:
		case PrefsType.UserGameLosts:
		case PrefsType.UserLastGamePlayedDate:
		case PrefsType.UserFirstGamePlayedDate:
		case PrefsType.UserLongestCombo:
		case PrefsType.ABLevelTest:
		case PrefsType.ShowRateMePopupWasShown:
		case PrefsType.ABGameDesignTest:
		case PrefsType.FirstLaunchDay:
		case PrefsType.LastRetentionSendDay:
		case PrefsType.SessionNumber:
		case PrefsType.playerLevel:
		case PrefsType.diamonds:
		case PrefsType.chestToOpen:
		case PrefsType.exp:
		case PrefsType.missionChangeIntervalBrickIndex:
		case PrefsType.levelIndexInMainMenu:
		case PrefsType.energyInfinite24h:
		case PrefsType.startEnergyInfinite24hTime:
		case PrefsType.shownVideoClips:
		case PrefsType.dust:
		case PrefsType.freeTickets:
		case PrefsType.energyFilling:
		case PrefsType.startNoAds24hTime:
		case PrefsType.noAds24h:
			return PlayerPrefsGetInt(type.ToString(), defVal);
		case PrefsType.nextEnergyIncreaseTime:
		case PrefsType.nextMissionsChangeTime:
		case PrefsType.revivals:
		case PrefsType.keys:
			return PlayerPrefsGetInt(type.ToString(), defVal, mergeMax: false);
		default:
			Debug.LogError("GetInt: PrefsType " + type + " missing in switch!");
			break;
		}
		return 0;
	}

	/// <summary>
	/// Only these four members are stored as strings. The others are integers and go through SetInt
	/// or the per-level accessors.
	/// </summary>
	public static void SetString(PrefsType type, string val)
	{
		switch (type)
		{
		case PrefsType.missionsData:
		case PrefsType.lastUsedMissions:
		case PrefsType.AppVersion:
		case PrefsType.lastReviveDailyBonusDateString:
			PlayerPrefsSetString(type.ToString(), val);
			break;
		default:
			Debug.LogError("SetString: PrefsType " + type + " missing in switch!");
			break;
		}
	}

	/// <summary>
	/// Returns defVal for a missing key and string.Empty for a type not listed here.
	/// </summary>
	public static string GetString(PrefsType type, string defVal = "")
	{
		switch (type)
		{
		case PrefsType.missionsData:
		case PrefsType.lastUsedMissions:
		case PrefsType.AppVersion:
		case PrefsType.lastReviveDailyBonusDateString:
			return PlayerPrefsGetString(type.ToString(), defVal);
		default:
			Debug.LogError("SetString: PrefsType " + type + " missing in switch!");
			break;
		}
		return string.Empty;
	}

	/// <summary>
	/// Levels whose index, looked up from the ID, is below 4 count as unlocked every time. The
	/// first check also stores them as permanently unlocked.
	/// </summary>
	public bool IsLevelUnlocked(int levelID)
	{
		if (LevelManager.Instance.GetLevelIndexWithLevelID(levelID) < 4)
		{
			if (GetIntPerLevelPrefs(PrefsType.levelUnlocked, levelID, 0) == 0)
			{
				UnlockLevel(levelID);
			}
			return true;
		}
		// Beyond the first four, a level is open if either the temporary flag or the permanent
		// flag is 1.
		return GetIntPerLevelPrefs(PrefsType.temporaryUnlocked, levelID, 0) == 1 || GetIntPerLevelPrefs(PrefsType.levelUnlocked, levelID, 0) == 1;
	}

	public bool IsLevelUnlockedTemporary(int levelID)
	{
		return GetIntPerLevelPrefs(PrefsType.temporaryUnlocked, levelID, 0) == 1;
	}

	public int GetLevelProgress(int levelID, bool extremeMode = false)
	{
		if (extremeMode)
		{
			return GetIntPerLevelPrefs(PrefsType.progressExtreme, levelID, 0);
		}
		return GetIntPerLevelPrefs(PrefsType.progress, levelID, 0);
	}

	public int GetLevelMaxCombo(int levelID, bool extremeMode = false)
	{
		if (extremeMode)
		{
			return GetIntPerLevelPrefs(PrefsType.maxComboExtreme, levelID, 0);
		}
		return GetIntPerLevelPrefs(PrefsType.maxCombo, levelID, 0);
	}

	public int GetLevelCrowns(int levelID, bool extremeMode = false)
	{
		if (extremeMode)
		{
			return GetIntPerLevelPrefs(PrefsType.crownsExtreme, levelID, 0);
		}
		return GetIntPerLevelPrefs(PrefsType.crowns, levelID, 0);
	}

	public bool IsLevelPerfectCombo(int levelID, bool extremeMode = false)
	{
		if (extremeMode)
		{
			return GetIntPerLevelPrefs(PrefsType.isPerfectComboExtreme, levelID, 0) == 1;
		}
		return GetIntPerLevelPrefs(PrefsType.isPerfectCombo, levelID, 0) == 1;
	}

	/// <summary>
	/// A temporary unlock ends after a configured number of plays. For example, with a limit of 3,
	/// the counter is stored as 1 and then 2, and the third call reaches 3 and clears the unlock
	/// instead.
	/// </summary>
	public void AddPlayCounterForTemporaryUnlockLevel(int levelID)
	{
		int playCount = GetIntPerLevelPrefs(PrefsType.temporaryUnlockedPlayCounter, levelID.ToString(), 0);
		playCount++;
		if (playCount < ParametersFromConfig.NUMBER_OF_ROUNDS_OF_TEMPORARY_UNLOCKED_LEVEL_FOR_VIDEO)
		{
			SetIntPerLevelPrefs(PrefsType.temporaryUnlockedPlayCounter, levelID.ToString(), playCount);
		}
		else
		{
			ClearTemporaryUnlocked(levelID);
		}
	}

	/// <summary>
	/// Resets the play counter first, so a fresh temporary unlock always gets the full number of
	/// plays.
	/// </summary>
	public void TemporaryUnlockLevel(int levelID)
	{
		SetIntPerLevelPrefs(PrefsType.temporaryUnlockedPlayCounter, levelID.ToString(), 0);
		SetIntPerLevelPrefs(PrefsType.temporaryUnlocked, levelID.ToString(), 1);
	}

	public void ClearTemporaryUnlocked(int levelID)
	{
		SetIntPerLevelPrefs(PrefsType.temporaryUnlockedPlayCounter, levelID.ToString(), 0);
		SetIntPerLevelPrefs(PrefsType.temporaryUnlocked, levelID.ToString(), 0);
	}

	/// <summary>
	/// Clears any temporary unlock first, so a permanent unlock also removes the leftover temporary
	/// flag and counter.
	/// </summary>
	public void UnlockLevel(int levelID)
	{
		ClearTemporaryUnlocked(levelID);
		SetIntPerLevelPrefs(PrefsType.levelUnlocked, levelID, 1);
	}

	/// <summary>
	/// Uses each loop index from 0 to GetLevelInfoLength minus one as the level ID, unlocks it and
	/// sets its crowns to 3.
	/// </summary>
	public void UnlockAllLevels()
	{
		for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
		{
			UnlockLevel(i);
			SetIntPerLevelPrefs(PrefsType.crowns, i, 3);
		}
	}

	/// <summary>
	/// A level counts as completed when its stored progress is 100 or more.
	/// </summary>
	public int GetCompletedLevelsCount()
	{
		int completedCount = 0;
		for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
		{
			if (GetIntPerLevelPrefs(PrefsType.progress, i) >= 100)
			{
				completedCount++;
			}
		}
		return completedCount;
	}

	/// <summary>
	/// Stops at the first level below 100 progress; with zero levels it returns true.
	/// </summary>
	public bool AllLevelsCompleted()
	{
		for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
		{
			if (GetIntPerLevelPrefs(PrefsType.progress, i) < 100)
			{
				return false;
			}
		}
		return true;
	}

	public int GetUnlockedLevelsCount()
	{
		int unlockedCount = 0;
		for (int i = 0; i < LevelManager.Instance.GetLevelInfoLength; i++)
		{
			if (IsLevelUnlocked(i))
			{
				unlockedCount++;
			}
		}
		return unlockedCount;
	}

	/// <summary>
	/// With no stored version, the "empty" default marks a first launch. A stored version that
	/// differs from Application.version means the first launch after an update. A matching version
	/// means a normal launch.
	/// </summary>
	public static ApplicationLaunchTypes ApplicationLaunchType
	{
		get
		{
			if (applicationLaunchType == ApplicationLaunchTypes.notDetermined)
			{
				string storedVersion = GetString(PrefsType.AppVersion, "empty");
				if (storedVersion == "empty")
				{
					applicationLaunchType = ApplicationLaunchTypes.firstLaunch;
				}
				else if (storedVersion != Application.version)
				{
					applicationLaunchType = ApplicationLaunchTypes.firstLaunchAfterUpdate;
				}
				else
				{
					applicationLaunchType = ApplicationLaunchTypes.normalLaunch;
				}
				// Writing the current version right away means the next run finds a match and
				// reports normalLaunch, while this run keeps the cached result.
				SetString(PrefsType.AppVersion, Application.version);
			}
			return applicationLaunchType;
		}
	}

	/// <summary>
	/// ObscuredPrefs are always cleared. The AndroidSave reset runs only when useCloud is true and
	/// AndroidSave.isAvalible is set.
	/// </summary>
	public static void PlayerPrefsDeleteAll(bool useCloud = true)
	{
		if (PluginsBinding.Instance.galmelorDebug)
		{
			Debug.Log("PlayerPrefsDeleteAll ::: useCloud = " + useCloud);
		}
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteAll();
		if (useCloud && AndroidSave.isAvalible)
		{
			AndroidSave.ResetAllValues();
		}
	}

	/// <summary>
	/// Writes to exactly one store: ObscuredPrefs when PM.CloudSave.isAvailable is false, otherwise
	/// PM.CloudSave.
	/// </summary>
	public static void PlayerPrefsSetInt(string key, int val, bool useCloud = true)
	{
		if (!PM.CloudSave.isAvailable)
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(key, val);
			return;
		}
		PM.CloudSave.SetInt(key, val);
	}

	/// <summary>
	/// Reads from the same store that PlayerPrefsSetInt would write to at that moment. When
	/// isAvailable changes between a write and a read, the read goes to the other store.
	/// </summary>
	public static int PlayerPrefsGetInt(string key, int val = 0, bool mergeMax = true, bool useCloud = true)
	{
		if (!PM.CloudSave.isAvailable)
		{
			return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(key, val);
		}
		int prefsInt = PM.CloudSave.GetInt(key, val);
		// Extra log output for the revivals key only, shown when galmelorDebug is on.
		if (PluginsBinding.Instance.galmelorDebug && key == "revivals")
		{
			Debug.Log("prefsInt = " + prefsInt + ", CloudSave.GetInt(key,val) = " + PM.CloudSave.GetInt(key, val) + ", def val = " + val);
		}
		return prefsInt;
	}

	public static void PlayerPrefsSetString(string key, string val, bool useCloud = true)
	{
		if (!PM.CloudSave.isAvailable)
		{
			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(key, val);
			return;
		}
		PM.CloudSave.SetString(key, val);
	}

	public static string PlayerPrefsGetString(string key, string val, bool useCloud = true)
	{
		if (!PM.CloudSave.isAvailable)
		{
			return CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(key, val);
		}
		return PM.CloudSave.GetString(key, val);
	}

	/// <summary>
	/// Saves only when the app goes into pause, not when it resumes.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (PluginsBinding.Instance.galmelorDebug)
		{
			Debug.Log("GameDataManager ::: OnApplicationPause: " + pause);
		}
		if (pause)
		{
			Save();
		}
	}

	/// <summary>
	/// Flushes ObscuredPrefs and then calls PM.CloudSave.Synchronize, whichever store the values
	/// were written to.
	/// </summary>
	public void Save()
	{
		if (PluginsBinding.Instance.galmelorDebug)
		{
			Debug.Log("GameDataManager ::: SSSSSave");
		}
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Save();
		PM.CloudSave.Synchronize();
	}
}
