/*
 * The cosmetic shop: the balls and hats (Resources/CosmeticItems), which of them are unlocked (saved through
 * CosmeticItem.GetPrefsRecord), the current ball and hat, and the loot crate parameters.
 */
using System;
using UnityEngine;

public class Shop : MonoBehaviour
{
	private static Shop instance = null;

	public static Shop Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(Shop)) as Shop;
				if (instance == null)
				{
					return null;
				}
			}
			return instance;
		}
	}

	[Serializable]
	public struct LootCrateParams
	{
		/// <summary>
		/// The ticket that dust buys.
		/// </summary>
		public string ashTicketType;
		public int ashTicketPrice;
		public int normalParts;
		public int rareParts;
		public int legendaryParts;
	}

	public static LootCrateParams DefaultLootCrateParams
	{
		get
		{
			return new LootCrateParams()
			{
				ashTicketType = "silver",
				ashTicketPrice = 100,
				normalParts = 3,
				rareParts = 5,
				legendaryParts = 8
			};
		}
	}

	public Material previewPartMaterial;
	public Material previewUnlitMaterial;

	/// <summary>
	/// The items as Resources/CosmeticItems lists them, with the ball that the boooaaaallSkin purchase unlocks.
	/// </summary>
	[Serializable]
	class CosmeticItems
	{
		public CosmeticItem[] balls;
		public CosmeticItem[] hats;
		public int boooaaaallBallId;
	}

	[HideInInspector] public CosmeticItem[] balls;
	[HideInInspector] public CosmeticItem[] hats;
	int boooaaaallBallId;

	LootCrateParams lootCrateParams = DefaultLootCrateParams;

	void Awake()
	{
		CosmeticItems items = JsonUtility.FromJson<CosmeticItems>(Resources.Load<TextAsset>("CosmeticItems").text);
		balls = items.balls;
		hats = items.hats;
		boooaaaallBallId = items.boooaaaallBallId;
		LoadItems();
	}

	public void UpdateLootCrateParams(LootCrateParams crateParams)
	{
		lootCrateParams = crateParams;
		LoadItems();
	}

	public int PartsPerRarity(CosmeticItem.Rarity rarity)
	{
		switch (rarity)
		{
			case CosmeticItem.Rarity.Normal: return lootCrateParams.normalParts;
			case CosmeticItem.Rarity.Rare: return lootCrateParams.rareParts;
			case CosmeticItem.Rarity.Legendary: return lootCrateParams.legendaryParts;
			default: return 0;
		}
	}

	public bool CanBuyTicket()
	{
		return GameDataManager.GetInt(GameDataManager.PrefsType.dust, 0) >= lootCrateParams.ashTicketPrice;
	}

	/// <summary>
	/// A saved -1 means unlocked, whatever the parts the rarity needs now.
	/// </summary>
	void LoadItems()
	{
		LoadItems(balls, CosmeticItem.ItemType.Ball, "balls");
		LoadItems(hats, CosmeticItem.ItemType.Hat, "hats");
	}

	void LoadItems(CosmeticItem[] items, CosmeticItem.ItemType itemType, string key)
	{
		string data = GameDataManager.PlayerPrefsGetString(key, string.Empty);
		CosmeticItem.PrefsRecord[] records = string.IsNullOrEmpty(data) ? new CosmeticItem.PrefsRecord[0] : JsonUtility.FromJson<PrefsRecords>(data).items;
		for (int i = 0; i < items.Length; i++)
		{
			items[i].itemType = itemType;
			int r = Array.FindIndex(records, rec => rec.i == items[i].id);
			if (r >= 0)
			{
				items[i].unlockedParts = records[r].u < 0 ? items[i].NeededParts : records[r].u;
			}
		}
	}

	[Serializable]
	class PrefsRecords
	{
		public CosmeticItem.PrefsRecord[] items;
	}

	void SaveItems()
	{
		GameDataManager.PlayerPrefsSetString("balls", JsonUtility.ToJson(new PrefsRecords { items = Array.ConvertAll(balls, b => b.GetPrefsRecord()) }));
		GameDataManager.PlayerPrefsSetString("hats", JsonUtility.ToJson(new PrefsRecords { items = Array.ConvertAll(hats, h => h.GetPrefsRecord()) }));
	}

	public int GetBallIndexFromId(int id)
	{
		return Array.FindIndex(balls, b => b.id == id);
	}

	public int GetHatIndexFromId(int id)
	{
		return Array.FindIndex(hats, h => h.id == id);
	}

	/// <summary>
	/// The first ball and the first hat are worn until another is chosen.
	/// </summary>
	public int GetCurrentBallIndex()
	{
		return Mathf.Max(0, GetBallIndexFromId(GameDataManager.PlayerPrefsGetInt("currentBall", balls[0].id)));
	}

	int GetCurrentHatIndex()
	{
		return Mathf.Max(0, GetHatIndexFromId(GameDataManager.PlayerPrefsGetInt("currentHat", hats[0].id)));
	}

	public string CurrentBallName()
	{
		return balls[GetCurrentBallIndex()].itemName;
	}

	public string CurrentHatName()
	{
		return hats[GetCurrentHatIndex()].itemName;
	}

	void Unlock(CosmeticItem[] items, int[] ids)
	{
		for (int i = 0; i < items.Length; i++)
		{
			if (Array.IndexOf(ids, items[i].id) >= 0)
			{
				items[i].unlockedParts = items[i].NeededParts;
			}
		}
		SaveItems();
	}

	public void UnlockBalls(int[] ids)
	{
		Unlock(balls, ids);
	}

	public void UnlockHats(int[] ids)
	{
		Unlock(hats, ids);
	}

	/// <summary>
	/// The bought ball is unlocked and worn at once.
	/// </summary>
	public void UnlockBoooaaaallBall()
	{
		UnlockBalls(new[] { boooaaaallBallId });
		GameDataManager.PlayerPrefsSetInt("currentBall", boooaaaallBallId);
	}

	public bool BoooaaaallIsUnlocked()
	{
		return balls[GetBallIndexFromId(boooaaaallBallId)].IsUnlocked;
	}

	/// <summary>
	/// Unlocked items not yet seen in the shop: leaving the shop (Hide) marks them seen.
	/// </summary>
	public int GetAvailableBallsCount()
	{
		return Mathf.Max(0, UnlockedCount(balls) - GameDataManager.PlayerPrefsGetInt("seenBalls", 0));
	}

	public int GetAvailableHatsCount()
	{
		return Mathf.Max(0, UnlockedCount(hats) - GameDataManager.PlayerPrefsGetInt("seenHats", 0));
	}

	int UnlockedCount(CosmeticItem[] items)
	{
		return Array.FindAll(items, item => item.IsUnlocked).Length;
	}

	public void Hide()
	{
		GameDataManager.PlayerPrefsSetInt("seenBalls", UnlockedCount(balls));
		GameDataManager.PlayerPrefsSetInt("seenHats", UnlockedCount(hats));
	}
}
