// The diamonds a level gives, each once per level and mode, credited through DiamondsManager: those
// lying on its path (placed at even percents of the path when the level loads) and the rewards for
// its crowns and perfect combo.
using UnityEngine;

public class SceneDiamondsRewardManager : MonoBehaviour
{
	public enum LevelDiamondRewardType
	{
		crown_1,
		crown_2,
		crown_3,
		perfectCombo
	}

	private static SceneDiamondsRewardManager instance = null;
	public static SceneDiamondsRewardManager Instance
	{
		get {
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(SceneDiamondsRewardManager)) as SceneDiamondsRewardManager;
				if( instance == null )
				{
					return null;
				}
			}
			return instance;
		}
	}

	public int diamondOnPathValue = 1;
	/// <summary>
	/// Diamonds for each LevelDiamondRewardType, in the enum's order.
	/// </summary>
	public int[] rewardValues = new int[] { 5, 10, 15, 25 };

	void Start()
	{
		LevelManager.Instance.OnLevelLoadIsDone += HandleOnLevelLoaded;
	}

	/// <summary>
	/// The level's diamonds, ordered by name, get ids 0, 1, ... and even percents of the path; those
	/// already taken stay hidden.
	/// </summary>
	void HandleOnLevelLoaded(int levelID)
	{
		DiamondOnPath[] diamonds = FindObjectsOfType<DiamondOnPath>();
		System.Array.Sort(diamonds, (a, b) => string.CompareOrdinal(a.name, b.name));

		for (int i = 0; i < diamonds.Length; i++)
		{
			diamonds[i].Init((i + 1) * 100 / (diamonds.Length + 1), i);
			if (IsTaken("DiamondOnPath_" + i, GameManager.Instance.UseHardMode))
			{
				diamonds[i].Hide();
			}
			else
			{
				diamonds[i].ShowOnPath();
			}
		}
	}

	public void AddDiamondOnPath(int id, Vector3 pos, bool hard)
	{
		Add("DiamondOnPath_" + id, diamondOnPathValue, pos, hard);
	}

	public void AddDiamondsRewardIfNeed(LevelDiamondRewardType type, Vector3 pos, bool hard)
	{
		Add("DiamondReward_" + type, rewardValues[(int)type], pos, hard);
	}

	void Add(string reward, int diamonds, Vector3 pos, bool hard)
	{
		if (IsTaken(reward, hard))
		{
			return;
		}
		GameDataManager.PlayerPrefsSetInt(Key(reward, hard), 1);
		DiamondsManager.Instance.Diamonds += diamonds;
		ParticlesManager.Instance.ShowParticles(GameColorManager.Instance.highlightTextGUIColor, pos, 25);
	}

	bool IsTaken(string reward, bool hard)
	{
		return GameDataManager.PlayerPrefsGetInt(Key(reward, hard), 0) == 1;
	}

	string Key(string reward, bool hard)
	{
		return reward + "_" + GameManager.Instance.currentLevelID + (hard ? "_extreme" : string.Empty);
	}
}
