// The plugin manager on Android: local parameters from Resources/LocalParameters, the remote config from
// their xml_url, inapps through AndroidStoreKitProvider. Stands in for the native popups, leaderboards,
// achievements, sign-in and local notifications (no device services here): they are logged.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the store provider, the keys last passed to InitInapps and a restore flag; the flag lets
/// one pair of store inventory callbacks serve both the first query and a restore.
/// </summary>
public class AndroidPluginManager : PlatformPluginManager
{
	/// <summary>
	/// Null until InitUtilityProviders has run; each inapp and store-page method here forwards to
	/// it.
	/// </summary>
	private AndroidStoreKitProvider storeKit;

	/// <summary>
	/// Set by InitInapps. While it is null, RestoreInapps fails at once without asking the store.
	/// </summary>
	private string[] inappKeys;

	/// <summary>
	/// True from RestoreInapps until the store's next inventory answer. InappsQueried and
	/// InappsQueryFailed read it to choose restore or init callbacks, and clear it first.
	/// </summary>
	private bool restoringInapps;

	public override void Initialize()
	{
		TextAsset localConfig = Resources.Load<TextAsset>("LocalParameters");
		// A missing LocalParameters asset gives an empty dictionary, so later lookups find no keys
		// instead of hitting a null dictionary.
		localParameters = localConfig != null ? XmlLoader.Parse(localConfig.text) : new Dictionary<string, string>();
		TryGetString(localParameters, "xml_url", out xmlUrl);
		actualVersion = PM.Utils.PMNativeUtils.GetAppVersion();
		actualVersionParts = ParseVersion(actualVersion);

		// Created with its component attached and parented under the manager before
		// base.Initialize runs, so XmlLoader.instance already exists for anything base.Initialize
		// starts.
		XmlLoader.instance = new GameObject("XmlLoader", new Type[] { typeof(XmlLoader) }).GetComponent<XmlLoader>();
		XmlLoader.instance.transform.parent = transform;

		base.Initialize();
		IsInitialized();
	}

	protected override void InitUtilityProviders()
	{
		// The GameObject constructor adds the listed component. The provider gets this transform
		// as parent and the base64EncodedPublicKey local parameter.
		GameObject gameObject = new GameObject("AndroidStoreKitProvider", new Type[] { typeof(AndroidStoreKitProvider) });
		storeKit = gameObject.GetComponent<AndroidStoreKitProvider>();
		storeKit.Initialize(transform, new string[] { PluginManager.GetLocalParameter("base64EncodedPublicKey") });
		// Purchase results go straight to the base handlers; inventory answers go through
		// InappsQueried or InappsQueryFailed, which tell a restore from an init.
		storeKit.PurchaseSucesfullEvent += OnPurchaseSucesfull;
		storeKit.PurchaseFailEvent += OnPurchaseFail;
		storeKit.InitInappsSuccessfullEvent += InappsQueried;
		storeKit.InitInappsFailEvent += InappsQueryFailed;
		storeKit.DisableAllTouchesEvent += OnDisableAllTouches;
		storeKit.EnableAllTouchesEvent += OnEnableAllTouches;
	}

	protected override void InitAdProviders()
	{
		CacheAd(lastAd);
	}

	protected override bool TryShowAd(Ad ad)
	{
		return TryInvokeAd(ad);
	}

	#region Inapps

	public override void InitInapps(string[] keys)
	{
		// The keys are stored before the query, so a later RestoreInapps can see that InitInapps
		// has run.
		inappKeys = keys;
		storeKit.InitInapps(keys);
	}

	public override void BuyInapp(string key)
	{
		storeKit.BuyInapp(key);
	}

	public override void BuyInapp(string key, string type, string offerName)
	{
		storeKit.BuyInapp(key, type, offerName);
	}

	public override bool IsInappBought(string key)
	{
		return storeKit.IsInappBought(key);
	}

	public override string GetInappPrice(string key, bool getFormattedPrice, out string priceSymbol)
	{
		return storeKit.GetInappPrice(key, getFormattedPrice, out priceSymbol);
	}

	/// Restoring asks the store for the inventory again: its owned purchases come back as purchases,
	/// and the answer ends the restore.
	public override void RestoreInapps()
	{
		// Before InitInapps, or while the plugin manager isn't ready, the restore fails at once
		// and restoringInapps stays as it was.
		if (inappKeys == null || !IsPluginManagerReady)
		{
			OnRestoreInappsFail();
			return;
		}
		// The flag is set before the store call, so an answer that arrives during that call is
		// still treated as the end of the restore.
		restoringInapps = true;
		storeKit.RestoreInapps();
	}

	private void InappsQueried()
	{
		if (restoringInapps)
		{
			restoringInapps = false;
			OnRestoreInappsSuccesssfull();
		}
		else
		{
			OnInitInappsSuccessfull();
		}
	}

	private void InappsQueryFailed()
	{
		if (restoringInapps)
		{
			restoringInapps = false;
			OnRestoreInappsFail();
		}
		else
		{
			OnInitInappsFail();
		}
	}

	public override void DisplayAppInStore(string appId)
	{
		storeKit.DisplayAppInStore(appId);
	}

	public override void DisplayAppInStore(string appId, string campaignId, string affiliateId)
	{
		storeKit.DisplayAppInStore(appId, campaignId, affiliateId);
	}

	public override string GetAppLink()
	{
		// Builds the store details page address from the appId local parameter.
		return "https://play.google.com/store/apps/details?id=" + PluginManager.GetLocalParameter("appId");
	}

	#endregion

	#region Native popups

	public override void ShowPopup(string title, string message, string[] buttons)
	{
		// string.Join needs a non-null buttons array: null throws ArgumentNullException before
		// anything is logged.
		Debug.Log("[Popup] " + title + ": " + message + " [" + string.Join(", ", buttons) + "]");
	}

	public override void ShowPrompt(string title, string message, string[] placeHolders, bool autocomplete)
	{
		Debug.Log("[Prompt] " + title + ": " + message);
	}

	/// The update popup is logged and closed.
	public override void ShowUpdatePopup()
	{
		Debug.Log("[Popup] update: " + updateString);
		// The finish callback is raised right after logging, as if the player had closed the
		// popup.
		OnUpdatePopupFinnished();
	}

	protected override void PrepareUpdatePopup(string actualVersionOnAppstore)
	{
	}

	public override bool ShowMailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		Debug.Log("[Mail] no mail composer: " + toAddress + " " + subject);
		// False tells the caller that no composer was shown.
		return false;
	}

	public override bool ShowMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType,
	                                                    string attachmentFilename, string toAddress, string subject,
	                                                    string body, bool isHTML)
	{
		Debug.Log("[Mail] no mail composer: " + toAddress + " " + subject);
		return false;
	}

	public override void BlockBackFromBackground()
	{
		Debug.Log("BlockBackFromBackground");
	}

	#endregion

	#region Sign-in, leaderboards and achievements (no service here)

	public override bool IsSocialGamingSignedIn()
	{
		return false;
	}

	public override bool GameCenterIsSignedIn()
	{
		// Mirrors IsSocialGamingSignedIn, so both checks answer false.
		return IsSocialGamingSignedIn();
	}

	public override void GameCenterLogIn()
	{
		Debug.Log("[Sign-in] no sign-in service");
		// Each login attempt ends at once with the login-failed callback.
		OnLoginInGCFail();
	}

	/// Signing out of the platform's games service: the plugin manager reports it logged out.
	public override void GameCenterLogOut()
	{
		Debug.Log("[Sign-in] signed out");
		OnLoggedOutGC();
	}

	public override string GetGameCenterPlayerName()
	{
		return string.Empty;
	}

	public override void ShowLeaderboard(string leaderboardId, LeaderboardTimeScope timeScope)
	{
		Debug.Log("[Leaderboard] show " + leaderboardId + " " + timeScope);
	}

	public override void ShowLeaderboards(LeaderboardTimeScope timeScope)
	{
		Debug.Log("[Leaderboard] show all " + timeScope);
	}

	public override void ReportScore(int score, string leaderboardId)
	{
		Debug.Log("[Leaderboard] score " + score + " to " + leaderboardId);
	}

	public override void GetWorldRank(string leaderboard)
	{
		Debug.Log("[Leaderboard] world rank of " + leaderboard);
	}

	public override bool IsAchievementReached(string achievementId)
	{
		// No achievement is ever reported as reached.
		return false;
	}

	public override void ReportAchievement(string achievementId, float percent)
	{
		Debug.Log("[Achievements] " + achievementId + " " + percent + "%");
	}

	public override void ResetAchievements()
	{
		Debug.Log("[Achievements] reset");
	}

	public override void ShowAchievements()
	{
		Debug.Log("[Achievements] show");
	}

	#endregion

	#region Local notifications

	/// <summary>
	/// Logs the delay in seconds and the message; nothing is scheduled.
	/// </summary>
	public void ScheduleLocalNotif(string message, int secondsFromNow)
	{
		Debug.Log("[Notifications] scheduled in " + secondsFromNow + " s: " + message);
	}

	public void ClearLocalNotifs()
	{
		Debug.Log("[Notifications] scheduled notifications cleared");
	}

	#endregion
}
