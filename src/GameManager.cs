/*
 * Drives each level from load to result, with Start subscribing to LevelManager events whose
 * handlers set the current level, prepare camera and boards, and call GameStart. A level ends
 * through GameOver or GameLevelWin, which set the shared IsPlaying, gameOver and levelWin flags
 * that the pause, restart and back handlers check. The continueGame flag, set by
 * GameContinueCurrentLevel, lasts through a level reload, so the reload resumes brick animations
 * near the checkpoint and takes no energy. App pause events also count sessions and retention days
 * in GameDataManager prefs, and EnabledNoAds keeps a 24-hour ad-free window from a stored start
 * time.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Cause passed to GameOver. pauseMenu records a quit and skips the end board, while every
	/// other value records a loss.
	/// </summary>
	public enum GameOverType
	{
		defaultFalling,
		explosion,
		jumpFalling,
		pauseMenu,
		missclickFalling,
	}
	
	/// <summary>
	/// Set to true here only by GamePlayNextLevel. It is static, so it is read without a
	/// GameManager reference.
	/// </summary>
	public static bool blockButtons = false;
	
	public RateMeController rateMeController;
	public PauseBoardController pauseBoardController;
	
	/// <summary>
	/// Hooks raised after the matching state change. Each is null-checked, so having no subscribers
	/// is allowed.
	/// </summary>
	public Action OnGameStart;
	public Action OnGameOver;
	public Action OnGameLevelWin;
	public Action OnGamePause;
	public Action OnGameUnpause;
	
	/// <summary>
	/// Pause button animations, shown when play starts or resumes and hidden on load, pause and
	/// level end.
	/// </summary>
	public GuiRectAnim[] pauseButton;
	public GameObject gpgsButton;
	
	/// <summary>
	/// Set when a level starts loading. It is the level key for progression events and
	/// temporary-unlock play counters.
	/// </summary>
	[HideInInspector]
	public int currentLevelID;
	
	public ShopTutorialController shopTutorialController;
	public EnergyTutorialController energyTutorialController;
	
	private static GameManager instance = null;
	/// <summary>
	/// Finds the scene's GameManager on first access and caches it. It returns null while none
	/// exists, so callers that can run before scene load or after teardown must check.
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(GameManager)) as GameManager;
				
				if(instance == null)
				{
					return null;
				}
			}
			
			return instance;
		}
	}
	
	/// <summary>
	/// Reads the hard mode setting of the level currently selected on the level select board, not a
	/// value stored here.
	/// </summary>
	public bool UseHardMode
	{
		get
		{
			return LevelSelectBoardController.Instance.CurrentLevelHardMode;
		}
	}
	
	/// <summary>
	/// True from GameStart until GameOver or GameLevelWin. OnApplicationPause auto-pauses only
	/// while it holds.
	/// </summary>
	public bool IsPlaying
	{
		get;
		private set;
	}
	
	/// <summary>
	/// GameTimer seconds at the last app pause or counted session. -1 means none yet this run,
	/// which makes the first UpdateDaysStatistics call count a new session.
	/// </summary>
	private int lastApplicationPauseTime = -1;
	/// <summary>
	/// Days since the stored first launch day, recomputed by UpdateDaysStatistics; it is 0 on the
	/// launch day.
	/// </summary>
	public int todayRetentionDay = 0;
	public int sessionCount = 0;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// The session id is bumped before the other analytics calls so they carry it.
		// ServiceActive is deferred with Invoke, which runs on scaled time.
		CMPProvider.InitCMP();
		CMPInfocCalls.infocSessionID++;
		CMPInfocCalls.DancingBallPublic();
		CMPInfocCalls.GameShowStart();
		Invoke("After5SecondInfocCall", 5f);
	}

	void After5SecondInfocCall(){
		CMPInfocCalls.ServiceActive ();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// These handlers carry a level from load start through GameStart.
		LevelManager.Instance.OnLevelLoadStarts += HandleOnLevelLoadStart;
		LevelManager.Instance.OnLevelLoadIsDone += HandleOnLevelLoaded;
		LevelManager.Instance.OnLevelStarts += HandleOnLevelStarts;
		
		DetectAndroidPerformance.Instance.PrintDetails();
		DetectAndroidPerformance.Instance.AdjustFramerate();

		// The component stays disabled until HandleOnLevelStarts sets enabled back to true.
		enabled = false;
		
		
		// On launch the prelude video is shown if available; otherwise the level select board
		// opens with a 0.5 delay argument.
		if(VideoTutorialController.IsVideoAvailable(LevelManager.LevelID.Prelude))
		{
			VideoTutorialController.Instance.Show(LevelManager.LevelID.Prelude);
		}
		else
		{
			
			
			BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect, 0.5f);
		}
		
		// PMIsReady runs once, either now or when the plugin manager raises its ready event.
		if(PluginManager.IsPluginManagerReady)
		{
			PMIsReady();
		}
		else
		{
			PluginManager.PluginManagerIsReadyEvent += PMIsReady;
		}
	}
	
	/// <summary>
	/// Stores the first launch day once, with 0 meaning unset, then updates statistics and stamps
	/// the last played time. FirstLaunchDay must be written before UpdateDaysStatistics reads it.
	/// Example: a first launch on day 1000 stores 1000, so todayRetentionDay is 0.
	/// </summary>
	private void PMIsReady()
	{
		if(GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, 0) == 0)
		{
			GameDataManager.SetInt(GameDataManager.PrefsType.FirstLaunchDay, GameTimer.Instance.GetNowDays());
		}
		
		UpdateDaysStatistics();
		GameDataManager.SetInt(GameDataManager.PrefsType.UserLastGamePlayedDate, GameTimer.Instance.GetNowSeconds());
	}
	
	/// <summary>
	/// Unity calls this with true when the app goes to background and false when it returns.
	/// Backgrounding during unpaused play opens the pause board, and returning updates statistics.
	/// The stamp is taken on both edges, after the statistics update, so the next resume measures
	/// the time spent away.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			if(!paused && IsPlaying)
			{
				if(PluginsBinding.Instance.galmelorDebug)
				{
					Debug.Log("[GalmeLor] OnApplicationPause ::: SetPause( true );");
				}
				
				SetPause(true);
			}
		}
		else
		{
			UpdateDaysStatistics();
		}
		
		lastApplicationPauseTime = GameTimer.Instance.GetNowSeconds();
	}
	
	/// <summary>
	/// Updates the days statistics.
	/// </summary>
	void UpdateDaysStatistics()
	{
		
		// A gap of 60 s or more, or no stamp yet, starts a new analytics session id. Shorter gaps
		// keep the old id.
		if(lastApplicationPauseTime == -1 || GameTimer.Instance.GetNowSeconds() - lastApplicationPauseTime >= 60)
		{
			CMPInfocCalls.infocSessionID++;
		}
		
		// Example: FirstLaunchDay 1000 and today 1003 give retention day 3.
		todayRetentionDay = GameTimer.Instance.GetNowDays() - GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, 0);
		sessionCount = GameDataManager.GetInt(GameDataManager.PrefsType.SessionNumber, 0);
		
		// Counts a session after the configurable gap and refreshes the stamp. Example: with a 300
		// s trigger, resuming after 400 s raises sessionCount from 2 to 3 and saves it.
		if(lastApplicationPauseTime == -1 || GameTimer.Instance.GetNowSeconds() - lastApplicationPauseTime >= PluginsBinding.Instance.newSessionTriggerInSeconds)
		{
			sessionCount++;
			
			lastApplicationPauseTime = GameTimer.Instance.GetNowSeconds();
			GameDataManager.SetInt(GameDataManager.PrefsType.SessionNumber, sessionCount);
			
			// The count is saved even before plugins are ready, but the session event is only sent
			// once they are.
			if(PluginManager.IsPluginManagerReady)
			{
				EventManager.TrackGAEvent(EventManager.GAEventType.Session, sessionCount);
				
				if(PluginsBinding.Instance.galmelorDebug)
				{
					Debug.Log("[GalmeLor] Session: " + sessionCount);
				}
			}
		}
		
		// Returning here leaves LastRetentionSendDay untouched, so today's retention event is
		// still sent on a later call once plugins are ready.
		if(!PluginManager.IsPluginManagerReady)
		{
			if(PluginsBinding.Instance.galmelorDebug)
			{
				Debug.Log("[GalmeLor] (PMRE FALSE) ___ UpdateDaysStatistics: ___ GetNowDays() = " + GameTimer.Instance.GetNowDays() + ", todayRetentionDay = " + todayRetentionDay + ", FirstLaunchDay: " + GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, 0));
			}
			return;
		}
		
		if(PluginsBinding.Instance.galmelorDebug)
		{
			Debug.Log("[GalmeLor] PrefsType.LastRetentionSendDay: " + GameDataManager.GetInt(GameDataManager.PrefsType.LastRetentionSendDay, -1) + ", todayRetentionDay = " + todayRetentionDay);
		}
		
		// Retention is sent once per retention day. The day is stored, the event tracked, and the
		// stored session number reset to 0, so the next read starts the day's count over.
		if(GameDataManager.GetInt(GameDataManager.PrefsType.LastRetentionSendDay, -1) != todayRetentionDay)
		{
			GameDataManager.SetInt(GameDataManager.PrefsType.LastRetentionSendDay, todayRetentionDay);
			
			EventManager.TrackGAEvent(EventManager.GAEventType.Retention, todayRetentionDay);
			
			GameDataManager.SetInt(GameDataManager.PrefsType.SessionNumber, 0);
			
			if(PluginsBinding.Instance.galmelorDebug)
			{
				Debug.Log("[GalmeLor] Retention: " + todayRetentionDay);
			}
		}
		
		if(PluginsBinding.Instance.galmelorDebug)
		{
			Debug.Log("[GalmeLor] (PMRE TRUE) _______ UpdateDaysStatistics: _______ GetNowDays() = " + GameTimer.Instance.GetNowDays() + ", todayRetentionDay = " + todayRetentionDay + ", sessionCount = " + sessionCount + ", elapsedSeconds: " + (GameTimer.Instance.GetNowSeconds() - lastApplicationPauseTime) + ", newSessionTriggerInSeconds = " + PluginsBinding.Instance.newSessionTriggerInSeconds + ", FirstLaunchDay: " + GameDataManager.GetInt(GameDataManager.PrefsType.FirstLaunchDay, 0));
		}
	}
	
	void HandleOnLevelLoadStart(int levelID)
	{
        currentLevelID = levelID;
        SceneLookManager.Instance.SetBgColors(GameColorManager.Instance.GetBgColorForLevelIndex(LevelManager.Instance.GetLevelIndexWithLevelID(levelID)));
    }
	
	/// <summary>
	/// On a continue, every AnimationPlay targeted by the first brick's OnBall is cued 0.25 s
	/// before the timer's start time. Example: StartTime 42 gives 41.75. Then the camera rotation
	/// is reset, the gameplay board shown, and the pause buttons kept hidden until GameStart.
	/// </summary>
	void HandleOnLevelLoaded(int levelID)
	{
		if(continueGame)
		{
			Brick firstBrick = SceneLookManager.Instance.GetBrickWithDepth(0);
			// Only persistent, Inspector-assigned listeners are visited; targets that are not
			// AnimationPlay are skipped.
			for(int j = 0; j < firstBrick.OnBall.GetPersistentEventCount(); j++)
			{
				AnimationPlay ap = firstBrick.OnBall.GetPersistentTarget(j) as AnimationPlay;
				if(ap != null)
				{
					ap.SetCursorToTime(GameTimer.Instance.StartTime - 0.25f);
				}
			}
		}
		
		CameraMove.Instance.SetStartRotation();
		
		// The board switch is skipped when BoardManager is absent, but the pause buttons are still
		// hidden.
		if(BoardManager.Instance != null)
		{
			BoardManager.Instance.SwitchBoard(BoardManager.Board.gameplay);
		}
		
		for(int i = 0; i < pauseButton.Length; i++)
		{
			pauseButton[i].Hide(null);
		}
	}
	
	/// <summary>
	/// Enables the component, then on a continue plays the same animations from StartTime minus
	/// 0.25 s, matching the cue set on load, before GameStart.
	/// </summary>
	void HandleOnLevelStarts(int levelID)
	{
		enabled = true;
		
		if(continueGame)
		{
			Brick firstBrick = SceneLookManager.Instance.GetBrickWithDepth(0);
			for(int j = 0; j < firstBrick.OnBall.GetPersistentEventCount(); j++)
			{
				AnimationPlay ap = firstBrick.OnBall.GetPersistentTarget(j) as AnimationPlay;
				if(ap != null)
				{
					ap.PlayFromTime(GameTimer.Instance.StartTime - 0.25f);
				}
			}
		}
                GameStart();
    }
	
	/// <summary>
	/// Clears both end flags so GameOver and the pause button work again, shows the pause buttons,
	/// marks playing, and logs a progression start. A continue skips the energy charge and the
	/// temporary-unlock play counter, so a checkpoint retry takes no energy. OnGameStart is raised
	/// after energy is taken.
	/// </summary>
	public void GameStart()
	{
		gameOver = false;
		levelWin = false;
		
		for(int i = 0; i < pauseButton.Length; i++)
		{
			pauseButton[i].Show(null);
		}

		LevelSelectBoardController.Instance.needToClearCurrentLevelTemporaryUnlocked = true;
		
		IsPlaying = true;

		EventManager.LogProgressionEvent(GAProgressionStatus.Start, currentLevelID);
		
		if(!continueGame)
		{
			EnergyManager.Instance.DecreaseEnergy();
		}
		
		if(OnGameStart != null)
		{
			OnGameStart();
		}

		EventManager.OnLevelStartAppsFlyerLogEvents();
		
		if(!continueGame && GameDataManager.Instance.IsLevelUnlockedTemporary(currentLevelID))
		{
			GameDataManager.Instance.AddPlayCounterForTemporaryUnlockLevel(currentLevelID);
		}
	}
	
	/// <summary>
	/// Cause of the latest loss. It is set before the end board is shown and is not changed by
	/// pauseMenu quits.
	/// </summary>
	public GameOverType gameOverType = GameOverType.defaultFalling;
	
	public int continueGameFromBrick = 0;
	
	/// <summary>
	/// Set by GameContinueCurrentLevel and read through the reload by both level handlers and
	/// GameStart. It is cleared when a level ends, the levels board opens, or the pause menu quits
	/// or restarts.
	/// </summary>
	public bool continueGame = false;
	
	/// <summary>
	/// gameOver is set on both loss and win, levelWin only on a win; GameStart clears both.
	/// Together they make repeat GameOver calls return early and block the pause button.
	/// </summary>
	public bool gameOver = false;
	public bool levelWin = false;
	
	/// <summary>
	/// Ends a level on loss or quit. IsPlaying is cleared first, even on a repeat call, and then a
	/// call after the level already ended returns. pauseMenu records a quit only. Other types log a
	/// fail, feed the finish percent mission, save progress and show the next board. Every path
	/// then hides the pause buttons, raises OnGameOver, and shows the cause tutorial.
	/// </summary>
	public void GameOver(GameOverType type = GameOverType.defaultFalling)
	{
        if (PluginsBinding.Instance.galmelorDebug)
        {
            Debug.Log("GameOver: IsPlaying = " + IsPlaying + ", gameOver = " + gameOver + ", levelWin = " + levelWin);
        }

        IsPlaying = false;

        if (gameOver || levelWin)
        {
            return;		
        }
        
		continueGame = false;
		GameTimer.Instance.startStep = 0;
		
		if(type == GameOverType.pauseMenu)
		{
			ExponeaManager.Instance.endLevelParameters.levelResult = ExponeaManager.EndLevelParameters.LevelResult.quit;
		}
		else
		{
			ExponeaManager.Instance.endLevelParameters.levelResult = ExponeaManager.EndLevelParameters.LevelResult.loss;
			

			
			if(levelWin)
			{

			}
			else
			{
				EventManager.LogProgressionEvent(GAProgressionStatus.Fail, currentLevelID);
				// Progress is truncated to an int percent, so 73.9 becomes 73.
				MissionsManager.Instance.SetMissionCounter(MissionsManager.CounterType.finishPercent, (int)GameplayProgressController.Instance.currentProgress);
			}
			
			// Unity's object test is false when the controller is missing or destroyed.
			if(GameplayProgressController.Instance)
			{
				GameplayProgressController.Instance.SaveProgress();
			}
			        
	        gameOverType = type;
	        ShowGameOverBoard();
		}
		
		gameOver = true;
		
		for(int i = 0; i < pauseButton.Length; i++)
		{
			pauseButton[i].Hide(null);
		}
		
		if(OnGameOver != null)
		{
			OnGameOver();
		}
		
		TutorialManager.Instance.ShowGameOverCause();

		EventManager.OnLevelFailAppsFlyerLogEvents();
	}
	
	/// <summary>
	/// Ends a level as a win. The level-complete call is sent, and the retry count for that level
	/// and mode raised, only when stored progress for this level and mode is at least 100. The
	/// flags are set before the end board, so later GameOver calls return early. Missions then get
	/// crowns, finish percent, and the win-without-music counter when music is off.
	/// </summary>
	public void GameLevelWin()
	{
		continueGame = false;
		GameTimer.Instance.startStep = 0;

		ExponeaManager.Instance.endLevelParameters.levelResult = ExponeaManager.EndLevelParameters.LevelResult.win;
		if (GameDataManager.Instance.GetLevelProgress((int)LevelManager.Instance.currentLevelInfo.levelID, Instance.UseHardMode) >= 100)
		{
			// Mode label sent with analytics: extreme for hard mode, otherwise normal.
			string levelType = Instance.UseHardMode ? "extreme" : "normal";
			CMPInfocCalls.LevelComplete((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, levelType, MissionsManager.Instance.PlayerLevel, CMPInfocCalls.retryAmountForLevelID((int)LevelManager.Instance.currentLevelInfo.levelID, levelType), PerfectTimeManager.Instance.CrownsCount);
			CMPInfocCalls.retryAmountIncreaseForLevelID((int)LevelManager.Instance.currentLevelInfo.levelID, levelType);
		}
		
		IsPlaying = false;
		
		levelWin = true;
		gameOver = true;
		
		if(GameplayProgressController.Instance)
		{
			GameplayProgressController.Instance.SaveProgress();
		}
		
		ShowGameOverBoard();
		
		EventManager.LogProgressionEvent(GAProgressionStatus.Complete, currentLevelID);
		
		MissionsManager.Instance.SetMissionCounter(MissionsManager.CounterType.crowns, PerfectTimeManager.Instance.CrownsCount);
		MissionsManager.Instance.SetMissionCounter(MissionsManager.CounterType.finishPercent, (int)GameplayProgressController.Instance.currentProgress);
		
		if(!SoundManager.Instance.music_on)
		{
			MissionsManager.Instance.SetMissionCounter(MissionsManager.CounterType.winWithoutMusic, 1);
		}
		
		if(OnGameLevelWin != null)
		{
			OnGameLevelWin();
		}

		EventManager.OnLevelWinAppsFlyerLogEvents();
	}
	
	/// <summary>
	/// Pause state. SetPause ignores requests equal to it, and ClearPauseFlag resets it without
	/// board changes.
	/// </summary>
	public bool paused = false;
	
	/// <summary>
	/// Caches ads, then picks the next board. At 100% progress, or with all revives used, the game
	/// over board shows after 1 s and the end-game ad is not delayed. Otherwise the continue board
	/// opens. Example: 99.6% truncates to 99, so a player with revives left is offered a continue.
	/// Nothing is shown when ContinueFromCheckpointController is missing.
	/// </summary>
	void ShowGameOverBoard()
	{
		PluginsBinding.Instance.CacheAdsOnAppStarts();
		
		if(ContinueFromCheckpointController.Instance)
		{
			if((int)GameplayProgressController.Instance.currentProgress >= 100)
			{
				EnergyManager.Instance.delayNextGameEndAd = false;
				GameOverBoard.Instance.Show(1f);
			}
			else
			{
				if(!ContinueFromCheckpointController.Instance.UsedAllRevivesInThisGame())
				{
					BoardManager.Instance.SwitchBoard(BoardManager.Board.continueFromCheckpoint);   
				}
				else
				{
					EnergyManager.Instance.delayNextGameEndAd = false;
					GameOverBoard.Instance.Show(1f);
				}
			}
		}
	}
		
	/// <summary>
	/// Pause button handler. It is ignored while paused, during the resume countdown, or after the
	/// level ended, so a tap cannot open the pause board over the result screen.
	/// </summary>
	public void SetPauseButton()
	{

		if(paused)
		{
			return;
		}
		
		if(pauseBoardController.countdownIsRunning)
		{
			return;
		}
		
		if(gameOver)
		{
			return;
		}
		
		if(levelWin)
		{
			return;
		}
		
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		if(PluginsBinding.Instance.galmelorDebug)
		{
			Debug.Log("[GalmeLor] SetPauseButton ::: SetPause( true );");
		}
		
		SetPause(true);
	}
	
	/// <summary>
	/// Repeated calls with the current state do nothing. Pausing stops player and camera movement,
	/// sets timeScale to 0, opens the pause board and hides HUD elements, and unpausing reverses
	/// each step. GameTimer is told last in both directions.
	/// </summary>
	public void SetPause(bool state)
	{
		if(paused == state)
		{
			return;
		}
		
		paused = state;
		
		if(paused)
		{
			PlayerMovingTowards.Instance.enabled = false;
			CameraMove.Instance.enabled = false;
			
			// With timeScale at 0, scaled time stops; that is why this class's delays use
			// WaitForSecondsRealtime and Time.unscaledTime.
			Time.timeScale = 0f;
			
			for(int i = 0; i < pauseButton.Length; i++)
			{
				pauseButton[i].Hide(null);
			}
			
			BoardManager.Instance.SwitchBoard(BoardManager.Board.pause);
			
			PerfectTimeManager.Instance.guiAnim.Hide(null);
			
			if(OnGamePause != null)
			{
				OnGamePause();
			}
			GameplayProgressController.Instance.HidePathMarkersRenderers();
		}
		else
		{
			PlayerMovingTowards.Instance.enabled = true;
			CameraMove.Instance.enabled = true;
			
			Time.timeScale = 1f;
			
			for(int i = 0; i < pauseButton.Length; i++)
			{
				pauseButton[i].Show(null);
			}
			
			BoardManager.Instance.SwitchBoard(BoardManager.Board.gameplay);
			
			PerfectTimeManager.Instance.guiAnim.Show(null);
			
			if(OnGameUnpause != null)
			{
				OnGameUnpause();
			}
			GameplayProgressController.Instance.ShowPathMarkersRenderers();
		}
		
		GameTimer.Instance.SetPause(paused);
	}
	
	/// <summary>
	/// Only when paused, this resumes movement, time scale and markers and raises OnGameUnpause.
	/// Unlike SetPause(false), it does not switch boards, show pause buttons or the crown HUD, or
	/// notify GameTimer.
	/// </summary>
	public void ClearPauseFlag()
	{
		if(paused)
		{
			PlayerMovingTowards.Instance.enabled = true;
			CameraMove.Instance.enabled = true;
			
			Time.timeScale = 1f;
			
			paused = false;
			
			if(OnGameUnpause != null)
			{
				OnGameUnpause();
			}
			GameplayProgressController.Instance.ShowPathMarkersRenderers();
		}
	}
	
	public void MenuPlayButtonDown()
	{
		EventManager.TrackEvent(EventManager.EventType.main_menu_play, string.Empty);
		
		ShowLevelsBoard();
	}
	
	public void GpgsButtonDown()
	{
		PluginsBinding.Instance.ShowAchievements();
	}
	
	/// <summary>
	/// Ignored while LevelManager is busy. It clears continue state and sends a back event tagged
	/// by the board being left; leaving the result screen also sends the revive close call and
	/// resets revive and diamond counters. It then cancels any pending start, unloads the level,
	/// switches to level select, and hides the fade over 1.66 s.
	/// </summary>
	public void ShowLevelsBoard()
	{
		if(LevelManager.IsBusy)
		{
			return;
		}
		
		continueGame = false;
		GameTimer.Instance.startStep = 0;

		if(BoardManager.Instance.currentBoard == BoardManager.Board.gameplay)
		{
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrLevelStart_Back, LevelManager.Instance.currentLevelInfo.levelName);
		}
		else if(BoardManager.Instance.currentBoard == BoardManager.Board.gameOver)
		{
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_Back, LevelManager.Instance.currentLevelInfo.levelName, GameManager.Instance.levelWin);
			CMPInfocCalls.Revive((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, GameManager.Instance.UseHardMode ? "extreme" : "normal", CMPInfocCalls.ReviveAction.close_btn, CMPInfocCalls.GetReviveTimes());
			CMPInfocCalls.ClearReviveTimes();
			CMPInfocCalls.ClearDiamondsGetsInThisRound();
		}
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

		LevelManager.Instance.CancelLevelStart();
		LevelManager.Instance.UnloadLoadedLevel();
		
		BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect);
		
		FadePlaneAndLoadingInfoControler.Instance.Hide(1.66f);
	}
	
	/// <summary>
	/// Unloads and reloads behind the loading board, recording the start cause as retry.
	/// continueGame is not touched, so a caller that set it first turns the reload into a
	/// checkpoint continue.
	/// </summary>
	public void GameRestartCurrentLevel()
	{
		if(LevelManager.IsBusy)
		{
			return;
		}
		
		ExponeaManager.Instance.startLevelParameters.startCause = ExponeaManager.StartLevelParameters.StartCause.retry;

		EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_Replay, LevelManager.Instance.currentLevelInfo.levelName, GameManager.Instance.levelWin);

		BoardManager.Instance.SwitchBoard(BoardManager.Board.loading);

		LevelManager.Instance.UnloadLoadedLevel();
		LevelManager.Instance.ReloadLevel();
	}
	
	/// <summary>
	/// Sets auto-advance and blockButtons only when the current level is not last in
	/// levelsInfoList. Example: with 10 levels, index 8 advances, while index 9 just opens level
	/// select.
	/// </summary>
	public void GamePlayNextLevel()
	{
		
		if(LevelManager.Instance.GetIndexOfLevelInfo(LevelManager.Instance.currentLevelInfo) < (LevelManager.Instance.levelsInfoList.Count - 1))
		{
			LevelSelectBoardController.Instance.automaticShowNextLevel = true;
			blockButtons = true;
		}

		ShowLevelsBoard();
	}
	
	/// <summary>
	/// Only acts from the continue-from-checkpoint board. It sets continueGame before the reload
	/// that the handlers read.
	/// </summary>
	public void GameContinueCurrentLevel()
	{
		if(BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
		{
			return;
		}
		
		continueGame = true;
		GameRestartCurrentLevel();
	}
	
	public void ShowSettings()
	{
		CMPInfocCalls.InterfaceClickSettings();
		EventManager.TrackEvent(EventManager.EventType.main_menu_settings, string.Empty);
		EventManager.TrackGAEvent(EventManager.GAEventType.ScrMainMenu_SettingsButton);
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		BoardManager.Instance.SwitchBoard(BoardManager.Board.settings);
		
		Settings.Instance.HandleShow();
	}
	
	/// <summary>
	/// Tags the missions event with the board it was opened from. Boards not listed only send the
	/// click call and keep the previous missionsSystemScene.
	/// </summary>
	public void ShowMissionsPanel()
	{
		CMPInfocCalls.InterfaceClickMissions();

		switch (BoardManager.Instance.currentBoard)
		{
			case BoardManager.Board.levelSelect:
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrMainMenu_ChestButton);
				CMPInfocCalls.missionsSystemScene = CMPInfocCalls.MissionsSystemScene.main_page;
				break;
			case BoardManager.Board.gameplay:
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrLevelStart_Chest, LevelManager.Instance.currentLevelInfo.levelName);
				CMPInfocCalls.missionsSystemScene = CMPInfocCalls.MissionsSystemScene.enter_at_result_page;
				break;
			case BoardManager.Board.gameOver:
				// On the result screen, a chest waiting with all missions done sends the
				// open-chest event instead.
				if (MissionsManager.Instance.AllMissionsAreDone && MissionsManager.Instance.WaitingForOpenChest)
				{
					EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_openChestTap, LevelManager.Instance.currentLevelInfo.levelName, GameManager.Instance.levelWin);
					
				}
				else
				{
					EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_Chest, LevelManager.Instance.currentLevelInfo.levelName);
				}
				CMPInfocCalls.missionsSystemScene = CMPInfocCalls.MissionsSystemScene.enter_at_result_page;
				break;
			case BoardManager.Board.pause:
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrPause_Chest, LevelManager.Instance.currentLevelInfo.levelName);
				CMPInfocCalls.missionsSystemScene = CMPInfocCalls.MissionsSystemScene.pause_scene;
				break;
		}

		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

		BoardManager.Instance.SwitchBoard(BoardManager.Board.missions);
	}
	
	public void ShowShop()
	{
        CMPInfocCalls.InterfaceClickSkins();
        CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.empty, CMPInfocCalls.PurchaseAction.display, CMPInfocCalls.Scene.shop);
		
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		BoardManager.Instance.SwitchBoard(BoardManager.Board.shop);
	}
	
	public void HideShop()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect);
	}
	
	/// <summary>
	/// Saves mission data and sends the close call first, because Kill ends the process at once
	/// with no further Unity callbacks.
	/// </summary>
	public void ExitGameYes()
	{
		MissionsManager.Instance.SaveMissionsData();
		CMPInfocCalls.GameShowClose();
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
	
	public void ExitGameNo()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		BoardManager.Instance.SwitchBoard(BoardManager.Board.levelSelect);
	}
	
	public void ShowTutorialControlls(float delay)
	{
		StartCoroutine(ShowTutorialControllsAfter(delay));
	}
	
	public System.Collections.IEnumerator ShowTutorialControllsAfter(float delay)
	{
		// Real-time wait, so it completes while timeScale is 0.
		yield return new WaitForSecondsRealtime(delay);
		
		BoardManager.Instance.boards[(int)BoardManager.Board.tutorial].Show();
		
		BoardManager.Instance.blockBackButton = false;
	}
	
	public void LoadDevelopementLevel(int developementLevelID)
	{
		LevelManager.Instance.LoadLevel(developementLevelID);
	}
	
	public void StartLevelGameplay()
	{
		if(PluginsBinding.Instance.galmelorDebug)
		{
			Debug.Log("[GalmeLor] StartLevelGameplay");
		}
		
		LevelManager.Instance.StartLevelGameplay();
	}
	
	/// <summary>
	/// Quits to the menu from pause and is blocked during the countdown. It records a quit cause,
	/// runs a pauseMenu GameOver with no fail log or end board, then opens level select.
	/// </summary>
	public void PauseButtonMenu()
	{
		if(pauseBoardController.countdownIsRunning)
		{
			return;
		}
		
		continueGame = false;
		GameTimer.Instance.startStep = 0;
		
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.quit;
		GameOver(GameOverType.pauseMenu);
		
		EventManager.TrackGAEvent(EventManager.GAEventType.ScrPause_Menu, LevelManager.Instance.currentLevelInfo.levelName);

		ShowLevelsBoard();
	    PluginsBinding.Instance.CacheAdsOnAppStarts();
    }
	
	/// <summary>
	/// Same quit handling as the menu button, then reloads the current level instead.
	/// </summary>
	public void PauseButtonRestart()
	{
		if(pauseBoardController.countdownIsRunning)
		{
			return;
		}
		
		continueGame = false;
		GameTimer.Instance.startStep = 0;
		
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		ExponeaManager.Instance.endLevelParameters.deathCause = ExponeaManager.EndLevelParameters.DeathCause.quit;
		GameOver(GameOverType.pauseMenu);
		EventManager.TrackGAEvent(EventManager.GAEventType.ScrPause_Restart, LevelManager.Instance.currentLevelInfo.levelName);
		GameRestartCurrentLevel();
	}
	
	/// <summary>
	/// Starts the pause board countdown rather than calling SetPause(false). Taps made while it
	/// runs are ignored.
	/// </summary>
	public void PauseButtonResume()
	{
		if(pauseBoardController.countdownIsRunning)
		{
			return;
		}
		
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		EventManager.TrackGAEvent(EventManager.GAEventType.ScrPause_Resume, LevelManager.Instance.currentLevelInfo.levelName);
		pauseBoardController.StartCountdown();
	}
	
	/// <summary>
	/// Tags the energy event by context: a loaded level (result or pre-start), energy running out
	/// after Play, or the menu button. The tutorial coroutine is started by name, since
	/// StopCoroutine(string) only stops coroutines started that way, so a second call restarts the
	/// delay rather than running two.
	/// </summary>
	public void ShowEnergyPanel(bool zeroEnergyAfterPlayButton = false)
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		if(LevelManager.Instance.isLevelLoaded)
		{
			if(gameOver)
			{
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_Energy, LevelManager.Instance.currentLevelInfo.levelName, GameManager.Instance.levelWin);
			}
			else
			{
				EventManager.TrackGAEvent(EventManager.GAEventType.ScrLevelStart_Energy, LevelManager.Instance.currentLevelInfo.levelName);
			}
		}
		else if(zeroEnergyAfterPlayButton)
		{
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrMainMenu_PlayGameShowEnergy, LevelManager.Instance.GetLevelInfoWithIndex(LevelSelectBoardController.Instance.currentLevelIndexOnList).levelName);
		}
		else
		{
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrMainMenu_EnergyButton);
		}

		CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.energy);
		
		if(zeroEnergyAfterPlayButton && energyTutorialController.CanShow())
		{
			StopCoroutine("ShowEnergyTutorialPopup");
			StartCoroutine("ShowEnergyTutorialPopup");
		}
	}
	
	/// <summary>
	/// Hides the energy tutorial board's controls, waits 1.2 s of real time, then shows the
	/// tutorial.
	/// </summary>
	System.Collections.IEnumerator ShowEnergyTutorialPopup()
	{
		BoardManager.Instance.boards[(int)BoardManager.Board.energyTutorial].HideControls();
		yield return new WaitForSecondsRealtime(1.2f);
		energyTutorialController.Show();
	}
	
	/// <summary>
	/// Back debounce: presses within blockBackButtonTime (1 s) of the last accepted one are
	/// dropped, using unscaled time so it works while paused. Example: after one accepted at 10.0,
	/// a press at 10.6 is ignored and one at 11.1 accepted.
	/// </summary>
	float lastBackButtonUseTime = 0;
	float blockBackButtonTime = 1;
	public void BackButton()
	{
		if((lastBackButtonUseTime + blockBackButtonTime) > Time.unscaledTime)
		{
			return;
		}
		
		lastBackButtonUseTime = Time.unscaledTime;
		
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		// Only these three boards send a back event; BackBoard decides the destination for every
		// board.
		switch(BoardManager.Instance.currentBoard)
		{
		case BoardManager.Board.energy:
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrEnergy_Back);
			break;
		case BoardManager.Board.missions:
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrMissionScreen_BackButton);
			break;
		case BoardManager.Board.settings:
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrSettings_SMBack);
			break;
		}
		
		if(PluginsBinding.Instance.galmelorDebug)
		{
			Debug.Log("Button Back; currentBoard = " + BoardManager.Instance.currentBoard + ", IsPlaying = " + IsPlaying);
		}
		
		BoardManager.Instance.BackBoard();
	}
	
	public void RestoreIAppButton()
	{
		CMPInfocCalls.InterfaceClickRestorePurchase();
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		PluginsBinding.Instance.RestoreInapps();
	}
	
	public void ShowDiamondShop()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.diamonds);

    }
	
	public void ShowLeaderboards()
	{
		CMPInfocCalls.InterfaceClickLeaderboards();
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		PluginsBinding.Instance.ShowLeaderboard(PluginsBinding.LeaderboardName.PlayerLevel);
	}

	public void ShowReviveShop()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		
		// The daily bonus revive takes priority over the hearts shop when ReviveManager reports
		// one is due.
		bool dailyBonusAvailable = ReviveManager.Instance.CheckIfNeedToShowDailyBonus();
		if(dailyBonusAvailable)
		{
			ReviveManager.Instance.ShowDailyBonusRevive();
		}
		else
		{
			CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.hearts);
		}
	}
	
	public void ShowKeysShop()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.keys);
    }
	
	public void ButtonBuySkin()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.boooaaaallSkin);
	}

	public void ButtonBuyNoAds()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		PluginsBinding.Instance.BuyProduct(PluginsBinding.ProductName.noAds);
	}
	
	bool noAds = false;
	/// <summary>
	/// The getter reads prefs, not the field. It returns true while noAds24h is 1 and no more than
	/// 86400 s have passed since startNoAds24hTime, and past that it clears the flag and returns
	/// false. Example: start 1,000,000 and now 1,090,000 give 90,000 s, so it returns false. A
	/// missing start time defaults to now, giving 0 s.
	/// </summary>
	public bool EnabledNoAds
	{
		get
		{
			if(GameDataManager.GetInt(GameDataManager.PrefsType.noAds24h, 0) == 1)
			{
				var now = GameTimer.Instance.GetNowSeconds();
				var startNoAds24hTime = GameDataManager.GetInt(GameDataManager.PrefsType.startNoAds24hTime, GameTimer.Instance.GetNowSeconds());
				float diff = now - startNoAds24hTime;

				if(PluginsBinding.Instance.galmelorDebug)
				{
					Debug.LogError("noAds ::: now - startNoAds: " + diff + " [s] (" + (diff / 60f / 60f) + " [h])");
				}
				
				if(diff > (60 * 60 * 24))
				{
					GameDataManager.SetInt(GameDataManager.PrefsType.noAds24h, 0);
					
					if(PluginsBinding.Instance.galmelorDebug)
					{
						Debug.Log("[GalmeLor] noAds ::: false (time up)");
					}
					
					return false;
				}
				else
				{
					if(PluginsBinding.Instance.galmelorDebug)
					{
						Debug.Log("[GalmeLor] noAds ::: TRUE (time no up)");
					}

					return true;
				}
			}
			else
			{
				if(PluginsBinding.Instance.galmelorDebug)
				{
					Debug.Log("[GalmeLor] noAds ::: false");
				}
				
				return false;
			}
		}
		
		// Setting true stamps the start from GameTimer when server time has arrived; otherwise it
		// requests server time and stamps it in HandleGetTimeFromServer. The flag is set and saved
		// either way. Setting false changes only the field.
		set
		{
			noAds = value;
			
			if(value)
			{
				if(GameTimer.Instance.timeRecievedFromServer)
				{
					GameDataManager.SetInt(GameDataManager.PrefsType.startNoAds24hTime, GameTimer.Instance.GetNowSeconds());
				}
				else
				{
					GameTimer.Instance.OnTimeFromServerRecieved += HandleGetTimeFromServer;
					GameTimer.Instance.StartTimeFromServerRequest();
				}
				
				GameDataManager.SetInt(GameDataManager.PrefsType.noAds24h, 1);
				
					GameDataManager.Instance.Save();
			}
		}
	}
	
	/// <summary>
	/// Stores the server time as the window start on GameTimer's seconds scale, then unsubscribes
	/// so later replies do not move it.
	/// </summary>
	void HandleGetTimeFromServer(DateTime time)
	{
		GameDataManager.SetInt(GameDataManager.PrefsType.startNoAds24hTime, GameTimer.Instance.ConvertDateTimeToNowSeconds(time));
		
		GameTimer.Instance.OnTimeFromServerRecieved -= HandleGetTimeFromServer;
	}

    /// <summary>
    /// Sends the same click and shop-display calls as ShowShop, but opens the currency shop with
    /// its TOP type.
    /// </summary>
    public void ShowCurrencyShpp()
    {
        CMPInfocCalls.InterfaceClickSkins();
        CMPInfocCalls.Purchase(CMPInfocCalls.PurchaseItem.empty, CMPInfocCalls.PurchaseAction.display, CMPInfocCalls.Scene.shop);

        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        CurrencyShopController.Instance.Show(CurrencyShopController.ShopType.TOP);
    }
}
