using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using ValvitixExtension;
using PM.Utils;
using MiniJSON;
using KVDictionary = System.Collections.Generic.Dictionary<string, string>;
using StringObjectDict = System.Collections.Generic.Dictionary<string, object>;

/// Abstract class that implement common methods between all supported platforms
/**
 * Every method signed as virtual is able to be overrided in future. That means every platform will
 * implement his own version of it. Some methods could have common implementation and that methods are not signed as virtual.
 */
public abstract class PlatformPluginManager : MonoBehaviour, IPlatformPluginManager
{

	protected DateTime lastConfigRefresh = DateTime.Now;

	protected DateTime lastAppInstalledRefresh = DateTime.Now;

	protected float configRefreshDelay = 10f;

	public Dictionary<string,string> RemoteParameters {
		get {
			return remoteParameters;
		}
	}

	public List<PMPush> PMPushes {
		get {
			return pushesQueue;
		}
	}

	protected static string xmlUrl = String.Empty;

	public static string XmlUrl {
		get {
			return xmlUrl;
		}
	}

	public Dictionary<string,string> LocalParameters {
		get {
			return localParameters;
		}
	}
	
	public static Dictionary<string,string> GetLocalParameters()
	{
		if (instance != null)
			return instance.localParameters;

		return null;
	}

	//! Invoked each time the remote parameters were changed
	/*!
	 * Invoked after the config was interpreted, both when a config was loaded from server
	 * and when the local config was used
	 */
	public static AdAction ConfigurationWasChangedEvent;

	/*! Container for remote parameters readed from server*/
	protected Dictionary<string,string> remoteParameters;

	/*! Parameters for blocking ads on some providers **/
	public string[] BlockedProviders;
	/*! Local XML config that was readed from main bundle of from sandbox*/
	protected Dictionary<string,string> localXML;
	
	/*! Local parameters of the application*/
	protected Dictionary<string,string> localParameters;

	private static PlatformPluginManager instance;

	/*! Language readed from Mobile appstore. It is used when country of user is defined **/
	protected string appstoreLang;
	/*! Language readed from operating system*/
	protected string androidLang;
	/*! Time before showing of first ad */
	protected float timeOfLaunch = 30f;

	/*! Bool determine are we use cached ad. Cached ad is ad which is displayed with no delay after pressing button.*/
	protected bool isCachedAd;
	/*! Counter of ad fails */
	protected int failCounter = 0;
	/*! Counter of banner fails */
	protected int failBannerCounter = 0;
	/*! Bool determine are plugin manager was initialized */
	protected bool isInitialized = false;
	/*! Internal bool determine is XML was readed from server*/
	protected bool isXMLReaded = false;
	/*! Determine are XML is currently reading */
	protected bool readingXML = false;
	/*! Application id read from the remote config */
	protected string appId = String.Empty;
	/*! Interval of config updates in hours */
	protected float xmlUpdateIntervalHours = 2f; //default value
	/*! last time stamp of ad. 
	 * Some ad could be red line or other which will change time scope. To prevent this it is better to stamp time when ad was displayed
	 */
	protected float lastTimeOfShowingAd = -1000f; //default
	protected Ad lastAd = new Ad(String.Empty);
	/*! Bool semaphore which determine ad is currently showed and no one ad could be showed until this semapore is on*/
	protected PMSemafor adShowed;
	/*! Bool semaphore which determine more games dialog is currently showed and no one ad could be showed until this semapore is on*/
	protected bool moreGamesShowed;
	/*! 
	 * String which determne actual version. Every if statment about secrets ads can compare 
	 * versions and display new feature when version number will be overwitten by version number from server 
	 */
	protected string actualVersion = "0.0";
	/*! 
	 * Actual version transrformed into Int table. 
	 */
	protected int[] actualVersionParts = new int[2];
	/*! 
	 * Version of the app on appstore. That version is defined in the remote config and will be updated during app update
	 */
	protected string actualVersionOnAppstore = "0.0";
	/*! 
	 * Version on appstore transrformed into Int table. 
	 */
	protected int[] actualVersionOnAppstoreParts = new int[2];

	protected bool[] functionalityMatrix = new bool[Enum.GetNames(typeof(PMFunctionality)).Length];
	/*! Current state of the game */
	protected PMGameState gameState = PMGameState.main_menu;
	/*! Flag which determine is one of In App procedure was initialized*/
	protected bool buyingInAppInProgress;
	/*! Semaphore for hiding and displaying game center contents*/
	protected bool gameCenterDisplayed;
	/*! Semaphore for hiding and displaying etceters content*/
	protected bool etceteraDisplayed;
	/*!time of the first session*/
	protected float sessionTime;
	/*!start session time*/
	protected float sessionStartTime;
	/*! Time when the version on appstore was changed **/
	protected DateTime timeOfChangeVersion;
	/*! Text from xml file which is below "Update populup"**/
	protected string updateString;
	/*! Semaphore which determine are double ad is enable or disable. See backdoor **/
	protected bool doubleAdsOn = false;
	/*! Delay between attempts to cache video */
	protected float autoCacheDelay = 1.5f;
	/*! Delay of ad after coming back from background */
	protected float pmBackgroundDelayAd = 30f;
	/*! Refresh time of cross promotion */
	protected float CPRefreshTime = 10f;
	/*! Delay of rate popup after coming back from background */
	protected float backgroundRateTime = 1f;
	/*! Time when notifications from config were read */
	protected DateTime readingConfigTime = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
	/*! Time when application went to background */
	protected DateTime backgroundBeginTime = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
	/*! BackdoorSemafor  */
	private int backdoorSemafor = 0;
	/*! Var which block all ads without regarding of config flags **/
	protected bool blockAllAds = false;
	/*! Como varies between every games. To make more fine tunning of ads user can join session with gameplay section*/
	protected bool inGameplay = false;

	/*!
	 * To hold background of application at specific time interval before going to reveiw mode based on server config
	 */
	private float tryRTATime = 0;
	private bool waitForRTA = false;

	/*! Text of the daily bonus notification **/
	protected string dailyBonusMessage;
	/*! Time of first daily notif */
	protected DateTime dailyBonusData;
	/* ! Repeat calendar unit (hours, weeks, days) of firing local notf**/
	protected PMCalendarUnit dailyBonusRepeat;


	/*! Native push notifications */
	protected List<PMPush> pushesQueue;

	/*! Additional lock for simple fullscreen ads from PM */
	protected PMAdSemafor interstitialSemafor;
	
	/*! Game notifications scheduled by the game*/
	protected List<PMGameNotif> gameNotifications;
	/*!
	 * Notifications loaded from the config
	 */
	protected List<PMPair<string, DateTime>> gameConfigNotifications;
	/*! Determine is first ad still to be shown */
	protected bool tryToShowFirstAd = true;
	/*! Semaphore is used to determine is this first session (from first start of the game).
	 */
	protected bool firstSession = true;
	
	/*! 
	 * Semaphore is used to determine is this first launch of the game.
	 */
	protected bool firstFirstLaunch = false;
	/*! Determine is PM is ready to show ads */
	protected bool isPMReady = false;
	/*! Determine is screen orientation is horizontal */
	protected bool isLandscape = false;
	/*! 
	 * To prevent flood of ads with rapid ad showing from server, this delay determine minimum 
	 * delayBetweenAds seconds before next ad session
	 */
	protected float delayBetweenAds;
	/*! 
	 * Minimum time from start of the first launch before first ad
	 */
	protected float delayBeforeFirstAdInFirstSession = 0;
	/*! 
	 * Determine that no ads are shown in the first session
	 */
	protected bool noAdsInFirstSession = false;
    /*!
	 * this var show delay between first start and first ad (only for functionalities other than videos and moregames)
	 */
	protected float delayBeforeFirstAd = 0;

	private Stack<Dictionary<string, string>> xmlConfigs;

    public abstract void ShowLeaderboard(string leaderboardId, LeaderboardTimeScope timeScope);

    public abstract void ShowLeaderboards(LeaderboardTimeScope timeScope);

    public abstract bool IsAchievementReached(string achievementId);

    public abstract void ReportAchievement(string achievementId, float percent);

    public abstract void ResetAchievements();

    public abstract void ShowAchievements();

    public abstract void ReportScore(int score, string leaderboardId);

    public abstract void GetWorldRank(string leaderboard);

    public abstract string GetGameCenterPlayerName();

    public abstract void InitInapps(string[] keys);

    public abstract void BuyInapp(string key);

    public abstract bool IsInappBought(string key);

    public abstract void DisplayAppInStore(string appId);

    public abstract void DisplayAppInStore(string appId, string campaignId, string affiliateId);

    public abstract void RestoreInapps();

    public abstract void ShowPopup(string title, string message, string[] buttons);

    public abstract void ShowPrompt(string title, string message, string[] placeHolders, bool autocomplete);

    public abstract void ShowUpdatePopup();

    public abstract bool ShowMailComposer(string toAddress, string subject, string text, bool isHTML);

    public abstract bool ShowMailComposerWithAttachment(string filePathToAttachment, string attachmentMimeType,
                                                        string attachmentFilename, string toAddress, string subject,
                                                        string body, bool isHTML);

    public abstract string GetInappPrice(string key, bool getFormattedPrice, out string priceSymbol);

    public abstract string GetAppLink();

    public abstract bool IsSocialGamingSignedIn();

    public abstract void BlockBackFromBackground();

    protected abstract void PrepareUpdatePopup(string actualVersionOnAppstore);

    protected abstract bool TryShowAd(Ad ad);

    protected abstract void InitAdProviders();

    protected abstract void InitUtilityProviders();


    public event AdActionString StartWithShortcutItemEvent;

    public event AdActionStrings CheckAppsInstalledEvent;

    public event AdAction EndOfAdEvent;

    public event AdAction AdFailEvent;

    public event AdAction DisableAllTouchesEvent;

    public event AdAction EnableAllTouchesEvent;

    public event AdAction LoginInGCSuccessfullEvent;

    public event AdAction LoginInGCFailEvent;

    public event AdAction LoggedOutGCEvent;

    public event AdActionDoubleString GetWorldRankWithLeaderboardKeyEvent;

    public event AdActionDoubleString GetBestRankWithLeaderboardEvent;

    public event AdActionString GetWorldRankSucesfullEvent;

    public event AdAction GetWorldRankFailEvent;

    public event AdActionString GetBestRankSuccessEvent;

    public event AdAction GetBestRankFailEvent;

    public event AdActionInt CheckCloudSuccessEvent;

    public event AdAction CheckCloudFailEvent;

    public event AdAction<byte[]> LoadCloudSuccessEvent;

    public event AdAction LoadCloudFailEvent;

    public event AdAction SaveCloudSuccessEvent;

    public event AdAction SaveCloudFailEvent;

    public event AdAction DeleteCloudSuccessEvent;

    public event AdAction DeleteCloudFailEvent;

    public event AdActionString SelectCloudSuccessEvent;

    public event AdAction SelectCloudFailEvent;

    public event AdAction BackFromBackgroundEvent;

    public event AdAction PluginManagerMakePauseEvent;

    public event AdAction PluginManagerIsReadyEvent;

    public event AdAction UpdatePopupFinnishedEvent;

    public event AdAction InterstitialWillShowEvent;

    public event AdActionString InterstitialDisplayedEvent;

    public event AdActionString InterstitialClickedEvent;

    public event AdActionString VideoDisplayedEvent;

    public event AdActionString VideoClickedEvent;

    public event PMActionString InterstitialRequestedEvent;

    public event PMActionString VideoRequestedEvent;

    public event PMActionString InterstitialAvailableEvent;

    public event PMActionString VideoAvailableEvent;


    public event AdActionString PopupButtonClickEvent;

    public event AdAction PopupCancelledEvent;

    public event AdActionString PromptWithOneFieldFinishedEvent;
    public event AdActionDoubleString PromptWithTwoFieldFinishedEvent;

    public event AdAction PromptCancelledEvent;

    public event AdActionString StoreFailToOpenEvent;

    public event AdActionString StoreIsOpenEvent;

    public event AdActionString StoreWasClosedEvent;

    public event AdAction<string,bool> PurchaseSucesfullEvent;

    public event AdActionString PurchaseFailEvent;

    public event AdAction RestoreInappsSuccessfullEvent;

    public event AdAction RestoreInappsFailEvent;

    public event AdAction InitInappsSuccessfullEvent;

    public event AdAction InitInappsFailEvent;

    public event AdActionInt VideoWatchedWithSuccessEvent;

    public event AdAction FailWhileWathchingVideoEvent;

    public event AdAction VideoWatchingCancelledEvent;

    public event AdAction FailWhileShowingOfferWallEvent;

    public event AdActionInt EarnPointsByOfferWallEvent;

    public event AdAction<int,string> GetOfferWallPointsEvent;

    public event AdActionInt GetAllOfferWallPointsEvent;

    public event AdAction FailToGetOfferWallPointsEvent;

    public event AdActionString ThumbnailReadyAtFilePathEvent;

    public event AdAction ThumbnailLoadErrorEvent;

    public event AdAction<Texture2D> ThumbnailLoadSuccessEvent;

    public event AdAction StartRecordingVideoEvent;

    public event AdAction StopRecordingVideoEvent;

    public event AdActionInt UploadVideoDidStartEvent;

    public event AdAction<int,float> UploadVideoDidProgressEvent;

    public event AdActionInt UploadVideoDidCompleteEvent;

    public event AdAction VideoManagerWasClosedEvent;

    public event AdAction<StringObjectDict> LaunchAfterLocalNotificationEvent;

    public event AdAction LaunchAfterRemoteNotificationEvent;

    public event AdAction<IDictionary> LaunchAfterRemoteNotificationWithParamsEvent;

    public event AdAction RefreshConfigSuccessEvent; 

    public event AdAction RefreshConfigFailEvent; 

    public event AdAction RateThisAppSuccessEvent;

    public event AdAction RateThisAppFailEvent;

    public event AdAction RateThisAppWasOpenEvent;

    public event AdAction<int,int> InteractiveIconWasShownEvent;

    public event AdAction<int, int> InteractiveIconWasHiddenEvent;

    public event AdActionString TwitterFollowFailEvent;
	
	public event AdActionString TwitterFollowSuccessEvent;
	
	public event AdActionString TwitterCheckFollowFailEvent;
	
	public event AdAction<string, bool> TwitterCheckFollowSuccessEvent;

    public event AdAction FacebookIsInitializedEvent;

    public event AdAction<PMFacebookInfo> FacebookLoginCompletedEvent;
	
	public event AdAction<Facebook.Unity.ILoginResult> FacebookLoginCompletedWithResultEvent;

    public event AdAction FacebookLoginFailEvent;

    public event AdAction FacebookInviteCompletedEvent;

    public event AdAction FacebookInviteFailEvent;

    public event AdAction FacebookShareCompletedEvent;

    public event AdAction FacebookShareFailEvent;

    public event AdAction FacebookAppRequestCompletedEvent;

    public event AdAction FacebookAppRequestFailEvent;

	public event AdActionString FacebookDeepLinkingEvent;

	public event AdAction LaunchAfterFBNotificationEvent;

	public event AdActionDoubleString ReceivePushEvent;
	public event AdActionTripleString ReceivePushWithParamsEvent;

	/*! Action invoking when invalid core was inserted to appstore **/
	public event AdActionString FailToGetRewardEvent;
	/*! Action invoking when new core was successfully added**/
	public event AdAction<string,int> GetRewardSuccessEvent;

	/*! Public getter determine that all neccessery preparations to show ads are done and pm instance is ready to work with ads*/
	public bool IsPluginManagerReady {
		get {
			return isXMLReaded && isInitialized;
		}
	}

    #region Common functions

    virtual public void RegisterPush()
    {
        Debug.Log("RegisterPush NOT IMPLEMENTED ON THIS PLATFORM");
    }

    /// Initializes the plugin manager
    public virtual void Initialize()
    {
		if (PMLogger.DEBUG)
            PMLogger.Log("Start PPM init");

        instance = this;

        CMPGDPRUtils.Initialize();

        PlayerPrefs.SetInt("PM_NUMBER_OF_STARTS", PlayerPrefs.GetInt("PM_NUMBER_OF_STARTS", 0) + 1);

        interstitialSemafor = new PMAdSemafor("INTERSTITIAL", 3);

        GameObject gameObject = null;


        gameObject = new GameObject("AppsFlyer", new Type[] { typeof(AppsFlyerProvider) });
        AppsFlyerProvider appsFlyerProvider =  gameObject.GetComponent<AppsFlyerProvider>();
        appsFlyerProvider.Initialize(transform, new string[] { PluginManager.GetLocalParameter("AppsFlyer_appId"), PluginManager.GetLocalParameter("AppsFlyer_devKey"), PluginManager.GetLocalParameter("providerId") });


        gameObject = new GameObject("IOSAdMobProvider", new Type[] { typeof(IOSAdMobProvider) });
        IOSAdMobProvider provider = gameObject.GetComponent<IOSAdMobProvider>();
        provider.Initialize(transform, new string[] { PluginManager.GetLocalParameter("AdMob_id"), PluginManager.GetLocalParameter("AdMob_interestitial_id"), PluginManager.GetLocalParameter("AdMob_video_id"), PluginManager.GetLocalParameter("vungle_placement"), PluginManager.GetLocalParameter("vungle_placement_interstitial") });
		provider.AdFailEvent += AdFail;
		provider.EndOfAdEvent += EndOfAd;
		provider.InterstitialCachedSuccessfulEvent += OnInterstitialAvailable;
		provider.GetInterstitialRequestEvent += OnInterstitialRequested;
		provider.InterstitialDisplayEvent += OnInterstitialDisplayed;
		provider.InterstitialClickedEvent += OnInterstitialClicked;
		provider.VideoWatchedWithSuccessEvent += OnVideoWatchedSuccess;
		provider.VideoWatchingCaneceledEvent += OnVideoWatchingCancelled;
		provider.FailWhileWathchingVideoEvent += OnFailWhileWathchingVideo;
		provider.VideoCachedSuccessfulEvent += OnVideoAvailable;
		provider.GetVideoRequestEvent += OnVideoRequested;
        provider.VideoDisplayEvent += OnVideoDisplayed;
        provider.VideoClickEvent += OnVideoClicked;
        
        if (PlayerPrefs.GetInt("PM_FIRST_FIRST", 0) == 0)
        {
            PlayerPrefs.SetInt("PM_FIRST_FIRST", 1);
            firstFirstLaunch = true;
        }
        else
        {
            firstFirstLaunch = false;
        }

        if (PlayerPrefs.GetInt("PM_FIRST_SESSION", 0) == 0)
        {
            PlayerPrefs.SetInt("PM_FIRST_SESSION", 1);
            firstSession = true;
        }
        else
        {
            firstSession = false;
        }

        sessionStartTime = Time.realtimeSinceStartup;

        sessionTime = PlayerPrefs.GetFloat("PM_SESSION_TIME", 0f);

        pushesQueue = new List<PMPush>();

		gameObject = new GameObject("FBNotificationObserver", new Type[] { typeof(FBNotificationObserver) });
		gameObject.transform.parent = transform;
		((FBNotificationObserver)gameObject.GetComponent(typeof(FBNotificationObserver))).LaunchedAfterFBNotifcationEvent += LaunchAfterFBNotif;


		for (int i = 0; i != functionalityMatrix.Length; i++) {
			functionalityMatrix[i] = false;
		}
		functionalityMatrix[(int)PMFunctionality.banner] = true;
		functionalityMatrix[(int)PMFunctionality.interestitials] = true;
		functionalityMatrix[(int)PMFunctionality.game_center] = true;
		functionalityMatrix[(int)PMFunctionality.other] = true;


		InitUtilityProviders();

		PMRewardForCode.InitIfDoesntExist(transform);
		PMRewardForCode.FailToGetRewardEvent += OnFailToGetReward;
		PMRewardForCode.GetRewardSuccessEvent += OnGetRewardSuccess;

        ClearLocalNotifications();

        appstoreLang = string.Empty;

        androidLang = string.Empty;

        adShowed = new PMSemafor();

        XmlLoader.instance.XmlLoadEvent += GetNewConfig;
        XmlLoader.instance.XmlLoadFailEvent += ConfigXmlReadFail;

        InitXmlConfig();

        GameObject consoleObject = null;

        if (PMLogger.DEBUG && !Console.isInstance)
        {
            Console.isInstance = true;

            consoleObject = new GameObject("PluginManagerConsole", new Type[] { typeof(Console) });
            consoleObject.transform.parent = transform;
        }
        
        if (PlayerPrefs.GetInt("PM_FirstStart", 0) == 0)
        {
            PlayerPrefs.SetInt("PM_FirstStart", 1);
            
            PMUtils.PlayerPrefsSetDate("PM_FirstStartDate", DateTime.Now);
            PMUtils.PlayerPrefsSetDate("PM_LastRTADate", DateTime.Now);
        }
        
        if (PMLogger.DEBUG)
            PMLogger.Log("End PPM init");
        

    }
    #endregion
    #region CountryCode (startxml)

    private string ConvertISO3ToISO2(string iso3)
    {
        iso3 = iso3.ToUpper();
        if (iso3 == "AFG") { return "AF"; }
        if (iso3 == "ALB") { return "AL"; }
        if (iso3 == "ARE") { return "AE"; }
        if (iso3 == "ARG") { return "AR"; }
        if (iso3 == "ARM") { return "AM"; }
        if (iso3 == "AUS") { return "AU"; }
        if (iso3 == "AUT") { return "AT"; }
        if (iso3 == "AZE") { return "AZ"; }
        if (iso3 == "BEL") { return "BE"; }
        if (iso3 == "BGD") { return "BD"; }
        if (iso3 == "BGR") { return "BG"; }
        if (iso3 == "BHR") { return "BH"; }
        if (iso3 == "BIH") { return "BA"; }
        if (iso3 == "BLR") { return "BY"; }
        if (iso3 == "BLZ") { return "BZ"; }
        if (iso3 == "BOL") { return "BO"; }
        if (iso3 == "BRA") { return "BR"; }
        if (iso3 == "BRN") { return "BN"; }
        if (iso3 == "CAN") { return "CA"; }
        if (iso3 == "CHE") { return "CH"; }
        if (iso3 == "CHL") { return "CL"; }
        if (iso3 == "CHN") { return "CN"; }
        if (iso3 == "COL") { return "CO"; }
        if (iso3 == "CRI") { return "CR"; }
        if (iso3 == "CZE") { return "CZ"; }
        if (iso3 == "DEU") { return "DE"; }
        if (iso3 == "DNK") { return "DK"; }
        if (iso3 == "DOM") { return "DO"; }
        if (iso3 == "DZA") { return "DZ"; }
        if (iso3 == "ECU") { return "EC"; }
        if (iso3 == "EGY") { return "EG"; }
        if (iso3 == "ESP") { return "ES"; }
        if (iso3 == "EST") { return "EE"; }
        if (iso3 == "ETH") { return "ET"; }
        if (iso3 == "FIN") { return "FI"; }
        if (iso3 == "FRA") { return "FR"; }
        if (iso3 == "FRO") { return "FO"; }
        if (iso3 == "GBR") { return "GB"; }
        if (iso3 == "GEO") { return "GE"; }
        if (iso3 == "GRC") { return "GR"; }
        if (iso3 == "GRL") { return "GL"; }
        if (iso3 == "GTM") { return "GT"; }
        if (iso3 == "HKG") { return "HK"; }
        if (iso3 == "HND") { return "HN"; }
        if (iso3 == "HRV") { return "HR"; }
        if (iso3 == "HUN") { return "HU"; }
        if (iso3 == "IDN") { return "ID"; }
        if (iso3 == "IND") { return "IN"; }
        if (iso3 == "IRL") { return "IE"; }
        if (iso3 == "IRN") { return "IR"; }
        if (iso3 == "IRQ") { return "IQ"; }
        if (iso3 == "ISL") { return "IS"; }
        if (iso3 == "ISR") { return "IL"; }
        if (iso3 == "ITA") { return "IT"; }
        if (iso3 == "JAM") { return "JM"; }
        if (iso3 == "JOR") { return "JO"; }
        if (iso3 == "JPN") { return "JP"; }
        if (iso3 == "KAZ") { return "KZ"; }
        if (iso3 == "KEN") { return "KE"; }
        if (iso3 == "KGZ") { return "KG"; }
        if (iso3 == "KHM") { return "KH"; }
        if (iso3 == "KOR") { return "KR"; }
        if (iso3 == "KWT") { return "KW"; }
        if (iso3 == "LAO") { return "LA"; }
        if (iso3 == "LBN") { return "LB"; }
        if (iso3 == "LBY") { return "LY"; }
        if (iso3 == "LIE") { return "LI"; }
        if (iso3 == "LKA") { return "LK"; }
        if (iso3 == "LTU") { return "LT"; }
        if (iso3 == "LUX") { return "LU"; }
        if (iso3 == "LVA") { return "LV"; }
        if (iso3 == "MAC") { return "MO"; }
        if (iso3 == "MAR") { return "MA"; }
        if (iso3 == "MCO") { return "MC"; }
        if (iso3 == "MDV") { return "MV"; }
        if (iso3 == "MEX") { return "MX"; }
        if (iso3 == "MKD") { return "MK"; }
        if (iso3 == "MLT") { return "MT"; }
        if (iso3 == "MNE") { return "ME"; }
        if (iso3 == "MNG") { return "MN"; }
        if (iso3 == "MYS") { return "MY"; }
        if (iso3 == "NGA") { return "NG"; }
        if (iso3 == "NIC") { return "NI"; }
        if (iso3 == "NLD") { return "NL"; }
        if (iso3 == "NOR") { return "NO"; }
        if (iso3 == "NPL") { return "NP"; }
        if (iso3 == "NZL") { return "NZ"; }
        if (iso3 == "OMN") { return "OM"; }
        if (iso3 == "PAK") { return "PK"; }
        if (iso3 == "PAN") { return "PA"; }
        if (iso3 == "PER") { return "PE"; }
        if (iso3 == "PHL") { return "PH"; }
        if (iso3 == "POL") { return "PL"; }
        if (iso3 == "PRI") { return "PR"; }
        if (iso3 == "PRT") { return "PT"; }
        if (iso3 == "PRY") { return "PY"; }
        if (iso3 == "QAT") { return "QA"; }
        if (iso3 == "ROU") { return "RO"; }
        if (iso3 == "RUS") { return "RU"; }
        if (iso3 == "RWA") { return "RW"; }
        if (iso3 == "SAU") { return "SA"; }
        if (iso3 == "SCG") { return "CS"; } // Could use "RS" according to new ISO name but Unity uses "CS"
        if (iso3 == "SEN") { return "SN"; }
        if (iso3 == "SGP") { return "SG"; }
        if (iso3 == "SLV") { return "SV"; }
        if (iso3 == "SRB") { return "RS"; }
        if (iso3 == "SVK") { return "SK"; }
        if (iso3 == "SVN") { return "SI"; }
        if (iso3 == "SWE") { return "SE"; }
        if (iso3 == "SYR") { return "SY"; }
        if (iso3 == "TAJ") { return "TJ"; }
        if (iso3 == "THA") { return "TH"; }
        if (iso3 == "TKM") { return "TM"; }
        if (iso3 == "TTO") { return "TT"; }
        if (iso3 == "TUN") { return "TN"; }
        if (iso3 == "TUR") { return "TR"; }
        if (iso3 == "TWN") { return "TW"; }
        if (iso3 == "UKR") { return "UA"; }
        if (iso3 == "URY") { return "UY"; }
        if (iso3 == "USA") { return "US"; }
        if (iso3 == "UZB") { return "UZ"; }
        if (iso3 == "VEN") { return "VE"; }
        if (iso3 == "VNM") { return "VN"; }
        if (iso3 == "YEM") { return "YE"; }
        if (iso3 == "ZAF") { return "ZA"; }
        if (iso3 == "ZWE") { return "ZW"; }
        return "US";
    }

    private string ConvertCountryToISOCode(string countryName)
    {

		PMLogger.Log("ConvertCountryToISOCode: countryName: " + countryName);

		if (countryName == "Afrikaans") { return "af"; }
        else if (countryName == "Arabic") { return "ar"; }
        else if (countryName == "Basque") { return "eu"; }
        else if (countryName == "Belarusian") { return "en"; }
        else if (countryName == "Bulgarian") { return "bg"; }
        else if (countryName == "Catalan") { return "ca"; }
        else if (countryName == "Chinese") { return "zh"; }
        else if (countryName == "Czech") { return "cs"; }
        else if (countryName == "Danish") { return "da"; }
        else if (countryName == "Dutch") { return "nl"; }
        else if (countryName == "English") { return "en"; }
        else if (countryName == "Estonian") { return "et"; }
        else if (countryName == "Faroese") { return "fo"; }
        else if (countryName == "Finnish") { return "fi"; }
        else if (countryName == "French") { return "fr"; }
        else if (countryName == "German") { return "de"; }
        else if (countryName == "Greek") { return "el"; }
        else if (countryName == "Hebrew") { return "he"; }
        else if (countryName == "Icelandic") { return "is"; }
        else if (countryName == "Indonesian") { return "id"; }
        else if (countryName == "Italian") { return "it"; }
        else if (countryName == "Japanese") { return "ja"; }
        else if (countryName == "Korean") { return "ko"; }
        else if (countryName == "Latvian") { return "lv"; }
        else if (countryName == "Lithuanian") { return "lt"; }
        else if (countryName == "Norwegian") { return "no"; }
        else if (countryName == "Polish") { return "pl"; }
        else if (countryName == "Portuguese") { return "pt"; }
        else if (countryName == "Romanian") { return "ro"; }
        else if (countryName == "Russian") { return "ru"; }
        else if (countryName == "SerboCroatian") { return "sh"; }
        else if (countryName == "Slovak") { return "sk"; }
        else if (countryName == "Slovenian") { return "sl"; }
        else if (countryName == "Spanish") { return "es"; }
        else if (countryName == "Swedish") { return "sv"; }
        else if (countryName == "Thai") { return "th"; }
        else if (countryName == "Turkish") { return "tr"; }
        else if (countryName == "Ukrainian") { return "uk"; }
        else if (countryName == "Vietnamese") { return "vi"; }
        else if (countryName == "Unknown") { return "en"; }
        else if (countryName == "Hungarian") { return "hu"; }
        else
        {
            return "en";
        }
    }
   #endregion



    public void IsInitialized()
    {
        if (isXMLReaded && !isInitialized)
        {

            isInitialized = true;
            OnPluginManagerIsReady();
        }

        isInitialized = true;
    }

    public void IsXMLReaded()
    {

        if (!isXMLReaded && isInitialized)
        {

            isXMLReaded = true;
            readingXML = false;
            OnPluginManagerIsReady();
        }

        isXMLReaded = true;
        readingXML = false;
    }

    private void WaitBeforeCPInit()
    {
        OnPluginManagerIsReady();
    }



    #region Showing Ad

    public void ShowAdIfPossible(bool rateIsAppAvailable)
    {

        OnInterstitialWillShow();

        if (!IsShowingAdsPossible(PMFunctionality.interestitials, false))
        {
            if (AdFailEvent != null)
                AdFailEvent();
            return;
        }


        IOSAdMobProvider.Instance.ShowAd(string.Empty);

    }

    public void ShowAdWithVariant(string adVariant, bool alwaysShow)
    {

        OnInterstitialWillShow();

        if (!IsShowingAdsPossible(PMFunctionality.interestitials, false, true, alwaysShow))
        {
            if (AdFailEvent != null)
                AdFailEvent();
            return;
        }


        IOSAdMobProvider.Instance.ShowAd(adVariant);

    }

    public void CacheAdWithVariant(string adVariant)
    {
        if (!IOSAdMobProvider.Instance.IsInterstitialCached())
        {
            IOSAdMobProvider.Instance.CacheInterstitial(adVariant);
        }
    }

    public void ShowCachedAdWithVariant(string adVariant)
    {
        OnInterstitialWillShow();

        IOSAdMobProvider.Instance.ShowAd(adVariant);
    }

    #endregion


    public virtual void BlockAllAds()
    {
        blockAllAds = true;
    }

    public virtual void UnlockAllAds()
    {
        blockAllAds = false;
    }

    public virtual void ReportAchievementStep(string achievementId, int step)
    {

        if (PMLogger.DEBUG)
            PMLogger.LogWarning("ReportAchievementStep is not implemented for this platform");
    }

    public virtual void GetLeaderboardBestScore(string leaderboardId, LeaderboardTimeScope timeScope)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("GetLeaderboardBestScore is not implemented for thisplatform");
    }

    public virtual bool displayGameCenterIcon
    {
		get {
			return !(PluginManager.GetRemoteParameter("HIDE_GAMECENTER_ICON").ToUpper() == "TRUE");
		}
	}

    #region Default methods
	
	public virtual void GameCenterLogIn()
	{
		Debug.Log("GameCenterLogIn Not implemented on current platform");
	}
	
	public virtual void GameCenterLogOut()
	{
		Debug.Log("GameCenterLogOut Not implemented on current platform");
	}
	
	public virtual bool GameCenterIsSignedIn()

	{
		Debug.Log("GameCenterIsSignedIn Not implemented on current platform");
		return true;
	}

	/// Structerd inapp buy method like BuyInapp(key, "pack", "NoobOffer")
	/** Type and offer name are passed for tracking, the purchase itself is done by BuyInapp(key).
	 * Example
	 * 
	 * <xmp>
	 * 
	 *  PluginManager.BuyInapp("cash1k", "resources", "cash1k");
	 * 
	 * </xmp>
	 */
	public virtual void BuyInapp(string key, string type, string offerName)
	{
		BuyInapp(key);
	}
	
	/// Method that ask user to buy inapp with isConsumable param. Could be easly replaced by other method.
	/**
	 * 
	 * <xmp>
	 * 
	 *  PluginManager.BuyInapp("cash1k", false);
	 * 
	 * </xmp>
	 */
	public virtual void BuyInapp(string key, bool isConsumable)
	{
		BuyInapp(key); 
	}
	
	/// Consume inapp with identidier - key. Method is not supported by all platform.
	/**
	 * 
	 * <xmp>
	 * 
	 *  PluginManager.ConsumeInapp("cash1k");
	 * 
	 * </xmp>
	 */
	public virtual void ConsumeInapp(string key)
	{
		PMLogger.Log("Consuming IAP is not implemented for this platform");
	}
	
	/// Check that inapp with key is bought and not only unlocked
	/**
	 * Return true is inapp is bought by purchase procedure, or
	 * return false if it was unlocked for free
	 
	 * <xmp>
	 * 
	 *  if (PluginManager.InappBoughtForRealMoney("LargePack"))
	 * 	 PluginManager.DisableInappUnlocking("SmallPack");
	 * 
	 * </xmp>
	 */
	public virtual bool InappBoughtForRealMoney(string key)
	{
		if (IsInappBought(key))
		{
			if (PlayerPrefs.GetInt(FastHash.GenerateFastUniqueHash("FAKE_BOUGHT_INAPP_" + key), 0) == 1) {
				return false;
			}
			
			return true;
		}
		return false;
	}
	
	/// Lock functionality and return true if lock is active
	/**
	 * In review builds the lock is always active for not bought inapps. Otherwise
	 * the lock can be turned off by LOCK_INAPPS = FALSE in remote config
	 
	 * <xmp>
	 * 
	 *   if (PluginManager.IsInappLock("videoBonus"))
	 * 			PluginManager.ShowAlert("Test", "5", "Ok", this.gameObject, "OnBonusCash");
	 * </xmp>
	 */ 
	public virtual bool IsInappLock(string key)
	{
		if (CompareVersion(actualVersionParts, actualVersionOnAppstoreParts) > 0)
		{
			return !IsInappBought(key);
		}
		if (PluginManager.GetRemoteParameter("LOCK_INAPPS").ToUpper() == "FALSE")
		{
			return false;
		}
		return !IsInappBought(key);
	}
	
	/// Display application in appstore with defined banner.
	/**
	 * 
	 * On this platform the store is shown without banner
	 
	 * <xmp>
	 *  	PluginManager.DisplayAppInStore("com.crosspromotion.TabletsDemo", "campaign128");
	 * </xmp>
	 */
	public virtual void DisplayAppInStore(string appId, string banner)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Displaying Store with banner is not implemented for this platformPluginManager will show Dtore without banner");
		DisplayAppInStore(appId);
	}

	/// Display review page of application in appstore.
	/**
	 * 
	 * On this platform the store page of the application is shown
	 
	 * <xmp>
	 *  	PluginManager.DisplayAppReviewPage("com.crosspromotion.TabletsDemo");
	 * </xmp>
	 */
	public virtual void DisplayAppReviewPage(string appId)
	{
		Debug.Log("PlatformPM.DisplayAppReviewPage");
		DisplayAppInStore(appId);
	}
	
	/// Open dialog to review current app.
	/**
	 * 
	 
	 * <xmp>
	 *		PluginManager.RequestReview();
	 * </xmp>
	 */
	public virtual void RequestReview()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("RequestReview not implemented on that platform");
	}
	
	/// Display mail composer to send email with image
	public virtual bool ShowMailComposer(string toAddress, string subject, string text, string imageUrl)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("ShowMailComposer not implemented on that platform");
		return false;
	}
	
	/// Diplay SMS composer and send SMS with body message.
	/**
	 
	 * <xmp>
	 *		PluginManager.ShowSMSComposer("My little body");
	 * </xmp>
	 */
	public virtual bool ShowSMSComposer(string body)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("ShowSMSComposer not implemented on that platform");
		return false;
	}
	
	/// Diplay SMS composer and send SMS to defined recipients message.
	public virtual bool ShowSMSComposer(string[] recipients, string body)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("ShowSMSComposer not implemented on that platform");
		return false;
	}
	
	/// Determine that this device is able to send SMS
	/**
	 
	 * <xmp>
	 *		if (PluginManager.IsSMSAvailable() == true)
	 * 		{
	 * 			PluginManager.ShowSMSComposer("My little body");	
	 *		}
	 * </xmp>
	 */
	public virtual bool IsSMSAvailable()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("IsSMSAvailable not implemented on that platform");
		return false;
	}
	
	/// Determine that this device is able to send email
	public virtual bool IsEmailAvaileable()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("IsEmailAvailable not implemented on that platform");
		return false;
	}
	
	/// Get inapp currency code for analytics. 
	/** 
	 * return "USD" if price not found in system
	 
	 * <xmp>
	 *		PluginManager.GetInappCurrencyCode("CashTest");
	 * </xmp>
	 */
	public virtual string GetInappCurrencyCode(string key)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("GetInappCurrencyCode not implemented on that platform");
		return "USD";
	}
	
	/// Get formated inapp price without currency symbol. 
	/**
	 * <xmp>
	 *		PluginManager.GetInappPriceWithoutSpecialCharacters("CashTest");
	 * </xmp>
	 */
	public virtual string GetInappPriceWithoutSpecialCharacters(string key)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("GetInappPriceWithoutSpecialCharacters not implemented on that platform");
		return "0";
	}
	
	/// Refresh config from server to allow changing functionality of application in runtime
	/** 
	  * <xmp>
	  * 	PluginManager.RefreshConfig();
	  * </xmp>
	  */
	public virtual void RefreshConfig()
	{
		if (!readingXML)
		{
			InitXmlConfig();
		}
	}
	
	/// Refresh config from server to allow changing functionality of application in runtime
	/** 
	  * This method loads the config from the passed url
	  */
	public virtual void RefreshConfig (string configUrl)
	{
		if (!readingXML) 
		{
			InitXmlConfig(configUrl);
		}
	}

	/// RefreshConfig by providing  dictionary
	/**
	 * This method forces config reload by interpreting provided dictionary as config
	 *
	 * <xmp>
	 *     var configValues = new Dictionary<string, string> {
	 *         {"TEST", "VlUE"},
	 *         {"DOUBLE_ADS", "TRUE"}, 	
	 *     };
	 *              
	 *     PluginManager.RefreshConfig(configValues);
	 * </xmp>
	 **/ 	
	public virtual void RefreshConfig (Dictionary<string, string> newXml)
	{
		if (!readingXML) 
		{
			lastConfigRefresh = DateTime.Now;
			readingXML = true;
			GetNewConfig(newXml);
		}
		else
		{
			if (PMLogger.DEBUG)
				PMLogger.Log("RefreshConfig not available at this moment, try later");
		}
	}

    
    /// Is app in review mode right now
    /**
     * This method is useful for removing some content in reviewed build
     *
     * <xmp>
     *     if (PluginManager.IsInReview())
     *          GameController.instance.HideRestoreButton();
     * </xmp>
     **/ 
     public virtual bool IsInReview()
    {
        return CompareVersion(actualVersionParts, actualVersionOnAppstoreParts) > 0;
    }
	
	/// Unlock some functionality (inapp) with key to access it
	/** 
	 * <xmp>
	 *  	PluginManager.UnlockInapp("RemoveAds");
	 * </xmp>
	 */
	public virtual void UnlockInapp(string key)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("PlatformPluginManager :: Unlock Inapp " + key);
		PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash("FAKE_BOUGHT_INAPP_" + key), 1);
	}
	
	/// Disable unlocking of inapp in runtime
	/**
	 * <xmp>
	 *		PluginManager.DisableInappUnlocking(key);
	 * </xmp>
	 */
	public virtual void DisableInappUnlocking(string key)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("PlatformPluginManager :: Disable Unlocking Inapp " + key);
		PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash("FAKE_BOUGHT_INAPP_" + key), 0);
	}
	
	/// Show video manager UI to watch record and play last video record
	public virtual void ShowVideoManager()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Try ShowVideoManager");
	}
	
	/// Start recording video session
	public virtual void StartRecordingVideo()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Try StartRecordingVideo");
	}

	/// Stop recording video session
	public virtual void StopRecordingVideo()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Try StopRecordingVideo");
	}

	/// Play last video in full screen video player
	public virtual void PlayLastRecordingVideo()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Try PlayLastRecordingVideo");
	}
	
	/// Pause recording sesion
	public virtual void PauseRecordingVideo()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Try PauseRecordingVideo");
	}
	
	/// Resume recording sesion
	public virtual void ResumeRecordingVideo()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Try ResumeRecordingVideo");
	}
	
	/// Determine is recording sesion paused
	public virtual bool IsRecordingVideoPaused()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Try IsRecordingVideoPaused");
		return false;
	}
	
	/// Determine is now recording process in progress
	public virtual bool IsDuringRecordingVideo()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Try IsDuringRecordingVideo");
		return false;
		
	}
	
	/// Take thumbnail from last screenshot
	public virtual void TakeThumbnail()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Try TakeThumbnail");
	}

	
	/// Load thumbnail from saved image
	public virtual void LoadThumbnailFromFile(string fileName) {
		if (PMLogger.DEBUG)
			PMLogger.Log("Try TakeThumbnail");
	}
	
	/// Diplay sharing modal with video key and thumbnail
	public virtual void VideoSharingModal()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Try VideoSharingModal");
	}
	
	/// Determine is recording session availeable. 
	public virtual bool IsRecordingSupported()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("IsRecordingSupported NOT IMPLEMENTED");
		return false;
	}
	
	/// Determine is video manager availeable. 
	public virtual bool IsVideoManagerSupported()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("IsVideoManagerSupported NOT IMPLEMENTED");
		return false;
	}
	
	/// Decrease quality of video record to allow success recording on low memory device. Use this method before StartRecordingVideo
	public virtual void SetDisableCoreDevicesForVideoRecording(bool disabled)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SetDisableCoreDevicesForVideoRecording NOT IMPLEMENTED");
	}

	
	/// Set low memory mode of video record. Use this method before StartRecordingVideo 
	public virtual void SetLowMemoryDeviceForVideoRecording(bool state)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SetLowMemoryDeviceForVideoRecording NOT IMPLEMENTED");
	}
	
	/// Check that some apps are installed on device
	/**
 	 * <xmp>
 	 * 		PluginManager.CheckThatAppsAreInstalled(new string[] {"com.appid.one", "com.appid.two"});
 	 * </xmp>
	 */
	public virtual void CheckThatAppsAreInstalled(string[] appIds)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("CheckThatAppsAreInstalled");
	}
	
	/// determine is app with appId is installed
	public virtual bool AppIsInstalled(string appId)
	{
		return false;
	}
    
    /// determine is any video ad available, requests caching of video if it is not
	/** 
	 * 
 	 * <xmp>
 	 * 		if (PluginManager.IsAnyVideoAdAvaileable(variant)) 
	 * 			PluginManager.ShowVideoForCoin(variant, false);
 	 * </xmp>
	 */
	public virtual bool IsAnyVideoAdAvaileable(string variant)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
			return false;
		if (!IOSAdMobProvider.Instance.IsVideoAvailable())
		{
			IOSAdMobProvider.Instance.CacheVideo(variant);
		}
        return IOSAdMobProvider.Instance.IsVideoAvailable();
	}
	
	/// Show video to earn coins. Must check that video is availeable before call.
	public virtual void ShowVideoForCoin(string variant, bool ignoreBlockAllAds)
	{
        if (!IsShowingAdsPossible(PMFunctionality.videos, false, true, false, ignoreBlockAllAds))
		{
			OnFailWhileWathchingVideo();
			return ;
		}
		if (IsAnyVideoAdAvaileable(variant))
		{
			IOSAdMobProvider.Instance.ShowVideoForCoin(variant);
		}
		else
		{
			StartCoroutine(WaitForFail());
		}
	}
	
	private IEnumerator WaitForFail() {
		yield return new WaitForEndOfFrame();
		if (FailWhileWathchingVideoEvent != null)
			FailWhileWathchingVideoEvent();
	}
	
	/// Cache video on device to allow instant display of this one.
	/**
	 * 
 	 * <xmp>
 	 * 		PluginManager.CacheVideo(variant);
 	 * </xmp>
	 */
	public virtual void CacheVideo(string variant)
	{		
		StartCoroutine(TryCacheUntilSuccess(variant));
	}
	
	/// Log custom event by name with parameters.
	/**
	 * 
 	 * <xmp>
 	 * 		Dictionary<string, string> some = new Dictionary<string, string>();
	 *		some.Add("SpecialKey", "SpecialValue");
	 *		PluginManager.LogEvent("SpecialEvent", some);
 	 * </xmp>
	 */
	public virtual void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.LogWarning("METHOD LogEvent IS NOT IMPLEMENTED ON THIS PLATFORM");
	}
	
	/// Determine is device is able to support OpenGL version 2
	public virtual bool IsOpenGL2Enabled()
	{
		Debug.LogWarning("METHOD IsOpenGL2Enabled IS NOT IMPLEMENTED");
		return true;
	}
	
	/// Determine device type of current device
	/**
	 
	 * <xmp>
	 * 		PMDeviceType type = PluginManager.GetDeviceType();
	 * </xmp>
	 * 
	 * @see PMDeviceType
 	 */
	public virtual PMDeviceType GetDeviceType()
	{
		Debug.LogWarning("METHOD GetDeviceType IS NOT IMPLEMENTED");
		return PMDeviceType.Unknown;
	}
	
	/// Determine device type of current device in string format
	/**
	 
	 * <xmp>
	 * 		PluginManager.GetDeviceTypeString();
	 * </xmp>
 	 */
	public virtual string GetDeviceTypeString()
	{
		Debug.LogWarning("METHOD GetDeviceTypeString IS NOT IMPLEMENTED");
		return "Unknown";
	}
	/// Determine that functionality is enabled
	public bool IsFunctionalityEnableInReview(PMFunctionality functionality)
	{
		return functionalityMatrix[(int) functionality];
	}
	
	/// Determine that functionality is enabled
	public bool IsFunctionalityEnable(PMFunctionality functionality)
	{
		return functionalityMatrix[(int) functionality];
	}

	/// Open social share panel with items inside
	public virtual void OpenSharePanel(string[] items)
	{
		Debug.LogWarning("METHOD ShowSharePanel IS NOT IMPLEMENTED");
	}

	/// Open social share panel with items and image inside
	public virtual void OpenSharePanel(string[] items, Texture2D tex, string mailTitle)
	{
		Debug.LogWarning("METHOD ShowSharePanel IN NOT IMPLEMENTED");
	}

	/// Open social share panel with text and image inside
	public virtual void OpenSharePanel(string shareMsg, Texture2D tex, string mailTitle)
	{
		Debug.LogWarning("METHOD ShowSharePanel IN NOT IMPLEMENTED");
	}

	/// Share panel with additonal mail subject for share by email
	public virtual void OpenSharePanel(string[] items, string mailTitle)
	{
		Debug.LogWarning("METHOD ShowSharePanel IS NOT IMPLEMENTED");
	}

	/// Open share panel on UI at position.
	public virtual void OpenSharePanel(string[] items, Vector2 position)
	{
		Debug.LogWarning("METHOD ShowSharePanel IS NOT IMPLEMENTED");
	}
	
	/// Open share panel on UI at position with additional mail title
	public virtual void OpenSharePanel(string[] items, string mailTitle, Vector2 position)
	{
		Debug.LogWarning("METHOD ShowSharePanel IS NOT IMPLEMENTED");
	}

	/// This variant of method OpenSharePanel could be used to share gif file.
	public virtual void OpenShareWithGif(string[] items, string gifPath)
	{
		Debug.LogWarning("METHOD OpenShareWithGif IS NOT IMPLEMENTED");
	}

	/// This variant of method OpenSharePanel could be used to share gif file and display it from UI.
	public virtual void OpenShareWithGif(string[] items, string gifPath, Vector2 position)
	{
		Debug.LogWarning("METHOD OpenShareWithGif IS NOT IMPLEMENTED");
	}

	/// change Android notification text
	public virtual void ChangeNotificationText(string text)
	{
	}

#region STANDART_SocialMethods

	/// Log in into facebook and get information about user
	public virtual void FacebookLogin()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookLogin not implemented for this platform");
	}
	
	/// Open facebook like page with default value
	public virtual void FacebookLike()
	{
		FacebookProvider.FacebookLike();
	}
	
	/// Open facebook like page with fb page url
	public virtual void FacebookLike(string fbPageUrl)
	{
		FacebookProvider.FacebookLike(fbPageUrl);
	}
	
	/// Open facebook like page of the site
	public virtual void FacebookLike(PMFBSite site)
	{
		FacebookProvider.FacebookLike(site);
	}
	
	/// Invite friends to your app with inviteMessage
	public virtual void FacebookInvite(string subject, string inviteMessage, string inviteLink)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookInvite not implemented for this platform");
	}
	
	/// Invite defined friends to your app using facebook app request.
	public virtual void FacebookInvite(string subject, string inviteMessage, string inviteLink, List<string> toFBUsers)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookInvite not implemented for this platform");
	}
	
	public virtual void FacebookShare(string subject, string link, string picture, string shareMessage)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookShare not implemented for this platform");
	}

	public virtual void FacebookShareWithTexture(string subject, string link, Texture2D pictureUrl, string shareMessage)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookShareWithTexture not implemented for this platform");
	}
	
	/// Share feature in standart facebook application using link 
	public virtual void FacebookShareForMacOS(string shareMessage, string shareLink)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookShare not implemented for this platform");
	}
	
	/// Share social feature in standart facebook application using link with image
	public virtual void FacebookShareForMacOS(string subject, string link, string picture, string shareMessage, string redirectLink)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookShare not implemented for this platform");
	}
	
	/// Logout from facebook
	public virtual void FacebookLogout()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookLogout not implemented for this platform");
	}
	
	/// Make facebook graph request
	public virtual void FacebookGraphRequest(string path, HTTPMethod httpMethod, Dictionary<string, object> parameters, System.Action<string, object> completionHandler)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookGraphRequest not implemented for this platform");
	}
	
	/// Make facebook graph request
	public virtual void FacebookGraphRequest(string path, HTTPMethod httpMethod, System.Action<string, object> completionHandler)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookGraphRequest not implemented for this platform");
	}
	
	/// Make facebook graph request
	public virtual void FacebookGraphRequest(string path, System.Action<string, object> completionHandler)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookGraphRequest not implemented for this platform");
	}

	/// Make specific app request on facebook
	public virtual void FacebookAppRequest(string message, string[] to, string data, string title, string[] excludeIds, int maxRecipents, System.Action<string, object> completionHandler)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookGraphRequest not implemented for this platform");
	}
	
	/// Return user id from facebook
	public virtual string FacebookUserId()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookGraphRequest not implemented for this platform");
		
		return string.Empty;
	}
	
	/// Return user access token from facebook
	public virtual string FacebookAccessToken()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookAccessToken not implemented for this platform");
		
		return string.Empty;
	}
	
	/// Determine is user logged in to facebook
	public virtual bool IsFacebookLoggedIn()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookGraphRequest not implemented for this platform");
		
		return false;
	}
	
	/// Determine is SDK is initilized and app is ready to execute commands.
	public virtual bool IsFacebookInitialized()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("FacebookGraphRequest not implemented for this platform");
		
		return false;
	}

	/// determine is user is able to tweet
	public virtual bool CanUserTweet() {
		Debug.LogWarning("METHOD CanUserTweet IS NOT IMPLEMENTED");
		return false;
	}

	/// Tweet message to twitter account
	public virtual void Tweet(string status) {
		Debug.LogWarning("METHOD Tweet IS NOT IMPLEMENTED");
	}

	/// Tweet message to Twitter with defined image located on path
	public virtual void Tweet(string status, string pathToImage)
	{
		Debug.LogWarning("METHOD Tweet IS NOT IMPLEMENTED");
	}

	/// Tweet message with specified link and image located on pathToImage
	public virtual void Tweet(string status, string pathToImage, string link)
	{
		Debug.LogWarning("METHOD Tweet IS NOT IMPLEMENTED");
	}

	/// Tweet message with specified link and texture
	public virtual void TweetWithTexture(string status, Texture2D texture, string link)
	{
		Debug.LogWarning("METHOD TweetWithTexture IS NOT IMPLEMENTED");
	}

	/// Tweet message with link and image located on url.
	public virtual void TweetWithUrlGraphic(string status, string url, string link)
	{
		Debug.LogWarning("METHOD TweetWithUrlGraphic IS NOT IMPLEMENTED");
	}

	/// Follow twitter account
	public virtual void TwitterFollow(string twitterUser) {
		Debug.LogWarning("METHOD TwitterFollow IS NOT IMPLEMENTED");
	}

	/// Check that user already following twitter account
	public virtual void CheckTwitterFollow(string twitterUser) {
		Debug.LogWarning("METHOD CheckTwitterFollow IS NOT IMPLEMENTED");
	}

	/// Open instagram profile by InstagramProfileStringUrl. Url will be parse and insert specific name in replace %@ symbol.
	public virtual void InstagramFollow(string instagramUser) {
		string InstagramProfileStringUrl = "https://instagram.com/%@/";
		if (PluginManager.GetRemoteParameter("INSTAGRAM_LINK") != string.Empty)
			InstagramProfileStringUrl = PluginManager.GetRemoteParameter("INSTAGRAM_LINK");
		InstagramProfileStringUrl = InstagramProfileStringUrl.Replace("%@", instagramUser);
		BlockBackFromBackground();
		Application.OpenURL(InstagramProfileStringUrl);
	}
	
	/// Open youtube profile by YoutubeProfileStringUrl. Url will be parse and insert specific name in replace %@ symbol.
	public virtual void YoutubeSubscribe(string youtubeUser) {
		string YoutubeProfileStringUrl = "https://www.youtube.com/subscription_center?add_user=%@";
		if (PluginManager.GetRemoteParameter("YOUTUBE_LINK") != string.Empty)
			YoutubeProfileStringUrl = PluginManager.GetRemoteParameter("YOUTUBE_LINK");
		YoutubeProfileStringUrl = YoutubeProfileStringUrl.Replace("%@", youtubeUser);
		// try to open link in youtube if available
		if (PMNativeUtils.HasAppInstalledByScheme("youtube") && this as AndroidPluginManager != null)
			YoutubeProfileStringUrl = YoutubeProfileStringUrl.Replace("https", "youtube");
		BlockBackFromBackground();
		Application.OpenURL(YoutubeProfileStringUrl);
	}
	
	/// Open spotify artist profile by SpotifyArtistStringUrl. Url will be parse and insert specific name in replace %@ symbol.
	public virtual void SpotifyFollow(string spotifyArtist) {
		string SpotifyArtistStringUrl = "https://open.spotify.com/artist/%@";
		if (PluginManager.GetRemoteParameter("SPOTIFY_LINK") != string.Empty)
			SpotifyArtistStringUrl = PluginManager.GetRemoteParameter("SPOTIFY_LINK");
		SpotifyArtistStringUrl = SpotifyArtistStringUrl.Replace("%@", spotifyArtist);
		BlockBackFromBackground();
		Application.OpenURL(SpotifyArtistStringUrl);
	}
	
	/// Open apple music artist by AppleMusicStringUrl. Url will be parse and insert specific name in replace %@ symbol.
	public virtual void AppleMusicAdd(string appleMusicId) {
		string AppleMusicStringUrl = "https://itunes.apple.com/artist/id%@";
		if (PluginManager.GetRemoteParameter("APPLE_MUSIC_LINK") != string.Empty)
			AppleMusicStringUrl = PluginManager.GetRemoteParameter("APPLE_MUSIC_LINK");
		AppleMusicStringUrl = AppleMusicStringUrl.Replace("%@", appleMusicId);
		BlockBackFromBackground();
		Application.OpenURL(AppleMusicStringUrl);
	}

	/// Copy string to clipboard
    public void CopyToClipboard(string clipboard)
    {
        PMNativeUtils.CopyToClipboard(clipboard);
    }
            
	/// Paste string from clipboard using this method
	/**
	 * <xmp>
	 * 		string clipboard = PluginManager.PasteFromClipboard();
	 * </xmp>
	 */
    public string PasteFromClipboard()
    {
        return PMNativeUtils.PasteFromClipboard();
    }
    
#endregion
    
#region HIDDEN_METHODS
	
	/// Enable or disable alert about push notifications
	virtual public void SetPushNotificationAlert(bool enable) {
		if (PMLogger.DEBUG)
			PMLogger.Log("SetPushNotificationAlert not implemented for this platform");
	}
	
	/// Determine is WhatsApp installed on device
	public virtual bool IsWhatsAppAvailable()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("IsWhatsAppAvailable not implemented for this platform");
		
		return false;	
	}

	/// Try to send message to whatsapp
	public virtual void SendWhatsAppMessage(string message)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SendWhatsAppMessage not implemented for this platform");
	}


#endregion



	/// Tell to plugin manager that application is in gameplay
	public virtual void SetInGameplay(bool inGameplay) {
		this.inGameplay = inGameplay;
	}
	
	/// Tell to PM to stop showing ads (except videos and more games) after this call
	public virtual void BlockAdsAfterBuyingInapp() {
		PlayerPrefs.SetInt("PM_BLOCK_ADS_AFTER_INAPP", 1);
	}
	
	/// Schedule daily bonus Notification.
	/**
	  *<xmp>
	  * 	PluginManager.ScheduleNotificationForDailyBonus(text, fireDate, repeatInterval);
	  *</xmp>
	  */
	public virtual void ScheduleNotificationForDailyBonus (string message, DateTime fireDate, PMCalendarUnit repeatInterval)
	{
		dailyBonusMessage = message;
		dailyBonusData = fireDate;
		dailyBonusRepeat = repeatInterval;
	}
	
	/// Schedule game Notification.
	/**
	  *<xmp>
	  * 	PluginManager.ScheduleGameNotification(text, fireDate, parameters);
	  *</xmp>
	  */
	public virtual void ScheduleGameNotification(string message, DateTime fireDate, IDictionary parameters)	{
		if (gameNotifications == null)
			gameNotifications = new List<PMGameNotif>();
		gameNotifications.Add(new PMGameNotif(message, fireDate, parameters));
	}

	/// Clear notification for daily bonus
	public virtual void ClearNotificationForDailyBonus ()
	{
		dailyBonusMessage = null;
	}
	
	/// Clear game notifications.
	public virtual void ClearGameNotifications ()
	{
		if (gameNotifications != null)
			gameNotifications.Clear();
	}
	
	///	Clear game config notifications.
	private void ClearGameConfigNotificaitons()
	{
		if (gameConfigNotifications != null)
			gameConfigNotifications.Clear();
	}

	/// Clear all received local notifications from notification tray
	public virtual void ClearReceivedLocalNotifications()
	{
		AndroidJavaClass androidContexClass = new AndroidJavaClass("android.content.Context");
		string Context_NOTIFICATION_SERVICE = androidContexClass.GetStatic<string>("NOTIFICATION_SERVICE");
		
		AndroidJavaClass tempClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject curActivity = tempClass.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject tempObject = curActivity.Call<AndroidJavaObject>("getSystemService", Context_NOTIFICATION_SERVICE);
		
		tempObject.Call("cancelAll");
	}
	
	/// Show popup to get valid reward code
	/**
	  * After user enter correct code he will be awarded with virtual good.
	  *
	  * <xmp>
	  *		PluginManager.FailToGetRewardEvent += OnFailToGetReward;
	  *  	PluginManager.GetRewardSuccessEvent += OnGetRewardSuccess;
	  * 	PluginManager.GetRewardForCode();
	  * </xmp>
	  */
	public virtual void GetRewardForCode()
	{
		PMRewardForCode.InitIfDoesntExist(transform);
		PMRewardForCode.GetRewardForCode();
	}
	
	/// Return device localization
	public virtual string GetDeviceLocalization()
	{
		return androidLang;
	}
	
	/// Return device language of the player
	public virtual string GetDeviceLanguage()
	{
		return PMNativeUtils.GetDeviceLang();
	}

	
	/// Set state of the game
	/** Gameplay state can be disabled by PM_DISABLE_GAMEPLAY_STATE = TRUE in remote config
	 */
	public virtual void SetGameState(PMGameState state)
	{
		if (state == PMGameState.gameplay && PluginManager.GetRemoteParameter("PM_DISABLE_GAMEPLAY_STATE") == "TRUE") {
			gameState = PMGameState.main_menu;
			return;
		}
		
		if (gameState != state)
		{
			gameState = state;
		}
	}
	
	/// Determine that current version is not lower than actual version of application on appstore
	/**
	 * 
	 * <xmp>
	 * 		  if (PluginManager.DoIHaveNewestVersion())
	 * 		 {
	 * 			 ShowSomenewWinFunctionality();
	 *		 }
	 * </xmp>
	 */
	public virtual bool DoIHaveNewestVersion() {
		
		if (CompareVersion(actualVersionParts, actualVersionOnAppstoreParts) >= 0)
			return true;
		return false;
	}
	
	/// Get state of the game in the PluginManager
	/**
	 * 
	 * <xmp>
	 * 		PMGameState state = PluginManager.GetGameState();
	 * </xmp>
	 */
	public virtual PMGameState GetGameState()
	{
		return gameState;
	}
	#endregion
	
#region SAVES_TO_CLOUD_METHODS
	// Save and load to cloud methods
	
	/// Check that saves exist in cloud
	public virtual void CheckCloudSaves()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("CheckCloudSaves not implemented for this platform");
	}
	
	/// Show UI to select one of saved games
	public virtual void ShowSelectUI()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("ShowSelectUI not implemented for this platform");
	}
	
	/// Save game to cloud with only data
	public virtual void SaveGame(string fileName, byte[] data)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SaveGame not implemented for this platform");
	}
	
	/// Save game to cloud with data and texture.
	public virtual void SaveGame(string fileName, byte[] data, byte[] texture) 
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SaveGame not implemented for this platform");
	}
	
	/// Delete game with defined name
	public virtual void DeleteGame(string fileName)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("DaleteGame not implemented for this platform");
	}
	
	/// Load data from cloud with defined name
	public virtual void LoadGameData(string fileName)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("LoadGameData not implemented for this platform");
	}
    #endregion

    #region Delegates

    /// Return last ad instance.
    /**
     * <xmp>
     *    Ad ad = PluginManager.LastAd;
     * </xmp>
     */
	public static Ad LastAd
	{
		get
		{
			if (instance != null && instance.lastAd != null)
				return instance.lastAd;
			return new Ad("Empty");
		}
	}
	
	public static Ad LastVideo {
		get {
			return new Ad("AdMob");
		}
	}
	
	
	/// Method disable all button in entire app
	/**
	 * <xmp>
	 * PluginManager.DisableTouchesforPMTesterGUI();
	 * </xmp>
	 */
	public static void DisableTouchesforPMTesterGUI()
	{
		if (instance != null && instance.backdoorSemafor == 0) 
		{
            instance.backdoorSemafor++;
            instance.OnDisableAllTouches();
        }
	}

	
	/// Method enable all button for entire app
	/**
	 * 
	 * <xmp>
	 * PluginManager.EnableTouchesforPMTesterGUI();
	 * </xmp>
	 */
	public static void EnableTouchesforPMTesterGUI()
	{
		if(instance != null && instance.backdoorSemafor > 0) 
		{ 
            instance.backdoorSemafor--;
            instance.OnEnableAllTouches();
        }
	}

	///  Set config used on next start for test.
	/**
	 * 
	 * <xmp>
	 * PluginManager.SetNewStartConfigForTest(true, "campaign14.xml");
	 * </xmp>
	 */
	public static void SetNewStartConfigForTest (bool onlyOnce, string configName)
	{
		if (onlyOnce)
			PlayerPrefs.SetString("PM_NEW_SINGLE_START_CNF_FOR_TEST", configName);
		else
			PlayerPrefs.SetString("PM_NEW_START_CNF_FOR_TEST", configName);
	}
	
	/// Cancel XML start condition for debug
	/**
	 * <xmp>
	 * 			PluginManager.CancelNewStartConfigForTest();
	 * </xmp>
	 */
	public static void CancelNewStartConfigForTest ()
	{
		PlayerPrefs.DeleteKey("PM_NEW_START_CNF_FOR_TEST");
		PlayerPrefs.DeleteKey("PM_NEW_SINGLE_START_CNF_FOR_TEST");
	}
	#endregion

	#region Remote Analytics

	/// Send screen view notification.
	public virtual void SendView(string appScreen)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SendView not implemented for this platform");
	}

	/// Send event notification.
	public virtual void SendEvent(string category, string action, string label)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SendEvent not implemented for this platform");
	}

	/// Send event notification with numerical value and key-value pair.
	public virtual void SendEvent(string category, string action, string label, long value, string key, string val)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SendEvent not implemented for this platform");
	}
	
	/// Track timing event.
	public virtual void SendTiming(string category, long intervalInMilliseconds)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SendTiming not implemented for this platform");
	}

	/// Set key-value pair to be associated with all subsequent hits until deleted.
	public virtual void SetKey(string key, string value)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SetKey not implemented for this platform");
	}

	/// Enable advertising id collection.
	public virtual void EnableAdvertisingIdCollection()
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("EnableAdvertisingIdCollection not implemented for this platform");
	}

	/// Clear key-value pair.
	public virtual void ClearKey(string key)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("ClearKey not implemented for this platform");
	}

	/// Determine whether the service is used only for testing.
	public virtual void SetDryRun(bool mode)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("SetDryRun not implemented for this platform");
	}

    /// Track transaction.
    public virtual void CreateTransaction(string transactionId, string affiliation, float revenue, float tax, float shipping, string currencyCode)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("CreateTransaction not implemented for this platform");
    }

    /// Track item in transaction.
    public virtual void CreateItem(string transactionId, string name, string sku, string category, float price, int quantity, string currencyCode)
    {
        if (PMLogger.DEBUG)
            PMLogger.Log("CreateItem not implemented for this platform");
    }
    #endregion


    #region Config XML Parsing
    private void RefreshConfigIfPossible ()
	{
		double minutesFromLast = (DateTime.Now - lastConfigRefresh).TotalMinutes;
		if (minutesFromLast > configRefreshDelay) {
			RefreshConfig ();
		}
	}

	/// Action to subscribe to invoke that remote params is reloaded from server
	private void OnConfigurationWasChanged() {
		if (ConfigurationWasChangedEvent != null) {
			ConfigurationWasChangedEvent();
		}
	}
	#endregion

	#region Letancy methods

	/// notify delegate that application was started with shortcut item
	private void onStartWithShortcutItem(string shortcutItem) {
		if (StartWithShortcutItemEvent != null) {
			StartWithShortcutItemEvent(shortcutItem);
		}		
	}
	
	/// coroutine for caching video
	/**
	 * This coroutine is trying to cache video until it is availeable.
	 */
	private IEnumerator TryCacheUntilSuccess(string variant) {
		
		while (!IsAnyVideoAdAvaileable(variant) && autoCacheDelay > 0) {
			yield return new WaitForSecondsRealtime(autoCacheDelay);
		}
	}
	#endregion

    #region Private methods

    //! notify delegate about result of check of installed apps
    protected void OnCheckAppsInstalled(string[] appIds) {
		if (CheckAppsInstalledEvent != null) {
			CheckAppsInstalledEvent(appIds);
		}
	}

    protected bool CanUseBackupXmlServer()
    {
        if (PluginManager.GetLocalParameter("disable_backup_xml").ToUpper() == "TRUE")
            return false;

        return true;
    }

    protected string GetBackupXmlServer()
    {
        string ftp = PluginManager.GetLocalParameter("backup_ftp_url");
        if (string.IsNullOrEmpty(ftp))
            ftp = "http://backup-server.example/backups/";

        ftp = ftp.Trim();
        if (ftp[ftp.Length -1] != '/')
            ftp = ftp + "/";

        return ftp;
    }

	protected void OnBackFromBackground()
	{
		RefreshConfigIfPossible();
	}

	/// notify delegate that plugin manager makes pause.
	protected void OnPluginManagerMakePause()
	{
		if (PluginManagerMakePauseEvent != null)
		{
			PluginManagerMakePauseEvent();
		}
	}

	/// notify delegate that all procedures to launch are done and ads can be availeable.
	protected void OnPluginManagerIsReady()
	{	
		InitAdProviders();
		if (PMLogger.DEBUG)
			PMLogger.Log("PLATFORMPLUGINMANAGER OnPluginManagerIsReady TIME=" + Time.realtimeSinceStartup);
		if (PluginManagerIsReadyEvent != null)
			PluginManagerIsReadyEvent();

		UnlockInapps ();

		CheckLaunchAfterNotification();
		PMCameraControler.UpdateCamera();


		isPMReady = true;
	}
	
	/// Method for unlocking inapps
	protected void UnlockInapps ()
	{
		string[] tps;
		if (PluginManager.GetRemoteParameter("PM_FREE_INAPPS") != string.Empty)
		{
			tps = PluginManager.GetRemoteParameter("PM_FREE_INAPPS").Split(new char[] {';'});
			for (int i = 0; i != tps.Length; i++)
			{
				if (!string.IsNullOrEmpty(tps[i]))
				{
					if (PMLogger.DEBUG)
						PMLogger.Log("Bought free inapp " + tps[i]);
					if (!PluginManager.IsInappBought(tps[i]))
					{
						if (PMLogger.DEBUG)
							PMLogger.Log("NEXT Bought free inapp " + tps[i]);
						
						PluginManager.UnlockInapp(tps[i]);
						
						PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash("FREE_INAPP_" + tps[i]), 1);
					}
				}
			}
		}
		if (PluginManager.GetRemoteParameter("PM_DISABLE_FREE_INAPPS") != string.Empty)
		{
			tps = PluginManager.GetRemoteParameter("PM_DISABLE_FREE_INAPPS").Split(new char[] {';'});
			for (int i = 0; i != tps.Length; i++)
			{
				if (PMLogger.DEBUG)
					PMLogger.Log("DISABLE free inapp " + tps[i]);
				if (!string.IsNullOrEmpty(tps[i]))
				{
					if (PMLogger.DEBUG)
						PMLogger.Log("NEXT DISABLE free inapp " + tps[i]);
					if (PlayerPrefs.GetInt(FastHash.GenerateFastUniqueHash("FREE_INAPP_" + tps[i]), 0) == 1)
					{
						PlayerPrefs.SetInt(FastHash.GenerateFastUniqueHash("FREE_INAPP_" + tps[i]), 0);
						
						DisableInappUnlocking(tps[i]);
					}
				}
			}
		}
	}

	/// Delagate for Twitter plugin protocol method
	protected void OnTwitterFollowFail(string twitterUser)
	{
		if (TwitterFollowFailEvent != null)
			TwitterFollowFailEvent (twitterUser);
	}

	/// Delagate for Twitter plugin protocol method
	protected void OnTwitterFollowSuccess(string twitterUser)
	{
		if (TwitterFollowSuccessEvent != null)
			TwitterFollowSuccessEvent (twitterUser);
	}
	
	/// Delagate for Twitter plugin protocol method
	protected void OnTwitterCheckFollowFail(string twitterUser)
	{
		if (TwitterCheckFollowFailEvent != null)
			TwitterCheckFollowFailEvent (twitterUser);
	}

	/// Delagate for Twitter plugin protocol method
	/** 
	 * isFollowing show current state of follow
	 */
	protected void OnTwitterCheckFollowSuccess(string twitterUser, bool isFollowing)
	{
		if (TwitterCheckFollowSuccessEvent != null)
			TwitterCheckFollowSuccessEvent (twitterUser, isFollowing);
	}
	
	 
	/// Delagate for Facebook plugin protocol method
	/** 
	 * Invoked when facebook SDK is initialized
	 */
	protected void OnFacebookIsInitialized()
	{
		if (FacebookIsInitializedEvent != null) 
		{
			FacebookIsInitializedEvent();
		}
	}

	
	/// Delagate for Facebook plugin protocol method
	/** 
	 * Invoked when facebook login was completed with user info
	 */
	protected void OnFacebookLoginCompleted(PMFacebookInfo info)
	{
		if (FacebookLoginCompletedEvent != null)
		{
			FacebookLoginCompletedEvent(info);
		}
	}
	
	/// Delagate for Facebook plugin protocol method
	/** 
	 * Invoked when facebook login was completed with result
	 */
	protected void OnFacebookLoginCompletedWithResult(Facebook.Unity.ILoginResult fbResult)
	{
		if (FacebookLoginCompletedWithResultEvent != null)
		{
			FacebookLoginCompletedWithResultEvent(fbResult);
		}
	}
	
	/// Delagate for Facebook plugin protocol method
	/** 
	 * Invoke when login is failed
	 */
	protected void OnFacebookLoginFail()
	{
		if (FacebookLoginFailEvent != null)
		{
			FacebookLoginFailEvent();
		}
	}

	/// Delagate for Facebook plugin protocol method
	/** 
	 * Invoke when facebook invite was completed.
	 */
	protected void OnFacebookInviteCompleted()
	{
		if (FacebookInviteCompletedEvent != null)
		{
			FacebookInviteCompletedEvent();
		}
	}

	
	/// Delagate for Facebook plugin protocol method
	/** 
	 * Invoke when facebook invite was failed.
	 */
	protected void OnFacebookInviteFail()
	{
		if (FacebookInviteFailEvent != null)
		{
			FacebookInviteFailEvent();
		}
	}

	/// Delagate for Facebook plugin protocol method
	/**
	 * Invoke when facebook share was complete.
	 */
	protected void OnFacebookShareCompleted()
	{
		if (FacebookShareCompletedEvent != null)
		{
			FacebookShareCompletedEvent();
		}
	}

	
	/// Delagate for Facebook plugin protocol method
	/** 
	 * Invoke when facebook share was failed.
	 */
	protected void OnFacebookShareFail()
	{
		if (FacebookShareFailEvent != null)
		{
			FacebookShareFailEvent();
		}
	}

	/// Delagate for Facebook plugin protocol method
	/** 
	 * Invoke when facebook app request was completed.
	 */
	protected void OnFacebookAppRequestCompleted()
	{
		if (FacebookAppRequestCompletedEvent != null)
		{
			FacebookAppRequestCompletedEvent();
		}
	}

	
	/// Delagate for Facebook plugin protocol method
	/**
	 * Invoke when facebook app request was failed.
	 */
	protected void OnFacebookAppRequestFail()
	{
		if (FacebookAppRequestFailEvent != null)
		{
			FacebookAppRequestFailEvent();
		}
	}

	
	/// Delagate for Facebook plugin protocol method
	/** 
	 * Invoke when facebook deep linking was finished.
	 */
	protected void OnFacebookDeepLinking(string payload)
	{
		if (FacebookDeepLinkingEvent != null)
		{
			FacebookDeepLinkingEvent(payload);
		}
	}


	protected void LaunchAfterFBNotif()
	{
		if (LaunchAfterFBNotificationEvent != null)
		{
			LaunchAfterFBNotificationEvent();
		}
	}

    protected void OnReceivePush(string json, string when)
    {
        if (ReceivePushEvent != null)
        {
            ReceivePushEvent(json, when);
        }
    }

	protected void OnReceivePushWithParams(string text, string additionalData, string type)
	{
		if (ReceivePushWithParamsEvent != null)
		{
			ReceivePushWithParamsEvent(text, additionalData, type);
		}
		if (pushesQueue != null)
		{
			PMPush push = new PMPush();
			push.additionalData = additionalData;
			push.text = text;
			string[] typeAndTimeArr = type.Split('_');
			if (typeAndTimeArr.Length == 2)
			{
				if (typeAndTimeArr[0] == "AMPWF")
					push.isAMPWF = true;
				else
					push.isAMPWF = false;
				push.when = typeAndTimeArr[1];
			}
			else
			{
				push.isAMPWF = false;
				push.when = "NORMAL";
			}
			
			pushesQueue.Enqueue(push);
		}
	}

	private void OnFailToGetReward(string failCode)
	{
		if (FailToGetRewardEvent != null)
		{
			FailToGetRewardEvent(failCode);
		}
	}

	private void OnGetRewardSuccess(string rewardType, int count)
	{
		if (GetRewardSuccessEvent != null)
		{
			GetRewardSuccessEvent(rewardType, count);
		}
	}

	/// Invoked when thumbnail file is ready
	protected void OnThumbnailReadyAtFilePath(string filePath)
	{
		if (ThumbnailReadyAtFilePathEvent != null)
		{
			ThumbnailReadyAtFilePathEvent(filePath);
		}
	}
	
	/// Invoked when thumbnail loading failed
	protected void OnThumbnailLoadError()
	{
		if (ThumbnailLoadErrorEvent != null)
		{
			ThumbnailLoadErrorEvent();
		}
	}
	
	/// Invoked when thumbnail was loaded
	protected void OnThumbnailLoadSuccess(Texture2D tex)
	{
		if (ThumbnailLoadSuccessEvent != null)
		{
			ThumbnailLoadSuccessEvent(tex);
		}
	}
	
	/// Invoked when video recording stopped
	protected void OnStopRecordingVideo()
	{
		if (StopRecordingVideoEvent != null)
		{
			StopRecordingVideoEvent();
		}
	}
	
	/// Invoked when video recording started
	protected void OnStartRecordingVideo()
	{
		if (StartRecordingVideoEvent != null)
		{
			StartRecordingVideoEvent();
		}
	}

	/// Invoked when uploading of video started
	protected void OnUploadVideoDidStart(int videoId)
	{
		if (UploadVideoDidStartEvent != null)
		{
			UploadVideoDidStartEvent(videoId);
		}
	}
	

	/// Invoked with progress of video upload
	protected void OnUploadVideoDidProgress(int videoId, float progress)
	{
		if (UploadVideoDidProgressEvent != null)
		{
			UploadVideoDidProgressEvent(videoId, progress);
		}
	}
	
	/// Invoked when uploading of video was complete
	protected void OnUploadVideoDidComplete(int videoId)
	{
		if (UploadVideoDidCompleteEvent != null)
		{
			UploadVideoDidCompleteEvent(videoId);
		}
	}

	/// Invoked when video manager UI was closed.
	protected void OnVideoManagerWasClosed()
	{
		if (VideoManagerWasClosedEvent != null)
		{
			VideoManagerWasClosedEvent();
		}
	}

	/// Delagate for rewarded video
	/** 
	 * This method invoke when user finished watching video.
	 */
	protected void OnVideoWatchedSuccess(int points) {
		if (VideoWatchedWithSuccessEvent != null) {
			VideoWatchedWithSuccessEvent (points);
		}
	}

	
	/// Delagate for rewarded video
	/** 
	 * This method invoke when user cancelled watching video.
	 */
	private void OnVideoWatchingCancelled() {
		if (VideoWatchingCancelledEvent != null) {
			VideoWatchingCancelledEvent ();
		}
	}

	/// Delagate for rewarded video
	/** 
	 * This method invoke when video failed or could not be shown.
	 */
	protected void OnFailWhileWathchingVideo() {
		if (FailWhileWathchingVideoEvent != null) {
			FailWhileWathchingVideoEvent ();
		}
	}

	/// Delagate for offerwall
	protected void OnFailWhileShowingOfferWall() {
		if (FailWhileShowingOfferWallEvent != null) {
			FailWhileShowingOfferWallEvent ();
		}
	}

	/// Delagate for offerwall
	protected void OnEarnPointsByOfferWall(int points) {
		if (EarnPointsByOfferWallEvent != null) {
			EarnPointsByOfferWallEvent (points);
		}
	}

	/// Delagate for offerwall
	private void OnGetOfferWallPoints(int points, string tag) {
		if (GetOfferWallPointsEvent != null) {
			GetOfferWallPointsEvent (points, tag);
		}
	}
	
	/// Delagate for offerwall
	private void OnGetAllOfferWallPoints(int points) {
		if (GetAllOfferWallPointsEvent != null) {
			GetAllOfferWallPointsEvent (points);
		}
	}

	/// Delagate for offerwall
	private void OnFailToGetOfferWallPoints() {
		if (FailToGetOfferWallPointsEvent != null) {
			FailToGetOfferWallPointsEvent ();
		}
	}

	/// Invoked to disable all touches
	protected void OnDisableAllTouches() {
		if (DisableAllTouchesEvent != null) {
			DisableAllTouchesEvent ();
		}
	}
	
	/// Invoked to enable all touches
	protected void OnEnableAllTouches() {
		if (EnableAllTouchesEvent != null) {
			EnableAllTouchesEvent ();
		}
	}
	
	/// Delagate for GameCenter plugin protocol method
	/** 
	 * Must be invoked when player successfully logged in to Game center.
	 */
	protected void OnLoginInGCSuccessfull() {
		if (LoginInGCSuccessfullEvent != null) {
			LoginInGCSuccessfullEvent ();
		}
	}

	
	/// Delagate for GameCenter plugin protocol method
	/** 
	 * Must be invoked when player fail in Game center trying to log in or player declined to log in on game center.
	 */
	protected void OnLoginInGCFail() {
		if (LoginInGCFailEvent != null) {
			LoginInGCFailEvent ();
		}
	}

	/// Delagate for GameCenter plugin protocol method
	/** 
	 * Must be invoked when player logged out from game center.
	 */
	protected void OnLoggedOutGC() {
		if (LoggedOutGCEvent != null) {
			LoggedOutGCEvent ();
		}
	}

	/// Delagate for GameCenter plugin protocol method
	/** 
	 * Must be invoked when world rank in leaderboard (with leaderboard id) was received.
	 */
	protected void OnGetWorldRankSucesfull(string score, string leaderboard) {
		if (GetWorldRankWithLeaderboardKeyEvent != null) {
			GetWorldRankWithLeaderboardKeyEvent (score, leaderboard);
		}
	}
	
	/// Delagate for GameCenter plugin protocol method
	/** 
	 * Must be invoked when best rank in leaderboard (with leaderboard id) was received.
	 */
	protected void OnGetBestRankSuccess(string score, string leaderboard) {
		if (GetBestRankWithLeaderboardEvent != null) {
			GetBestRankWithLeaderboardEvent (score, leaderboard);
		}
	}
	
	/// Delagate for GameCenter plugin protocol method
	/** 
	 * Deprecated method replaced by OnGetWorldRankSucesfull(string score, string leaderboard) with additional parameter leaderboad id.
	 */
	protected void OnGetWorldRankSucesfull(string score) {
		if (GetWorldRankSucesfullEvent != null) {
			GetWorldRankSucesfullEvent (score);
		}
	}

	/// Delagate for GameCenter plugin protocol method
	/** 
	 * Must be invoked when getting of world rank failed.
	 */
	protected void OnGetWorldRankFail() {
		if (GetWorldRankFailEvent != null) {
			GetWorldRankFailEvent ();
		}
	}
	
	/// Delagate for GameCenter plugin protocol method
	/** 
	 * Deprecated method. don't use it.
	 */
	protected void OnGetBestRankSuccess(string score) {
		if (GetBestRankSuccessEvent != null) {
			GetBestRankSuccessEvent (score);
		}
	}

	/// Delagate for GameCenter plugin protocol method
	/** 
	 * Must be invoked when getting of best rank failed.
	 */
	protected void OnGetBestRankFail() {
		if (GetBestRankFailEvent != null) {
			GetBestRankFailEvent ();
		}
	}


	/// Invoke by checking of save games in cloud.
	protected void OnCheckCloudSuccess(int listCount) {
		if (CheckCloudSuccessEvent != null) {
			CheckCloudSuccessEvent (listCount);
		}
	}

	/// Invoke when checking of save games in cloud failed.
	protected void OnCheckCloudFail() {
		if (CheckCloudFailEvent != null) {
			CheckCloudFailEvent ();
		}
	}

	/// Invoke successfully load of game from cloud.
	protected void OnLoadCloudSuccess(byte[] data) {
		if (LoadCloudSuccessEvent != null) {
			LoadCloudSuccessEvent (data);
		}
	}
	
	/// Invoke when loading of game fail.
	protected void OnLoadCloudFail() {
		if (LoadCloudFailEvent != null) {
			LoadCloudFailEvent ();
		}
	}

	/// Invoke successfully save of data to cloud.
	protected void OnSaveCloudSuccess() {
		if (SaveCloudSuccessEvent != null) {
			SaveCloudSuccessEvent ();
		}
	}

	/// Invoke failed save of data to cloud.
	protected void OnSaveCloudFail() {
		if (SaveCloudFailEvent != null) {
			SaveCloudFailEvent ();
		}
	}

	/// Invoke successfull delete of data from cloud.
	protected void OnDeleteCloudSuccess() {
		if (DeleteCloudSuccessEvent != null) {
			DeleteCloudSuccessEvent ();
		}
	}
	
	/// Invoke unsuccesful delete of game.
	protected void OnDeleteCloudFail() {
		if (DeleteCloudFailEvent != null) {
			DeleteCloudFailEvent ();
		}
	}

	/// Invoke when select cloud succeeded with name of selected file.
	protected void OnSelectCloudSuccess(string fileName) {
		if (SelectCloudSuccessEvent != null) {
			SelectCloudSuccessEvent (fileName);
		}
	}

	/// Invoke when select cloud failed.
	protected void OnSelectCloudFail() {
		if (SelectCloudFailEvent != null) {
			SelectCloudFailEvent ();
		}
	}

	/// Delagate for StoreKit plugin protocol method
	/** 
	 * Method invoke when purchase was success.
	 */
	protected void OnPurchaseSucesfull(string key) {
		PMLogger.Log("PlatformPluginManager OnPurchaseSucesfull");
		if (PurchaseSucesfullEvent != null) {
			PurchaseSucesfullEvent (key, false);
		}
	}

	/// Delagate for StoreKit plugin protocol method
	/** 
	 * Method invoke when purchase was success or restored.
	 */
	protected void OnPurchaseSucesfull(string key, bool isRestored) {
		PMLogger.Log("PlatformPluginManager OnPurchaseSucesfull");
		if (PurchaseSucesfullEvent != null) {
			PurchaseSucesfullEvent(key, isRestored);
		}
	}

	/// Delagate for StoreKit plugin protocol method
	/** 
	 * Method invoke when purchase failed.
	 */
	protected void OnPurchaseFail(string key) {
		Debug.Log("<<<<<<<<<<< OnpurchaseFail PlatformPluginManager: " + key);
		if (PurchaseFailEvent != null) {
			PurchaseFailEvent (key);
		}
	}

	/// Delagate for StoreKit plugin protocol method
	/** 
	 * Method invoke when restore of inapps succeeded.
	 */
	protected void OnRestoreInappsSuccesssfull() {
		if (RestoreInappsSuccessfullEvent != null) {
			if (PluginManager.GetRemoteParameter("PM_RESTORE_POPUP_ON") == "TRUE")
			{
				PluginManager.ShowPopup(string.Empty, "Restore Purchase successful", "OK");
			}
			RestoreInappsSuccessfullEvent ();
		}
	}

	/// Delagate for StoreKit plugin protocol method
	/** 
	 * Method invoke when restore of inapps failed.
	 */
	protected void OnRestoreInappsFail() {
		if (RestoreInappsFailEvent != null) {
			RestoreInappsFailEvent ();
		}
	}

	/// Delagate for StoreKit plugin protocol method
	/** 
	 * Method invoke when initInapps was success.
	 */
	protected void OnInitInappsSuccessfull() {
		if (InitInappsSuccessfullEvent != null) {
			InitInappsSuccessfullEvent ();
		}
	}

	/// Delagate for StoreKit plugin protocol method
	/** 
	 * Method invoke when initInapps was failed.
	 */
	protected void OnInitInappsFail() {
		if (InitInappsFailEvent != null) {
			InitInappsFailEvent ();
		}
	}

	/// Method invoke when appstore is open.
	public void OnStoreIsOpen(string appid) {
		if (StoreIsOpenEvent != null) {
			StoreIsOpenEvent (appid);
		}
	}

	/// Method invoke when appstore open was failed.
	public void OnStoreFailToOpen(string appid) {
		if (StoreFailToOpenEvent != null) {
			StoreFailToOpenEvent (appid);
		}
	}

	/// Method invoke when appstore was closed.
	public void OnStoreWasClosed(string appid) {
		if (StoreWasClosedEvent != null) {
			StoreWasClosedEvent (appid);
		}
	}

	
	/// Delagate for AdMob plugin protocol method
	/** 
	 * Will called before Interstitial ad is shown.
	 */
	private void OnInterstitialWillShow()
	{
		if (InterstitialWillShowEvent != null) {
			InterstitialWillShowEvent();
		}
	}
	
	/// Delagate for AdMob plugin protocol method
	/**
	 * Will called then Interstitial ad was displayed with source network name
	 */
	private void OnInterstitialDisplayed(string provider)
	{
		if (InterstitialDisplayedEvent != null) {
			InterstitialDisplayedEvent(provider);
		}
	}

	/// Delagate for AdMob plugin protocol method
	/**
	 * Will called then Interstitial ad was clicked with source network name
	 */
	private void OnInterstitialClicked(string provider)
	{
		if (InterstitialClickedEvent != null) {
			InterstitialClickedEvent(provider);
		}
	}
	
	
	/// Delagate for AdMob plugin protocol method
	/**
	 * Will called then video ad was displayed with source network name
	 */
	private void OnVideoDisplayed(string provider)
	{
		if (VideoDisplayedEvent != null) {
			VideoDisplayedEvent(provider);
		}
	}
	
	/// Delagate for AdMob plugin protocol method
	/**
	 * Will called then video ad was clicked with source network name
	 */
	private void OnVideoClicked(string provider)
	{
		if (VideoClickedEvent != null) {
			VideoClickedEvent(provider);
		}
	}

	/// Delagate for AdMob plugin protocol method
	private void OnInterstitialRequested(string provider, string variant)
	{
		if (InterstitialRequestedEvent != null) {
			InterstitialRequestedEvent(provider);
		}
	}
	
	/// Delagate for AdMob plugin protocol method
	private void OnVideoRequested(string provider, string variant)
	{
		if (VideoRequestedEvent != null) {
			VideoRequestedEvent(provider);
		}
	}

	/// Delagate for AdMob plugin protocol method
	private void OnInterstitialAvailable(string provider)
	{
		if (InterstitialAvailableEvent != null) {
			InterstitialAvailableEvent(provider);
		}
	}
	
	/// Delagate for AdMob plugin protocol method
	private void OnVideoAvailable(string provider)
	{
		if (VideoAvailableEvent != null) {
			VideoAvailableEvent(provider);
		}
	}

	/// Invoked when update popup was finished
	public void OnUpdatePopupFinnished()
	{
		etceteraDisplayed = false;
		if (UpdatePopupFinnishedEvent != null) {
			UpdatePopupFinnishedEvent();
		}
	}
		
	/// Delagate for alert protocol, invoking the method when alert is clicked with name of the button. 
	public void OnPopupClick(string button)
	{
		etceteraDisplayed = false;
		if (PopupButtonClickEvent != null) {
			PopupButtonClickEvent(button);
		}
	}
	
	/// Delagate for alert protocol, invoking the method when alert is cancelled. 
	public void OnPopupCancelled()
	{
		etceteraDisplayed = false;
		if (PopupCancelledEvent != null) {
			PopupCancelledEvent();
		}
	}

	/// Delagate for alert protocol, invoking the method when Android alert is clicked. 
	/** YES is passed as button click, NO as cancel
	 */
	public void OnPopupClickSA(AndroidDialogResult result)
	{
		PMLogger.Log("OnPopupClickSA");
		etceteraDisplayed = false;
		switch(result)
		{
		case AndroidDialogResult.YES: 
			if (PopupButtonClickEvent != null) {
				PopupButtonClickEvent("YES");
			}
			break;
		case AndroidDialogResult.NO: 
			if (PopupCancelledEvent != null) {
				PopupCancelledEvent();
			}
			break;

		}
	}
	
	/// Delagate for alert protocol, invoking the method when Android message is clicked. 
	public void OnMessageClickSA()
	{
		PMLogger.Log("OnMessageClickSA");
		etceteraDisplayed = false;
		if (PopupCancelledEvent != null) {
			PopupCancelledEvent();
		}

	}
	
	/// Delagate for prompt protocol, invoking the method when Prompt with one field is finnished. Return text that user had enter into field.
	public void OnPomptFinished(string text)
	{
		etceteraDisplayed = false;
		if (PromptWithOneFieldFinishedEvent != null) {
			PromptWithOneFieldFinishedEvent(text);
		}
	}

	
	/// Delagate for prompt protocol, invoking the method when Prompt with two fields is finnished. Return first and second text that user had enter into field.
	public void OnPomptFinished(string text1, string text2)
	{
		etceteraDisplayed = false;
		if (PromptWithTwoFieldFinishedEvent != null) {
			PromptWithTwoFieldFinishedEvent(text1, text2);
		}
	}
	
	
	/// Delagate for prompt protocol, invoking the method when prompt dialog is cancelled
	public void OnPomptCancelled()
	{
		etceteraDisplayed = false;
		if(PromptCancelledEvent != null) {
			PromptCancelledEvent();
		}
	}

	#region Ads delegates

	/// Invoked when ad ended, unblocks showing of ads
	protected void EndOfAd()
	{
		adShowed.Unblock();
		if (EndOfAdEvent != null) {
			EndOfAdEvent();
		}
	}

	/// Invoked when ad failed to show.
	protected void AdFail()
	{
		if (!adShowed.IsBlocked)
			return;

		adShowed.Unblock();
		if (AdFailEvent != null) {
			AdFailEvent();
		}
	}

	/// Method for inner usage. Determine is showing ads make sence. 
	protected bool IsShowingAdsPossible(PMFunctionality functionality, bool isMoreGames)
	{
        return IsShowingAdsPossible(functionality, isMoreGames, false, false, false);
	}

	/// Method for inner usage. Determine is showing ads make sence. 
	protected bool IsShowingAdsPossible(PMFunctionality functionality, bool isMoreGames, bool isVariant)
    {
        return IsShowingAdsPossible(functionality, isMoreGames, isVariant, false, false);
    }

    /// Method for inner usage. Determine is showing ads make sence.
    protected bool IsShowingAdsPossible(PMFunctionality functionality, bool isMoreGames, bool isVariant, bool alwaysShow)
    {
        return IsShowingAdsPossible(functionality, isMoreGames, isVariant, alwaysShow, false);
    }


    /// Method for inner usage. Determine is showing ads make sence. 
    /** 
	 * Ads are not shown if app is not initialized, xml is not readed,
	 * ad was recently showed, or ad is not allowed in first session
	 */
    protected bool IsShowingAdsPossible(PMFunctionality functionality, bool isMoreGames, bool isVariant, bool alwaysShow, bool ignoreBlockAllAds)
	{
		if (PMLogger.DEBUG) {
			PMLogger.Log ("Actual Version=" + actualVersion + " actualVerionOnAppstore=" + actualVersionOnAppstore);
		}

		if (PlayerPrefs.GetInt ("PM_BLOCK_ADS_AFTER_INAPP", 0) == 1
		    && functionality != PMFunctionality.videos && functionality != PMFunctionality.more_games) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("IsShowingBannerPossible FALSE, block ads after inapp");
			return false;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("There is no Internet");
			return false;
		}

		if (!isXMLReaded) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("XML is not readed, wait for reading xml or error from server");
			return false;
		}

		if (!isInitialized) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("Plugin Manager is still not initialized, wiat some moment, initialization in progress.");
			return false;
		}

		// Review only ads displaying
		if (!isMoreGames && !alwaysShow && !IsFunctionalityEnableInReview (functionality)
		    && CompareVersion (actualVersionParts, actualVersionOnAppstoreParts) > 0) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("In this version we will not showing any ads.");
			return false;
		}

		if (adShowed.IsBlocked || moreGamesShowed) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("Now " + (moreGamesShowed ? "More Games Ad" : "Ad") + " is displayed must wait some time before ad will hide");
			return false;
		}

	    if (!isMoreGames && !ignoreBlockAllAds && blockAllAds) {
	        if (PMLogger.DEBUG)
	            PMLogger.Log ("Now all ads are blocked, we must wait for unlock of ads");
	        return false;
	    }
		if (gameCenterDisplayed) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("Now GameCenter is displayed must wait some time before game center will hide");
			return false;
		}
		if (etceteraDisplayed) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("Now etcetera is displayedmust wait some time before etcetera will hide");
			return false;
		}
		if (buyingInAppInProgress) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("Now Buying of InApp is in progress  must wait some time before purchase finished");
			return false;
		}
		if (functionality != PMFunctionality.videos &&
            !alwaysShow && 
            !isMoreGames && 
            Time.realtimeSinceStartup - lastTimeOfShowingAd < delayBetweenAds) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("Last ads was displayed " + 
				    (Time.realtimeSinceStartup - lastTimeOfShowingAd) + 
				    " time ago, and applicationmust wait more time before next " + 
				    (isMoreGames ? "More Games Ad" : "Ad"));
			return false;
		}
		
		if (functionality != PMFunctionality.videos && 
            !alwaysShow && 
            !isMoreGames && 
            Time.realtimeSinceStartup < delayBeforeFirstAdInFirstSession && firstFirstLaunch) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("On first session you must wait " + delayBeforeFirstAdInFirstSession + "before you can see ad");
			return false;
		}
		
		if (functionality != PMFunctionality.videos && 
            !alwaysShow && 
            !isMoreGames && 
            noAdsInFirstSession && firstSession) {
			if (PMLogger.DEBUG)
				PMLogger.Log ("On first session noads");
			return false;
		}
		
		if (functionality != PMFunctionality.videos && 
            !alwaysShow && 
            !isMoreGames && 
            delayBeforeFirstAd > 0) {
			float newSession = sessionTime + (Time.realtimeSinceStartup - sessionStartTime);
			if (newSession < delayBeforeFirstAd) {
				if (PMLogger.DEBUG)
					PMLogger.Log ("On first session noads and additionly you must wait " + delayBeforeFirstAd + "before you can see ad");
				return false;
			}
		}
		
		return IsShowingAdsPossibleByPlatform();
	}
	
	protected virtual bool IsShowingAdsPossibleByPlatform() {return true;}
	
	/// Is cache avaiable for ad
	protected bool IsCacheAvaileable(Ad ad)
	{
			return true;
	}

	/// Is Ad cached 
	protected bool IsAdCached(Ad ad)
	{
		return IOSAdMobProvider.Instance.IsInterstitialCached();
	}


	/// Cache interstitial ad
	protected void CacheAd(Ad ad)
	{
		if (!IOSAdMobProvider.Instance.IsInterstitialCached()) {
            IOSAdMobProvider.Instance.CacheInterstitial(string.Empty);
		}
	}

	/// Display cached ad
	/** 
	 * Display ad if it was cached before.
	 */
	protected bool TryInvokeCachedAd(Ad ad)
	{
        if (IOSAdMobProvider.Instance.IsInterstitialCached())
        {
            IOSAdMobProvider.Instance.ShowAd(string.Empty);
            return true;
        }

        return false;
	}
	
	/// Display interstitial ad
	protected bool TryInvokeAd(Ad ad)
	{
		return TryInvokeAd (ad, false);
	}
	
	/// Display interstitial ad
	protected bool TryInvokeAd(Ad ad, bool cachedAd)
	{
		IOSAdMobProvider.Instance.ShowAd(string.Empty);
		return true;
	}
	#endregion

	#region Local Notifications Delagates

	/// Delegate for notifiing that app was launched after local notification with its user info
	public void OnLaunchAfterLocalNotification(Dictionary<string, object> userInfo)
	{
		if (LaunchAfterLocalNotificationEvent != null)
		{
			LaunchAfterLocalNotificationEvent (userInfo);
		}
	}
	
	/// Delegate for notifiing that app was launched after remote notification.
	public void OnLaunchAfterRemoteNotification()
	{
		if (LaunchAfterRemoteNotificationEvent != null)
		{
			LaunchAfterRemoteNotificationEvent ();
		}
	}

	/// Delegate for notifiing that app was launched after remote notification with parameters.
	public void OnLaunchAfterRemoteNotificationWithParameters(IDictionary parameters)
	{	
		if (LaunchAfterRemoteNotificationWithParamsEvent != null)
		{
			LaunchAfterRemoteNotificationWithParamsEvent (parameters);
		}
	}
    
	/// clear local notifications fired by game notifications in Notification System
	protected void ClearLocalNotifications()
	{
		if (this as AndroidPluginManager != null)
		    (this as AndroidPluginManager).ClearLocalNotifs();
	}


	/// Loading of notifications stored in player prefs.
	private void LoadDefaultNotification()
	{
		
		int notifCount = PlayerPrefs.GetInt("PM_LOCAL_NOTIFICATIONS_COUNT", 0);
		ClearGameConfigNotificaitons();
		
		gameConfigNotifications = new List<PMPair<string, DateTime>>();
		readingConfigTime = DateTime.Now;
		
		for (int i = 0; i != notifCount; i++)
		{
			if (PlayerPrefs.HasKey("PM_LOCAL_NOTIFICATION_BODY_" + (i + 1)) && 
			    PlayerPrefs.HasKey("PM_LOCAL_NOTIFICATION_FIREDATE_" + (i + 1)))
			{
				
				string body = PlayerPrefs.GetString("PM_LOCAL_NOTIFICATION_BODY_" + (i + 1));
				DateTime fireDate = DateTime.Now.AddHours(PlayerPrefs.GetFloat("PM_LOCAL_NOTIFICATION_FIREDATE_" + (i + 1)));
        		PMPair<string, DateTime> notif = new PMPair<string, DateTime>(body, fireDate);
			    gameConfigNotifications.Add(notif);
			}
		}
	}

	/// Loading of notifications from remote config.
	/**
	 * 
	 *<key>PM_LOCAL_NOTIFICATIONS_COUNT</key>
	 *<string>2</string>
	 *
	 *<key>PM_LOCAL_NOTIFICATION_BODY_1</key>
	 *<string>One&apos;s enough for me.</string>
	 *<key>PM_LOCAL_NOTIFICATION_FIREDATE_1</key>
	 *<string>1.5</string>
	 *<key>PM_LOCAL_NOTIFICATION_BODY_2</key>
	 *<string>You are crazy guy</string>
	 *<key>PM_LOCAL_NOTIFICATION_FIREDATE_2</key>
	 *<string>24.5</string>
	 *
	 * Firing date is count in hours. In this example 2 local notficications will be fired: after 1.5h and after 24.5 hours.
	 *
	 * Localized body can be defined with suffix of system language, for example PM_LOCAL_NOTIFICATION_BODY_1_SPANISH
	 */
	private void LoadNotificationsFromServer()
	{		
		// Check generic local notification body
		if (PluginManager.GetLocalParameter("PM_LOCAL_NOTIFICATION_BODY") != string.Empty)
		{
			PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_BODY", 
			                      PluginManager.GetLocalParameter("PM_LOCAL_NOTIFICATION_BODY"));
		}
		
		if (PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_BODY") != string.Empty)
		{
			PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_BODY", 
			                      PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_BODY"));
		}
		
		int count = 0;
		// check notifications count
		if (PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATIONS_COUNT") != string.Empty)
		{
			if (Int32.TryParse(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATIONS_COUNT"), out count))		
			{
				PlayerPrefs.SetInt("PM_LOCAL_NOTIFICATIONS_COUNT", count);
			}
			else
			{
				return;
			}
		}
		
		// Get params for notifications and set in playerprefs
		for (int i = 0; i != count; i++)
		{
			string body = PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_BODY_" + (i + 1));
			
			// process localization
			if (PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_BODY_" + (i + 1) + "_" + Application.systemLanguage.ToString().ToUpper()) != string.Empty)
			{
				body = PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_BODY_" + (i + 1) + "_" + Application.systemLanguage.ToString().ToUpper());
			}
			
			if (PMLogger.DEBUG)
				PMLogger.Log("LoadNotificationsFromServer " + (i + 1));
			
			float fireDate;			
			if (!float.TryParse(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_FIREDATE_" + (i + 1)), out fireDate))
				continue;
			if (body == string.Empty)
				continue;
			
			if (PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_DAYS_" + (i + 1)) != string.Empty)
			{
				PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_DAYS_" + (i + 1), 
				                      PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_DAYS_" + (i + 1)));
			}
			
			if (PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_TIME_" + (i + 1)) != string.Empty)
			{
				PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_TIME_" + (i + 1), 
				                      PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_TIME_" + (i + 1)));
			}
			
			if (PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_PERIOD_" + (i + 1)) != string.Empty)
			{
				int dayLen;
				if (Int32.TryParse(PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_PERIOD_" + (i + 1)), out dayLen))
				{
					PlayerPrefs.SetInt("PM_LOCAL_NOTIFICATION_PERIOD_" + (i + 1), dayLen);
				}
			}
			
			if (PMLogger.DEBUG)
				PMLogger.Log("LoadNotificationsFromServer " + (i + 1) + " with firedate=" + fireDate);
			
			PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_BODY_" + (i + 1), body);
			
			PlayerPrefs.SetFloat("PM_LOCAL_NOTIFICATION_FIREDATE_" + (i + 1), fireDate);
			
			PlayerPrefs.SetString("PM_LOCAL_NOTIFICATION_UNLOCK_INAPP_" + (i + 1), 
			                      PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_UNLOCK_INAPP_" + (i + 1)));
			
			if (PMLogger.DEBUG)
				PMLogger.Log("LoadNotificationsFromServer " + (i + 1) + " with unlock inapp=" + 
				             PluginManager.GetRemoteParameter("PM_LOCAL_NOTIFICATION_UNLOCK_INAPP_" + (i + 1)));
		}
		
		LoadDefaultNotification();
	}
	
	///
	protected void CheckLaunchAfterNotification()
	{
	}

	/// check that user launched app by tap on local notification
	protected void CheckLaunchAfterLocalNotification ()
	{

	}

	/// check that user launched app by tap on remote notification
	protected void CheckLaunchAfterRemoteNotification ()
	{

	}

	/// When successfully loaded config from server this event is raised
	protected void OnRefreshConfigSuccess()
	{
		if (RefreshConfigSuccessEvent != null) {
			RefreshConfigSuccessEvent ();
		}
	}
	
	/// When failed to load config from server this event is raised
	protected void OnRefreshConfigFail()
	{
		if (RefreshConfigFailEvent != null) {
			RefreshConfigFailEvent ();
		}
	}


	/// Session control and scheduling of local notifications
	public virtual void OnApplicationPause(bool pause)
	{
		if (pause)
		{
            if(noAdsInFirstSession || delayBeforeFirstAd>0)
            {
                if(isPMReady)
                {
                    sessionTime += Time.realtimeSinceStartup - sessionStartTime;
                    PlayerPrefs.SetFloat("PM_SESSION_TIME",sessionTime);
                    float newSession = sessionTime;
                    if(firstSession && newSession >= 15)
                    {
                        firstSession = false;
                    }
                }
            }
			
			backgroundBeginTime = DateTime.Now;
			
			SetLocalNotifications();
		}
		else
		{
			sessionStartTime = Time.realtimeSinceStartup;
			
			ClearLocalNotifications();
		}
	}

	private void OnApplicationQuit()
	{
		SetLocalNotifications();
	}
	
	/// schedule daily bonus, game and config local notifications
	protected void SetLocalNotifications()
	{
		if (dailyBonusMessage != null && this as AndroidPluginManager != null)
		{
			int daybonusRepeatCount = 10;
			if (PluginManager.GetRemoteParameter("PM_DB_REPEAT_COUNT") != string.Empty)
			{
				if (!Int32.TryParse(PluginManager.GetRemoteParameter("PM_DB_REPEAT_COUNT"), out daybonusRepeatCount)) 
					daybonusRepeatCount = 10;
			}
			int firstFireTimeInterval = (int)(dailyBonusData - DateTime.Now).TotalSeconds;

			int recurentTimeInterval = 0;
			
			if (dailyBonusRepeat == PMCalendarUnit.Day)
				recurentTimeInterval = 86400;
			else if (dailyBonusRepeat == PMCalendarUnit.Hour)
				recurentTimeInterval = 3600;
			else if (dailyBonusRepeat == PMCalendarUnit.Minute)
				recurentTimeInterval = 60;
			else if (dailyBonusRepeat == PMCalendarUnit.Month)
				recurentTimeInterval = 2678400;
			else if (dailyBonusRepeat == PMCalendarUnit.Second)
				recurentTimeInterval = 1;
			else if (dailyBonusRepeat == PMCalendarUnit.Week)
				recurentTimeInterval = 604800;
			else if (dailyBonusRepeat == PMCalendarUnit.Year)
				recurentTimeInterval = 31536000;
            
			for (int i = 0; i != daybonusRepeatCount; i++)
            {
				if (firstFireTimeInterval + i * recurentTimeInterval < 0)
				{
					if (PMLogger.DEBUG)
						PMLogger.Log("TOO BIG INT, NOT POSSIBLE TO SCHEDULE NOTIF");
					break;
				}
				
				(this as AndroidPluginManager).ScheduleLocalNotif(dailyBonusMessage, firstFireTimeInterval + i * recurentTimeInterval);
            }
        }
        
        if (gameNotifications != null && this as AndroidPluginManager != null)
        {
            for (int gi = 0; gi != gameNotifications.Count; gi++)
            {
                int fireTimeInterval = (int)(gameNotifications[gi].fireDate - DateTime.Now).TotalSeconds;
               (this as AndroidPluginManager).ScheduleLocalNotif(gameNotifications[gi].message, fireTimeInterval);
            }
        }
        
        TimeSpan diff = DateTime.Now - readingConfigTime;
        if (gameConfigNotifications != null && this as AndroidPluginManager != null)
        {
        	for (int gi = 0; gi != gameConfigNotifications.Count; gi++)
        	{
        		int fireTimeInterval = (int)((gameConfigNotifications[gi].Value - DateTime.Now + diff).TotalSeconds);
				(this as AndroidPluginManager).ScheduleLocalNotif(gameConfigNotifications[gi].Key, fireTimeInterval);
        	}
	    }
	    
	 }
    
	/// method for backward compability
	void InitDefaultXmlParams()
	{
		timeOfChangeVersion = DateTime.Parse(PlayerPrefs.GetString("timeOfChangeVersion", DateTime.Now.ToString()));
		
		delayBetweenAds = PlayerPrefs.GetFloat("delayBetweenAds", 5f);
		
		delayBeforeFirstAdInFirstSession = PlayerPrefs.GetFloat("delayBeforeFirstAdInFirstSession", 0);
		
		delayBeforeFirstAd = PlayerPrefs.GetFloat("delayBeforeFirstAd", 0);
		
		if (PlayerPrefs.GetInt("noAdsInFirstSession", 0) == 1)
		{
			noAdsInFirstSession = true;
		}
		else
		{
			noAdsInFirstSession = false;
		}
		
		updateString = PlayerPrefs.GetString("updateString","Bug fix");

		if (PlayerPrefs.GetInt("doubleAdsOn", 0) == 1) {
			doubleAdsOn = true;
		} else {
			doubleAdsOn = false;
		}
		
		LoadDefaultNotification();
	}
	#endregion

	/// Start loading of config from the url
	private void InitXmlConfig(string configUrl)
	{
		lastConfigRefresh = DateTime.Now;

		readingXML = true;
		
		XmlLoader.instance.LoadXml (configUrl);
	}
	
	/// Start loading of start config
	private void InitXmlConfig()
	{
		lastConfigRefresh = DateTime.Now;

		readingXML = true;

		xmlUrl = PlayerPrefs.GetString("PM_NEW_START_CNF_FOR_TEST", xmlUrl);
		xmlUrl = PlayerPrefs.GetString("PM_NEW_SINGLE_START_CNF_FOR_TEST", xmlUrl);
		PlayerPrefs.DeleteKey("PM_NEW_SINGLE_START_CNF_FOR_TEST");
		
		XmlLoader.instance.LoadXml (xmlUrl);
	}

	private void GetNewConfig (Dictionary<string, string> config)
	{
		if (xmlConfigs == null)
			xmlConfigs = new Stack<Dictionary<string, string>>();
		xmlConfigs.Push(config);

		string tempString;

		if (TryGetString(config, "PM_CP_START_ON", out tempString))
		{
			if (tempString == "FALSE")
			{
				PlayerPrefs.SetString("PM_CP_START_ON", "FALSE");
			}
		}

		if (TryGetString(config, "PM_CP_AFTER_WHICH_START", out tempString))
		{
			int afterWhichStart = 0;
			if(Int32.TryParse(tempString, out afterWhichStart))
			{
				PlayerPrefs.SetInt("PM_CP_AFTER_WHICH_START", afterWhichStart);
			}
		}

		if (TryGetString(config, "ACTUAL_VERSION_ON_APPSTORE", out tempString))
		{
			if (!string.IsNullOrEmpty(tempString) && xmlConfigs.Count == 1)
				actualVersionOnAppstoreParts = ParseVersion(tempString);
			if (CompareVersion(ParseVersion(tempString), ParseVersion(actualVersion)) < 0
		    	&& TryGetString(config, "REVIEW_CAMPAIGN", out tempString))
		    {
				LoadXmlWithName(tempString);
			    return;
		    }
		}
		
		int memory = SystemInfo.systemMemorySize;
		
		int[] memoryTable = {512, 1024, 2048, 4096};
		string memoryCampaign = string.Empty;
		for (int i = 0; i != memoryTable.Length; i++)
		{
			string campName;
			if (memory <= memoryTable[i] && TryGetString(config, "ADS_CAMP_MEMORY_" + (memoryTable[i]), out campName)) {
				memoryCampaign = campName;	
				break;
			}
		}
		
		string blockApi = "PM_BLOCK_AD_API_" + AndroidUtilitiesManager.Instance.GetSDKVersion ();
		if (PMLogger.DEBUG)
			Debug.Log ("PM Try Block Ad: " + blockApi);
		string blockAd;
		if (TryGetString(config, blockApi, out blockAd)) {
			if (PMLogger.DEBUG)
				Debug.Log ("PM Block Ad: " + blockAd);
			BlockedProviders = blockAd.Split (';');
		}

        if (TryGetCampaignByTierAndDeviceClass(config, out tempString))
        {
            LoadXmlWithName(tempString);
        }
        else if (memoryCampaign != string.Empty)
		{
			LoadXmlWithName(memoryCampaign);
		}
		else if (TryGetString(config, "ADS_CAMPAIGN_" + PluginManager.GetDeviceTypeString().Replace(",","_"), out tempString))
		{
			LoadXmlWithName(tempString);
		}
		else if (TryGetString(config, "ADS_CAMPAIGN_" + PluginManager.GetDeviceType().ToString(), out tempString))
		{
			LoadXmlWithName(tempString);
		}
		else if (TryGetString(config, "ADS_CAMPAIGN", out tempString))
		{
			tempString = ChangeCampaignForLocation(tempString, config);
			LoadXmlWithName(tempString);
		}
		else if (TryGetString(config, "ADS_CAMPAIGN_URL", out tempString))
		{
			string path = ChangeCampaignForLocation(tempString, config);
			if (path != tempString) 
			{
				LoadXmlWithName(path);
			} 
			else 
			{
				if (PMLogger.DEBUG)
					PMLogger.Log("Load XML Campaign from url");
				XmlLoader.instance.LoadXml (tempString);
			}
		}
		else if (TryGetString(config, "OVERRIDED_URL", out tempString))
		{
			LoadXmlWithName(tempString);
		}
		else
		{
			AllConfigXmlsInterpretation();
		}
	}

    private bool TryGetCampaignByTierAndDeviceClass(Dictionary<string, string> config, out string campaign)
    {
        campaign = string.Empty; 
        if (config.ContainsKey("PM_TIERS"))
        {
            try
            {
                var tiers = Json.Deserialize(config["PM_TIERS"].ToString()) as Dictionary<string, object>;
                string tier = null;
                foreach (string key in tiers.Keys)
                {
                    var countries = tiers[key] as List<object>;
                    if (countries.IndexOf(PluginManager.GetDeviceLocalization()) != -1)
                    {
                        tier = key.ToUpper();
                        break;
                    }  
                }

                if (tier != null)
                {
                    // Trying to get campaign by device class
                    if (config.ContainsKey("ADS_CAMPAIGN_" + tier + "_" + GetDeviceClass()))
                    {
                        campaign = config["ADS_CAMPAIGN_" + tier + "_" + GetDeviceClass()];
                        return true;
                    }
                    else if (config.ContainsKey("ADS_CAMPAIGN_" + tier))
                    {
                        campaign = config["ADS_CAMPAIGN_" + tier];
                        return true;
                    }
                }
                
            }
            catch (Exception ex)
            {
                Debug.LogWarning("Cannot parse PM_TIERS: " + ex.ToString());
            }
        }

        return false;       
    }

    private string GetDeviceClass()
    {
        return string.Empty;
    }

    private string ChangeCampaignForLocation(string campaign, Dictionary<string, string> config)
	{
		string androidLang = "en";
		androidLang = this.androidLang;
		
		string locCampaign;
		string locLangs;
		if (TryGetString(config, "LOCATION_CAMPAIGN", out locCampaign) && 
		    TryGetString(config, "LOCATIONS_FOR_CHANGE_CAMPAIGN", out locLangs))
		{
			string[] locs = locLangs.Split (';');
			for (int i = 0; i != locs.Length; i++) {
				if (locs[i].ToUpper () == androidLang.ToUpper ()) {
					campaign = locCampaign;
				}
			}
		}
		
		string localization;
		if (TryGetString(config, "LOCATION_CAMPAIGN_" + androidLang.ToUpper (), out localization)) {
			campaign = localization;
		}
		
		return campaign;
	}
	
	private void LoadXmlWithName(string xmlName)
	{		
		string ftp = PluginManager.GetLocalParameter("ftp_url");
		if (ftp == string.Empty || ftp == null) {
			ftp = "http://xml-server.example/configs/";
		}	

		XmlLoader.instance.LoadXml (ftp + string.Empty + xmlName);
	}
   
	private void AllConfigXmlsInterpretation()
	{
		if (remoteParameters != null)
			remoteParameters.Clear();

		while (xmlConfigs.Count > 0)
			ConfigXmlInterpretation(xmlConfigs.Pop());

		PrepareUpdatePopup(actualVersionOnAppstore);
		if (CompareVersion(actualVersionParts, actualVersionOnAppstoreParts) < 0)
		{
			etceteraDisplayed = true;
			ShowUpdatePopup();
		}
		
		PlayerPrefs.SetInt("HAVE_XML_FROM_SERVER", 1);
		
		if(isXMLReaded)
		{
			InitAdProviders();
		}
		
		SetConfiguration();
		
		if(isXMLReaded)
		{
			OnRefreshConfigSuccess();
		}
		
		IsXMLReaded();
		
		OnConfigurationWasChanged();
	}

	private void SetConfiguration()
	{
		SetMainParameters();
		LoadNotificationsFromServer();
	}

	private void UpdateConfiguration(Dictionary<string, object> diff) {
		if (remoteParameters == null)
			remoteParameters = new Dictionary<string, string>();

		var enumerator = diff.Keys.GetEnumerator();
		while (enumerator.MoveNext()) {
			if (remoteParameters.ContainsKey(enumerator.Current))
				remoteParameters[enumerator.Current] = diff[enumerator.Current].ToString();
			else
				remoteParameters.Add(enumerator.Current, diff[enumerator.Current].ToString());
		}

		SetConfiguration();
		OnConfigurationWasChanged();
	}

	private void SetMainParameters ()
	{
		string tempString = string.Empty;
		float tempFloat = 0;
		bool tempBool = false;

		if (PluginManager.GetRemoteParameter("PM_APP_appId") != string.Empty &&
		    PluginManager.GetRemoteParameter("PM_APP_appId") != appId) {
			appId = PluginManager.GetRemoteParameter("PM_APP_appId");
		}

		if (PluginManager.GetRemoteParameter("PM_CP_START_ON") == "FALSE") {
			PlayerPrefs.SetString("PM_CP_START_ON", "FALSE");
		} else {
			PlayerPrefs.SetString("PM_CP_START_ON", "TRUE");
		}

		if (PluginManager.GetRemoteParameter("PM_BACKGROUND_AD_DELAY") != string.Empty && !float.TryParse(PluginManager.GetRemoteParameter("PM_BACKGROUND_AD_DELAY"), out pmBackgroundDelayAd)) {
			pmBackgroundDelayAd = 30f; //default
		}

		if (PluginManager.GetRemoteParameter("PM_CP_REFRESH_DELAY") != string.Empty && !float.TryParse(PluginManager.GetRemoteParameter("PM_CP_REFRESH_DELAY"), out CPRefreshTime)) {
			CPRefreshTime = 60; //default
		}

		if (PluginManager.GetRemoteParameter("PM_VIDEO_DELAY") != string.Empty && !float.TryParse(PluginManager.GetRemoteParameter("PM_VIDEO_DELAY"), out autoCacheDelay)) {
			autoCacheDelay = 1.5f; //default
		}

		if (PluginManager.GetRemoteParameter("PM_BCKG_RATE_DELAY") != string.Empty && !float.TryParse(PluginManager.GetRemoteParameter("PM_BCKG_RATE_DELAY"), out backgroundRateTime)) {
			backgroundRateTime = 1f; //default
		}

		if (PluginManager.GetRemoteParameter("PM_CONFIG_REFRESH_DELAY") != string.Empty && !float.TryParse(PluginManager.GetRemoteParameter("PM_CONFIG_REFRESH_DELAY"), out configRefreshDelay)) {
			configRefreshDelay = 10f; //default
		}

		if (PluginManager.GetRemoteParameter("ENABLE_ICONS").ToUpper () == "TRUE") {
			functionalityMatrix[(int)PMFunctionality.cross_promotion] = true;
		} else if (PluginManager.GetRemoteParameter("ENABLE_ICONS").ToUpper () == "FALSE") {
			functionalityMatrix[(int)PMFunctionality.cross_promotion] = false;
		}

		if (PluginManager.GetRemoteParameter("PM_DEBUG_ON").ToUpper() == "TRUE")
		{
			PMLogger.DEBUG = true;
			if (!Console.isInstance)
			{
				GameObject consoleObject = new GameObject("PluginManagerConsole", new Type[] { typeof(Console) });
				consoleObject.transform.parent = transform;
			}
		} else if (PluginManager.GetRemoteParameter("PM_DEBUG_ON").ToUpper() == "FALSE") {
			PMLogger.DEBUG = false;
		}
		
        string logLevelStr = PluginManager.GetRemoteParameter("PM_LOG_LEVEL");
        PMLogLevel logLevel;
        if (!string.IsNullOrEmpty(logLevelStr) && TryGetEnum<PMLogLevel>(logLevelStr, out logLevel))
        {
            PMLogger.Log("LogLevel from remote [PM_LOG_LEVEL] is : " + logLevel, PMLogLevel.HIGHEST, this);
            PMLogger.LogLevel = logLevel;
        }
        
		if (TryGetString (remoteParameters, "UPDATE_DESCRIPTION", out tempString)) {
			updateString = tempString;
		}

		if (TryParseBool (remoteParameters, "DOUBLE_ADS", out tempBool)) {
			doubleAdsOn = tempBool;
		}

		if (TryParseFloat (remoteParameters, "DELAY_BETWEEN_ADS", out tempFloat)) {
			delayBetweenAds = tempFloat;
		}
		
		if (TryParseFloat (remoteParameters, "DELAY_BEFORE_FIRST_AD_IN_FIRST_SESSION", out tempFloat)) {
			delayBeforeFirstAdInFirstSession = tempFloat;
		}

		if (TryParseBool (remoteParameters, "PM_NO_ADS_IN_FIRST_RUN", out tempBool)) {
			noAdsInFirstSession = tempBool;
		}

		if (TryParseFloat (remoteParameters, "PM_DELAY_BEFORE_FIRST_AD", out tempFloat)) {
			delayBeforeFirstAd = tempFloat;
		}

		if (TryGetString (remoteParameters, "ACTUAL_VERSION_ON_APPSTORE", out tempString)) {
			if (tempString != PlayerPrefs.GetString ("actualVersionOnAppstore", string.Empty + PMNativeUtils.GetAppVersion ())) {
				timeOfChangeVersion = DateTime.Now;
				PlayerPrefs.SetInt ("updatePopupCounter", 0);
			}

			if (PMLogger.DEBUG)
				PMLogger.Log ("ACTUAL_VERSION_ON_APPSTORE with tempString=" + tempString);
			actualVersionOnAppstore = tempString;
			actualVersionOnAppstoreParts = ParseVersion (actualVersionOnAppstore);
		}

		if (TryGetString (remoteParameters, "ENABLE_VIDEO", out tempString)) {
			if (tempString.ToUpper () == "TRUE") {
				functionalityMatrix[(int)PMFunctionality.videos] = true;
			} else if (tempString.ToUpper () == "FALSE") {
				functionalityMatrix[(int)PMFunctionality.videos] = false;
			}
		}

		if (TryGetString (remoteParameters, "ENABLE_INTERACTIVE_ICONS", out tempString)) {
			if (tempString.ToUpper () == "TRUE") {
				functionalityMatrix[(int)(PMFunctionality.cross_promotion)] = true;
			} else if (tempString.ToUpper () == "FALSE") {
				functionalityMatrix[(int)(PMFunctionality.cross_promotion)] = false;
			}
		}

		if (TryGetString(remoteParameters, "ENABLE_OFFER_WALLS", out tempString))
		{
			if (tempString.ToUpper() == "TRUE")
			{
				functionalityMatrix[(int)PMFunctionality.offer_wall] = true;
			}
			else if (tempString.ToUpper() == "FALSE")
			{
				functionalityMatrix[(int)PMFunctionality.offer_wall] = false;
			}
		}

		if (TryGetString (remoteParameters, "ENABLE_INTERESTITIALS", out tempString)) {
			if (tempString.ToUpper () == "TRUE") {
				functionalityMatrix[(int)PMFunctionality.interestitials] = true;
			} else if (tempString.ToUpper () == "FALSE") {
				functionalityMatrix[(int)PMFunctionality.interestitials] = false;
			}
		}

		if (TryGetString (remoteParameters, "ENABLE_MORE_GAMES", out tempString)) {
			if (tempString.ToUpper () == "TRUE") {
				functionalityMatrix[(int)PMFunctionality.more_games] = true;
			} else if (tempString.ToUpper () == "FALSE") {
				functionalityMatrix[(int)PMFunctionality.more_games] = false;
			}
		}

		if (TryGetString (remoteParameters, "ENABLE_BANNERS", out tempString)) {
			if (tempString.ToUpper () == "TRUE") {
				functionalityMatrix[(int)PMFunctionality.banner] = true;
			} else if (tempString.ToUpper () == "FALSE") {
				functionalityMatrix[(int)PMFunctionality.banner] = false;
			}
		}

		if (TryGetString (remoteParameters, "ENABLE_GAME_CENTER", out tempString)) {

			if (tempString.ToUpper () == "TRUE") {
				functionalityMatrix[(int)PMFunctionality.game_center] = true;
			} else if (tempString.ToUpper () == "FALSE") {
				functionalityMatrix[(int)PMFunctionality.game_center] = false;
			}
		}
	}

	/// Copy config parameters into remote parameters
	private void LoadPublicConfig(Dictionary<string, string> config)
	{	
		if (remoteParameters == null)
				remoteParameters = new Dictionary<string, string> ();
						
		foreach (var item in config)
		{
			if (remoteParameters.ContainsKey(item.Key))
				remoteParameters[item.Key] = item.Value;
			else
				remoteParameters.Add(item.Key, item.Value);
		} 

	}

	private void ConfigXmlInterpretation(Dictionary<string, string> config)
	{		
		if (PMLogger.DEBUG)
			PMLogger.Log("Get XML from server");
			
		LoadPublicConfig(config);
	}

	private void TryGetLoaclXml()
	{
		if (localXML == null) {
			Dictionary<string, string> tempConfig = null;
			try {
				tempConfig = new Dictionary<string, string>();
				tempConfig = PMNativeUtils.GetPlistDict("LocalConfig");
				
				localXML = new Dictionary<string, string>();
				foreach (var item in tempConfig)
				{
					localXML.Add(item.Key, item.Value);
				}

			}
			catch (Exception ex) {
				localXML = null;
				if (PMLogger.DEBUG)
					PMLogger.Log("Exception while parsing local XML: Local version of XML don't exist " + ex.Message);
			}
		}
		
		if (localXML != null)
		{
			if (xmlConfigs == null)
				xmlConfigs = new Stack<Dictionary<string, string>>();
			else
				xmlConfigs.Clear();
			xmlConfigs.Push(localXML);
			
			AllConfigXmlsInterpretation();
		}
	}

	private void ConfigXmlReadFail (string xmlUrl)
	{
		if (PMLogger.DEBUG)
			PMLogger.Log("Fail to load XML from server: " + xmlUrl);
			
		if (isXMLReaded)
		{
			OnRefreshConfigFail();
		}
		else
		{
			InitDefaultXmlParams();
			
			TryGetLoaclXml();
			
			PlayerPrefs.SetInt("HAVE_XML_FROM_SERVER", 0);
		}

		IsXMLReaded ();
	}
	#endregion
	#region Version Utils
	
	/// Transformation of string version to int table.
	protected int[] ParseVersion(string version)
	{
		string[] tempStringVersions = version.Split(new char[] {'.', ','});
		int[] tempParts = new int[tempStringVersions.Length];
		for (int i = 0; i != tempStringVersions.Length; i++)
		{
			if (!Int32.TryParse(tempStringVersions[i], out tempParts[i])) {
				tempParts[i] = 0;
				if (PMLogger.DEBUG)
					PMLogger.Log("VERSION PARSING, error while parsing version string=" + version);
			}
		}
		
		return tempParts;
	}

	/// Method for versions comparing. Return 1 if x is higher than y, -1 if lower, 0 if equal
	protected int CompareVersion(int[] x, int[] y)
	{
		if (x == null || y == null)
		{
			if (PMLogger.DEBUG)
				PMLogger.Log("Error while comparing error");
			return -1;
		}
			
		int n = x.Length > y.Length ? x.Length : y.Length;
		for (int i = 0; i != n; i++)
		{
			if (x.Length > i && y.Length > i)
			{
				if (x[i] > y[i])
				{
					return 1;
				}
				else if (x[i] < y[i])
				{
					return -1;
				}
			}
			else if (x.Length > i)
			{
				if (x[i] > 0) 
					return 1;
			}
			else if (y[i] > 0)
				return -1;
		}
		return 0;
	}

	#endregion
	#region XML Parsing Utils
	
	/// Parse boolean value from config.
	protected bool TryParseBool (Dictionary<string, string>  dict, string key, out bool value)
	{
		value = false;
		if (!dict.ContainsKey (key)) {
			return false;
		}
		
		if (!Boolean.TryParse (dict [key], out value)) {
			return false;
		}
		
		return true;
	}

	/// Parse float value from config.
	protected bool TryParseFloat (Dictionary<string, string>  dict, string key,  out float value)
	{
		value = 0;
		if (!dict.ContainsKey (key)) {
			return false;
		}
		
		if (!float.TryParse (dict [key], out value)) {
			return false;
		}
	
		return true;
	}

	/// Get string value from config.
	protected bool TryGetString (Dictionary<string, string>  dict, string key, out string value)
	{
		value = string.Empty;

		if (!dict.ContainsKey (key)) {
			return false;
		}
		
		value = dict [key];
		return true;
	}

	/// Parse enum value from config.
	protected bool TryParseEnum<T>(Dictionary<string, string> dict, string key, out T value)
	{
		value = default(T);
		
		string valueString;
		if (TryGetString(dict, key, out valueString) && TryGetEnum(valueString, out value)) {
			return true;
		}
		
		return false;
	}

	/// Internal method to parse enum
	/** 
	 * Using in log level settings parsing
	 */
	private bool TryGetEnum<T>(string enumValueString, out T value)
	{
		value = default(T);
		
		try
		{
			value = (T) Enum.Parse(typeof(T), enumValueString, true);
		}
		catch (Exception ex)
		{
			PMLogger.LogWarning("TryGetEnum ERROR: " + ex.ToString(), this);
			return false;
		}
		
		if (Enum.IsDefined(typeof(T), value))
			return true;
		else 
			return false;
	}
	#endregion
}
