/*
 * Holds the active set of missions, raised by the game's counters, with the chest that a finished
 * set opens, the player's level and experience, and the saved state in missionsData / lastUsedMissions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionsManager : MonoBehaviour
{
	public const int constMissionsCount = 5;

	public enum CounterType
	{
		finishPercent,
		crowns,
		winWithoutMusic
	}

	[Serializable]
	public class ActiveMission
	{
		public CounterType type;
		public MissionsModel.MissionScope missionScope;
		public int levelID = -1;
		public int target;
		public int counter;
		public bool isDone;
		public bool isSkipped;
		public bool isCollected;
	}

	[Serializable]
	class MissionsData
	{
		public ActiveMission[] missions;
	}

	private static MissionsManager instance = null;

	public static MissionsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(MissionsManager)) as MissionsManager;
				if (instance == null)
				{
					return null;
				}
			}
			return instance;
		}
	}

	public MissionsBoardController missionBoardController;

	public float expForLevelUp = 100;
	public int expForMission = 20;
	public int chestDiamonds = 100;

	public System.Action<int> OnLevelUp;

	[HideInInspector] public ActiveMission[] currentActiveMissions;

	/// <summary>
	/// "type_levelID" of the level missions whose chest was opened, so new sets pick other levels.
	/// </summary>
	List<string> lastUsedMissions;

	public bool AllMissionsAreDone
	{
		get { return DoneMissionsCount == currentActiveMissions.Length; }
	}

	public int DoneMissionsCount
	{
		get { return Array.FindAll(currentActiveMissions, m => m.isDone).Length; }
	}

	public int UncollectedMissionsCount
	{
		get { return Array.FindAll(currentActiveMissions, m => m.isDone && !m.isSkipped && !m.isCollected).Length; }
	}

	public bool WaitingForOpenChest
	{
		get { return GameDataManager.GetInt(GameDataManager.PrefsType.chestToOpen, 0) == 1; }
		set { GameDataManager.SetInt(GameDataManager.PrefsType.chestToOpen, value ? 1 : 0); }
	}

	/// <summary>
	/// Rising a level spends one level's experience, so the bar goes on from what was left over. The
	/// labels that show the level are refreshed at once.
	/// </summary>
	public int PlayerLevel
	{
		get { return GameDataManager.GetInt(GameDataManager.PrefsType.playerLevel, 1); }
		set
		{
			if (value > PlayerLevel)
			{
				GameDataManager.SetInt(GameDataManager.PrefsType.exp, Mathf.Max(0, GameDataManager.GetInt(GameDataManager.PrefsType.exp, 0) - (int)expForLevelUp));
			}
			GameDataManager.SetInt(GameDataManager.PrefsType.playerLevel, value);
			missionBoardController.UpdateMissionsIcons();
		}
	}

	public float PlayerLevelUpProgres
	{
		get { return Mathf.Min(1f, GameDataManager.GetInt(GameDataManager.PrefsType.exp, 0) / expForLevelUp); }
	}

	void OnDestroy()
	{
		PM.CloudSave.LoadCompleteHandler -= AllPlayerPrefsChanged;
		GameDataManager.DeletePrefsAfterLogOut -= AllPlayerPrefsChanged;
	}

	void Awake()
	{
		PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
		GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;
		BoardManager.Instance.OnBoardShow += HandleOnBoardShow;
		LoadMissionsData();
	}

	void Start()
	{
		missionBoardController.UpdateMissionsIcons();
	}

	void HandleOnBoardShow(BoardManager.Board board)
	{
		if (board == BoardManager.Board.missions)
		{
			missionBoardController.UpdateBoard(true);
		}
	}

	void AllPlayerPrefsChanged()
	{
		LoadMissionsData();
		UpdateBoard();
	}

	/// <summary>
	/// A missing or unreadable save starts a new set.
	/// </summary>
	void LoadMissionsData()
	{
		string used = GameDataManager.GetString(GameDataManager.PrefsType.lastUsedMissions, string.Empty);
		lastUsedMissions = new List<string>(used.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

		string data = GameDataManager.GetString(GameDataManager.PrefsType.missionsData, string.Empty);
		MissionsData saved = string.IsNullOrEmpty(data) ? null : JsonUtility.FromJson<MissionsData>(data);
		if (saved != null && saved.missions != null && saved.missions.Length == constMissionsCount)
		{
			currentActiveMissions = saved.missions;
		}
		else
		{
			CreateMissions();
			SaveMissionsData();
		}
	}

	public void SaveMissionsData()
	{
		GameDataManager.SetString(GameDataManager.PrefsType.missionsData, JsonUtility.ToJson(new MissionsData { missions = currentActiveMissions }));
		GameDataManager.SetString(GameDataManager.PrefsType.lastUsedMissions, string.Join(";", lastUsedMissions));
	}

	void UpdateBoard()
	{
		missionBoardController.UpdateBoard();
		missionBoardController.UpdateMissionsIcons();
	}

	public void GenerateNewMissions()
	{
		CreateMissions();
		SaveMissionsData();
		UpdateBoard();
	}

	/// <summary>
	/// Draws constMissionsCount different kinds; a level mission gets an unlocked level.
	/// </summary>
	void CreateMissions()
	{
		var kinds = new List<MissionsModel.MissionKind>(MissionsModel.kinds);
		currentActiveMissions = new ActiveMission[constMissionsCount];
		for (int i = 0; i < constMissionsCount; i++)
		{
			int k = UnityEngine.Random.Range(0, kinds.Count);
			var mission = new ActiveMission { type = kinds[k].type, missionScope = kinds[k].scope, target = kinds[k].target };
			kinds.RemoveAt(k);

			if (mission.missionScope == MissionsModel.MissionScope.level)
			{
				mission.levelID = GetLevelForMission((int)mission.type);
				if (mission.levelID < 0)
				{
					mission.missionScope = MissionsModel.MissionScope.anyLevel;
				}
			}
			currentActiveMissions[i] = mission;
		}
	}

	/// <summary>
	/// An unlocked level not yet used for this mission type; once all are used, they are free again.
	/// </summary>
	int GetLevelForMission(int type)
	{
		var levels = new List<int>();
		for (int pass = 0; pass < 2 && levels.Count == 0; pass++)
		{
			if (pass == 1)
			{
				lastUsedMissions.RemoveAll(m => m.StartsWith(type + "_"));
			}
			for (int i = 0; i < LevelManager.Instance.LevelsCount; i++)
			{
				int levelID = LevelManager.Instance.GetLevelIDWithIndex(i);
				if (GameDataManager.Instance.IsLevelUnlocked(levelID) && !lastUsedMissions.Contains(type + "_" + levelID))
				{
					levels.Add(levelID);
				}
			}
		}
		return levels.Count > 0 ? levels[UnityEngine.Random.Range(0, levels.Count)] : -1;
	}

	public void SetMissionPerLevelAsUsed(int type, int levelID)
	{
		if (!lastUsedMissions.Contains(type + "_" + levelID))
		{
			lastUsedMissions.Add(type + "_" + levelID);
		}
		SaveMissionsData();
	}

	/// <summary>
	/// Each open mission of this type (on the current level, for a level mission) keeps the best value
	/// and is done when it reaches its target; the last one done makes the chest wait.
	/// </summary>
	public void SetMissionCounter(CounterType type, int value)
	{
		int levelID = (int)LevelManager.Instance.currentLevelInfo.levelID;
		for (int i = 0; i < currentActiveMissions.Length; i++)
		{
			ActiveMission mission = currentActiveMissions[i];
			if (mission.isDone || mission.type != type || (mission.missionScope == MissionsModel.MissionScope.level && mission.levelID != levelID))
			{
				continue;
			}

			mission.counter = Mathf.Max(mission.counter, value);
			if (mission.counter >= mission.target)
			{
				mission.isDone = true;
				if (AllMissionsAreDone)
				{
					WaitingForOpenChest = true;
				}
				missionBoardController.ShowGameplayNotification(mission);
			}
		}
		SaveMissionsData();
		UpdateBoard();
	}

	/// <summary>
	/// The first open mission is the one a watched video skips.
	/// </summary>
	ActiveMission MissionToUnlockByVideoAd
	{
		get { return Array.Find(currentActiveMissions, m => !m.isDone); }
	}

	public string GetMissionToUnlockByVideoAdName()
	{
		ActiveMission mission = MissionToUnlockByVideoAd;
		return mission == null ? string.Empty : mission.type.ToString();
	}

	public void UnlockMissionByVideoAd()
	{
		ActiveMission mission = MissionToUnlockByVideoAd;
		if (mission == null)
		{
			return;
		}

		mission.isDone = true;
		mission.isSkipped = true;
		if (AllMissionsAreDone)
		{
			WaitingForOpenChest = true;
		}
		SaveMissionsData();
		UpdateBoard();
		missionBoardController.UnlockMissionByVideoAd();
	}

	void AddExp(int exp)
	{
		GameDataManager.SetInt(GameDataManager.PrefsType.exp, GameDataManager.GetInt(GameDataManager.PrefsType.exp, 0) + exp);
	}

	/// <summary>
	/// The chest gives its gems and the experience of every mission not skipped; each finished chest
	/// lengthens the time to the next set.
	/// </summary>
	public void CollectRewardForChest()
	{
		for (int i = 0; i < currentActiveMissions.Length; i++)
		{
			if (!currentActiveMissions[i].isSkipped)
			{
				AddExp(expForMission);
			}
			currentActiveMissions[i].isCollected = true;
		}
		DiamondsManager.Instance.Diamonds += chestDiamonds;
		missionBoardController.IncrementMissionChangeIntervalIndex();
		SaveMissionsData();
	}

	/// <summary>
	/// A set that ends before its chest is opened still gives the experience of its done missions.
	/// </summary>
	public void AddUncollectedMissionsReward()
	{
		if (AllMissionsAreDone)
		{
			return;
		}

		for (int i = 0; i < currentActiveMissions.Length; i++)
		{
			if (currentActiveMissions[i].isDone && !currentActiveMissions[i].isSkipped)
			{
				AddExp(expForMission);
				currentActiveMissions[i].isCollected = true;
			}
		}
		SaveMissionsData();
		missionBoardController.UpdateMissionsIcons();
	}

	public void InvokeLevelUpEvent()
	{
		if (OnLevelUp != null)
		{
			OnLevelUp(PlayerLevel);
		}
	}
}
