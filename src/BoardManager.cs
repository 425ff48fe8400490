/*
 * Drives one canvas of UI boards indexed by the Board enum: SwitchBoard hides the current board,
 * shows the target and records it on a history stack that BackBoard and GetLastBoard read. A
 * delayed switch runs through a coroutine and blocks immediate switches until it fires. Each
 * switch raises OnBoardHide and then OnBoardShow, and it sends a source and display event when the
 * diamond or lives shop opens. Two frames after each switch, the reward-ad scene for the new board
 * is counted and reported, and the counters are saved through GameDataManager. Update maps the
 * Escape key to a back action for each board, and plugin touch events move the canvas off the main
 * display and back.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Must sit on the same GameObject as the Canvas, because Awake fetches it with GetComponent.
/// </summary>
public class BoardManager : MonoBehaviour {
	
	/// <summary>
	/// Raised at the end of a switch with the board just shown, after every board has been shown or
	/// hidden.
	/// </summary>
	public System.Action<Board> OnBoardShow;
    /// <summary>
    /// Raised with the board being left, before its own hide handler runs; on the very first switch
    /// that board is Board.none.
    /// </summary>
    public System.Action<Board> OnBoardHide;
	
    #region Board Types 
    /// <summary>
    /// Values other than none are indices into boards, so the inspector array must follow this
    /// order and hold an entry for every value from 0 to 27.
    /// </summary>
    public enum Board {
        none = -1,
        levelSelect = 0,
        gameplay = 1,
        gameOver = 2,
        settings = 3,
        shop = 4,
        exit = 5,
        pause = 6,
        energy = 7,
        rateMe = 8,
        loading = 9,
        tutorial = 10,
        missions = 11,
        diamondShop = 12,
        registerLocalNotifications = 13,
        languages = 14,
        shopTutorial = 15,
        energyTutorial = 16,
        videoTutorial = 17,
        redeemCode = 18,
        continueFromCheckpoint = 19,
        waitingForIAP = 20,
        share = 21,
        wellcomeOffer = 22,
        skipsShop = 23,
        reviveShop = 24,
        dailyBonus = 25,
        about = 26,
        currencyShop = 27
    }
    #endregion

    public BoardAnim[] boards;
    public Board currentBoard = Board.none;
    /// <summary>
    /// History of shown boards with the newest on top; after a switch the top equals currentBoard.
    /// </summary>
    public System.Collections.Stack lastBoards;

    private static BoardManager instance = null;
    public static BoardManager Instance {
        get {
            if (instance == null) {
                // The lookup result is cached, so the scene search runs only until a BoardManager
                // is found; with none in the scene, callers get null.
                instance = FindObjectOfType(typeof(BoardManager)) as BoardManager;
                if (instance == null) {
                    return null;
                }
            }
            return instance;
        }
    }

    Canvas canvas;
    void Awake() {
        LoadBelatedAdsSceneCounters();
        lastBoards = new System.Collections.Stack();
        canvas = GetComponent<Canvas>();
		PluginManager.EnableAllTouchesEvent += EnableCanvas;
		PluginManager.DisableAllTouchesEvent += DisableCanvas;
    }
    void OnDestroy() {
		PluginManager.EnableAllTouchesEvent -= EnableCanvas;
		PluginManager.DisableAllTouchesEvent -= DisableCanvas;
    }
	void EnableCanvas() {
        // Display 0 is the main screen, so the canvas is drawn there again.
        canvas.targetDisplay = 0;
	}
	void DisableCanvas() {
        // Index 1 sends the canvas to a second display, which takes the whole UI off the main
        // screen.
        canvas.targetDisplay = 1;
	}
    bool delaySwitch = false;
    /// <summary>
    /// Sets delaySwitch before starting the coroutine so that any immediate switch requested during
    /// the wait is refused. With a delay of zero or less, the coroutine runs to its end inside
    /// StartCoroutine and the switch happens at once.
    /// </summary>
    public void SwitchBoard(Board toBoard, float delay) {
        delaySwitch = true;
        StartCoroutine(SwitchBoardDelay(toBoard, delay));
    }
    IEnumerator SwitchBoardDelay(Board toBoard, float delay) {
        if (delay>0) {
            yield return new WaitForSeconds(delay);
        }
        // Cleared first, otherwise the following SwitchBoard would reject its own delayed call.
        delaySwitch = false;
        // The same-board check runs only now, against whatever board is current after the wait.
        SwitchBoard(toBoard);
    }
    public void SwitchBoard(Board toBoard) {
        if (PluginsBinding.Instance.galmelorDebug) Debug.Log("SwitchBoard ::: "+toBoard+", curr: "+currentBoard+", delaySwitch = "+delaySwitch);
        if (currentBoard == toBoard || delaySwitch) {
            if (delaySwitch) {
                Debug.LogError("[GalmeLor]: delaySwitch = "+delaySwitch+", toBoard = "+toBoard);
            }
            return;
        }
        // Returning to a board already in the history cuts the loop. Example: levelSelect, shop,
        // diamondShop, then shop again: shop is found, the stack is cleared and becomes just shop.
        // The video tutorial is exempt, so it can reopen without wiping the history.
        if (lastBoards.Contains(toBoard) && toBoard != Board.videoTutorial) {
            lastBoards.Clear();
        }
        lastBoards.Push(toBoard);

		if (OnBoardHide != null) {
			OnBoardHide(currentBoard);
		}
		
        // The controller hide handlers run before currentBoard changes, so they still see the old
        // board as current.
        switch (currentBoard)
		{
        case Board.settings:    Settings.Instance.HandleHide(); break;
        case Board.gameplay:    GameplayBoardController.Instance.Hide(); break;
        case Board.levelSelect: LevelSelectBoardController.Instance.Hide(); break;
        case Board.shop:        Shop.Instance.Hide(); break;
        // The share button is kept when leaving the result board for the share board.
        case Board.gameOver:    GameOverBoard.Instance.HandleHide(); if (toBoard!=Board.share) ScreenshotController.Instance.HideShareButton(); break;
        case Board.about:    AboutBoardController.Instance.Hide(); break;
        default: break;
        }

        #region DIAMONDS (coins)
        if (toBoard == Board.diamondShop) {
            // The source is taken from the board being left; from any board not listed, the
            // previous source value is kept.
            switch (currentBoard) {
                case Board.levelSelect: BELNERENInfocCalls.getDiamondsSource = BELNERENInfocCalls.GetDiamondsSource.main_page; break;
                case Board.energy: BELNERENInfocCalls.getDiamondsSource = BELNERENInfocCalls.GetDiamondsSource.lives_page; break;
                case Board.missions: BELNERENInfocCalls.getDiamondsSource = BELNERENInfocCalls.GetDiamondsSource.mission_page; break;
                case Board.shop: BELNERENInfocCalls.getDiamondsSource = BELNERENInfocCalls.GetDiamondsSource.skin_page; break;
                case Board.gameOver: BELNERENInfocCalls.getDiamondsSource = BELNERENInfocCalls.GetDiamondsSource.result_page; break;
            }
            BELNERENInfocCalls.GetDiamonds(
                (int)LevelManager.Instance.currentLevelInfo.levelID,
                LevelManager.Instance.currentLevelInfo.levelName,
                MissionsManager.Instance.PlayerLevel,
                0,
                BELNERENInfocCalls.getDiamondsSource,
                BELNERENInfocCalls.GetDiamondsAction.display_interface
            );
        }
        #endregion

        #region LIVES
        if (toBoard == Board.energy) {
            switch (currentBoard) {
                // Boards not listed here leave getLivesSource as it was, and the close event in
                // Update reuses it.
                case Board.levelSelect: BELNERENInfocCalls.getLivesSource = BELNERENInfocCalls.GetLivesSource.main_page; break;
                case Board.gameplay: BELNERENInfocCalls.getLivesSource = BELNERENInfocCalls.GetLivesSource.begin_level; break;
            }
            BELNERENInfocCalls.GetLives(
                (int)LevelManager.Instance.currentLevelInfo.levelID,
                LevelManager.Instance.currentLevelInfo.levelName,
                MissionsManager.Instance.PlayerLevel,
                BELNERENInfocCalls.getLivesSource,
                BELNERENInfocCalls.GetLivesAction.display_interface
            );
        }
        #endregion

        currentBoard = toBoard;
        // When the target board has dontHideOther set, other boards that also have it are fully
        // hidden, while the rest only lose their controls and remain visible beneath the target.
        bool _dontHideOther = boards[(int)currentBoard].dontHideOther;
        for (int i=0; i<boards.Length; i++) {
            if (i == (int)currentBoard) {
                // With the debug GUI switch on, the gameplay board is not shown, but all the
                // others are still hidden.
                if (SettingsDebug.disableGUI && currentBoard == Board.gameplay) {}//do nothing
                else boards[i].Show();
            } else {
                if (_dontHideOther) {
                    if (boards[i].dontHideOther) {
                        boards[i].Hide();
                    } else {
                        boards[i].HideControls();
                    }
                } else {
                    boards[i].Hide();
                }
            }
        }
		
		if (OnBoardShow != null) {
			OnBoardShow(currentBoard);
		}

        //log belated ads scene
        StartCoroutine(LogBelatedAdsScene());
    }

    /// <summary>
    /// One slot per reward-ad scene. The slot is the AdsScene value minus one, so the logged values
    /// must run from 1 to 7.
    /// </summary>
    int[] belatedAdsSceneCounters = new int[7];
    System.DateTime lastBelatedAdsSceneCountersDay;
    void LoadBelatedAdsSceneCounters() {
        // A stored 0 means nothing has been saved yet, so the day starts as now; otherwise the
        // stored binary DateTime is restored.
        long binaryDay = System.Convert.ToInt64(GameDataManager.PlayerPrefsGetString("lastBelatedAdsSceneCountersDay", "0", false));
        if (binaryDay == 0)
            lastBelatedAdsSceneCountersDay = System.DateTime.UtcNow;
        else
            lastBelatedAdsSceneCountersDay = System.DateTime.FromBinary(binaryDay);
        for (int i = 0; i < belatedAdsSceneCounters.Length; i++)
            belatedAdsSceneCounters[i] = GameDataManager.PlayerPrefsGetInt("belatedAdsSceneCounters" + i, 0, false, true);
    }
    void SaveBelatedAdsSceneCounters() {
        GameDataManager.PlayerPrefsSetString("lastBelatedAdsSceneCountersDay", lastBelatedAdsSceneCountersDay.ToBinary().ToString(), false);
        for (int i = 0; i < belatedAdsSceneCounters.Length; i++)
            GameDataManager.PlayerPrefsSetInt("belatedAdsSceneCounters" + i, belatedAdsSceneCounters[i], false);
    }

    IEnumerator LogBelatedAdsScene() {
        // Waiting two frames lets the show handlers and game state settle before IsPlaying and
        // currentBoard are read.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        BELNERENInfocCalls.AdsScene eventToLog = BELNERENInfocCalls.AdsScene.empty;
        // currentBoard is read after the wait, so if another switch happened in those frames, the
        // scene of the newer board is counted.
        switch (currentBoard)
        {
        case Board.energy:
            // The same board counts as a different scene during play than from the menus.
            if (LevelManager.Instance.isLevelLoaded && GameManager.Instance.IsPlaying) eventToLog = BELNERENInfocCalls.AdsScene.get_free_hp;
            else eventToLog = BELNERENInfocCalls.AdsScene.get_hp_in_ball_store;
            break;
        case Board.reviveShop:
            if (LevelManager.Instance.isLevelLoaded && GameManager.Instance.IsPlaying) eventToLog = BELNERENInfocCalls.AdsScene.revive;
            else eventToLog = BELNERENInfocCalls.AdsScene.get_hearts_in_heart_store;
            break;
        case Board.missions:
            eventToLog = BELNERENInfocCalls.AdsScene.skip_mission;
            break;
        case Board.gameOver:
            eventToLog = BELNERENInfocCalls.AdsScene.end_of_level;
            break;
        default:
            break;
        }
        if (eventToLog != BELNERENInfocCalls.AdsScene.empty) {
            // Example: a scene whose enum value is 3 uses slot 2.
            int key = (int)eventToLog - 1;
            belatedAdsSceneCounters[key]++;
            BELNERENInfocCalls.Ads(eventToLog, BELNERENInfocCalls.AdsType.reward_video, BELNERENInfocCalls.AdsAction.belated_ads_scene, true, belatedAdsSceneCounters[key]);
            // Saved after every count, so the counters survive the app being closed.
            SaveBelatedAdsSceneCounters();
        }
    }
	
    public void BackBoard() {
        Board toBoard = Board.none;
        // Two entries are needed: the current board and the one to return to.
        if (lastBoards.Count <= 1) {
            Debug.LogError("[GalmeLor] lastBoards.Count<=1");
            return;
        }
        // A delayed switch still waiting would refuse the switch below, after both pops.
        if (delaySwitch) return;
        // Pops the current board, then the previous one, because SwitchBoard pushes the target
        // again. Example: with levelSelect and shop on the stack, both are popped and SwitchBoard
        // leaves only levelSelect.
        lastBoards.Pop();
        toBoard = (Board)lastBoards.Pop();
        SwitchBoard(toBoard);
    }
	
    //handle Android Back Button
    public bool blockBackButton = false;
    void Update() {
        // GetKeyUp fires once per key release, and blockBackButton turns the handling off
        // entirely. Boards not listed below ignore the key.
        if (!blockBackButton && Input.GetKeyUp(KeyCode.Escape)) //back button
        {
            switch (currentBoard) {
                case Board.levelSelect:                    
					SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
                    SwitchBoard(Board.exit);
                    break;
                case Board.settings:
                    GameManager.Instance.BackButton();
                    break;
                case Board.energy:
                    // The close event reuses the source stored when the lives board opened.
                    BELNERENInfocCalls.GetLives(
                        (int)LevelManager.Instance.currentLevelInfo.levelID,
                        LevelManager.Instance.currentLevelInfo.levelName,
                        MissionsManager.Instance.PlayerLevel,
                        BELNERENInfocCalls.getLivesSource,
                        BELNERENInfocCalls.GetLivesAction.close_click
                    );
                    GameManager.Instance.BackButton();
                    break;
                case Board.gameOver:
                    GameManager.Instance.ShowLevelsBoard();
                    break;
                case Board.gameplay:
                    // Outside play, the key returns to the level list. During play it pauses, and
                    // if the game is already paused it does nothing here.
                    if (!GameManager.Instance.IsPlaying) {
                        GameManager.Instance.ShowLevelsBoard();
                    } else if (!GameManager.Instance.paused) {
                        GameManager.Instance.SetPause(true);
                    }
                    break;
                case Board.pause:
                    GameManager.Instance.PauseButtonResume(); 
                    break;
                case Board.exit:   
                    GameManager.Instance.BackButton(); 
                    break;
                case Board.continueFromCheckpoint: 
                    ContinueFromCheckpointController.Instance.BackButton(); 
                    break;
                case Board.shop:
                case Board.rateMe:
                case Board.tutorial:
                case Board.missions:
                case Board.registerLocalNotifications: 
                case Board.languages:   
                    GameManager.Instance.BackButton();     
                    break;
                case Board.diamondShop:
                    BELNERENInfocCalls.GetDiamonds(
                        (int)LevelManager.Instance.currentLevelInfo.levelID,
                        LevelManager.Instance.currentLevelInfo.levelName,
                        MissionsManager.Instance.PlayerLevel,
                        0,
                        BELNERENInfocCalls.getDiamondsSource,
                        BELNERENInfocCalls.GetDiamondsAction.return_click
                    );
                    GameManager.Instance.BackButton();
                    break;
                case Board.videoTutorial: 
                    VideoTutorialController.Instance.BackButton();
                    break;
                case Board.share: 
                    GameManager.Instance.BackButton();
                    break;
                case Board.dailyBonus:
                    ReviveManager.Instance.ReviveDailyBonusButtonOk();
                    break;
                case Board.reviveShop:
                    GameManager.Instance.BackButton();
                    break;
                case Board.about:
                    GameManager.Instance.BackButton(); 
                    break;
                case Board.currencyShop:
                    GameManager.Instance.BackButton(); 
                    break;
            }
        }		
    }
	
    public Board GetLastBoard() {
        // Index 1 is the entry below the top, which is the board shown before the current one, so
        // the stack must hold at least two entries.
        return (Board)lastBoards.ToArray()[1];
    }
	
}
