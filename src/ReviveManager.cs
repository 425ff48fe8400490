/*
 * Tracks the player's revive hearts, a daily free-hearts bonus that is taken back at the next
 * server date, and ways to get more hearts from video ads or in-app packs. Revivals caches the
 * persisted total and refreshes every text bound to it. FreeRevivals counts how much of that total
 * came from today's bonus, so a date change can remove it. Dates come from GameTimer's
 * server-local time, and no date logic runs until that time has arrived. The bonus, a reminder and
 * a special offer all share the daily-bonus board, and currentOkButtonAction tells its OK button
 * which of them opened it.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class ReviveManager : MonoBehaviour
{
	private static ReviveManager instance = null;

    public bool debugDailyBonusInEditor = false;

    public Text[] revivalsTxt;
    /// <summary>
    /// Starts at -1 so that the first read of Revivals loads the stored value.
    /// </summary>
    ObscuredInt revivals = -1;

    ObscuredInt heartsAmountForVideoWatch;
    ObscuredInt videoAdsAvailableDuringOneDay;

    public int usedVideoAdsCounter
    {
        get
        {
            return GameDataManager.PlayerPrefsGetInt("usedHeartsVideoAdsCounter");
        }

        set
        {
            GameDataManager.PlayerPrefsSetInt("usedHeartsVideoAdsCounter", value);
        }
    }

    bool canShowReminder = true;

    public Text[] dailyBonusRevivalsTxt;
    public Transform dailyBonusKeyIconTrans;

    public GameObject dailyBonusFull;
    public GameObject dailyBonusHeartsReminder;

    public GameObject[] buySkinObjects;
    public GameObject[] buyNoAdsObjects;

    /// <summary>
    /// Hearts granted per in-app pack, indexed by pack id 0 to 2.
    /// </summary>
    int[] packRevivesAmount = new int[] { 8, 25, 72 };

    public int FreeRevivals
    {
        get
        {
            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] FreeRevivals ::: get ::: " + GameDataManager.PlayerPrefsGetInt("freeRevivals"));
            return GameDataManager.PlayerPrefsGetInt("freeRevivals");
        }
        set
        {
            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] FreeRevivals ::: set ::: " + value);
            GameDataManager.PlayerPrefsSetInt("freeRevivals", value);
        }
    }

    /// <summary>
    /// ChangeDate sets this to 1 and ShowFreeHeartsReminder decrements it, so one reminder is
    /// allowed after each date change.
    /// </summary>
    public int ShowReminderAfterLaunchCount
    {
        get
        {
            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] ShowReminderAfterLaunchCount ::: get ::: " + GameDataManager.PlayerPrefsGetInt("showRevivalsReminder"));
            return GameDataManager.PlayerPrefsGetInt("showRevivalsReminder");
        }
        set
        {
            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] ShowReminderAfterLaunchCount ::: set ::: " + value);
            GameDataManager.PlayerPrefsSetInt("showRevivalsReminder", value);
        }
    }

    private enum OkButtonAction
    {
        addFreeReviveAndChangeDate,
        closeOnly
    }

    /// <summary>
    /// Chooses what the daily-bonus OK button does; whichever method last opened that board sets
    /// it.
    /// </summary>
    OkButtonAction currentOkButtonAction = OkButtonAction.addFreeReviveAndChangeDate;

    public static ReviveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ReviveManager)) as ReviveManager;
                // Returns null when the scene has no active ReviveManager.
                if (instance == null)
                {
                    return null;
                }
            }
            return instance;
        }
    }

    public int Revivals
    {
        get
        {
            if (revivals == -1)
            {
                revivals = GameDataManager.GetInt(GameDataManager.PrefsType.revivals);
            }

            return revivals;
        }

        set
        {
            // Setting the value writes the prefs and updates every bound text with N0 formatting;
            // for example, 1234 shows as 1,234 in an English culture.
            revivals = value;

            GameDataManager.SetInt(GameDataManager.PrefsType.revivals, revivals);

            var textValue = revivals.ToString("N0");
            for (var i = 0; i < revivalsTxt.Length; i++)
            {
                revivalsTxt[i].text = textValue;
            }
        }
    }

    void AllPlayerPrefsChanged()
    {
        // Reloading from prefs through the setter replaces the cached value and refreshes the
        // texts after cloud data loads or after prefs are deleted on logout.
        Revivals = GameDataManager.GetInt(GameDataManager.PrefsType.revivals);
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] ---- PlayerPrefsChanged ::: Revivals = " + Revivals);
    }

    private void Awake()
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("------ Awake ::: canShowReminder = " + canShowReminder + ", FreeRevivals = " + FreeRevivals + ", DateWasChanged() = " + DateWasChanged() + ", ShowReminderAfterLaunchCount = " + ShowReminderAfterLaunchCount);

        PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;

        GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;
    }

    private void OnDestroy()
    {
        PM.CloudSave.LoadCompleteHandler -= AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut -= AllPlayerPrefsChanged;
    }

    private void OnApplicationPause(bool pause)
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("------ OAP " + pause);

        // With the editor flag on, each resume clears the stored bonus date so that the daily
        // bonus comes due again.
        if (debugDailyBonusInEditor && Application.isEditor && !pause)
        {
            Debug.LogError("Editor ::: reset lastReviveDailyBonusDateString");

            GameDataManager.SetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString, string.Empty);
        }

        // The bonus shows on resume only during gameplay and only when it is due. If
        // canShowReminder is false, the check is skipped, and CheckIfNeedToShowDailyBonus itself
        // clears that flag when the date has changed.
        if (!pause && canShowReminder && CheckIfNeedToShowDailyBonus() && BoardManager.Instance.currentBoard == BoardManager.Board.gameplay)
        {
            ShowDailyBonusRevive();
        }
    }

    private void Start()
    {
        dailyBonusHeartsReminder.SetActive(false);

        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("------ Start");

        // The self-assignment forces the lazy load and pushes the value into the text fields.
        Revivals = Revivals;
        
        if (PluginManager.IsPluginManagerReady)
            UpdatePMParameters();
        else
            PluginManager.PluginManagerIsReadyEvent += UpdatePMParameters;
        
        // Handles the server date now if it has arrived, otherwise waits for GameTimer's event.
        if (GameTimer.Instance.timeRecievedFromServer)
            OnServerDateRecieved();
        else
            GameTimer.Instance.OnTimeFromServerRecieved += OnServerDateRecieved;
    }

    private void OnServerDateRecieved(DateTime dt = default(DateTime))
    {
        // Removes yesterday's unused free hearts; for example, 12 total with 3 free becomes 9 with
        // 0 free. The stored date is left unchanged, so the bonus stays due until ChangeDate runs.
        if (DateWasChanged())
        {
            Revivals -= FreeRevivals;
            FreeRevivals = 0;
        }
    }

    private void UpdatePMParameters()
    {
        heartsAmountForVideoWatch = ParametersFromConfig.HEARTS_AMOUNT_FOR_VIDEO_WATCH;
        videoAdsAvailableDuringOneDay = ParametersFromConfig.VIDEO_ADS_FOR_REVIVALS_AVAILABLE_DURING_ONE_DAY;

        for (var i = 0; i < dailyBonusRevivalsTxt.Length; i++)
        {
            dailyBonusRevivalsTxt[i].text = ParametersFromConfig.DAILY_FREE_HEARTS.ToString();
        }

        // Shows the reward as, for example, +3 for a config value of 3.
        revivalsForVideoTxt.text = "+" + heartsAmountForVideoWatch;

        ArrangeDailyBonusPopupAndCurrencyShop();
    }

    public void UseRevive()
    {
        // Free hearts are part of the total, so both drop together while any free hearts remain.
        // For example, 10 with 3 free becomes 9 with 2 free, and a later date change removes only
        // those 2.
        Revivals--;

        if (FreeRevivals > 0)
        {
            FreeRevivals--;
        }
    }

    private bool DateWasChanged()
    {
        if (PluginsBinding.Instance.galmelorDebug)
        {
            if (GameTimer.Instance.timeRecievedFromServer)
                Debug.Log("---- DateWasChanged ::: timeRecievedFromServer = " + GameTimer.Instance.timeRecievedFromServer + ", prefs: lastReviveDailyBonusDateString = " + GameDataManager.GetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString) + ", GetServerLocalTime().Date: " + GameTimer.Instance.GetServerLocalTime().Date);
            else
                Debug.Log("---- DateWasChanged ::: timeRecievedFromServer = " + GameTimer.Instance.timeRecievedFromServer + ", prefs: lastReviveDailyBonusDateString = " + GameDataManager.GetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString));
        }

        // Returns false until server time arrives; after that, it compares the stored string with
        // ToString of today's server-local date.
        return GameTimer.Instance.timeRecievedFromServer && GameDataManager.GetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString) != GameTimer.Instance.GetServerLocalTime().Date.ToString();
    }

    public bool CheckIfNeedToShowDailyBonus()
    {
        if (ParametersFromConfig.DAILY_FREE_HEARTS == 0)
        {
            // No bonus to show, so a new day's date and ad counters change here.
            if (DateWasChanged()) ChangeDate();
            return false;
        }

        var dateChanged = DateWasChanged();

        if (dateChanged)
        {
            // Once a new day is detected, the free-hearts reminder is blocked for the rest of this
            // component's lifetime.
            canShowReminder = false;
        }

        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- CheckIfNeedToShowDailyBonus ::: return " + dateChanged);

        return dateChanged;
    }

    public bool CheckIfNeedToShowFreeHeartsReminder()
    {
        // All four conditions must hold: no other popup has cleared the flag, free hearts remain,
        // the bonus is not due, and the reminder count is not used up.
        var showReminder = canShowReminder && FreeRevivals > 0 && !DateWasChanged() && ShowReminderAfterLaunchCount > 0;

        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- CheckIfNeedToShowFreeHeartsReminder ::: return " + showReminder + ", canShowReminder = " + canShowReminder + ", FreeRevivals = " + FreeRevivals + ", DateWasChanged() = " + DateWasChanged() + ", ShowReminderAfterLaunchCount = " + ShowReminderAfterLaunchCount);

        return showReminder;
    }

    void ChangeDate()
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- ChangeDate ::: Revivals = " + Revivals + ", FreeRevivals = " + FreeRevivals + ", GetServerLocalTime().Date: " + GameTimer.Instance.GetServerLocalTime().Date + " saved to prefs!");

        // Takes back unused free hearts before the new day's hearts are granted.
        if (FreeRevivals > 0)
        {
            Revivals -= FreeRevivals;
            FreeRevivals = 0;
        }

        // Resets the daily video-ad counters here and on the key and diamond managers, and allows
        // one reminder for the new day.
        usedVideoAdsCounter = 0;
        LevelKeysManager.Instance.usedVideoAdsCounter = 0;
        DiamondsManager.Instance.usedVideoAdsCounter = 0;
        ShowReminderAfterLaunchCount = 1;

        // Saving the date makes DateWasChanged return false again until the next server date.
        GameDataManager.SetString(GameDataManager.PrefsType.lastReviveDailyBonusDateString, GameTimer.Instance.GetServerLocalTime().Date.ToString());
    }

    public void ShowDailyBonusRevive()
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- ShowDailyBonusRevive");

        canShowReminder = false;
        currentOkButtonAction = OkButtonAction.addFreeReviveAndChangeDate;

        for (var i = 0; i < dailyBonusRevivalsTxt.Length; i++)
        {
            dailyBonusRevivalsTxt[i].text = ParametersFromConfig.DAILY_FREE_HEARTS.ToString();
        }

        ArrangeDailyBonusPopupAndCurrencyShop();

        BoardManager.Instance.SwitchBoard(BoardManager.Board.dailyBonus);
    }

    public void ShowFreeHeartsReminder()
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- ShowFreeHeartsReminder");

        canShowReminder = false;
        // Uses up the reminder, and closeOnly makes OK grant nothing; the count shown is the free
        // hearts still left.
        ShowReminderAfterLaunchCount--;
        currentOkButtonAction = OkButtonAction.closeOnly;

        for (var i = 0; i < dailyBonusRevivalsTxt.Length; i++)
        {
            dailyBonusRevivalsTxt[i].text = FreeRevivals.ToString();
        }

        // Passing false only activates the full bonus view and leaves the offer objects as they
        // were.
        ArrangeDailyBonusPopupAndCurrencyShop(false);

        BoardManager.Instance.SwitchBoard(BoardManager.Board.dailyBonus);
    }

    public void ReviveDailyBonusButtonOk()
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.LogError("ReviveDailyBonusButtonOk ::: " + currentOkButtonAction);

        switch (currentOkButtonAction)
        {
            case OkButtonAction.addFreeReviveAndChangeDate:

                // ChangeDate runs before AddFreeRevive, so leftover free hearts are removed before
                // FreeRevivals is overwritten; in the reverse order, the new grant itself would be
                // removed.
                ChangeDate();
                AddFreeRevive();
                AddFreeKeys();
                GameDataManager.Instance.Save();
                break;
            case OkButtonAction.closeOnly:

                // Grants one key on a reminder OK only in version 1.0.4 on the first launch after
                // an update. The flag is an unsaved field, so this happens at most once per
                // component lifetime.
                if (allowAddKey_104 && Application.version == "1.0.4" && GameDataManager.ApplicationLaunchType == GameDataManager.ApplicationLaunchTypes.firstLaunchAfterUpdate)
                {
                    allowAddKey_104 = false;

                    AddFreeKeys();
                    GameDataManager.Instance.Save();
                }

                break;
        }

        // Every path closes the board through the back-button handler.
        GameManager.Instance.BackButton();
    }

    bool allowAddKey_104 = true;

    void AddFreeRevive()
    {
        if (ParametersFromConfig.DAILY_FREE_HEARTS == 0) return;

        if (!LevelManager.Instance.isLevelLoaded)
        {
            // The animation count is the daily hearts clamped to 5..20; for example, 3 hearts
            // animate 5 and 30 animate 20. The animation is skipped while a level is loaded.
            ParticlesManager.Instance.ShowHeartsAnim(dailyBonusRevivalsTxt[0].transform.position, Mathf.Clamp(ParametersFromConfig.DAILY_FREE_HEARTS, 5, 20));
        }

        // The free count is set, not added to, so only today's grant can be taken back.
        FreeRevivals = ParametersFromConfig.DAILY_FREE_HEARTS;
        Revivals += FreeRevivals;
    }

    void AddFreeKeys()
    {
        LevelKeysManager.Instance.AddKeys(1);

        if (!LevelManager.Instance.isLevelLoaded)
        {
            ParticlesManager.Instance.ShowKeysAnim(dailyBonusKeyIconTrans.position, 1);
        }
    }

    public void ArrangeDailyBonusPopupAndCurrencyShop(bool giveReward = true)
    {
        // The full view is always activated; the offer objects change only when giveReward is
        // true.
        dailyBonusFull.SetActive(true);

        if (giveReward)
        {
            var unlockValue = false;

            if (ParametersFromConfig.DISABLE_WORLD_CUP_OFFER)
            {
                for (var i = 0; i < buySkinObjects.Length; i++)
                {
                    buySkinObjects[i].SetActive(false);
                }
            }
            else
            {
                // Skin offers show only while that item is still locked.
                unlockValue = Shop.Instance.BoooaaaallIsUnlocked();

                for (var i = 0; i < buySkinObjects.Length; i++)
                {
                    buySkinObjects[i].SetActive(!unlockValue);
                }
            }
            
            // No-ads offers are hidden once no-ads is enabled.
            unlockValue = GameManager.Instance.EnabledNoAds;

            for (var i = 0; i < buyNoAdsObjects.Length; i++)
            {
                buyNoAdsObjects[i].SetActive(!unlockValue);
            }
        }
    }

    public void ButtonEventSpecialOffer()
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("---- ShowSpecialOffer");

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

        canShowReminder = false;
        // Opens the shared board as an offer: OK only closes it, and the offer objects are not
        // rearranged here.
        currentOkButtonAction = OkButtonAction.closeOnly;

        for (var i = 0; i < dailyBonusRevivalsTxt.Length; i++)
        {
            dailyBonusRevivalsTxt[i].text = ParametersFromConfig.DAILY_FREE_HEARTS.ToString();
        }

        dailyBonusFull.SetActive(true);
        
        BoardManager.Instance.SwitchBoard(BoardManager.Board.dailyBonus);
    }

    //Wide ADD .............................

    public GameObject videoAdButton;

    public Text revivalsForVideoTxt;

    public void HandleShow()
    {
        UpdateShopBoard();
    }

    public void UpdateShopBoard()
    {
        videoAdButton.SetActive(CanShowWideoAdButton());
    }

    bool CanShowWideoAdButton()
    {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("CanShowWideoAdButton = " + (PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addRevives) && !UsedAllAdsToday()) + " ::: REVIVE" + " UsedAllAdsToday = " + UsedAllAdsToday() + " ::: IsVideoAvailable: " + PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addRevives) + ", usedVideoAdsCounter = " + usedVideoAdsCounter + ", videoAdsAvailableDuringOneDay = " + videoAdsAvailableDuringOneDay);

        // Requires a video ready for the revive bonus type and today's ad limit not yet reached.
        return PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addRevives) && !UsedAllAdsToday();
    }

    bool UsedAllAdsToday()
    {
        // Set to true once the day's counter reaches the configured limit; ChangeDate resets the
        // counter each new day, when the daily bonus is taken or, with no daily hearts, found due.
        return usedVideoAdsCounter >= videoAdsAvailableDuringOneDay;
    }

    public void CacheWideoAd()
    {
        PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.addRevives);
    }

    public void ButtonBuyForVideo()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.addRevives);
    }

    public void ButtonBuyIAPPack(int packID)
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

        // Ids 0, 1 and 2 log a click and start the matching product purchase; any other id only
        // plays the sound.
        switch (packID)
        {
            case 0:
                CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.small_hearts_box, CMPInfocCalls.PurchaseAction.click, CMPInfocCalls.Scene.shop);
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.revivePack1);

                break;
            case 1:
                CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.medium_hearts_box, CMPInfocCalls.PurchaseAction.click, CMPInfocCalls.Scene.shop);
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.revivePack2);

                break;
            case 2:
                CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.large_hearts_box, CMPInfocCalls.PurchaseAction.click, CMPInfocCalls.Scene.shop);
                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.revivePack3);

                break;
        }
    }

    public void AddRevivesForVideoAd()
    {
        // Counts this ad toward today's limit, adds the configured hearts, and then saves.
        usedVideoAdsCounter++;
        Revivals += heartsAmountForVideoWatch;
        GameDataManager.Instance.Save();
    }

    public void VideoAdClosed()
    {
        Debug.LogError("ReviveManager ::: VideoAdClosed");

        // If ads remain, the coroutine, started by name, keeps the button state up to date; once
        // the limit is reached, the button hides at once.
        if (!UsedAllAdsToday())
        {
            StartCoroutine("HiddingVideoButtonFix");
        }
        else
        {
            videoAdButton.SetActive(false);
        }
    }

    IEnumerator HiddingVideoButtonFix()
    {
        // Polls every half second of real time, which Time.timeScale does not affect, and stops
        // once the button is shown or the currency shop is no longer the current board. The
        // do-while checks at least once.
        yield return new WaitForSecondsRealtime(0.5f);

        var canShow = false;

        do
        {
            canShow = CanShowWideoAdButton();
            videoAdButton.SetActive(canShow);

            yield return new WaitForSecondsRealtime(0.5f);

            if (PluginsBinding.Instance.galmelorDebug) Debug.Log("[GalmeLor] HiddingVideoButtonFix ::: canShow = " + canShow + ", currentBoard = " + BoardManager.Instance.currentBoard + ", t = " + Time.time);
        }
        while (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop && !canShow);
    }

    //Wide ADD .............................

    public void AddRevivesPack(int packID)
    {
        // packID indexes packRevivesAmount, so for example 1 adds 25; an id outside 0 to 2 throws
        // IndexOutOfRangeException.
        Revivals += packRevivesAmount[packID];
    }
}
