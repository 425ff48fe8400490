/*
 * Bridges the game to a native plugin layer (PluginManager) for rewarded videos, interstitials,
 * in-app purchases, notifications, leaderboards and sharing. Start reads the no-ads flag, hides ad
 * and review-gated objects, subscribes to the plugin events, and begins in-app initialization
 * after one frame, retrying after three seconds. PMIsReady runs once the plugin is ready: it
 * applies remote parameters, re-shows the review-gated objects and starts ad caching. A rewarded
 * video is a round trip. ShowVideo stores bonusType, mutes audio and shows the waiting board, then
 * exactly one of the success, failure or cancel callbacks grants or reports the bonus, restores
 * audio, clears the shared state and hides the waiting board. Purchases map product id strings to
 * ProductName through the index of each id in inAppId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PluginsBinding : MonoBehaviour
{
	#region Singleton
	private static PluginsBinding instance;
	/// <summary>
	/// Lazily finds the scene's PluginsBinding on first access and caches it; if none exists it
	/// logs an error and returns null, so callers in scenes without the component get null.
	/// </summary>
	public static PluginsBinding Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(PluginsBinding)) as PluginsBinding;

				if (instance == null)
				{
					Debug.LogError("[GalmeLor] PluginsBinding not found!");
				}
			}

			return instance;
		}
	}
	#endregion
	
	/// <summary>
	/// Reward chosen by the last ShowVideo call; the video callbacks switch on it and then reset it
	/// to none.
	/// </summary>
	private BonusType bonusType;
	
	public GameObject editorEndGameAdTest;
	
	public Text[] priceTexts;
	public Text[] priceTexts2;
	
	/// <summary>
	/// Set while a video request is outstanding so a second ShowVideo cannot start another; cleared
	/// by each video callback and by FixPMBugWithVideoEvents.
	/// </summary>
	private bool waitForVideoOrOfferWallResponse;
	private bool inappsInitialized;
	/// <summary>
	/// Read once in Start from the noAds preference; when true, every path that unlocks ads for a
	/// video blocks them again afterwards.
	/// </summary>
	private bool adsRemoved;
	private bool isInReview;
	private int counterOfAttemptsToShowGameEndAds;
	
	public GameObject[] noAdsObjectsToDisableAfterRemovingAds;
	public GameObject[] objectToDisableInReview;
	
	public Text restorePurchaseButtonTxt;
	private bool restoringInapps;
	
	public bool safeRateMePopup;
	private bool showVideoCorIsRunning;
	
	/* ads counters */
	private const string INFOC_ADS_DATE = "InfocAdsDate";
	/// <summary>
	/// PlayerPrefs keys for the daily ad counters; the date is stored as a DateTime.ToBinary value
	/// written as a string.
	/// </summary>
	private const string INFOC_INTER_COUNTER = "InfocInterCounter";
	private const string INFOC_REWARD_COUNTER = "InfocRewardCounter";
	
	/// <summary>
	/// Per-day counts sent with the ad analytics calls; reset together when the UTC day of year
	/// changes.
	/// </summary>
	private int adsInterstitialCounter;
	private int adsRewardCounter;
	private DateTime lastAdDay;

	/// <summary>
	/// Indexed by the BonusType value, so entry 0 matches none, 1 matches temporaryUnlockLevel
	/// ("UNLOCK_LEVEL"), 2 matches refillEnergy ("GAME"), and so on up to 6 for addKeys ("GAME");
	/// CacheAdsOnAppStartsCor polls every entry, including the trailing ones and the empty first
	/// one.
	/// </summary>
	string[] videoVariants = { "", "UNLOCK_LEVEL", "GAME", "MENU", "MENU", "GAME", "GAME", "GAME", "GAME", "GAME" };

	/// <summary>
	/// Store product ids in the same order as ProductName; a purchase callback turns the id back
	/// into the enum by its index here, so the two lists must stay aligned.
	/// </summary>
	string[] inAppId = {"buyEnergyPack1",
		"buyEnergyPack2",
		"buyEnergyPack3",
		"smallDiamondsPack",
		"mediumDiamondsPack",
		"bigDiamondsPack",
		"revivePack1",
		"revivePack2",
		"revivePack3",
		"boooaaaallSkin",
		"noAds",
		"keysPack1",
		"keysPack2",
		"keysPack3",
		"starterPack",
		"proPack",
	};
	/// <summary>
	/// Each value's integer is an index into inAppId, inAppSource, inAppItemName,
	/// debugPricesForEditor and the priceTexts arrays, so a new product needs an entry at the same
	/// position in each of them.
	/// </summary>
	public enum ProductName { buyEnergyPack1, buyEnergyPack2, buyEnergyPack3, smallDiamondsPack, mediumDiamondsPack, 
		bigDiamondsPack, revivePack1, revivePack2, revivePack3, boooaaaallSkin, noAds,
		keysPack1, keysPack2, keysPack3, starterPack, proPack
	}
	
	/// <summary>
	/// Prices shown only in the editor, one per ProductName in enum order.
	/// </summary>
	private string[] debugPricesForEditor =
	{
		"$0.99", "$2.99", "$7.99", "1.88 PLN", "22.88 PLN", "541.79 PLN", "$0.99", "$2.99", "$7.99", "$1.99", "$4.99", "$0.99", "$2.99", "$6.99", "$4.99", "$19.99"
	};
	
	
	/// <summary>
	/// Analytics source per product, in ProductName order; BuyProduct sends its enum name as a
	/// string.
	/// </summary>
	ExponeaManager.CauseOfResourcesSpend[] inAppSource =
	{
		ExponeaManager.CauseOfResourcesSpend.energy_board,
		ExponeaManager.CauseOfResourcesSpend.energy_board,
		ExponeaManager.CauseOfResourcesSpend.energy_board,
		ExponeaManager.CauseOfResourcesSpend.diamond_store,
		ExponeaManager.CauseOfResourcesSpend.diamond_store,
		ExponeaManager.CauseOfResourcesSpend.diamond_store,
		ExponeaManager.CauseOfResourcesSpend.revive_store,
		ExponeaManager.CauseOfResourcesSpend.revive_store,
		ExponeaManager.CauseOfResourcesSpend.revive_store,
		ExponeaManager.CauseOfResourcesSpend.dailyBonus_board,
		ExponeaManager.CauseOfResourcesSpend.dailyBonus_board,
		ExponeaManager.CauseOfResourcesSpend.key_store,
		ExponeaManager.CauseOfResourcesSpend.key_store,
		ExponeaManager.CauseOfResourcesSpend.key_store,
		ExponeaManager.CauseOfResourcesSpend.diamond_store,
		ExponeaManager.CauseOfResourcesSpend.diamond_store,
	};

	string[] inAppItemName =
	{
		"Energy Pack 1",
		"Energy Pack 2",
		"Energy Pack 3",
		"Small Diamonds Pack",
		"Medium Diamonds Pack",
		"Big Diamonds Pack",
		"Revive Pack 1",
		"Revive Pack 2",
		"Revive Pack 3",
		"Boooaaaall Skin",
		"No Ads",
		"Keys Pack 1",
		"Keys Pack 2",
		"Keys Pack 3",
		"Starter Pack",
		"Pro Pack",
	};
	
	/// <summary>
	/// Indexed by LeaderboardName, so PlayerLevel (0) maps to "HighestLevelPlayers".
	/// </summary>
	string[] leaderboardsNames = {"HighestLevelPlayers" };
	public enum LeaderboardName { PlayerLevel };
	
	/// <summary>
	/// Overwritten from the remote parameter in PMIsReady, falling back to 1.
	/// </summary>
	int endGameAdInterval = 1;
	public int newSessionTriggerInSeconds = 180;
	
	/// <summary>
	/// Tri-state cache: -1 means not yet computed, 1 means debug build, 0 means release.
	/// </summary>
	int _galmelorDebug = -1;
	/// <summary>
	/// Computes Debug.isDebugBuild once on first read and returns the cached answer afterwards; it
	/// gates the verbose "[GalmeLor]" logging.
	/// </summary>
	public bool galmelorDebug
	{
		get
		{
			if (_galmelorDebug == -1)
			{
				if (Debug.isDebugBuild)
				{
					_galmelorDebug = 1;
				}
				else
				{
					_galmelorDebug = 0;
				}
			}

			return _galmelorDebug == 1;
		}
	}
	
	/// <summary>
	/// Runs as a coroutine so that in-app initialization can wait one frame after the event
	/// subscriptions are in place.
	/// </summary>
	private IEnumerator Start()
	{
		/* EDITOR TEST */
		editorEndGameAdTest.SetActive(false);

		/* init ads counters */
		LoadAdsCounterData();

		/* check if user removed ads and disable ad related views */
		this.adsRemoved = GameDataManager.GetInt(GameDataManager.PrefsType.noAds) == 0 ? false : true;
		// When ads were bought earlier, the ad-related objects are turned off before they can be
		// seen, and the ad services are blocked.
		if (adsRemoved)
		{
			for (int i = 0; i < noAdsObjectsToDisableAfterRemovingAds.Length; i++)
			{
				var GuiRectAnimEndHide = noAdsObjectsToDisableAfterRemovingAds[i].GetComponent<GuiRectAnim>();
				if (GuiRectAnimEndHide != null)
				{
					// The object is deactivated directly here, so its hide animation is told not
					// to deactivate it on hide as well.
					GuiRectAnimEndHide.disableObjectOnHide = false;
				}
				
				noAdsObjectsToDisableAfterRemovingAds[i].SetActive(false);
			}
			
			//block ad services
			PluginManager.BlockAllAds();
			PluginManager.BlockAdsAfterBuyingInapp();
		}

		/* disable objects onlineInApp (top coins bar, shop online) and keyShopBtn in review */
		for (int i = 0; i < objectToDisableInReview.Length; i++)
		{
			// Review-gated objects start hidden; PMIsReady turns them back on only once the plugin
			// reports that the app is not in review.
			objectToDisableInReview[i].SetActive(false);
		}

		/* subscribe events */
		if (PluginManager.IsPluginManagerReady)
		{
			// The plugin may already be ready before this component starts, so PMIsReady is called
			// directly as well as subscribed. It can therefore run twice, which
			// CacheAdsOnAppStarts tolerates through its own guard.
			PMIsReady();
		}

		PluginManager.PluginManagerIsReadyEvent += PMIsReady;
		
		PluginManager.PurchaseInappSucesfullEvent += PurchaseSuccessful;
		PluginManager.PurchaseInappFailEvent += PurchaseFailed;
		
		PluginManager.VideoWatchedWithSuccessEvent += VideoWatchedWithSuccess;
		PluginManager.FailWhileWathchingVideoEvent += VideoWatchingFailed;
		PluginManager.VideoWatchingCancelledEvent += VideoWatchingCanceled;

		PluginManager.RestoreInappsFailEvent += HandleRestoreInappsFailEvent;
		PluginManager.RestoreInappsSuccessfullEvent += HandleRestoreInappsSuccessfullEvent;
		
		PluginManager.InterstitialDisplayedEvent += InterstitialDisplayedCallback;
		PluginManager.InterstitialClickedEvent += InterstitialClickedCallback;

		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadingStart;
		LevelManager.Instance.OnLevelUnload += HandleLevelUnload;

		yield return 0;
		// The delayed second call is a retry; InitializeInapps does nothing once
		// InitInappsSuccessfull has set inappsInitialized.
		InitializeInapps();

		Invoke("InitializeInapps", 3);
	}
	
	/// <summary>
	/// Tells the plugin the game is in gameplay when a level starts loading, and back in the main
	/// menu when it unloads; nothing is sent before the plugin is ready.
	/// </summary>
	private void HandleLevelLoadingStart( int levelID )
	{
		if(PluginManager.IsPluginManagerReady)
			PluginManager.SetGameState( PMGameState.gameplay );
	}
	
	private void HandleLevelUnload()
	{
		if(PluginManager.IsPluginManagerReady)
			PluginManager.SetGameState( PMGameState.main_menu );
	}
	
	/// <summary>
	/// Handles plugin readiness. It re-applies the ad block, reads remote configuration, updates
	/// the shop's loot crate settings and re-shows the review-gated objects.
	/// </summary>
	void PMIsReady()
	{
		if (adsRemoved)
		{
			//block ad services again
			PluginManager.BlockAllAds();
		}
		
		//endGameAdInterval
		if (!Int32.TryParse(PluginManager.GetRemoteParameter("_GAME_END_GAME_AD_INTERVAL"), out endGameAdInterval))
		{
			endGameAdInterval = 1;
		}
		
		//safe rate me
		safeRateMePopup = false;
		
		//get real newSessionTriggerInSeconds from server
		if (!Int32.TryParse(PluginManager.GetRemoteParameter("_GAME_NEW_SESSION_TRIGGER_IN_SECONDS"), out newSessionTriggerInSeconds))
		{
			newSessionTriggerInSeconds = 180;
		}
		
		string lootCrateParamsString = PluginManager.GetRemoteParameter("LOOT_CRATE_PARAMS");
		if (!string.IsNullOrEmpty(lootCrateParamsString))
		{
			var lootCrateParams = JsonUtility.FromJson<Shop.LootCrateParams>(lootCrateParamsString);
			// A JSON object without an ashTicketType is treated as unusable and replaced by the
			// shop defaults, as is an empty parameter.
			Shop.Instance.UpdateLootCrateParams(
				!string.IsNullOrEmpty(lootCrateParams.ashTicketType) ? lootCrateParams : Shop.DefaultLootCrateParams
			);
		}
		else
		{
			Shop.Instance.UpdateLootCrateParams(Shop.DefaultLootCrateParams);
		}

		// IsInReview is true whenever the plugin is not ready, so these objects only reappear
		// after a real "not in review" answer.
		if (!IsInReview())
		{
			for (int i = 0; i < objectToDisableInReview.Length; i++)
			{
				objectToDisableInReview[i].SetActive(true);
			}
		}


		/* Cache ads in queue */
		if (GameDataManager.ApplicationLaunchType != GameDataManager.ApplicationLaunchTypes.firstLaunch)
		{
			CacheAdsOnAppStarts();
		}
	}

	/* ads */
	bool appStartsAdsCached;
	
	/// <summary>
	/// Starts the caching coroutine at most once per component lifetime; later calls, including a
	/// second PMIsReady, return early.
	/// </summary>
	public void CacheAdsOnAppStarts()
	{
		if (appStartsAdsCached)
		{
			/* if already cached - skip */
			return;
		}
		 
		appStartsAdsCached = true;
		StartCoroutine(CacheAdsOnAppStartsCor());
	}

	/// <summary>
	/// Adapts the plugin's success event, which carries a points value, to the parameterless
	/// handler; the points are not used.
	/// </summary>
	void VideoWatchedWithSuccess(int points)
	{
		VideoWatchedWithSuccess();
	}
	
	/// <summary>
	/// Grants the pending reward after a fully watched video. The editor path in ShowVideo also
	/// reaches this through Invoke after 1.5 seconds.
	/// </summary>
	void VideoWatchedWithSuccess()
	{
		if(Instance.galmelorDebug)
			Debug.Log("[GalmeLor] VideoWatchedWithSuccess ::: bonusType = " + bonusType);

        HideWaitingScreen();
		// ShowVideo muted the game for the video; every callback restores full volume.
		AudioListener.volume = 1f;
		switch (bonusType)
		{
			
			// Most cases grant the reward, bump the daily reward counter and report it.
			// addDiamonds and addKeys skip the counter increment, and addKeys reports the current
			// value unchanged.
			case BonusType.temporaryUnlockLevel:
				LevelSelectBoardController.Instance.TemporaryUnlockCurrentLevel();
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_watched, ExponeaManager.VideoAdSource.unlock_level, String.Empty, LevelSelectBoardController.Instance.GetTemporaryUnlockLevelName());
				IncreaseCounterReward();
				CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.temp_unlock_level, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.succes_show, true, adsRewardCounter);
				
				break;
			
			case BonusType.refillEnergy:
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Video_Watched);
				EnergyManager.Instance.AddEnergyVideoBuy();
				EnergyManager.Instance.VideoAdClosed();
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_watched, ExponeaManager.VideoAdSource.get_lives, String.Empty, String.Empty);//"from the place you got lives/energy"
				IncreaseCounterReward();
				// The analytics scene depends on whether a level is loaded: in a level it is the
				// free-HP prompt, otherwise the ball store.
				if (LevelManager.Instance.isLevelLoaded)
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_free_hp, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.succes_show, true, adsRewardCounter);
				}
				else
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_hp_in_ball_store, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.succes_show, true, adsRewardCounter);
				}
				break;

			case BonusType.unlockMission:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_watched, ExponeaManager.VideoAdSource.skip_mission, MissionsManager.Instance.GetMissionToUnlockByVideoAdName(), String.Empty); //id = missionName
				IncreaseCounterReward();
				CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.skip_mission, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.succes_show, true, adsRewardCounter);
				MissionsManager.Instance.UnlockMissionByVideoAd();
				break;
			
			case BonusType.addDiamonds:
				DiamondsManager.Instance.AddDiamondsForVideo();
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_watched, ExponeaManager.VideoAdSource.add_diamonds, String.Empty, String.Empty);
				DiamondsManager.Instance.VideoAdClosed();
				break;
			
			case BonusType.addRevives:
				ReviveManager.Instance.AddRevivesForVideoAd();
				ReviveManager.Instance.VideoAdClosed();
				IncreaseCounterReward();
				if (LevelManager.Instance.isLevelLoaded)
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.revive, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.succes_show, true, adsRewardCounter);
				}
				else
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_hearts_in_heart_store, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.succes_show,  true, adsRewardCounter);
				}
				
				break;
			
			case BonusType.addKeys:
				LevelKeysManager.Instance.AddKeysForVideoAd();
				LevelKeysManager.Instance.VideoAdClosed();
				CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_keys_in_key_store, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.succes_show, true, adsRewardCounter);
				break;

			default:
				break;
		}

		// Queries video availability for the three variants used by BonusType; the returned values
		// are ignored.
		PluginManager.IsAnyVideoAdAvaileable("GAME");
		PluginManager.IsAnyVideoAdAvaileable("MENU");
		PluginManager.IsAnyVideoAdAvaileable("UNLOCK_LEVEL");

		// Clearing bonusType means a late or duplicate callback falls into the default case and
		// grants nothing.
		bonusType = BonusType.none;
		waitForVideoOrOfferWallResponse = false;
		
		// ShowVideo unlocked all ads to play the video, so buyers of ad removal get the block
		// re-applied here and in the failure and cancel handlers.
		if (adsRemoved)
		{
			//block ad services again
			PluginManager.BlockAllAds();
		}
	}
	
	/// <summary>
	/// Failure path: no reward. The handler releases the managers waiting on the video, reports
	/// fail_show, and tells the player no video is available.
	/// </summary>
	void VideoWatchingFailed()
	{
		if(Instance.galmelorDebug)
			Debug.Log("[GalmeLor] VideoWatchingFailed " + bonusType);

        HideWaitingScreen();
		AudioListener.volume = 1f;
		switch (bonusType)
		{

			case BonusType.temporaryUnlockLevel:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_failed, ExponeaManager.VideoAdSource.unlock_level, String.Empty, LevelSelectBoardController.Instance.GetTemporaryUnlockLevelName());
				CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.temp_unlock_level, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter);
				break;
			
			case BonusType.refillEnergy:
				EnergyManager.Instance.VideoAdClosed();

				EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Video_Watched);
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_failed, ExponeaManager.VideoAdSource.get_lives, String.Empty, String.Empty);//"from the place you got lives/energy"
				if (LevelManager.Instance.isLevelLoaded)
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_free_hp, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter);
				}
				else
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_hp_in_ball_store, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter);
				}
				break;
			
			case BonusType.unlockMission:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_failed, ExponeaManager.VideoAdSource.skip_mission, MissionsManager.Instance.GetMissionToUnlockByVideoAdName(), String.Empty); //id = missionName
				CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.skip_mission, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter);
				break;
			
			case BonusType.addDiamonds:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_failed, ExponeaManager.VideoAdSource.add_diamonds, String.Empty, String.Empty);
				DiamondsManager.Instance.VideoAdClosed();
				break;
			
			case BonusType.addRevives:
				ReviveManager.Instance.VideoAdClosed();
				if (LevelManager.Instance.isLevelLoaded)
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.revive, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter);
				}
				else
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_hearts_in_heart_store, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter);
				}
				break;
			
			case BonusType.addKeys:
				LevelKeysManager.Instance.VideoAdClosed();
				CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_keys_in_key_store, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter);
				break;

			default:
				break;
		}

		bonusType = BonusType.none;

		PluginManager.ShowPopup(Translator.GetValidatedString("Sorry"),
			Translator.GetValidatedString("NoVideoAtTheMoment"),
			Translator.GetValidatedString("Ok"));

		PluginManager.IsAnyVideoAdAvaileable("GAME");
		PluginManager.IsAnyVideoAdAvaileable("MENU");
		PluginManager.IsAnyVideoAdAvaileable("UNLOCK_LEVEL");
		
		waitForVideoOrOfferWallResponse = false;
		
		if (adsRemoved)
		{
			//block ad services again
			PluginManager.BlockAllAds();
		}
	}
	
	/// <summary>
	/// Cancel path: mirrors the failure handler, but reports ad_skipped, adds "cancel" to the
	/// analytics call, and shows a "watch the whole video" message.
	/// </summary>
	void VideoWatchingCanceled()
	{
		if(Instance.galmelorDebug)
			Debug.Log("[GalmeLor] VideoWatchingCanceled " + bonusType);

        HideWaitingScreen();
		AudioListener.volume = 1f;
		switch (bonusType)
		{

			case BonusType.temporaryUnlockLevel:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_skipped, ExponeaManager.VideoAdSource.unlock_level, String.Empty, LevelSelectBoardController.Instance.GetTemporaryUnlockLevelName());
				CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.temp_unlock_level, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel");
				break;
			
			case BonusType.refillEnergy:
				EnergyManager.Instance.VideoAdClosed();
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_skipped, ExponeaManager.VideoAdSource.get_lives, String.Empty, String.Empty);//"from the place you got lives/energy"
				if (LevelManager.Instance.isLevelLoaded)
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_free_hp, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel");
				}
				else
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_hp_in_ball_store, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel");
				}
				break;
			
			case BonusType.unlockMission:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_skipped, ExponeaManager.VideoAdSource.skip_mission, MissionsManager.Instance.GetMissionToUnlockByVideoAdName(), String.Empty); //id = missionName
				CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.skip_mission, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel");
				break;
			
			case BonusType.addDiamonds:
				ExponeaManager.Instance.TrackVideoAdEvents(ExponeaManager.Event.ad_skipped, ExponeaManager.VideoAdSource.add_diamonds, String.Empty, String.Empty);
				DiamondsManager.Instance.VideoAdClosed();
				break;
			
			case BonusType.addRevives:
				ReviveManager.Instance.VideoAdClosed();
				if (LevelManager.Instance.isLevelLoaded)
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.revive, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel");
				}
				else
				{
					CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_hearts_in_heart_store, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel");
				}
				break;
			
			case BonusType.addKeys:
				LevelKeysManager.Instance.VideoAdClosed();
				CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.get_keys_in_key_store, CMPInfocCalls.AdsType.reward_video, CMPInfocCalls.AdsAction.fail_show, true, adsRewardCounter, "cancel");
				break;

			default:
				break;
		}

		bonusType = BonusType.none;
		
		PluginManager.ShowPopup(Translator.GetValidatedString("Sorry"),
			Translator.GetValidatedString("NeedWatchWholeVideo"),
			Translator.GetValidatedString("Ok"));

		PluginManager.IsAnyVideoAdAvaileable("GAME");
		PluginManager.IsAnyVideoAdAvaileable("MENU");
		PluginManager.IsAnyVideoAdAvaileable("UNLOCK_LEVEL");
		
		waitForVideoOrOfferWallResponse = false;
		
		if (adsRemoved)
		{
			//block ad services again
			PluginManager.BlockAllAds();
		}
	}
	
	/// <summary>
	/// Linear search from product id to ProductName by array index. An unknown id grants nothing,
	/// but the waiting screen is still hidden. The isRestored flag does not change the handling.
	/// </summary>
	private void PurchaseSuccessful(string productId, bool isRestored)
	{
		for (int i = 0; i < inAppId.Length; i++)
		{
			if (productId.Equals(inAppId[i]))
			{
				SuccessfulBuyProduct((ProductName)i);
				break;
			}
		}

        // Hiding runs after SuccessfulBuyProduct so that a closeDailyBonusPopupOnHide set during
        // the grant is acted on in this same call.
        HideWaitingScreen();
	}

	/// <summary>
	/// Grants the purchased goods and reports them, then saves game data so the grant is persisted
	/// right away.
	/// </summary>
	private void SuccessfulBuyProduct(ProductName product, bool logEvent = true)
	{
		switch (product)
		{
			case ProductName.buyEnergyPack1:
				EnergyManager.Instance.AddEnergyIAppBuy(0);
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Buy_Purchased);
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.lives_10, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.buyEnergyPack2:
				EnergyManager.Instance.AddEnergyIAppBuy(1);
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Buy_Purchased);
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.lives_30, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.buyEnergyPack3:
				EnergyManager.Instance.AddEnergyIAppBuy(2);
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Buy_Purchased);
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.lives_50, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.smallDiamondsPack:
				// Buying any diamond pack permanently suppresses the lottery tutorial before the
				// diamonds are added.
				GameManager.Instance.shopTutorialController.NeverShowLotteryTutorial();
				DiamondsManager.Instance.AddSmallDiamondsPack();
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.small_diamond_pack, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.mediumDiamondsPack:
				GameManager.Instance.shopTutorialController.NeverShowLotteryTutorial();
				DiamondsManager.Instance.AddMediumDiamondsPack();
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.medium_diamond_pack, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.bigDiamondsPack:
				GameManager.Instance.shopTutorialController.NeverShowLotteryTutorial();
				DiamondsManager.Instance.AddBigDiamondsPack();
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.large_diamond_pack, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.revivePack1:
				ReviveManager.Instance.AddRevivesPack(0);
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.small_hearts_box, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.revivePack2:
				ReviveManager.Instance.AddRevivesPack(1);
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.medium_hearts_box, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.revivePack3:
				ReviveManager.Instance.AddRevivesPack(2);
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.large_hearts_box, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			// The skin purchase also adds 10 keys. If the purchase came from the daily bonus
			// board, the popup is marked to close once the waiting screen is hidden.
			case ProductName.boooaaaallSkin:
				Shop.Instance.UnlockBoooaaaallBall();
				
				LevelKeysManager.Instance.AddKeys(10);
				
				ReviveManager.Instance.ArrangeDailyBonusPopupAndCurrencyShop( true );
				Debug.LogError("BoardManager.Instance.GetLastBoard() = " + BoardManager.Instance.GetLastBoard());
				if( BoardManager.Instance.GetLastBoard() == BoardManager.Board.dailyBonus )
				{
					closeDailyBonusPopupOnHide = true;
				}
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.skinBoooaaaall, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.GetPurchaseScene());
				break;
			
			case ProductName.noAds:
				// Sets the game-level no-ads flag; this component's adsRemoved field is only read
				// in Start, so it is not changed here.
				GameManager.Instance.EnabledNoAds = true;
				ReviveManager.Instance.ArrangeDailyBonusPopupAndCurrencyShop( true );
				Debug.LogError("BoardManager.Instance.GetLastBoard() = " + BoardManager.Instance.GetLastBoard());
				if( BoardManager.Instance.GetLastBoard() == BoardManager.Board.dailyBonus )
				{
					closeDailyBonusPopupOnHide = true;
				}
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.noAds24h, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.GetPurchaseScene());
				break;
			
			case ProductName.keysPack1:
				LevelKeysManager.Instance.AddKeyPack(0);
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.keys_6, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.keysPack2:
				LevelKeysManager.Instance.AddKeyPack(1);
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.keys_20, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.keysPack3:
				LevelKeysManager.Instance.AddKeyPack(2);
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.keys_50, CMPInfocCalls.PurchaseAction.success, CMPInfocCalls.Scene.shop);
				break;

			// starterPack and proPack grant through DiamondsManager without a purchase analytics
			// call.
			case ProductName.starterPack:
				DiamondsManager.Instance.AddStarterPack();
				break;

			case ProductName.proPack:
				DiamondsManager.Instance.AddProPack();
				break;
		}

		GameDataManager.Instance.Save();
	}
	
	/// <summary>
	/// Shows the generic failure popup first, then maps the id to a product the same way
	/// PurchaseSuccessful does, for analytics only.
	/// </summary>
	private void PurchaseFailed(string productId)
	{
		PluginManager.ShowPopup(Translator.GetValidatedString("PurchaseFail"), Translator.GetValidatedString("TryAgainLater"), Translator.GetValidatedString("Ok"));
		
		for (int i = 0; i < inAppId.Length; i++)
		{
			if (productId.Equals(inAppId[i]))
			{
				FailedBuyProduct((ProductName)i);
				break;
			}
		}
		
		HideWaitingScreen();
	}

	/// <summary>
	/// Reports a failed purchase per product. starterPack and proPack have no case, so their
	/// failures produce only the popup.
	/// </summary>
	private void FailedBuyProduct(ProductName product)
	{
		switch (product)
		{
			case ProductName.buyEnergyPack1:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.lives_10, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.buyEnergyPack2:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.lives_30, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.buyEnergyPack3:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.lives_50, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.smallDiamondsPack:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.small_diamond_pack, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.mediumDiamondsPack:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.medium_diamond_pack, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.bigDiamondsPack:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.large_diamond_pack, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.revivePack1:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.small_hearts_box, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.revivePack2:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.medium_hearts_box, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.revivePack3:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.large_hearts_box, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.keysPack1:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.keys_6, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.keysPack2:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.keys_20, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.keysPack3:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.keys_50, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.Scene.shop);
				break;
			
			case ProductName.noAds:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.noAds24h, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.GetPurchaseScene());
				break;

			case ProductName.boooaaaallSkin:
				CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.skinBoooaaaall, CMPInfocCalls.PurchaseAction.fail, CMPInfocCalls.GetPurchaseScene());
				break;
				
		}
	}
	
	/// <summary>
	/// Restores the button label that RestoreInapps changed to "restoring..." and reports the
	/// outcome; the popup texts are fixed English strings, not translated.
	/// </summary>
	private void HandleRestoreInappsSuccessfullEvent()
	{
		restorePurchaseButtonTxt.text = "restore purchases";
		PluginManager.ShowPopup("Restore purchase", "Restore purchase successful", "OK");
		
		HideWaitingScreen();
	}

	private void HandleRestoreInappsFailEvent()
	{
		restorePurchaseButtonTxt.text = "restore purchases";
		PluginManager.ShowPopup("Restore purchase", "Restore purchase failed", "OK");
		
		HideWaitingScreen();
	}
	
	/// <summary>
	/// Runs once per successful initialization: it unsubscribes both init handlers, then fills
	/// every price label. priceTexts2 is read with the same index, so it needs at least as many
	/// slots as priceTexts.
	/// </summary>
	private void InitInappsSuccessfull()
	{
		inappsInitialized = true;
		PluginManager.InitInappsSuccessfullEvent -= InitInappsSuccessfull;
		PluginManager.InitInappsFailEvent -= InitInappsFailed;
		
		for (int i = 0; i < priceTexts.Length; i++)
		{
			if (priceTexts[i] != null)
			{
				// The loop index is cast to ProductName, so label i must belong to product i in
				// enum order.
				priceTexts[i].text = GetInAppFormattedPrice((ProductName)i);
			}

			if (priceTexts2[i] != null)
			{
				priceTexts2[i].text = GetInAppFormattedPrice((ProductName)i);
			}
		}

		// Unity's object truth test, so a missing or destroyed welcome offer controller is
		// skipped.
		if (WellcomeOfferController.Instance)
		{
			WellcomeOfferController.Instance.UpdatePrices();
		}
	}
	
	/// <summary>
	/// Only removes the init handlers, leaving inappsInitialized false so a later InitializeInapps
	/// call can try again.
	/// </summary>
	private void InitInappsFailed()
	{
		PluginManager.InitInappsSuccessfullEvent -= InitInappsSuccessfull;
		PluginManager.InitInappsFailEvent -= InitInappsFailed;
	}

	/// <summary>
	/// Refills the prices only when the first label is still empty, which is what
	/// GetInAppFormattedPrice returns before initialization. Every priceTexts entry must be
	/// assigned, because none is null-checked here.
	/// </summary>
	public void UpdatePricesForEmpty()
	{
		if (priceTexts.Length > 0)
		{
			if (priceTexts[0].text == String.Empty)
			{
				for (int i = 0; i < priceTexts.Length; i++)
				{
					priceTexts[i].text = GetInAppFormattedPrice((ProductName)i);
					
					if (priceTexts2[i] != null)
					{
						priceTexts2[i].text = GetInAppFormattedPrice((ProductName)i);
					}
				}
			}
		}
	}
	
	#region Public methods
	
	/// <summary>
	/// Defaults to true while the plugin is not ready, so review-gated content stays hidden until
	/// the plugin answers.
	/// </summary>
	public bool IsInReview()
	{
		if (PluginManager.IsPluginManagerReady)
		{
			return PluginManager.IsInReview();
		}

		return true;
	}
	
	/// <summary>
	/// Maps the bonus to its ad variant through videoVariants; for example, refillEnergy (2) checks
	/// "GAME".
	/// </summary>
	public bool IsVideoAvailable(BonusType bonus)
	{
		return IsAnyVideoAdAvaileable(videoVariants[(int)bonus]);
	}
	
	/// <summary>
	/// Starts a rewarded video for the given bonus. The waiting board is shown first and stays up
	/// until one of the video callbacks hides it.
	/// </summary>
	public void ShowVideo(BonusType bonus)
	{
		ShowWaitingScreen();
		
		if(Instance.galmelorDebug)
			Debug.Log("[GalmeLor] ShowVideo ::: bonus = " + bonus + ", variant = " + videoVariants[(int)bonus]);

        bonusType = bonus;

		string variant = videoVariants[(int)bonus];
		// In the editor there is no plugin, so the video is faked: audio is muted and success
		// fires 1.5 seconds later.
		if (Application.isEditor)
		{
			AudioListener.volume = 0;
			Invoke("VideoWatchedWithSuccess", 1.5f);
			return;
		}

		if (PluginManager.IsPluginManagerReady)
		{
			// Only one video request may be outstanding; while one is pending, a new call only
			// updates bonusType.
			if (!waitForVideoOrOfferWallResponse)
			{
				//activate 
				PluginManager.UnlockAllAds();
				
				AudioListener.volume = 0f;
				waitForVideoOrOfferWallResponse = true;
				
				// As in IsAnyVideoAdAvaileable, the video is requested under the main_menu state
				// and the caller's previous state is restored right after.
				var previousGameState = PluginManager.GetGameState();
				PluginManager.SetGameState(PMGameState.main_menu);
				PluginManager.ShowVideoForCoin(variant);
				PluginManager.SetGameState(previousGameState);
			}
		}
	}
	
	
	/// <summary>
	/// Clears a pending video request when no plugin callback has arrived: it hides the waiting
	/// board, restores audio and re-blocks ads. It does nothing when no request is pending.
	/// </summary>
	public void FixPMBugWithVideoEvents()
	{
		if (waitForVideoOrOfferWallResponse)
		{
			HideWaitingScreen();
            if (Instance.galmelorDebug)
				Debug.Log( "[GalmeLor] FixPMBugWithVideoEvents" );
            
			waitForVideoOrOfferWallResponse = false;
			AudioListener.volume = 1f;
			waitForVideoOrOfferWallResponse = false;
						
			if (adsRemoved)
			{
				//block ad services again
				PluginManager.BlockAllAds();
			}
		}
	}
	
	

	public void RegisterPush()
	{
		PluginManager.RegisterPush();
	}
	
	/// <summary>
	/// Sets the local notification.
	/// </summary>
	/// <param name="timeFromNowInSeconds">Time from now in seconds.</param>
	/// <param name="message">Message.</param>
	/// <param name="clearPrevious">If set to <c>true</c> clear previous.</param>
	public void SetLocalNotification(float timeFromNowInSeconds, string message, bool clearPrevious = true)
	{
		if (galmelorDebug)
			Debug.Log("[GalmeLor] .....PluginManager.ScheduleGameNotification: timeFromNowInSeconds = " + timeFromNowInSeconds + ", System.DateTime.Now.AddSeconds( timeFromNowInSeconds ) " + System.DateTime.Now.AddSeconds(timeFromNowInSeconds).ToLocalTime() + ", message = " + message + ", PM is ready: " + PluginManager.IsPluginManagerReady);

		// When the plugin is not ready nothing happens, not even the clearing. When it is ready,
		// clearing happens before the time check, so a delay of 1 second or less with
		// clearPrevious true only removes earlier notifications.
		if (PluginManager.IsPluginManagerReady)
		{
			if (clearPrevious)
			{
				PluginManager.ClearGameNotifications();
			}

			if (timeFromNowInSeconds > 1)
			{
				if (galmelorDebug)
					Debug.Log("[GalmeLor] <!>");
				
				// The fire time is local now plus the delay; for example, 3600 schedules the
				// message one hour from the call.
				PluginManager.ScheduleGameNotification(message, System.DateTime.Now.AddSeconds(timeFromNowInSeconds));
			}
		}
	}

	public void ClearLocalNotification()
	{
		if (galmelorDebug)
			Debug.Log("[GalmeLor] .....ClearLocalNotification");

		if (PluginManager.IsPluginManagerReady)
		{
			PluginManager.ClearGameNotifications();
		}
	}

	/// <summary>
	/// Always true in the editor. Otherwise the plugin's game state is temporarily set to main_menu
	/// for the query and then restored; the answer is false while the plugin is not ready.
	/// </summary>
	public bool IsAnyVideoAdAvaileable(string variant = "GAME")
	{
		if (Application.isEditor)
		{
			return true;
		}

		bool isAvailable = false;
		PMGameState gameState = PluginManager.GetGameState();
		
		PluginManager.SetGameState(PMGameState.main_menu); //set cache when user in menu, cause it is cache for game. in test android 0 sec., ios - 5 sec.
		isAvailable = PluginManager.IsPluginManagerReady ? PluginManager.IsAnyVideoAdAvaileable(variant) : false;
		PluginManager.SetGameState(gameState);
		
		return isAvailable;
	}

	/// <summary>
	/// Shows the cached game-over interstitial unless ads were bought or the plugin is not ready.
	/// </summary>
	public void ShowGameEndAd()
	{
		//safe way to disable endGame ad for ad was already shown - if we don't have correct list of cached ads
		if (adsRemoved)
		{
			return;
		}
		
		if(!PluginManager.IsPluginManagerReady)
			return;
        
        if( galmelorDebug )
            Debug.LogError( "[GalmeLor] Show ::: GAMEOVER_AD " + Time.time );
		PluginManager.ShowCachedAdWithVariant("GAMEOVER_AD");
		
		//cache new ad instad of default caching
		CancelInvoke("CacheGameEndAd");
		Invoke("CacheGameEndAd", .5f);
	}

	void CacheGameEndAd()
	{
		PluginManager.CacheAdWithVariant("GAMEOVER_AD");
	}

	void EditorDisableAdTest()
	{
		editorEndGameAdTest.SetActive(false);
	}
	
	/// <summary>
	/// Looks up the store id, analytics source and display name at the product's index. The waiting
	/// screen is shown before the range check.
	/// </summary>
	public void BuyProduct(ProductName product)
	{
		ShowWaitingScreen();
		if ((int)product >= inAppId.Length)
		{
			Debug.LogError("[GalmeLor] BuyProduct ::: product>=inAppId.Length ::: " + (int) product + " >= " + inAppId.Length + " ::: product = " + product);
			return;
		}

		PluginManager.BuyInapp(inAppId[(int)product], inAppSource[(int)product].ToString(), inAppItemName[(int)product]);
	}
	
	/// <summary>
	/// restoringInapps stays true for one second after a restore starts, since a restore can
	/// deliver several callbacks.
	/// </summary>
	public void RestoreInapps()
	{
		ShowWaitingScreen();
		restorePurchaseButtonTxt.text = "restoring...";
		restoringInapps = true;
		Invoke("DisableRestoringInapps", 1f);//because for restore purchase we will get multiple callbacks
		
		PluginManager.RestoreInapps();
		
		ShowWaitingScreen();
	}
	
	#region GameCenter
	
	/// <summary>
	/// Leaderboard calls pass the name from leaderboardsNames at the enum's index; the other Game
	/// Center calls forward straight to the plugin.
	/// </summary>
	public void ShowLeaderboard(LeaderboardName leaderboard = LeaderboardName.PlayerLevel)
	{
		if (galmelorDebug)
			Debug.Log("[GalmeLor] ShowLeaderboard");
		PluginManager.ShowLeaderboard(leaderboardsNames[(int) leaderboard]);
	}
	
	public void ReportScore(int score, LeaderboardName leaderboard)
	{
		PluginManager.ReportScore(score, leaderboardsNames[(int) leaderboard]);
	}

	public void ShowAchievements()
	{
		PluginManager.ShowAchievements();
	}
	public bool GameCenterIsSignedIn()
	{
		return PluginManager.GameCenterIsSignedIn();
	}
	
	public void GameCenterLogIn()
	{
		PluginManager.GameCenterLogIn();
	}

	public void GameCenterLogOut()
	{
		PluginManager.GameCenterLogOut();
	}
	
	#endregion
	
	/* share */

	string pmShareString = "Download this game for free at: $URL";
	/// <summary>
	/// Shares the current screenshot path plus a message whose $URL placeholder is replaced with
	/// the plugin's app link, then returns from the share board without feedback.
	/// </summary>
	public void ShowShare()
	{
		string[] shareItems = new string[]
		{
			ScreenshotController.Instance.ScreenshotPath,
			pmShareString.Replace("$URL", PluginManager.GetAppLink())
		};

		Debug.Log("PluginManager.OpenSharePanel: shareItems[0] = " + shareItems[0] + ", shareItems[1] = " + shareItems[1]);
		PluginManager.OpenSharePanel(shareItems);
		ScreenshotController.Instance.BackFromShareBoardSilent();
	}
	
	#endregion

	#region Ad functions
	/// <summary>
	/// Polls each entry of videoVariants in turn. The check is repeated every half second, and a
	/// variant is given up on after six waits (counter 5,4,3,2,1 continue, 0 breaks), about three
	/// seconds. Ten entries can therefore take about thirty seconds before the game-over ad is
	/// cached.
	/// </summary>
	IEnumerator CacheAdsOnAppStartsCor()
	{
		for (int i = 0; i < videoVariants.Length; i++)
		{
			int counter = 5;
			while (!IsAnyVideoAdAvaileable(videoVariants[i]))
			{
				yield return new WaitForSeconds(.5f);
				if (counter-- <= 0)
				{
					break;
				}
			}
		}
        CacheGameEndAd();
    }
	
	/// <summary>
	/// Counts and reports each displayed interstitial as an end-of-level ad and restores audio; the
	/// provider name is not used.
	/// </summary>
	void InterstitialDisplayedCallback(string provider)
	{
		IncreaseCounterInterstitial();
		CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.end_of_level, CMPInfocCalls.AdsType.interstitial, CMPInfocCalls.AdsAction.succes_show, true, adsInterstitialCounter);
		AudioListener.volume = 1f;
	}
	
	/// <summary>
	/// Reports a click on the interstitial without changing the counter.
	/// </summary>
	void InterstitialClickedCallback(string provider)
	{
		CMPInfocCalls.Ads(CMPInfocCalls.AdsScene.end_of_level, CMPInfocCalls.AdsType.interstitial, CMPInfocCalls.AdsAction.click_add, true, adsInterstitialCounter);
		AudioListener.volume = 1f;
	}
	#endregion

	#region Ads counters

	/// <summary>
	/// Both increment methods reset the counters when the stored UTC day of year differs from
	/// today's, then persist. For example, a last day of the 64th and a call on the 65th resets
	/// both counters to 0, and this one becomes 1. Only the day of year is compared, not the year.
	/// </summary>
	void IncreaseCounterInterstitial()
	{
		if (lastAdDay.DayOfYear != DateTime.UtcNow.DayOfYear)
		{
			ResetAdsCounters();
		}
		
		adsInterstitialCounter++;
		
		SaveAdsCounterData();
	}

	void IncreaseCounterReward()
	{
		if (lastAdDay.DayOfYear != DateTime.UtcNow.DayOfYear)
		{
			ResetAdsCounters();
		}
		
		adsRewardCounter++;
		
		SaveAdsCounterData();
	}

	/// <summary>
	/// Resets both counters together and stamps today's UTC date as the new counting day.
	/// </summary>
	void ResetAdsCounters()
	{
		lastAdDay = System.DateTime.UtcNow;
		adsRewardCounter = adsInterstitialCounter = 0;
	}

	/// <summary>
	/// A stored date of "0" means no date was ever saved, so counting starts today. Otherwise the
	/// ToBinary value is turned back into a DateTime; the counters come from their own keys.
	/// </summary>
	void LoadAdsCounterData()
	{
		Int64 l_InfocAdsDate = Convert.ToInt64(GameDataManager.PlayerPrefsGetString(INFOC_ADS_DATE, "0"));

		if (l_InfocAdsDate == 0)
		{
			lastAdDay = System.DateTime.UtcNow;
		}
		else
		{
			lastAdDay = System.DateTime.FromBinary(l_InfocAdsDate);
		}

		adsInterstitialCounter = GameDataManager.PlayerPrefsGetInt(INFOC_INTER_COUNTER);
		adsRewardCounter = GameDataManager.PlayerPrefsGetInt(INFOC_REWARD_COUNTER);
	}

	void SaveAdsCounterData()
	{
		GameDataManager.PlayerPrefsSetString(INFOC_ADS_DATE, lastAdDay.ToBinary().ToString());
		GameDataManager.PlayerPrefsSetInt(INFOC_INTER_COUNTER, adsInterstitialCounter);
		GameDataManager.PlayerPrefsSetInt(INFOC_REWARD_COUNTER, adsRewardCounter);
	}

	#endregion
	
	#region Inapps
	/// <summary>
	/// Subscribes the init handlers and asks the plugin to load all product ids. Once
	/// initialization has succeeded it does nothing, which makes the delayed retry from Start
	/// harmless.
	/// </summary>
	void InitializeInapps()
	{
		if (!inappsInitialized)
		{
			PluginManager.InitInappsSuccessfullEvent += InitInappsSuccessfull;
			PluginManager.InitInappsFailEvent += InitInappsFailed;
			PluginManager.InitInapps(inAppId);
		}
	}

	void DisableRestoringInapps()
	{
		restoringInapps = false;
	}

	/// <summary>
	/// In the editor it returns the debug price for the product, or empty past the table. On device
	/// it stays empty until the plugin is ready and in-apps are initialized, and returns "-" for an
	/// index past inAppId.
	/// </summary>
	public string GetInAppFormattedPrice(ProductName product)
	{
		string price = String.Empty;

		if (Application.isEditor)
		{
			if ((int)product < debugPricesForEditor.Length)
			{
				price = debugPricesForEditor[(int)product];
			}
			else
			{
				price = string.Empty;
			}
			return price;
		}
		
		if (PluginManager.IsPluginManagerReady && inappsInitialized)
		{
			if ((int) product < inAppId.Length)
			{
				price = PluginManager.GetInappFormattedPrice(inAppId[(int) product]);
			}
			else
			{
				price = "-";
			}
		}

		Debug.Log("GetInAppFormattedPrice: product = " + product + ", price = " + price + ", inappsInitialized = " + inappsInitialized);
		
		return price;
	}
	#endregion

	
	/// <summary>
	/// The waiting board doubles as the spinner for purchases, restores and video requests.
	/// </summary>
	void ShowWaitingScreen()
	{
        BoardManager.Instance.SwitchBoard(BoardManager.Board.waitingForIAP);
	}

	/// <summary>
	/// Returns from the waiting board only if it is the current board, so callbacks that did not
	/// show it leave navigation alone. A pending daily bonus close is then completed through
	/// ReviveManager.
	/// </summary>
	void HideWaitingScreen()
	{
		if (Instance.galmelorDebug)
			Debug.LogError( "HideWaitingScreen ::: currentBoard = " + BoardManager.Instance.currentBoard ); 
		if (BoardManager.Instance.currentBoard == BoardManager.Board.waitingForIAP)
		{
			BoardManager.Instance.BackBoard();
			
			if( closeDailyBonusPopupOnHide ) 
			{
				closeDailyBonusPopupOnHide = false;
				ReviveManager.Instance.ReviveDailyBonusButtonOk();
			}
		}
	}
	
	/// <summary>
	/// Values are indices into videoVariants, so each new bonus needs a variant at the same
	/// position.
	/// </summary>
	public enum BonusType
	{
		none = 0,
		temporaryUnlockLevel = 1,
		refillEnergy = 2,
		unlockMission = 3,
		addDiamonds = 4,
		addRevives = 5,
		addKeys = 6,
	};

	/// <summary>
	/// Set by the skin and no-ads purchases when the daily bonus board was last shown; consumed and
	/// cleared by HideWaitingScreen.
	/// </summary>
	bool closeDailyBonusPopupOnHide;
}
