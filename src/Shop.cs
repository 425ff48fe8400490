/*
 * The cosmetic shop: the balls and hats (Resources/CosmeticItems), which of them are unlocked (saved through
 * CosmeticItem.GetPrefsRecord), the current ball and hat, and the loot crate parameters.
 */
using System;
using System.Collections.Generic;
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
	/// The slot that each item's slot is copied from (with its "bg" child), where the copies go, and the
	/// model that each slot shows (the items' own models are missing art: one blank placeholder).
	/// </summary>
	public ShopScrollerSlot slotPrefab;
	public Transform slotsParent;
	public GameObject itemPrefab;

	/// <summary>The balls' slots, then the hats'.</summary>
	readonly List<ShopScrollerSlot> slots = new List<ShopScrollerSlot>();
	ShopScrollerSlot wornBallSlot, wornHatSlot;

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

	void Start()
	{
		BoardManager.Instance.OnBoardShow += HandleOnBoardShow;
	}

	/// <summary>
	/// The first show lays out a slot per ball (one row) and per hat (the row below); each show brings
	/// the part rings up to date and focuses the worn ball and hat.
	/// </summary>
	void HandleOnBoardShow(BoardManager.Board board)
	{
		if (board != BoardManager.Board.shop)
		{
			return;
		}
		if (slots.Count == 0)
		{
			AddSlots(balls, 0);
			AddSlots(hats, -ShopScrollerSlot.SpaceBetweenSlots);
		}
		foreach (ShopScrollerSlot slot in slots)
		{
			slot.UpdatePartIcons();
		}
		wornBallSlot = MoveFocus(wornBallSlot, slots[GetCurrentBallIndex()]);
		wornHatSlot = MoveFocus(wornHatSlot, slots[balls.Length + GetCurrentHatIndex()]);
	}

	void AddSlots(CosmeticItem[] items, float y)
	{
		foreach (CosmeticItem item in items)
		{
			ShopScrollerSlot slot = Instantiate(slotPrefab, slotsParent);
			slot.gameObject.SetActive(true);
			slot.Initialize(item);
			slot.transform.localPosition = new Vector3(slot.Index * ShopScrollerSlot.SpaceBetweenSlots, y, 0);
			slots.Add(slot);
		}
	}

	ShopScrollerSlot MoveFocus(ShopScrollerSlot from, ShopScrollerSlot to)
	{
		if (from != to)
		{
			if (from != null)
			{
				from.SetFocus(false);
			}
			to.SetFocus(true);
		}
		return to;
	}

	/// <summary>
	/// A tap on a slot (its position among the balls' slots, then the hats'): an unlocked item is worn
	/// from now on; a locked one is refused.
	/// </summary>
	public void WearItem(int slotIndex)
	{
		ShopScrollerSlot slot = slots[slotIndex];
		if (!slot.Item.IsUnlocked)
		{
			return;
		}
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		if (slot.Item.itemType == CosmeticItem.ItemType.Ball)
		{
			GameDataManager.PlayerPrefsSetInt("currentBall", slot.Item.id);
			wornBallSlot = MoveFocus(wornBallSlot, slot);
		}
		else
		{
			GameDataManager.PlayerPrefsSetInt("currentHat", slot.Item.id);
			wornHatSlot = MoveFocus(wornHatSlot, slot);
		}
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
			items[i].prefab = itemPrefab;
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
