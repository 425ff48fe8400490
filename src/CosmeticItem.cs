/*
 * A serializable ball or hat cosmetic that unlocks once enough parts are collected, with the
 * needed count coming from Shop by rarity. It also gives localized rarity and item names, a
 * compact id-and-progress record for saving, and base and lighter colours per rarity.
 */
using System;
using UnityEngine;

[Serializable]
public class CosmeticItem
{
	[HideInInspector]
	public ItemType itemType;
	public int id;
	public string itemName;
	public int unlockedParts;
	public Rarity rarity;
	public GameObject prefab;

	public static int PartsPerRarity(Rarity rarity)
	{
		return Shop.Instance.PartsPerRarity(rarity);
	}

	public static string RarityName(Rarity rarity)
	{
		// Rare uses the "Epic" translation key; any other undefined value throws.
		switch (rarity)
		{
			case Rarity.Normal:
				return Translator.GetValidatedString("Normal");
			case Rarity.Rare:
				return Translator.GetValidatedString("Epic");
			case Rarity.Legendary:
				return Translator.GetValidatedString("Legendary");
			case Rarity.Default:
				return Translator.GetValidatedString("Default");
			default:
				throw new ArgumentOutOfRangeException("rarity", rarity, null);
		}
	}

	/// Use when you want to show localized name
	/// To compare items use itemName instead
	public string ItemName => Translator.GetValidatedString(itemName);
	/// <summary>
	/// Parts needed are asked from Shop on each read, so Shop.Instance must exist whenever
	/// IsUnlocked or NeededParts is used.
	/// </summary>
	public bool IsUnlocked => unlockedParts >= NeededParts;
	public int NeededParts => PartsPerRarity(rarity);
	public string ItemNameWithProgress => $"{Translator.GetValidatedString(itemName)} ({unlockedParts}/{NeededParts})";

	public enum Rarity
	{
		Normal,
		Rare,
		Legendary,
		Default
	}

	public enum ItemType
	{
		Ball,
		Hat
	}

	/// <summary>
	/// u holds the part count while locked and -1 once unlocked: 3 of 5 parts saves 3, and 5 of 5
	/// saves -1.
	/// </summary>
	public PrefsRecord GetPrefsRecord()
	{
		return new PrefsRecord
		{
			i = id,
			u = IsUnlocked ? -1 : unlockedParts
		};
	}

	[Serializable]
	public struct PrefsRecord
	{
		public int i;
		public int u;
	}

	public static class Colors
	{
		/// <summary>
		/// Each rarity has a base and a lighter colour; lighter picks the second.
		/// </summary>
		public static Color GetRarityColor(Rarity rarity, bool lighter = false)
		{
			switch (rarity)
			{
				case Rarity.Normal: return lighter ? NormalColorLighter : NormalColor;
				case Rarity.Rare: return lighter ? RareColorLighter : RareColor;
				case Rarity.Legendary: return lighter ? LegendaryColorLighter : LegendaryColor;
				case Rarity.Default: return lighter ? DefaultColorLighter : DefaultColor;
				default:
					throw new Exception($"There is no color defined for rarity {rarity}");
			}
		}

		public static readonly Color DefaultColor = new Color(0.3f, 0.3f, 0.3f);
		public static readonly Color NormalColor = new Color(0, 0.35f, 0.74f);
		public static readonly Color RareColor = new Color(0.82f, 0.44f, 0.09f);
		public static readonly Color LegendaryColor = new Color(0.56f, 0f, 0.74f);
		public static readonly Color DefaultColorLighter = new Color(0.4f, 0.4f, 0.4f);
		public static readonly Color NormalColorLighter = new Color(0, 0.56f, 1f);
		public static readonly Color RareColorLighter = new Color(0.93f, 0.67f, 0.14f);
		public static readonly Color LegendaryColorLighter = new Color(0.61f, 0f, 1f);
	}
}
