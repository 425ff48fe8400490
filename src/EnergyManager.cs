/*
 * Keeps the player's lives count, a refill timer and two unlimited-lives modes, and mirrors them
 * into UI text, toggled object groups and saved prefs. Init reads the saved flags to pick one of
 * four states. ChangeState then shows the matching objects, writes the filling flag and turns
 * Update on only while filling. While filling, Update checks the stored deadline once per real
 * second and refills to the configured start amount when it passes; OnApplicationPause does the
 * same check on resume. Purchase, video and pack handlers change the count through the
 * CurrentEnergy setter, which clamps at zero and refreshes labels, then save. A ten-slot table
 * decides at which remaining-life counts a game-over ad may play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class EnergyManager : MonoBehaviour
{
    #region vars
    public bool debug = false;
    public bool bypassEnergyManager = false;
    private static EnergyManager instance = null;   // Static instance object
    /// <summary>
    /// Looks the component up in the scene on first access and caches it; returns null when no
    /// EnergyManager exists, so callers must handle null.
    /// </summary>
    public static EnergyManager Instance            // Public instance variable
    {
        get
        {
            if (instance == null)
            {
                // If the instance is null then try populating the instance variable
                instance = FindObjectOfType(typeof(EnergyManager)) as EnergyManager;

                if (instance == null)
                {
                    return null;
                }
            }

            return instance;
        }
    }
    /// <summary>
    /// ObscuredInt converts implicitly to and from int, so the property below reads and writes it
    /// as a plain int.
    /// </summary>
    private ObscuredInt currentEnergy;
    public int CurrentEnergy
    {
        get
        {
            return currentEnergy;
        }
        // Every assignment to the field goes through here. Negatives become 0, and the life
        // balance is reported as -1 in the infinite state or as the count otherwise (the 24h state
        // reports the count). With bypass on, the labels and the run-out event are skipped.
        // Writing 0 tracks run_out_of_lives each time, including when Init loads a saved 0.
        set
        {
            currentEnergy = value;
            if (currentEnergy < 0)
            {
                currentEnergy = 0;
            }

            if (currentState == State.infinite)
            {
                ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.life_balance, -1);
            }
            else
            {
                ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.life_balance, currentEnergy);
            }

            if (bypassEnergyManager)
            {
                return;
            }

            for (int i = 0; i < energyCountTxt.Length; i++)
            {
                energyCountTxt[i].text = GetCurrentEnerdyCounterString();
            }

            if (currentEnergy == 0)
            {
                ExponeaManager.Instance.TrackEvent(ExponeaManager.Event.run_out_of_lives);
            }

            if (debug)
            {
                Debug.LogWarning("CurrentEnergy ::: set ::: value = " + currentEnergy + ", currentState = " + currentState);
            }
        }
    }
    /// <summary>
    /// Builds the label as count over the configured start amount, e.g. 3 and 5 give "3/5"; counts
    /// above the start amount show as e.g. "12/5".
    /// </summary>
    public string GetCurrentEnerdyCounterString()
    {
        return currentEnergy + "/" + ParametersFromConfig.GAME_START_ENERGY;
    }
    public Text[] energyCountTxt;
    public Text[] timeToNextEnergyIncreaseTxt;
    public Text[] timeToInfiniteEnergyEndsTxt;

    //INNE ZASOBY OD APPBUY:
    public GameObject buyXEnergyForVideoButtonObject;

    //stan aplikacji
    enum State
    {
        emptying,
        filling,
        infinite24h,
        infinite
    };
    /// <summary>
    /// Starts as emptying; only ChangeState and the bypass branch in Awake change it.
    /// </summary>
    State currentState = State.emptying;

    //do wyłączania obiektów
    public GameObject[] objectsEnabledOnlyIfFullEnergy;
    public GameObject[] objectsEnabledOnlyIfFilling;
    public GameObject[] objectsEnabledOnlyIfInfinite;

    /// <summary>
    /// Absolute deadline on GameTimer's GetNowSeconds scale, not a duration;
    /// SetTimeOfNextEnergyIncrease also stores it in prefs so Init can resume it.
    /// </summary>
    private int timeOfNextEnergyIncrease;
    private bool initialized;
    /// <summary>
    /// Realtime timestamp that limits Update's work to once per second.
    /// </summary>
    private float nextStepTime;
    public Text numberOfBallsRefillByVideoDescription;
    public Text numberOfBallsRefillByVideoIconTxt;
    /// <summary>
    /// Ten flags indexed by remaining lives modulo 10; rebuilt by InitCanShowEndGameAd and used up
    /// by CanShowEngGameAd.
    /// </summary>
    public bool[] canShowEndGameAd;
    /// <summary>
    /// False until the ad table parses without error; while false, CanShowEngGameAd returns false.
    /// </summary>
    bool initialisedSuccessfully;
    public bool _delayNextGameEndAd;

    /// <summary>
    /// Scratch string shared by both countdown label loops.
    /// </summary>
    string tmpTimeString = string.Empty;
    /// <summary>
    /// Indexed by packID in AddEnergyIAppBuy, so valid IDs are 0 to 2.
    /// </summary>
    int[] packValues = new int[] { 10, 30, 50 }; //wartosci kolejnych pakietow zasobow
    /// <summary>
    /// Lives given for a video; UpdateNumberOfBallsRefillByVideo replaces it from config and the
    /// labels follow.
    /// </summary>
    int currentNumberOfBallsRefillByVideo = 10; //ile ballow jest do doładowania za video
    /// <summary>
    /// 24 * 60 * 60, the length of the timed unlimited mode in seconds.
    /// </summary>
    int infiniteEnergyDurationInSec = 86400;

    #endregion
    #region unity methods and base functions   

    /// <summary>
    /// Runs when either event subscribed in Awake fires; unless bypassed, it rereads every saved
    /// flag through Init so the state matches the current prefs.
    /// </summary>
    private void AllPlayerPrefsChanged()
    {
        if (bypassEnergyManager)
        {
            return;
        }

        Init();
    }

    void Awake()
    {
        // Both subscriptions happen before the bypass check, so even a bypassed instance receives
        // them; OnDestroy removes them.
        PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;

        // Bypass sets the infinite state directly and returns before Init, so no objects are
        // toggled and no prefs are written here.
        if (bypassEnergyManager)
        {
            currentState = State.infinite;
            return;
        }

        if (!initialized)
        {
            // Update stays off until ChangeState enters filling.
            enabled = false; //update disabled
            if (debug)
            {
                Debug.LogWarning("this.enabled = " + enabled);
            }
            Init();
        }

        // Runs the resume checks at once: a saved filling deadline that has passed refills now,
        // and a 24h mode restarts its countdown.
        OnApplicationPause(false); // na wszelki wypadek
    }

    /// <summary>
    /// Each branch hides the object groups of the other states and shows its own. Only filling
    /// enables Update and stores energyFilling as 1; the others store 0. After a restart, Init
    /// therefore resumes the timer only if the app was left while filling.
    /// </summary>
    void ChangeState(State toState)
    {
        if (debug)
        {
            Debug.LogWarning("ChangeState ::: to state = " + toState + ", prev state = " + currentState);
        }

        currentState = toState;
        switch (currentState)
        {
            case State.emptying:  //Update disabled
                for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++)//wylaczenie stanow, ktory nie nalezy do state
                {
                    objectsEnabledOnlyIfFilling[i].SetActive(false);
                }
                for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++)//wylaczenie stanow, ktory nie nalezy do state
                {
                    objectsEnabledOnlyIfInfinite[i].SetActive(false);
                }
                for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++) //wlaczenie stanow powiazanych,ktore nie wlaczaja sie automatycznie a powinny
                {
                    objectsEnabledOnlyIfFullEnergy[i].SetActive(true);
                }

                //gry zostanie uruchomiona jeszcze raz ze względu na timer doladowan- odpowiednio zatrzyma update()
                buyXEnergyForVideoButtonObject.SetActive(false);
                for (int i = 0; i < timeToInfiniteEnergyEndsTxt.Length; i++)
                {
                    timeToInfiniteEnergyEndsTxt[i].text = string.Empty;
                }
                // Turning Update off also freezes the next-increase countdown labels.
                enabled = false;

                GameDataManager.SetInt(GameDataManager.PrefsType.energyFilling, 0);
                break;

            case State.filling:  //Update enabled
                for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++) //wylaczenie stanow, ktory nie nalezy do state
                {
                    objectsEnabledOnlyIfFullEnergy[i].SetActive(false);
                }
                for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++)//wylaczenie stanow, ktory nie nalezy do state
                {
                    objectsEnabledOnlyIfInfinite[i].SetActive(false);
                }
                for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++) //wlaczenie stanow powiazanych,ktore nie wlaczaja sie automatycznie a powinny
                {
                    objectsEnabledOnlyIfFilling[i].SetActive(true);
                }
                if (debug)
                {
                    Debug.LogWarning("in ChangeState timeOfNextEnergyIncrease " + timeOfNextEnergyIncrease + ", za tyle: "
                        + (timeOfNextEnergyIncrease - GameTimer.Instance.GetNowSeconds()));
                }
                // The video refill button is offered here only when config allows it and a refill
                // video is ready.
                buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton());
                for (int i = 0; i < timeToInfiniteEnergyEndsTxt.Length; i++)
                {
                    timeToInfiniteEnergyEndsTxt[i].text = string.Empty;
                }


                GameDataManager.SetInt(GameDataManager.PrefsType.energyFilling, 1);
                enabled = true;
                break;

            case State.infinite:  //Update disabled
                for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++) //wylaczenie stanow, ktory nie nalezy do state
                {
                    objectsEnabledOnlyIfFullEnergy[i].SetActive(false);
                }
                for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++)//wylaczenie stanow, ktory nie nalezy do state
                {
                    objectsEnabledOnlyIfFilling[i].SetActive(false);
                }
                for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++) //wlaczenie stanow powiazanych,ktore nie wlaczaja sie automatycznie a powinny
                {
                    objectsEnabledOnlyIfInfinite[i].SetActive(true);
                }

                buyXEnergyForVideoButtonObject.SetActive(false);
                enabled = false;
                // Sent directly because this path does not go through the CurrentEnergy setter.
                ExponeaManager.Instance.UpdateGameState(ExponeaManager.GameStateParameters.life_balance, -1);

                for (int i = 0; i < timeToInfiniteEnergyEndsTxt.Length; i++)
                {
                    timeToInfiniteEnergyEndsTxt[i].text = string.Empty;
                }

                GameDataManager.SetInt(GameDataManager.PrefsType.energyFilling, 0);
                break;

            case State.infinite24h:  //Update disabled
                for (int i = 0; i < objectsEnabledOnlyIfFullEnergy.Length; i++) //wylaczenie stanow, ktory nie nalezy do state
                {
                    objectsEnabledOnlyIfFullEnergy[i].SetActive(false);
                }
                for (int i = 0; i < objectsEnabledOnlyIfFilling.Length; i++)//wylaczenie stanow, ktory nie nalezy do state
                {
                    objectsEnabledOnlyIfFilling[i].SetActive(false);
                }
                for (int i = 0; i < objectsEnabledOnlyIfInfinite.Length; i++) //wlaczenie stanow powiazanych,ktore nie wlaczaja sie automatycznie a powinny
                {
                    objectsEnabledOnlyIfInfinite[i].SetActive(true);
                }

                buyXEnergyForVideoButtonObject.SetActive(false);
                enabled = false;
                // Starts the on-screen countdown; when it ends, the coroutine leaves this state.
                WaitForDisableInfinite24h();

                GameDataManager.SetInt(GameDataManager.PrefsType.energyFilling, 0);
                break;
        }
    }

    /// <summary>
    /// Remaining time is start time plus 86400 minus now. E.g. start 1000 and now 50000 give 37400
    /// seconds, shown as "10:23:20". Without server time, the start is deferred to
    /// StartDisableInfinite24hCor.
    /// </summary>
    void WaitForDisableInfinite24h()
    {
        if (debug)
        {
            Debug.Log("WaitForDisableInfinite24h " + GameTimer.Instance.GetNowSeconds());
        }
        // Stops every coroutine on this component. This keeps repeated calls on resume from
        // running two countdowns, but it also ends a running HiddingVideoButtonFix.
        StopAllCoroutines(); //nie sprawdzac, ponieważ tylko wlaczane raz

        if (GameTimer.Instance.timeRecievedFromServer)
        {
            // The string form of StartCoroutine passes a single argument to the coroutine.
            StartCoroutine("WaitForDisableInfinite24hCor", GameDataManager.GetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, 0) + infiniteEnergyDurationInSec - GameTimer.Instance.GetNowSeconds());
        }
        else
        {
            GameTimer.Instance.OnTimeFromServerRecieved += StartDisableInfinite24hCor;
            GameTimer.Instance.StartTimeFromServerRequest();
        }
    }
    /// <summary>
    /// Starts the countdown using the received server time instead of GetNowSeconds, then
    /// unsubscribes so it runs once per request.
    /// </summary>
    void StartDisableInfinite24hCor(System.DateTime time)
    {
        Debug.LogWarning("____GameDataManager.GetInt( GameDataManager.PrefsType.startEnergyInfinite24hTime ) ) = " + GameDataManager.GetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, 0));
        StartCoroutine("WaitForDisableInfinite24hCor", GameDataManager.GetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, 0) + infiniteEnergyDurationInSec - GameTimer.Instance.ConvertDateTimeToNowSeconds(time));
        GameTimer.Instance.OnTimeFromServerRecieved -= StartDisableInfinite24hCor;
    }
    /// <summary>
    /// Ticks on real time, so Time.timeScale does not stretch it. A zero or negative start skips
    /// the loop and ends the mode at once.
    /// </summary>
    IEnumerator WaitForDisableInfinite24hCor(int seconds)
    {
        if (debug)
        {
            Debug.Log("WaitForDisableInfinite24hCor " + seconds);
        }
        while (seconds > 0)
        {
            // The label shows the value before the decrement, so a start of 3 shows 3, 2, 1 over
            // three seconds.
            tmpTimeString = GetTimeString(seconds--);
            for (int i = 0; i < timeToInfiniteEnergyEndsTxt.Length; i++)
            {
                timeToInfiniteEnergyEndsTxt[i].text = tmpTimeString;
            }
            yield return new WaitForSecondsRealtime(1);
        }
        //enabling next classic game
        GameDataManager.SetInt(GameDataManager.PrefsType.energyInfinite24h, 0);
        // The 24h flag is cleared first so Init will not resume the mode; lives are then filled to
        // the start amount and saved before returning to emptying.
        Refill();
        GameDataManager.Instance.Save();
        ChangeState(State.emptying);
    }

    /// <summary>
    /// The deadline is stored before filling is entered, so Update's first tick compares against a
    /// fresh future deadline.
    /// </summary>
    void StartTimerToRefillEnergy()
    {
        SetTimeOfNextEnergyIncrease();
        ChangeState(State.filling);
    }

    /// <summary>
    /// With no lives and no timer running, this starts the refill timer; then it refreshes the
    /// video button.
    /// </summary>
    public void HandleShow()
    {
        if (CanStartTimerToRefillEnergy())
        {
            StartTimerToRefillEnergy();
        }

        UpdateBoard();
    }

    void UpdateBoard()
    {
        PluginsBinding.Instance.UpdatePricesForEmpty();

        switch (currentState)
        {
            case State.filling:
                //jezeli doladowania sa dostepne to dopiero wyswietli przycik z doladowywanie siz vieo
                buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton());
                // Only the filling case syncs the video reward amount from config.
                UpdateNumberOfBallsRefillByVideo(ParametersFromConfig.NUMBER_OF_BALLS_REFILL_BY_VIDEO);
                break;

            case State.emptying:
            case State.infinite24h:
            case State.infinite:
                buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton());
                break;
        }
    }

    /// <summary>
    /// True only when config enables refill by video and a refill video is ready; the debug branch
    /// only logs the same two values.
    /// </summary>
    bool CanShowBuyForVideoButton()
    {
        if (PluginsBinding.Instance.galmelorDebug)
        {
            Debug.Log("CanShowBuyForVideoButton = " + (ParametersFromConfig.SHOW_REFILL_BY_VIDEO && PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.refillEnergy))
                + "::: BALLS ::: SHOW_REFILL_BY_VIDEO = " + ParametersFromConfig.SHOW_REFILL_BY_VIDEO + " ::: IsVideoAvailable: " + PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.refillEnergy));
        }
        return ParametersFromConfig.SHOW_REFILL_BY_VIDEO
            && PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.refillEnergy);
    }

    /// <summary>
    /// Restores state from saved prefs in priority order: permanent unlimited, then 24h unlimited,
    /// then first launch, then filling, then normal. Each call replaces its OnGameStart handler and
    /// may add a PluginManagerIsReadyEvent handler again. Init runs again after a cloud load or
    /// after logout.
    /// </summary>
    void Init()
    {
        if (PluginsBinding.Instance.galmelorDebug)
        {Debug.LogWarning("Convert.ToInt32( time ): \n" +GameTimer.Instance.ConvertDateTimeToNowSeconds(System.DateTime.Now) + "\n" + int.MaxValue); }
        if (debug)
        {
            Debug.LogWarning("Init");
        }
        // Set first so that Awake and OnApplicationPause do not call Init again.
        initialized = true;

        // Permanent unlimited is checked first, so it wins even if the 24h flag is also set.
        if (GameDataManager.GetInt(GameDataManager.PrefsType.energyInfinite, 0) == 1)
        {
            ChangeState(State.infinite);
        }
        else if (GameDataManager.GetInt(GameDataManager.PrefsType.energyInfinite24h, 0) == 1)
        {
            ChangeState(State.infinite24h);
        }
        else if (GameDataManager.GetInt(GameDataManager.PrefsType.currentEnergy, -1) == -1)
        {
            //tylko za pierwszym razem:
            CurrentEnergy = ParametersFromConfig.GAME_START_ENERGY;
            ChangeState(State.emptying);
        }
        else if (GameDataManager.GetInt(GameDataManager.PrefsType.energyFilling, 0) == 1)
        {  //jezeli wylaczono podczas filling to wczytaj dotychczasowosc i doladuj
            CurrentEnergy = GameDataManager.GetInt(GameDataManager.PrefsType.currentEnergy, 0);

            //czas licznika, ktory zostal zapisany przy wylaczeniu
            timeOfNextEnergyIncrease = GameDataManager.GetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime, GameTimer.Instance.GetNowSeconds()); ;

            ChangeState(State.filling);
        }
        else//normalna sytuacja, wczytanie danych i nie wlaczanie licznika
        {
            CurrentEnergy = GameDataManager.GetInt(GameDataManager.PrefsType.currentEnergy, 0);
            ChangeState(State.emptying);
            if (debug)
            {
                Debug.LogWarning("//standardowa sytuacja! CurrentEnergy = " + CurrentEnergy + ", currentState = " + currentState);
            }

            // On the first launch after an update, a count below the start amount is topped up;
            // Refill also saves it.
            if (GameDataManager.ApplicationLaunchType == GameDataManager.ApplicationLaunchTypes.firstLaunchAfterUpdate
                && CurrentEnergy < ParametersFromConfig.GAME_START_ENERGY)
            {
                //energ follow nie gwarantuje ze energia na starcie bedzie uzupełniona
                if (debug)
                {
                    Debug.LogWarning("Refill at first start after update: GameDataManager.GetApplicationLaunchType = " + GameDataManager.ApplicationLaunchType);
                }
                Refill();
            }
        }

        // Removing before adding keeps a single handler when Init runs again.
        GameManager.Instance.OnGameStart -= HandleGameStart;
        GameManager.Instance.OnGameStart += HandleGameStart;

        if (PluginManager.IsPluginManagerReady)
        {
            InitCanShowEndGameAd();
        }
        else
        {
            PluginManager.PluginManagerIsReadyEvent += InitCanShowEndGameAd;
        }
    }

    /// <summary>
    /// Formats a second count as HH:MM:SS, or MM:SS under an hour; sec ends as the leftover
    /// seconds. For example, 3725 gives hours 1, minutes 62 - 60 = 2, seconds 3725 - 120 - 3600 =
    /// 5, so "01:02:05". A negative input gives negative parts.
    /// </summary>
    string GetTimeString(int sec)
    {
        int minutes = sec / 60;
        int hours = sec / 3600;
        minutes = minutes - (hours * 60);
        sec = sec - (minutes * 60) - (hours * 60 * 60);

        if (hours > 0)
        {
            return hours.ToString("00") + ":" + minutes.ToString("00") + ":" + sec.ToString("00");
        }
        else
        {
            return minutes.ToString("00") + ":" + sec.ToString("00");
        }
    }
    /// <summary>
    /// Writes the formatted countdown to every next-increase label; Update calls it once per second
    /// while filling.
    /// </summary>
    void UpdateTxt(int sec)
    {
        if (debug)
        {
            Debug.Log("UpdateTxt " + sec);
        }
        tmpTimeString = GetTimeString(sec);
        for (int i = 0; i < timeToNextEnergyIncreaseTxt.Length; i++)
        {
            timeToNextEnergyIncreaseTxt[i].text = tmpTimeString;
        }
    }

    /// <summary>
    /// Both unlimited states count as having lives whatever the counter holds; otherwise at least
    /// one life is needed.
    /// </summary>
    public bool HasEnergy()
    {
        if (currentState == State.infinite || currentState == State.infinite24h)
        {
            if (debug)
            {
                Debug.LogWarning("HasEnergy = true; currentState = " + currentState);
            }
            return true;
        }
        else
        {
            if (debug)
            {
                Debug.LogWarning("HasEnergy = " + (CurrentEnergy > 0));
            }
            return CurrentEnergy > 0;
        }
    }
    /// <summary>
    /// The unlimited states return before saving. Otherwise one life is removed (the setter keeps
    /// an empty count at 0), logged as a lost game and saved. No timer starts here; HandleShow or
    /// OnDestroy start it once the count is 0.
    /// </summary>
    public void DecreaseEnergy()
    {
        if (bypassEnergyManager)
        {
            return;
        }

        if (debug)
        {
            Debug.LogWarning("DecreaseEnergy: currentEnergy = " + CurrentEnergy);
        }
        switch (currentState)
        {
            case State.infinite: 
                {
                    return;
                }
            case State.infinite24h:
                {
                    return;
                }
            case State.emptying:
            case State.filling:
                CurrentEnergy--;

                EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy,
                      GAResourceFlowType.Sink,
                      EventManager.ResourceItemType.Gameplay,
                      EventManager.ResourceItemID.Lost_Game,
                      1);
                break;
        }

        SaveDataToPrefs();
        if (CurrentEnergy < 0)
        {
            Debug.LogWarning("[GalmeLor] cos poszlo nie tak");
        }
    }
    /// <summary>
    /// Adds a single life and saves it. Reaching the start amount switches to emptying, which stops
    /// Update; the shop board is refreshed if it is showing.
    /// </summary>
    void IncreaseEnergy()
    {
        if (debug)
        {
            Debug.LogWarning("IncreaseEnergy: from " + CurrentEnergy + " to " + (CurrentEnergy + 1));
        }
        CurrentEnergy++;

        SaveDataToPrefs();

        if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
        {
            ChangeState(State.emptying);
        }

        if (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop)
        {
            UpdateBoard();
        }
    }
    /// <summary>
    /// Uses one config interval when a refill video is ready and another when not, then stores now
    /// plus that interval. E.g. now 5000 and an interval of 1800 give 6800. The deadline is saved
    /// at once, so Init can resume it after a restart.
    /// </summary>
    void SetTimeOfNextEnergyIncrease()
    {
        int refillInterval = PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.refillEnergy) ? ParametersFromConfig.GAME_ENERGY_INCREASE_INTERVAL_IN_SEC : ParametersFromConfig.GAME_ENERGY_INCREASE_INTERVAL_IN_SEC_IF_NO_VIDEO; 
        timeOfNextEnergyIncrease = GameTimer.Instance.GetNowSeconds() + refillInterval;
        GameDataManager.SetInt(GameDataManager.PrefsType.nextEnergyIncreaseTime, timeOfNextEnergyIncrease);
    }

    #endregion
    /// <summary>
    /// Runs only while enabled, which ChangeState allows only in filling.
    /// </summary>
    void Update()
    {
        if (Time.realtimeSinceStartup > nextStepTime)
        {
            // Schedules the next pass one real second ahead, so the text changes about once per
            // second at any frame rate.
            nextStepTime = Time.realtimeSinceStartup + 1.0f;

            // Positive means seconds still to wait; e.g. deadline 6800 at now 6795 gives 5, shown
            // as "00:05".
            int timeLeft = timeOfNextEnergyIncrease - GameTimer.Instance.GetNowSeconds();
            if (timeLeft <= 0)
            {
                UpdateTxt(timeLeft);
                // Refill fills to the start amount in one step, not by one, and switches to
                // emptying.
                Refill();
                //zdarzenie energy_refill_wait_time - do trackowania
                EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy,
                   GAResourceFlowType.Source,
                   EventManager.ResourceItemType.Recorvery,
                   EventManager.ResourceItemID.Wait_Time,
                   1);


                SetTimeOfNextEnergyIncrease();
                if (debug)
                {
                    Debug.LogWarning("IN UPDATE() timeOfNextEnergyIncrease sets to: " + timeOfNextEnergyIncrease + " (GetNowSeconds()+ParametersFromConfig.GAME_ENERGY_INCREASE_INTERVAL_IN_SEC)");
                }
            }
            else
            {
                UpdateTxt(timeLeft);
            }

            //jezeli plansza w stanie filling, jest pokazana i przycisk z kupowaniem za video wlaczony
            if (currentState == State.filling && BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop && !buyXEnergyForVideoButtonObject.activeInHierarchy)
            {
                buyXEnergyForVideoButtonObject.SetActive(CanShowBuyForVideoButton()); //chodzi o szybszą reakcję, gdyby to nie działało trzeba by usunąć ten if
            }
        }

        // Once a refill has left filling, Update turns itself off and refreshes the board in the
        // same frame.
        if (currentState != State.filling)
        {
            enabled = false;
            UpdateBoard();
        }


    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background and false when it returns;
    /// Awake also calls it with false.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (debug)
        {
            Debug.LogWarning("OnApplicationPause: pause = " + pause + ", currentState = " + currentState);
        }

        if (!initialized)
        {
            Init();
        }

        //kiedy w fokus to sprawdz timer czy dodac i systuacje
        switch (currentState)
        {
            case State.filling:
                if (!pause)
                {
                    // Zero or more means the deadline passed while paused. E.g. deadline 6800 and
                    // now 7000 give 200, and the player gets the full start amount rather than one
                    // life.
                    int elapsedSecondsOverNextIncrease = GameTimer.Instance.GetNowSeconds() - timeOfNextEnergyIncrease;
                    if (debug)
                    {
                        Debug.LogWarning("elapsedSecondsOverNextIncrease = " + elapsedSecondsOverNextIncrease + ", GetNowSeconds() = " + GameTimer.Instance.GetNowSeconds() + ", timeOfNextEnergyIncrease = " + timeOfNextEnergyIncrease);
                    }
                    if (elapsedSecondsOverNextIncrease >= 0)
                    {
                        Refill();

                        EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy,
                            GAResourceFlowType.Source,
                            EventManager.ResourceItemType.Recorvery,
                            EventManager.ResourceItemID.Wait_Time,
                            ParametersFromConfig.GAME_START_ENERGY);
                    }
                }
                break;
            case State.infinite24h:
                if (pause)
                {
                }
                else
                {
                    // Restarts the countdown from the saved start time, so time spent in the
                    // background is counted.
                    WaitForDisableInfinite24h();
                }
                break;

            case State.emptying:
                break;
        }

        // Only the count is saved on pause; the deadline and flags were written when they changed.
        if (pause)
        {
            SaveDataToPrefs();
        }

        if (debug)
        {
            Debug.LogWarning("this.enabled = " + enabled);
        }
    }


    /// <summary>
    /// If the player has no lives and the timer is not yet running, the refill deadline is stored
    /// before destroy, marked as filling so that Init reads it, and the wait is counted across the
    /// restart. The static events let go of this instance.
    /// </summary>
    void OnDestroy()
    {
        PM.CloudSave.LoadCompleteHandler -= AllPlayerPrefsChanged;
        GameDataManager.DeletePrefsAfterLogOut -= AllPlayerPrefsChanged;

        if (CanStartTimerToRefillEnergy())
        {
            SetTimeOfNextEnergyIncrease();
            GameDataManager.SetInt(GameDataManager.PrefsType.energyFilling, 1);
        }
    }

    #region save & resume methods

    /// <summary>
    /// Stores only the life count; the deadline, the filling flag and the unlimited flags are
    /// written where they change.
    /// </summary>
    void SaveDataToPrefs()
    {
        if (debug)
        {
            Debug.LogWarning("SaveDataToPrefs: timeOfNextEnergyIncrease = " + timeOfNextEnergyIncrease + ", CurrentEnergy = " + CurrentEnergy);
        }

        GameDataManager.SetInt(GameDataManager.PrefsType.currentEnergy, CurrentEnergy); // + jakies kolejne
    }


    #endregion

    #region for outsource method
    /// <summary>
    /// Logs the tap and asks for a refill video; no lives are added here.
    /// </summary>
    public void ShowVideoToRefillEnergy()
    {
        if (bypassEnergyManager)
        {
            return;
        }

        CMPInfocCalls.GetLives((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName,
           MissionsManager.Instance.PlayerLevel, CMPInfocCalls.getLivesSource, CMPInfocCalls.GetLivesAction.watch_video_click);
        EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Video_Tap);
        PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.refillEnergy);
    }

    /// <summary>
    /// Acts only below the start amount. It logs the missing amount as a video source (e.g. 2 of 5
    /// logs 3), fills up, switches to emptying and saves. At or above the start amount, only the
    /// shop board refreshes. Update, resume, the 24h end and the update launch also call it, so
    /// they log the same source.
    /// </summary>
    public void Refill()
    {
        if (debug)
        {
            Debug.LogWarning("Refill");
        }

        if (bypassEnergyManager)
        {
            return;
        }

        if (CurrentEnergy < ParametersFromConfig.GAME_START_ENERGY)
        {
            //zdarzenie show_video_energy_refill- do trackowania
            EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy,
              GAResourceFlowType.Source,
              EventManager.ResourceItemType.ADS,
              EventManager.ResourceItemID.Watch_Video,
              ParametersFromConfig.GAME_START_ENERGY - CurrentEnergy);

            CurrentEnergy = ParametersFromConfig.GAME_START_ENERGY;
            ChangeState(State.emptying);

            SaveDataToPrefs();
        }

        if (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop)
        {
            UpdateBoard();
        }
    }

    #endregion

    #region for app buy
    // ENERGY

    public void AddEnergyButton(int packID)
    {
        if (bypassEnergyManager)
        {
            return;
        }
        
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

        // Packs 0 to 2 map to the three products; any other ID only plays the sound and logs the
        // tap. No lives are added here.
        switch (packID)
        {
            case 0:
                CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.lives_10,
                    CMPInfocCalls.PurchaseAction.click, CMPInfocCalls.Scene.shop);

                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.buyEnergyPack1);
                break;
            case 1:
                CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.lives_30,
                    CMPInfocCalls.PurchaseAction.click, CMPInfocCalls.Scene.shop);

                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.buyEnergyPack2);
                break;
            case 2:
                CMPInfocCalls.GetLives((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName,
                    MissionsManager.Instance.PlayerLevel, CMPInfocCalls.getLivesSource, CMPInfocCalls.GetLivesAction.pack_50_balls_click);
                CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.lives_50,
                    CMPInfocCalls.PurchaseAction.click, CMPInfocCalls.Scene.shop);

                PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.buyEnergyPack3);
                break;
        }

        EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Buy_Tap);
    }
    public void InfiniteEnergyButton()
    {
    }
    /// <summary>
    /// Adds 10, 30 or 50 for pack 0, 1 or 2; any other index throws before the count changes. There
    /// is no upper cap, so 4 lives plus pack 2 give 54. Reaching the start amount stops a running
    /// timer; a count still below it keeps filling.
    /// </summary>
    public void AddEnergyIAppBuy(int packID)
    {
        if (bypassEnergyManager)
        {
            return;
        }
        CurrentEnergy += packValues[packID];

        EventManager.LogResourcessEvent(EventManager.GACurrencyDef.energy,
          GAResourceFlowType.Source,
          EventManager.ResourceItemType.IAP,
          EventManager.ResourceItemID.Energy_Pack,
          packValues[packID]);


        if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
        {
            ChangeState(State.emptying);
        }

        SaveDataToPrefs();

        if (LevelManager.Instance.isLevelLoaded) //wyjatek    
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();   //wylacza wszystkie boardy w level select scene - to jest bardziej bezpieczne niz ich wylaczanie oraz wywlczanie
        }

        UpdateBoard();
    }

    #endregion

    #region for video button
    /// <summary>
    /// Adds the video reward, then raises the result to at least the start amount. E.g. 0 plus 10
    /// gives 10; with a reward of 3 and a start of 5, the result becomes 5. It always ends in
    /// emptying, so a running timer stops.
    /// </summary>
    public void AddEnergyVideoBuy()
    {
        if (bypassEnergyManager)
        {
            return;
        }

        if (LevelManager.Instance.isLevelLoaded) //wyjatek    
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();   //wylacza wszystkie boardy w level select scene - to jest bardziej bezpieczne niz ich wylaczanie oraz wywlczanie
        }

        CurrentEnergy += currentNumberOfBallsRefillByVideo;
        if (CurrentEnergy < ParametersFromConfig.GAME_START_ENERGY) //zabezpieczenie
        {
            CurrentEnergy = ParametersFromConfig.GAME_START_ENERGY;
        }

        ChangeState(State.emptying);


        SaveDataToPrefs();

        if (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop) //zabezpieczenie przed wywolaniem metody wewnatrz innej
        {
            UpdateBoard();
        }
    }

    /// <summary>
    /// Polls the video button after an ad closes, so the button reappears once the next video is
    /// ready.
    /// </summary>
    public void VideoAdClosed()
    {
        StartCoroutine("HiddingVideoButtonFix");
    }
    /// <summary>
    /// Waits 0.5 s, then checks every 0.5 s. The loop runs at least once and continues only while
    /// the shop board is shown and no video is ready. It is started by name, so StopAllCoroutines
    /// in WaitForDisableInfinite24h ends it too.
    /// </summary>
    IEnumerator HiddingVideoButtonFix()
    {
        yield return new WaitForSecondsRealtime(0.5f);

        bool canShow = false;
        do
        {
            yield return new WaitForSecondsRealtime(0.5f);
            canShow = CanShowBuyForVideoButton();
            buyXEnergyForVideoButtonObject.SetActive(canShow);

            //debug only
            if (PluginsBinding.Instance.galmelorDebug)
            {
                Debug.Log("[GalmeLor] HiddingVideoButtonFix ::: canShow = " + canShow + ", currentBoard = " + BoardManager.Instance.currentBoard + ", t = " + Time.time);
            }
        } while (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop && !canShow);
    }
    #endregion

    #region for in game

    /// <summary>
    /// Switches to permanent unlimited and stores the flag, which Init checks before any other, so
    /// the mode lasts across restarts.
    /// </summary>
    public void InfiniteEnergy()
    {
        if (bypassEnergyManager)
        {
            return;
        }

        ChangeState(State.infinite);
        GameDataManager.SetInt(GameDataManager.PrefsType.energyInfinite, 1);

        if (LevelManager.Instance.isLevelLoaded) //wyjatek    
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();   //wylacza wszystkie boardy w level select scene - to jest bardziej bezpieczne niz ich wylaczanie oraz wywlczanie
        }

        //UI:
        UpdateBoard();
    }

    /// <summary>
    /// When server time is known, the start time is stored now; otherwise HandleGetTimeFromServer
    /// stores it later. In that case it subscribes before ChangeState subscribes
    /// StartDisableInfinite24hCor. A multicast event calls handlers in subscription order, so the
    /// start time is written before the countdown reads it.
    /// </summary>
    public void InfiniteEnergy24h()
    {
        if (bypassEnergyManager)
        {
            return;
        }


        if (GameTimer.Instance.timeRecievedFromServer)
        {
            // ChangeState below reads this value back at once, so the countdown starts at 86400
            // seconds.
            GameDataManager.SetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, GameTimer.Instance.GetNowSeconds());
        }
        else
        {
            GameTimer.Instance.OnTimeFromServerRecieved += HandleGetTimeFromServer;
            GameTimer.Instance.StartTimeFromServerRequest();
        }

        ChangeState(State.infinite24h);
        GameDataManager.SetInt(GameDataManager.PrefsType.energyInfinite24h, 1);

        if (LevelManager.Instance.isLevelLoaded) //wyjatek    
        {
            LevelSelectBoardController.Instance.BackToDefaultBoard();   //wylacza wszystkie boardy w level select scene - to jest bardziej bezpieczne niz ich wylaczanie oraz wywlczanie
        }

        // Writes the flag and start time out immediately instead of waiting for a later save.
        GameDataManager.Instance.Save();
        //UI:
        UpdateBoard();
    }

    #endregion

    #region for starter pack

    /// <summary>
    /// Adds a fixed 20 lives with no cap; reaching the start amount stops a running timer.
    /// </summary>
    public void AddEnergyStarterPackBuy()
    {
        if (bypassEnergyManager)
        {
            return;
        }

        int energyToAdd = 20;
        CurrentEnergy += energyToAdd;
        if (CurrentEnergy >= ParametersFromConfig.GAME_START_ENERGY)
        {
            ChangeState(State.emptying);
        }

        SaveDataToPrefs();
        UpdateBoard();
    }

    /// <summary>
    /// Same steps as InfiniteEnergy24h, but without resetting the level select boards or saving
    /// immediately.
    /// </summary>
    public void InfiniteEnergy24hProPackBuy()
    {
        if (bypassEnergyManager)
        {
            return;
        }


        if (GameTimer.Instance.timeRecievedFromServer)
        {
            GameDataManager.SetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, GameTimer.Instance.GetNowSeconds());
        }
        else
        {
            GameTimer.Instance.OnTimeFromServerRecieved += HandleGetTimeFromServer;
            GameTimer.Instance.StartTimeFromServerRequest();
        }

        ChangeState(State.infinite24h);
        GameDataManager.SetInt(GameDataManager.PrefsType.energyInfinite24h, 1);

        //UI:
        UpdateBoard();
    }
    /// <summary>
    /// Converts the server time to the GetNowSeconds scale, so the countdown math in
    /// WaitForDisableInfinite24h uses one scale. It unsubscribes itself, so it runs once per
    /// request.
    /// </summary>
    void HandleGetTimeFromServer(System.DateTime time)
    {
        if (PluginsBinding.Instance.galmelorDebug) { Debug.LogWarning("SetInt: startEnergyInfinite24hTime: time = " + time); }
        GameDataManager.SetInt(GameDataManager.PrefsType.startEnergyInfinite24hTime, GameTimer.Instance.ConvertDateTimeToNowSeconds(time));
        if (PluginsBinding.Instance.galmelorDebug) { Debug.LogWarning("SetInt: startEnergyInfinite24hTime: " + GameTimer.Instance.ConvertDateTimeToNowSeconds(time)); }

        GameTimer.Instance.OnTimeFromServerRecieved -= HandleGetTimeFromServer;
    }

    #endregion

    #region misc

    /// <summary>
    /// Skips equal values, so the labels are written only when config differs from the stored
    /// amount, which starts at 10. "N0" adds group separators for the current culture, e.g. 1000
    /// gives "1,000" in English.
    /// </summary>
    void UpdateNumberOfBallsRefillByVideo(int newVal)
    {
        if (currentNumberOfBallsRefillByVideo == newVal)
        {
            return;
        }

        currentNumberOfBallsRefillByVideo = newVal;

        numberOfBallsRefillByVideoDescription.text = newVal.ToString("N0");
        numberOfBallsRefillByVideoIconTxt.text = "+" + newVal;
    }

    /// <summary>
    /// Rebuilds the ad table whenever a game starts with a count that is a multiple of 10 (0, 10,
    /// 20 and so on), so slots used in the last ten lives become available again.
    /// </summary>
    void HandleGameStart()
    {
        if (CurrentEnergy % 10 == 0)
        {
            InitCanShowEndGameAd();
        }
    }

    /// <summary>
    /// Parses the semicolon list from config into slot flags; e.g. "3;7" marks slots 3 and 7. A
    /// non-number or a value outside 0 to 9 throws and is caught. Slots set before the bad entry
    /// stay set, but initialisedSuccessfully becomes false, so no ad shows.
    /// </summary>
    void InitCanShowEndGameAd()
    {
        // A fresh array clears every slot from the previous round.
        canShowEndGameAd = new bool[10];
        try
        {
            string[] tab = ParametersFromConfig.GAME_SHOW_GAMEOVER_AD_ON_LIVES.Split(new char[] { ';' });
            for (int i = 0; i < tab.Length; i++)
            {
                canShowEndGameAd[int.Parse(tab[i])] = true;
            }

            initialisedSuccessfully = true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("[GalmeLor] InitCanShowEndGameAd ::: exception: " + e.Message);
            initialisedSuccessfully = false;
        }
    }

    /// <summary>
    /// Wraps the public field, so the Inspector value and code share one flag.
    /// </summary>
    public bool delayNextGameEndAd
    {
        get
        {
            return _delayNextGameEndAd;
        }
        set
        {
            _delayNextGameEndAd = value;
        }
    }
    /// <summary>
    /// Uses slot lives % 10 and clears it when it fires, so each slot plays at most once per table
    /// build. E.g. with slots 3 and 7 and 13 lives, it returns true and clears slot 3.
    /// </summary>
    public bool CanShowEngGameAd(int lives)
    {
        if (!initialisedSuccessfully || currentState == State.infinite || currentState == State.infinite24h)
        {
            return false;
        }

        //if shouldn't show end ad, check next game ending ad should be delayed
        if (delayNextGameEndAd)
        {
            // A pending delay moves a due slot one life down instead. At 13 lives, slot 3 is
            // cleared, slot 2 is set and false is returned, so the ad plays at 12. At 0 lives, the
            // ad moves to slot 9.
            delayNextGameEndAd = false; //remove delay
            if (canShowEndGameAd[lives % 10])//check that end ad really should be shown
            {
                canShowEndGameAd[lives % 10] = false; //remove ad for shown end
                if (lives > 0)
                {
                    canShowEndGameAd[(lives - 1) % 10] = true; //add showing ad in next point of ending            
                }
                else
                {
                    canShowEndGameAd[canShowEndGameAd.Length - 1] = true;
                }

                return false;  //ad so far has not been chown - only next ending with lives should show
            }
        }

        //if should show end ad, check ad has been shown, and return proper bool
        if (canShowEndGameAd[lives % 10])
        {
            canShowEndGameAd[lives % 10] = false; //remove ad
            return true; //return ad has been displayed
        }
        else
        {
            return false; //return ad has not been displayed
        }
    }

    /// <summary>
    /// True only with zero lives in emptying; filling already has a timer, and the unlimited states
    /// never start one.
    /// </summary>
    public bool CanStartTimerToRefillEnergy()
    {
        return (CurrentEnergy == 0 && currentState == State.emptying);
    }
    #endregion

}
