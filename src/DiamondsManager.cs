/*
 * Holds the player's gem balance in an obscured integer, saves every change through
 * GameDataManager and writes the formatted total into every registered Text. Shop buttons call the
 * Buy methods, which send BELNERENInfocCalls events and ask PluginsBinding to start a store
 * purchase without touching the balance; the Add methods log a produce event and credit the
 * balance. Rewarded videos are capped per day by comparing a counter kept in player prefs with a
 * limit from remote config, read once the plugin manager is ready. The balance is reloaded when
 * cloud save finishes loading or when prefs are deleted after log-out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class DiamondsManager : MonoBehaviour
{
	public Text smallAmountText;
	public Text mediumAmountText;
	public Text bigAmountText;

	/// <summary>
	/// Hidden from the Inspector because entries are added at runtime by RegisterDiamondText; the
	/// Diamonds setter rewrites every entry.
	/// </summary>
	[HideInInspector]
	public List<Text> diamondsTxts;

	public GameObject videoAdButton;

	/// <summary>
	/// The amounts label the shop in Awake and are the sums credited by the Add pack methods.
	/// </summary>
	public DiamondsShopValues diamondsShopValues = DefaultDiamondsShopValues;

	private static DiamondsManager instance = null;

	/// <summary>
	/// ObscuredInt from Anti-Cheat Toolkit keeps the value encoded in memory rather than as a plain
	/// int.
	/// </summary>
	private ObscuredInt diamonds = 0;

	/// <summary>
	/// Stays 0 until UpdatePMParameters runs, and with 0 UsedAllVideoAdsToday is true for any
	/// counter of 0 or more, so the video button stays hidden.
	/// </summary>
	private ObscuredInt videoAdsAvailableDuringOneDay;

	/// <summary>
	/// Finds the scene instance on first access and caches it; returns null when none exists, so
	/// DiamondsTextHandler needs a DiamondsManager in the scene.
	/// </summary>
	public static DiamondsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(DiamondsManager)) as DiamondsManager;

				if (instance == null)
				{
					return null;
				}
			}

			return instance;
		}
	}

	/// <summary>
	/// Shows the current balance at once so a late-registered label is never blank; "N0" gives
	/// group separators and no decimals, e.g. 12000 becomes "12,000" under a culture that groups
	/// with commas.
	/// </summary>
	public void RegisterDiamondText(Text registerRef)
	{
		diamondsTxts.Add(registerRef);
		registerRef.text = diamonds.ToString("N0");
	}

	/// <summary>
	/// Builds a new struct on every call, so changing the returned copy never changes these
	/// defaults.
	/// </summary>
	public static DiamondsShopValues DefaultDiamondsShopValues
	{
		get
		{
			return new DiamondsShopValues()
			{
				smallAmount = 6000,
				mediumAmount = 12000,
				bigAmount = 48000
			};
		}
	}

	public struct DiamondsShopValues
	{
		public int smallAmount;
		public int mediumAmount;
		public int bigAmount;
	}

	/// <summary>
	/// Every get and set goes straight to player prefs, so the ++ in AddDiamondsForVideo is a read
	/// followed by a write.
	/// </summary>
	public int usedVideoAdsCounter
	{
		get
		{
			return GameDataManager.PlayerPrefsGetInt("usedDiamondsVideoAdsCounter", 0, false, true);
		}

		set
		{
			GameDataManager.PlayerPrefsSetInt("usedDiamondsVideoAdsCounter", value, false);
		}
	}

	/// <summary>
	/// All balance changes, including SpendMoney, pass through this setter, so the stored value,
	/// the saved value and every label change together.
	/// </summary>
	public int Diamonds
	{
		get
		{
			return (int)diamonds;
		}
		set
		{
			diamonds = value;
			GameDataManager.SetInt(GameDataManager.PrefsType.diamonds, (int)diamonds);
			var txt = diamonds.ToString("N0");
			for (var i = 0; i < diamondsTxts.Count; ++i)
			{
				diamondsTxts[i].text = txt;
			}
		}
	}

	void Awake()
	{
		// Reloads the balance after a cloud load or after prefs are deleted, because both replace
		// the saved value under it.
		PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
		GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;
		// The daily video limit is read now if the plugin manager is ready, otherwise when its
		// ready event fires.
		if (PluginManager.IsPluginManagerReady)
			UpdatePMParameters();
		else
			PluginManager.PluginManagerIsReadyEvent += UpdatePMParameters;

		// Loads through the setter, which also saves the value back and updates any texts
		// registered so far.
		Diamonds = GameDataManager.GetInt(GameDataManager.PrefsType.diamonds, 0);

		smallAmountText.text = "+" + Utils.CommaSeperated(diamondsShopValues.smallAmount);
		mediumAmountText.text = "+" + Utils.CommaSeperated(diamondsShopValues.mediumAmount);
		bigAmountText.text = "+" + Utils.CommaSeperated(diamondsShopValues.bigAmount);
	}

	void OnDestroy()
	{
		PM.CloudSave.LoadCompleteHandler -= AllPlayerPrefsChanged;
		GameDataManager.DeletePrefsAfterLogOut -= AllPlayerPrefsChanged;
	}

	private void AllPlayerPrefsChanged()
	{
		Diamonds = GameDataManager.GetInt(GameDataManager.PrefsType.diamonds, 0);
	}

	private void UpdatePMParameters()
	{
		videoAdsAvailableDuringOneDay = ParametersFromConfig.VIDEO_ADS_FOR_DIAMONDS_AVAILABLE_DURING_ONE_DAY;
	}

	/// <summary>
	/// Levels at index 0 to 3 are free; from index 4 the price rises by 10 every four levels. Index
	/// 4 gives (0/4+1)*10 = 10, index 7 still gives 10, index 8 gives (4/4+1)*10 = 20, and index 13
	/// gives (9/4+1)*10 = 30.
	/// </summary>
	public int GetLevelUnlockPrice(int levelID)
	{
		int availableOnLevelDifficulty = LevelManager.Instance.GetLevelIndexWithLevelID(levelID);
		if (availableOnLevelDifficulty < 4)
			return 000;
		else
		{
			availableOnLevelDifficulty -= 4;
			return ((availableOnLevelDifficulty / 4) + 1) * 10;
		}
	}

	/// <summary>
	/// Only logs the click and starts the store purchase; the balance is credited separately
	/// through AddSmallDiamondsPack.
	/// </summary>
	public void BuySmallDiamondsPack()
	{
		BELNERENInfocCalls.GetDiamonds((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, MissionsManager.Instance.PlayerLevel,
			Instance.diamondsShopValues.smallAmount, BELNERENInfocCalls.getDiamondsSource, BELNERENInfocCalls.GetDiamondsAction.small_diamond_box_click);

		BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.small_diamond_pack, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.Scene.shop, string.Empty, 0, string.Empty, string.Empty);
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.smallDiamondsPack);
	}

	public void BuyMediumDiamondsPack()
	{
		BELNERENInfocCalls.GetDiamonds((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, MissionsManager.Instance.PlayerLevel,
			Instance.diamondsShopValues.mediumAmount, BELNERENInfocCalls.getDiamondsSource, BELNERENInfocCalls.GetDiamondsAction.medium_diamond_box_click);

		BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.medium_diamond_pack, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.Scene.shop, string.Empty, 0, string.Empty, string.Empty);
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.mediumDiamondsPack);
	}

	public void BuyBigDiamondsPack()
	{
		BELNERENInfocCalls.GetDiamonds((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, MissionsManager.Instance.PlayerLevel,
			Instance.diamondsShopValues.bigAmount, BELNERENInfocCalls.getDiamondsSource, BELNERENInfocCalls.GetDiamondsAction.large_diamond_box_click);

		BELNERENInfocCalls.Purchase(BELNERENInfocCalls.PurchaseItem.large_diamond_pack, BELNERENInfocCalls.PurchaseAction.click, BELNERENInfocCalls.Scene.shop, string.Empty, 0, string.Empty, string.Empty);
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.bigDiamondsPack);
	}

	/// <summary>
	/// Logs the amount as produced currency, then credits it through the setter, which saves and
	/// displays the new balance.
	/// </summary>
	public void AddSmallDiamondsPack()
	{
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, Instance.diamondsShopValues.smallAmount, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
		Diamonds += Instance.diamondsShopValues.smallAmount;
	}

	public void AddMediumDiamondsPack()
	{
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, Instance.diamondsShopValues.mediumAmount, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
		Diamonds += Instance.diamondsShopValues.mediumAmount;
	}

	public void AddBigDiamondsPack()
	{
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, Instance.diamondsShopValues.bigAmount, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
		Diamonds += Instance.diamondsShopValues.bigAmount;
	}

	/// <summary>
	/// The counter is raised before the 10 gems are credited, so this video counts against the
	/// daily limit checked by UsedAllVideoAdsToday.
	/// </summary>
	public void AddDiamondsForVideo()
	{
		usedVideoAdsCounter++;
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, 10, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
		Diamonds += 10;
	}

	/// <summary>
	/// Grants 2000 gems and starter-pack energy, then reports the welcome offer as completed.
	/// </summary>
	public void AddStarterPack()
	{
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, 2000, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
		Diamonds += 2000;
		EnergyManager.Instance.AddEnergyStarterPackBuy();

		WellcomeOfferController.Instance.WellcomeOfferSuccess();
	}

	/// <summary>
	/// Grants 20000 gems and 24 hours of infinite energy, then reports the welcome offer as
	/// completed.
	/// </summary>
	public void AddProPack()
	{
		BELNERENInfocCalls.CurrencyCirculation(BELNERENInfocCalls.CurrencyCirculationAction.produce, 20000, BELNERENInfocCalls.CurrencyCirculationProduceSource.diamond_packPurchase, BELNERENInfocCalls.CurrencyCirculationConsumeSource.none);
		Diamonds += 20000;
		EnergyManager.Instance.InfiniteEnergy24hProPackBuy();

		WellcomeOfferController.Instance.WellcomeOfferSuccess();
	}

	/// <summary>
	/// Inclusive test: a balance equal to the price is enough.
	/// </summary>
	public bool HasMoney(int diamonds)
	{
		return Diamonds >= diamonds;
	}

	/// <summary>
	/// Subtracts through the Diamonds setter, so the lower balance is saved and shown at once; no
	/// balance check is made here, HasMoney does that.
	/// </summary>
	public void SpendMoney(int diamonds)
	{
		Diamonds -= diamonds;
	}

	public void HandleShow()
	{
		UpdateShopBoard();
	}
	public void UpdateShopBoard()
	{
		videoAdButton.SetActive(CanShowWideoAdButton());
	}

	/// <summary>
	/// All three must hold: a rewarded video is ready, the daily limit is not reached, and the
	/// config flag allows the button.
	/// </summary>
	private bool CanShowWideoAdButton()
	{
		return
			PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addDiamonds) &&
			(!UsedAllVideoAdsToday()) &&
			ParametersFromConfig.SHOW_ADD_DIAMONDS_BY_VIDEO;
	}

	/// <summary>
	/// With a limit of 3, counters 0, 1 and 2 still allow a video and 3 blocks it.
	/// </summary>
	private bool UsedAllVideoAdsToday()
	{
		return usedVideoAdsCounter >= videoAdsAvailableDuringOneDay;
	}

	public void ButtonBuyForVideo()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
		PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addDiamonds);
	}

	#region HiddingVideoButtonFix

	/// <summary>
	/// Started by name string, so it can be stopped by the same name; once the daily limit is
	/// reached the button hides instead.
	/// </summary>
	public void VideoAdClosed()
	{
		if (!UsedAllVideoAdsToday())
		{
			StartCoroutine("HiddingVideoButtonFix");
		}
		else
		{
			videoAdButton.SetActive(false);
		}
	}


	/// <summary>
	/// Waits half a real-time second, unaffected by Time.timeScale, then re-checks every half
	/// second, stopping once the button can show or the player leaves the currency shop board. As a
	/// do-while it sets the button at least once even off the shop board.
	/// </summary>
	private System.Collections.IEnumerator HiddingVideoButtonFix()
	{
		yield return new WaitForSecondsRealtime(0.5f);
		bool canShow = false;
		do
		{
			canShow = CanShowWideoAdButton();
			videoAdButton.SetActive(canShow);
			yield return new WaitForSecondsRealtime(0.5f);
			if (PluginsBinding.Instance.galmelorDebug)
				Debug.Log("[GalmeLor] HiddingVideoButtonFix ::: canShow = " + canShow + ", currentBoard = " + BoardManager.Instance.currentBoard + ", t = " + Time.time);
		}
		while (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop && !canShow);
	}
	#endregion
}
