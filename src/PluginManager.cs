// The plugin manager as the game calls it: static members over the platform plugin manager that
// StartPluginManager creates once (AndroidPluginManager, kept across scenes). Its events take
// subscribers before the start; the instance's events are passed on to them.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member except StartPluginManager first checks that the platform manager exists, and before
/// the start it either does nothing or returns a fallback: false, an empty string, "0", "Unknown",
/// PMGameState.main_menu or PMDeviceType.Unknown. So calls made too early are dropped without an
/// error. StartPluginManager must run once to bring the forwarding and the platform calls to life.
/// Parameters are read from the remote config first and then from the local parameters. The local
/// parameters work even before the start, because they are read through a static call.
/// </summary>
public static class PluginManager
{
	/// <summary>
	/// Stays null until StartPluginManager runs; every member below checks it for null.
	/// </summary>
	private static PlatformPluginManager instance;

	public static event AdAction PluginManagerIsReadyEvent;

	public static event AdAction<string, bool> PurchaseInappSucesfullEvent;

	public static event AdActionString PurchaseInappFailEvent;

	public static event AdAction RestoreInappsSuccessfullEvent;

	public static event AdAction RestoreInappsFailEvent;

	public static event AdAction InitInappsSuccessfullEvent;

	public static event AdAction InitInappsFailEvent;

	public static event AdActionInt VideoWatchedWithSuccessEvent;

	public static event AdAction FailWhileWathchingVideoEvent;

	public static event AdAction VideoWatchingCancelledEvent;

	public static event AdActionString InterstitialDisplayedEvent;

	public static event AdActionString InterstitialClickedEvent;

	public static event AdAction DisableAllTouchesEvent;

	public static event AdAction EnableAllTouchesEvent;

	public static event AdAction LoggedOutGC;

	/// Creates the plugin manager of the platform, joins its events and initializes it.
	public static void StartPluginManager()
	{
		// A second call returns here, so each event gets only one forwarding handler and only one
		// GameObject is made; a second handler would raise every static event twice.
		if (instance != null)
			return;
		GameObject gameObject = new GameObject("PluginManager");
		// Keeps the object, and with it the joined handlers, alive when scenes load.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		instance = gameObject.AddComponent<AndroidPluginManager>();

		// Each handler reads the static event at the moment the instance fires it, so subscribers
		// added or removed after the start are still reached; the null check means nothing happens
		// when no one listens.
		instance.PluginManagerIsReadyEvent += delegate { if (PluginManagerIsReadyEvent != null) PluginManagerIsReadyEvent(); };
		// The names differ between the two sides: the instance's PurchaseSucesfullEvent feeds
		// PurchaseInappSucesfullEvent here, and LoggedOutGCEvent below feeds LoggedOutGC.
		instance.PurchaseSucesfullEvent += delegate(string key, bool isRestored) { if (PurchaseInappSucesfullEvent != null) PurchaseInappSucesfullEvent(key, isRestored); };
		instance.PurchaseFailEvent += delegate(string key) { if (PurchaseInappFailEvent != null) PurchaseInappFailEvent(key); };
		instance.RestoreInappsSuccessfullEvent += delegate { if (RestoreInappsSuccessfullEvent != null) RestoreInappsSuccessfullEvent(); };
		instance.RestoreInappsFailEvent += delegate { if (RestoreInappsFailEvent != null) RestoreInappsFailEvent(); };
		instance.InitInappsSuccessfullEvent += delegate { if (InitInappsSuccessfullEvent != null) InitInappsSuccessfullEvent(); };
		instance.InitInappsFailEvent += delegate { if (InitInappsFailEvent != null) InitInappsFailEvent(); };
		instance.VideoWatchedWithSuccessEvent += delegate(int points) { if (VideoWatchedWithSuccessEvent != null) VideoWatchedWithSuccessEvent(points); };
		instance.FailWhileWathchingVideoEvent += delegate { if (FailWhileWathchingVideoEvent != null) FailWhileWathchingVideoEvent(); };
		instance.VideoWatchingCancelledEvent += delegate { if (VideoWatchingCancelledEvent != null) VideoWatchingCancelledEvent(); };
		instance.InterstitialDisplayedEvent += delegate(string provider) { if (InterstitialDisplayedEvent != null) InterstitialDisplayedEvent(provider); };
		instance.InterstitialClickedEvent += delegate(string provider) { if (InterstitialClickedEvent != null) InterstitialClickedEvent(provider); };
		instance.DisableAllTouchesEvent += delegate { if (DisableAllTouchesEvent != null) DisableAllTouchesEvent(); };
		instance.EnableAllTouchesEvent += delegate { if (EnableAllTouchesEvent != null) EnableAllTouchesEvent(); };
		instance.LoggedOutGCEvent += delegate { if (LoggedOutGC != null) LoggedOutGC(); };

		// Runs only after every handler is joined, so any event raised while it initializes
		// already has a handler to pass it on.
		instance.Initialize();
	}

	public static bool IsPluginManagerReady
	{
		// False before the start, whatever the platform would say.
		get { return instance != null && instance.IsPluginManagerReady; }
	}

	#region Parameters

	/// Value of the remote config, empty when it has no such key.
	public static string GetRemoteParameter(string key)
	{
		// Returns empty before the start, so GetParameter then falls back to the local value.
		return instance != null ? Find(instance.RemoteParameters, key) : string.Empty;
	}

	/// Value of the local parameters, empty when they have no such key.
	public static string GetLocalParameter(string key)
	{
		// Needs no instance, because the local parameters are read through a static call.
		return Find(PlatformPluginManager.GetLocalParameters(), key);
	}

	/// The local key whose value is value (an inapp's key from its store id), null when none is.
	public static string GetLocalParameterKey(string value)
	{
		Dictionary<string, string> parameters = PlatformPluginManager.GetLocalParameters();
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> item in parameters)
			{
				// Returns the first match in the dictionary's enumeration order; Dictionary does
				// not fix that order, so when two keys share a value either key may come back.
				if (item.Value == value)
					return item.Key;
			}
		}
		return null;
	}

	/// Remote value, or the local one when the remote config has none.
	public static string GetParameter(string key)
	{
		string value = GetRemoteParameter(key);
		// An empty remote value counts as missing. For example, a remote "" with a local "5" gives
		// "5", while a remote "3" gives "3" whatever the local value is.
		return value != string.Empty ? value : GetLocalParameter(key);
	}

	private static string Find(Dictionary<string, string> parameters, string key)
	{
		string value;
		// A key that is present but holds a null value also gives an empty string, so callers
		// never get null from here. A null key makes TryGetValue throw.
		if (parameters != null && parameters.TryGetValue(key, out value) && value != null)
			return value;
		return string.Empty;
	}

	#endregion

	#region Inapps

	public static void InitInapps(string[] keys)
	{
		if (instance != null)
			instance.InitInapps(keys);
	}

	public static void BuyInapp(string key, string type, string offerName)
	{
		if (instance != null)
			instance.BuyInapp(key, type, offerName);
	}

	public static void RestoreInapps()
	{
		if (instance != null)
			instance.RestoreInapps();
	}

	public static bool IsInappBought(string key)
	{
		return instance != null && instance.IsInappBought(key);
	}

	public static void UnlockInapp(string key)
	{
		if (instance != null)
			instance.UnlockInapp(key);
	}

	/// Price of the inapp with its currency, "0" until the store answered.
	public static string GetInappFormattedPrice(string key)
	{
		string priceSymbol;
		// The currency symbol returned through the out parameter is dropped; only the formatted
		// string is passed on.
		return instance != null ? instance.GetInappPrice(key, true, out priceSymbol) : "0";
	}

	public static void DisplayAppInStore(string appId)
	{
		if (instance != null)
			instance.DisplayAppInStore(appId);
	}

	#endregion

	#region Ads

	public static bool IsAnyVideoAdAvaileable(string variant)
	{
		return instance != null && instance.IsAnyVideoAdAvaileable(variant);
	}

	public static void ShowVideoForCoin(string variant)
	{
		// The second argument of the platform call is always false from here.
		if (instance != null)
			instance.ShowVideoForCoin(variant, false);
	}

	public static void CacheAdWithVariant(string adVariant)
	{
		if (instance != null)
			instance.CacheAdWithVariant(adVariant);
	}

	public static void ShowCachedAdWithVariant(string adVariant)
	{
		if (instance != null)
			instance.ShowCachedAdWithVariant(adVariant);
	}

	public static void BlockAllAds()
	{
		if (instance != null)
			instance.BlockAllAds();
	}

	public static void UnlockAllAds()
	{
		if (instance != null)
			instance.UnlockAllAds();
	}

	public static void BlockAdsAfterBuyingInapp()
	{
		if (instance != null)
			instance.BlockAdsAfterBuyingInapp();
	}

	public static void SetGameState(PMGameState state)
	{
		if (instance != null)
			instance.SetGameState(state);
	}

	public static PMGameState GetGameState()
	{
		// main_menu stands as the state until the platform manager exists.
		return instance != null ? instance.GetGameState() : PMGameState.main_menu;
	}

	#endregion

	#region Social and device

	public static void ShowPopup(string title, string message, string button)
	{
		// The single button text is wrapped in a one-element array for the platform call.
		if (instance != null)
			instance.ShowPopup(title, message, new string[] { button });
	}

	public static void ShowLeaderboard(string leaderboardId)
	{
		// The time scope is always all-time; callers cannot choose another.
		if (instance != null)
			instance.ShowLeaderboard(leaderboardId, LeaderboardTimeScope.AllTime);
	}

	public static void ReportScore(int score, string leaderboardId)
	{
		if (instance != null)
			instance.ReportScore(score, leaderboardId);
	}

	public static void ShowAchievements()
	{
		if (instance != null)
			instance.ShowAchievements();
	}

	public static bool GameCenterIsSignedIn()
	{
		return instance != null && instance.GameCenterIsSignedIn();
	}

	public static void GameCenterLogIn()
	{
		if (instance != null)
			instance.GameCenterLogIn();
	}

	public static void GameCenterLogOut()
	{
		if (instance != null)
			instance.GameCenterLogOut();
	}

	public static string GetAppLink()
	{
		return instance != null ? instance.GetAppLink() : string.Empty;
	}

	public static void OpenSharePanel(string[] items)
	{
		if (instance != null)
			instance.OpenSharePanel(items);
	}

	public static bool IsInReview()
	{
		return instance != null && instance.IsInReview();
	}

	public static PMDeviceType GetDeviceType()
	{
		return instance != null ? instance.GetDeviceType() : PMDeviceType.Unknown;
	}

	public static string GetDeviceTypeString()
	{
		return instance != null ? instance.GetDeviceTypeString() : "Unknown";
	}

	public static string GetDeviceLocalization()
	{
		return instance != null ? instance.GetDeviceLocalization() : string.Empty;
	}

	#endregion

	#region Notifications

	public static void RegisterPush()
	{
		if (instance != null)
			instance.RegisterPush();
	}

	public static void ScheduleGameNotification(string message, DateTime fireDate)
	{
		// The third argument is always null from here.
		if (instance != null)
			instance.ScheduleGameNotification(message, fireDate, null);
	}

	public static void ClearGameNotifications()
	{
		if (instance != null)
			instance.ClearGameNotifications();
	}

	#endregion
}
