// ./Assets/Scripts/MissionsBoardController.cs
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes; 

public class MissionsBoardController : MonoBehaviour
{  
	private static MissionsBoardController instance = null;   
	/// <summary>
	/// The cached instance is filled on first access by a scene search, so the getter returns null
	/// while no board controller exists in the loaded scene.
	/// </summary>
	public static MissionsBoardController Instance
    {
        get
        {
            if( instance == null )
            {
                instance = FindObjectOfType( typeof( MissionsBoardController ) )as MissionsBoardController;
                if( instance == null )
                {
                    return null;
                }
            }

            return instance;
        }
    }

	public Color[] buttonStateColors;
	public Color[] buttonStateSecondColors;

	public Transform buttonsParent;
	public Transform gameOverBoardButtonsParent;
	/// <summary>
	/// Built in Awake from clones of the first child of buttonsParent, so it is hidden from the
	/// inspector.
	/// </summary>
	[HideInInspector] public MissionFrame[] missionFrames;
	/// <summary>
	/// Although public, Awake replaces it with a new array of clones parented under
	/// gameOverBoardButtonsParent.
	/// </summary>
	public MissionFrame[] gameOverMissionFrames;
	Transform[] missionFramesTrans;

	public float hideRightPosX;
	public float hideLeftPosX;
	/// <summary>
	/// Per-slot targets computed in Awake share each slot's height and differ only in X, so slide
	/// animations move frames sideways only.
	/// </summary>
	Vector3[] hideRightPoss;
	Vector3[] hideLeftPoss;
	Vector3[] showPoss;
	/// <summary>
	/// Per-slot lerp rate, so the frames arrive at staggered times.
	/// </summary>
	float[] buttonsSpeed;

	BoardAnim myBoardAnim;

	public MissionsIcon[] missionsButtons;
	public Text levelTxt;
	public Text missionsTime;
	public Text toNewMissionsTime;
	public Text toNewMissionsTimeGameOver;
	public Image levelProgressBar;

	public GuiRectAnim[] openChestAnims;

	public GuiRectAnim gameplayMissionNotificationAnim;
	MissionFrame gameplayMissionFrame;

	public GuiRectAnim missionsTimeAnim;
	public GuiRectAnim toNewMissionsTimeAnim;

	public Text chestDiamondsTxt;
	int chestRewardForMission = 20;

	/// <summary>
	/// Set by UpdateMissionsIcons; while lerpLevelUpProgress is true, Update eases levelProgressBar
	/// toward this target and clears the flag once it is within 0.01.
	/// </summary>
	public float targetLevelUpProgress;
	public bool lerpLevelUpProgress;
	public Image missionsProgressBar;

	public GameObject gameOverBoard_toNewMissionsTimeObject;
	public GameObject gameOverBoard_missionsObject;

	/// <summary>
	/// Remaining video-ad skips for the current mission set, saved under "missionAdWatchedForSet",
	/// spent by UnlockMissionByVideoAd and refilled to the configured count whenever a new set is
	/// generated.
	/// </summary>
	int availableWatchAdCounter;

	public Transform openChestParticlesTransform;

	/// <summary>
	/// Blocks repeated chest taps and makes Update postpone generating a new set until the chest
	/// coroutine ends.
	/// </summary>
	bool openChestAnimCorIsRunning;
	bool buttonRegisterLocalNotificationYESused;

	/// <summary>
	/// Absolute expiry of the current set, in the seconds of GameTimer.GetNowSeconds; SaveTimePrefs
	/// mirrors it to saved data.
	/// </summary>
	ObscuredInt timeOfNextMissionsChange;
	/// <summary>
	/// Indexed by the saved interval index: index 0 gives 30 minutes and index 3 gives 240; past
	/// the end the configured default applies.
	/// </summary>
	int[] missionChangeTimes = new int[]{30, 60, 120, 240}; // minutes
	string tmpTimeString = string.Empty;
	/// <summary>
	/// While true and no server time has arrived, the countdown shows placeholders;
	/// DisableWaitForTimeFromServer clears it after the configured wait.
	/// </summary>
	bool waitForTimeFromServer = true;

	/// <summary>
	/// Realtime threshold that keeps countdown refreshes in Update to one per second.
	/// </summary>
	float nextStepTime;


	/// <summary>
	/// Pending gameplay pop-ups, drained in order by one coroutine at a time, guarded by
	/// showMissionCorutineRunning.
	/// </summary>
	Queue<MissionsManager.ActiveMission> missionNotificationQueue = new Queue<MissionsManager.ActiveMission>();
	bool showMissionCorutineRunning;


	public bool AllowWatchAd
	{
		get
		{
			return availableWatchAdCounter > 0;
		}
	}

	/// <summary>
	/// Runs after a cloud-save load or after prefs are deleted on logout; when no expiry is saved,
	/// the set expires one interval from now, e.g. now + 1800 with interval index 0.
	/// </summary>
	void AllPlayerPrefsChanged()
	{
		timeOfNextMissionsChange = GameDataManager.GetInt( GameDataManager.PrefsType.nextMissionsChangeTime, GameTimer.Instance.GetNowSeconds() + GetMissionChangeInterval() );
	}

	void OnDestroy()
	{
		PM.CloudSave.LoadCompleteHandler -= AllPlayerPrefsChanged;
		GameDataManager.DeletePrefsAfterLogOut -= AllPlayerPrefsChanged;
		Translator.LanguageChanged -= HandleLanguageChange;
	}

	void Awake()
	{
		PM.CloudSave.LoadCompleteHandler += AllPlayerPrefsChanged;
		GameDataManager.DeletePrefsAfterLogOut += AllPlayerPrefsChanged;

		// The configured maximum is the default when no count is saved.
		availableWatchAdCounter = GameDataManager.PlayerPrefsGetInt( "missionAdWatchedForSet", ParametersFromConfig.AVAILABLE_MISSION_SKIP_WATCH_AD_COUNTER );
		levelProgressBar.fillAmount = 0;

		myBoardAnim = GetComponent<BoardAnim>();

		gameplayMissionFrame = gameplayMissionNotificationAnim.GetComponent<MissionFrame>();

		// Every per-slot array is sized by constMissionsCount, and UpdateBoard reads
		// currentActiveMissions at each of those indices.
		missionFramesTrans = new Transform[MissionsManager.constMissionsCount];
		hideRightPoss = new Vector3[MissionsManager.constMissionsCount];
		hideLeftPoss = new Vector3[MissionsManager.constMissionsCount];
		showPoss = new Vector3[MissionsManager.constMissionsCount];
		buttonsSpeed = new float[MissionsManager.constMissionsCount];

		missionFrames = new MissionFrame[MissionsManager.constMissionsCount];
		gameOverMissionFrames = new MissionFrame[MissionsManager.constMissionsCount];
		GameObject frameTemplate = null;

		// Slot 0 uses the first child of buttonsParent directly and later slots clone it; every
		// slot, including 0, also gets its own clone under the game-over board.
		for( int i = 0 ; i < MissionsManager.constMissionsCount ; i++ )
		{
			if( i == 0 )
			{
				frameTemplate = buttonsParent.GetChild( i ).gameObject;
				missionFramesTrans[i] = frameTemplate.transform;
			}
			else
			{
				GameObject instButt = Instantiate( frameTemplate );
				missionFramesTrans[i] = instButt.transform;
				missionFramesTrans[i].SetParent( buttonsParent, false );
				missionFramesTrans[i].localScale = Vector3.one;
			}

			// Slots are 140 units apart from y -100, so slot 0 sits at -100, slot 1 at -240 and
			// slot 2 at -380.
			showPoss[i] = new Vector3( 0, -100f - 140 * i, 0 );
			hideRightPoss[i] = new Vector3( hideRightPosX, -100f - 140 * i, 0 );
			hideLeftPoss[i] = new Vector3( hideLeftPosX, -100f - 140 * i, 0 );

			// Lower indices move faster: slot 0 gets 5, slot 1 gets 4.5 and slot 3 gets 3.5.
			buttonsSpeed[i] = (4 - i) * 0.5f + 3f;


			missionFramesTrans[i].localPosition = showPoss[i];
			missionFrames[i] = missionFramesTrans[i].GetComponent<MissionFrame>();
			missionFrames[i].SetIndex( i );

			GameObject gameOverInstButt = Instantiate( frameTemplate );
			gameOverInstButt.transform.SetParent( gameOverBoardButtonsParent, false );
			gameOverInstButt.transform.localPosition = missionFramesTrans[i].localPosition;
			gameOverInstButt.transform.localScale = Vector3.one;
			gameOverMissionFrames[i] = gameOverInstButt.GetComponent<MissionFrame>();
			gameOverMissionFrames[i].SetIndex( i );
		}

		// Writing the loaded value straight back stores the default expiry when none was saved, so
		// later launches count down to the same moment.
		timeOfNextMissionsChange = GameDataManager.GetInt( GameDataManager.PrefsType.nextMissionsChangeTime, GameTimer.Instance.GetNowSeconds() + GetMissionChangeInterval() );
		SaveTimePrefs();

		// Schedules the reminder for the moment the current set expires; ResetMissionsTime
		// schedules it again for each new set.
		PluginsBinding.Instance.SetLocalNotification( (int)timeOfNextMissionsChange - GameTimer.Instance.GetNowSeconds(), "New missions available! Play now to open chest with gems!", true );
	}

	void Start()
	{
		Translator.LanguageChanged += HandleLanguageChange;

		for( int i = 0; i < openChestAnims.Length; i++ )
		{
			openChestAnims[i].Hide();
		}

		// With the set finished, the chest opened and time still left, the frames start off-screen
		// right, where the chest animation leaves them, until the next set slides in.
		if( MissionsManager.Instance.AllMissionsAreDone && !MissionsManager.Instance.WaitingForOpenChest && GetSecondsToTimerEnd() > 0 )
		{
			for( int i = 0 ; i < missionFramesTrans.Length ; i++ )
			{
				missionFramesTrans[i].localPosition = hideRightPoss[i];
			}
		}
	
		UpdateBoard();
		StartCoroutine( DisableWaitForTimeFromServer() );
	}

	/// <summary>
	/// Checks once per realtime second and stops waiting after WAIT_FOR_MISSIONS_SERVER_TIME_SEC,
	/// after which Update counts down with whatever GameTimer reports.
	/// </summary>
	IEnumerator DisableWaitForTimeFromServer()
	{
		float corStartTime = Time.realtimeSinceStartup;

		do
		{
			yield return new WaitForSecondsRealtime( 1 );
		}
		while( Time.realtimeSinceStartup - corStartTime < ParametersFromConfig.WAIT_FOR_MISSIONS_SERVER_TIME_SEC );

		waitForTimeFromServer = false;
	}

	/// <summary>
	/// With onBoardShow set, the method also logs the display event, starts the chest-button
	/// animation and shows the new-missions timer, which plain refreshes leave as they are.
	/// </summary>
	public void UpdateBoard( bool onBoardShow = false )
	{
		if( onBoardShow )
		{
			CMPInfocCalls.MissionsSystem( (int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, MissionsManager.Instance.PlayerLevel, CMPInfocCalls.missionsSystemScene, CMPInfocCalls.MissionsSystemComplete.complete_0, CMPInfocCalls.MissionsSystemAction.display_interface );
		}

		for( int i = 0 ; i < missionFrames.Length ; i++ )
		{
			missionFrames[i].UpdateView( MissionsManager.Instance.currentActiveMissions[i] );
			gameOverMissionFrames[i].UpdateView( MissionsManager.Instance.currentActiveMissions[i] );
		}

		// There are three states: missions open shows the time left, all done with the chest
		// unopened hides both timers, and all done with the chest opened shows the time to new
		// missions.
		bool allMissionsAreDone = MissionsManager.Instance.AllMissionsAreDone;
		bool waitingForOpenChest = MissionsManager.Instance.WaitingForOpenChest;

		if( allMissionsAreDone )
		{
			if( waitingForOpenChest )
			{
				if( onBoardShow )
				{
					ShowOpenChestButtonAnim();
				}

				toNewMissionsTimeAnim.Hide();
				gameOverBoard_toNewMissionsTimeObject.SetActive( false );
				gameOverBoard_missionsObject.SetActive( true );
			}
			else
			{
				if( onBoardShow )
				{
					toNewMissionsTimeAnim.Show();
					gameOverBoard_toNewMissionsTimeObject.SetActive( true );
					gameOverBoard_missionsObject.SetActive( false );

					ForceUpdateTimeText();
				}
			}

			missionsTimeAnim.Hide();
		}
		else
		{
			missionsTimeAnim.Show();
			toNewMissionsTimeAnim.Hide();
			gameOverBoard_toNewMissionsTimeObject.SetActive( false );
			gameOverBoard_missionsObject.SetActive( true );
			
			ForceUpdateTimeText();
		}

		int donemissionsCount = MissionsManager.Instance.DoneMissionsCount;
		// This method only hides the gem label and never re-enables it.
		if( donemissionsCount == 0 )
		{
			chestDiamondsTxt.gameObject.SetActive( false );
		}

		// Each done mission fills a quarter, so 3 done gives 0.75; once the chest is opened, the
		// bar reads empty although every mission is done.
		if( allMissionsAreDone && !waitingForOpenChest )
		{
			missionsProgressBar.fillAmount = 0;
		}
		else
		{
			missionsProgressBar.fillAmount = donemissionsCount * 0.25f;
		}
	}

	/// <summary>
	/// Applies the same panel choice as UpdateBoard to the game-over board, without refreshing
	/// frames or timers.
	/// </summary>
	public void UpdateInformationOnGameOverBoard()
	{
		if( MissionsManager.Instance.AllMissionsAreDone )
		{
			if( MissionsManager.Instance.WaitingForOpenChest )
			{
				gameOverBoard_toNewMissionsTimeObject.SetActive( false );
				gameOverBoard_missionsObject.SetActive( true );
			}
			else
			{
				gameOverBoard_toNewMissionsTimeObject.SetActive( true );
				gameOverBoard_missionsObject.SetActive( false );
			}
		}
		else
		{
			gameOverBoard_toNewMissionsTimeObject.SetActive( false );
			gameOverBoard_missionsObject.SetActive( true );
		}
	}

	/// <summary>
	/// Hides the chest buttons, stops any slide-in and restarts the delayed show, so repeated calls
	/// leave a single pending show.
	/// </summary>
	public void ShowOpenChestButtonAnim()
	{
		if( BoardManager.Instance.currentBoard == BoardManager.Board.missions )
		{
			EventManager.TrackGAEvent( EventManager.GAEventType.ScrMissionScreen_OpenChestAvailable );
		}

		for( int i = 0; i < openChestAnims.Length; i++ )
		{
			openChestAnims[i].Hide();
		}

		// These coroutines are started by name because StopCoroutine with a string only stops
		// coroutines started with that same string.
		StopCoroutine( "ShowNewMissionsAnimCor" );
		StopCoroutine( "ShowOpenChestButton" );
		StartCoroutine( "ShowOpenChestButton" );
	}

	IEnumerator ShowOpenChestButton()
	{
		yield return new WaitForSecondsRealtime( 1 );
		for( int i = 0; i < openChestAnims.Length; i++ )
		{
			openChestAnims[i].Show();
		}
	}




	/// <summary>
	/// A finished set whose chest is already opened counts as 0 done, so the icons present the next
	/// set as fresh.
	/// </summary>
	public void UpdateMissionsIcons()
	{
		int done = 0;
		for( int i = 0 ; i < MissionsManager.Instance.currentActiveMissions.Length ; i++ )
		{
			if( MissionsManager.Instance.currentActiveMissions[i].isDone )
			{
				done++;
			}
		}

		if( done == MissionsManager.Instance.currentActiveMissions.Length && MissionsManager.Instance.WaitingForOpenChest == false )
		{
			done = 0;
		}

		for( int i = 0 ; i < missionsButtons.Length ; i++ )
		{
			missionsButtons[i].UpdateView( done, MissionsManager.Instance.UncollectedMissionsCount, MissionsManager.Instance.PlayerLevel );
		}

		levelTxt.text = Translator.GetValidatedString( "LEVEL" ) + " <color=#ffff00ff>" + MissionsManager.Instance.PlayerLevel + "</color>";
		targetLevelUpProgress = MissionsManager.Instance.PlayerLevelUpProgres;
		// Update animates the bar toward the new target and triggers ApplyLevelUp when it fills.
		lerpLevelUpProgress = true;
	}

	/// <summary>
	/// Only the level label is rebuilt here; the countdown texts take the new language at their
	/// next refresh in Update.
	/// </summary>
	void HandleLanguageChange( string langName )
	{
		levelTxt.text = Translator.GetValidatedString( "LEVEL" ) + " <color=#ffff00ff>" + MissionsManager.Instance.PlayerLevel + "</color>";
	}

	/// <summary>
	/// Extra taps do nothing until the coroutine clears the running flag at its very end.
	/// </summary>
	public void StartOpenChestAnim()
	{
		if( openChestAnimCorIsRunning )
		{
			return;
		}

		EventManager.TrackGAEvent( EventManager.GAEventType.ScrMissionScreen_OpenChestTap );

		CMPInfocCalls.MissionsSystem( (int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, MissionsManager.Instance.PlayerLevel, CMPInfocCalls.missionsSystemScene, CMPInfocCalls.MissionsSystemComplete.complete_4, CMPInfocCalls.MissionsSystemAction.open_chest );


		openChestAnimCorIsRunning = true;
		StartCoroutine( StartOpenChestAnimCor() );

		for( int i = 0; i < openChestAnims.Length; i++ )
		{
			openChestAnims[i].Hide();
		}
	}

	/// <summary>
	/// Staggers collection of each unskipped, uncollected mission by 0.25s, marks level-scoped
	/// missions as used, grants the chest, slides the frames off to the right and may then offer
	/// the notification popup.
	/// </summary>
	IEnumerator StartOpenChestAnimCor()
	{
		myBoardAnim.HideControls();

		yield return new WaitForSecondsRealtime( 0.25f );

		for( int i = 0 ; i < MissionsManager.Instance.currentActiveMissions.Length ; i++ )
		{
			if( MissionsManager.Instance.currentActiveMissions[i].isSkipped )
			{
				continue;
			}

			if( !MissionsManager.Instance.currentActiveMissions[i].isCollected )
			{
				missionFrames[i].CollectMission( false );
				yield return new WaitForSecondsRealtime( 0.25f );
			}

			if( MissionsManager.Instance.currentActiveMissions[i].missionScope == MissionsModel.MissionScope.level )
			{
				MissionsManager.Instance.SetMissionPerLevelAsUsed( (int)MissionsManager.Instance.currentActiveMissions[i].type, MissionsManager.Instance.currentActiveMissions[i].levelID );
			}
		}

		MissionsManager.Instance.CollectRewardForChest();
		ParticlesManager.Instance.ShowParticles( new Color( 1f,0.5f,0f ), openChestParticlesTransform.position, 125 );


		SoundManager.Instance.Play( SoundManager.Sound.openChest );
		// Cleared before UpdateMissionsIcons so the icons count the finished set as 0 done.
		MissionsManager.Instance.WaitingForOpenChest = false;
		UpdateMissionsIcons();


		float startTime = Time.unscaledTime;
		float factor = 0;
		// Runs for about one realtime second; 1 - 4·factor gives 0.6 at factor 0.1 and reaches 0
		// after a quarter second, and fillAmount clamps to 0..1.
		while( factor < 1 )
		{
			factor += Time.unscaledDeltaTime;
			missionsProgressBar.fillAmount = 1 - factor * 4;
			yield return null;
		}
		missionsProgressBar.fillAmount = 0;

		bool animIsDone = false;
		do
		{
			for( int i = 0 ; i < missionFramesTrans.Length ; i++ )
			{
				missionFramesTrans[i].localPosition = Vector3.Lerp( missionFramesTrans[i].localPosition, hideRightPoss[i], buttonsSpeed[i] * Time.unscaledDeltaTime );

				// A frame within 100 units of the hidden X snaps there; the loop ends only when
				// the last slot, the slowest one, snaps.
				if( Mathf.Abs( missionFramesTrans[i].localPosition.x - hideRightPosX ) < 100 )
				{
					missionFramesTrans[i].localPosition = hideRightPoss[i];
					if( i == missionFramesTrans.Length - 1 )
					{
						animIsDone = true;
					}
				}
			}

			yield return null;
		}
		while( !animIsDone );

		// The new-missions countdown appears only with more than one second left; otherwise Update
		// is about to generate the next set.
		if( GetSecondsToTimerEnd() > 1 )
		{
			toNewMissionsTimeAnim.Show();
			gameOverBoard_toNewMissionsTimeObject.SetActive( true );
			gameOverBoard_missionsObject.SetActive( false );
			ForceUpdateTimeText();
		}

		myBoardAnim.Show();
		yield return new WaitForSecondsRealtime( 0.5f );

		if( CanShowRegisterPushPopup() )
		{
			BoardManager.Instance.SwitchBoard( BoardManager.Board.registerLocalNotifications );
		}


		yield return new WaitForSecondsRealtime( 0.5f );
		openChestAnimCorIsRunning = false;
	}

	/// <summary>
	/// Saved counter "rlnc": at 0 the popup is offered and the counter reset to 6, a positive value
	/// counts down once per chest, and a negative value means it is never offered, so the popup
	/// comes on the first chest and then every seventh.
	/// </summary>
	bool CanShowRegisterPushPopup()
	{
		int counter = GameDataManager.PlayerPrefsGetInt( "rlnc", 0, true, true );

		if( counter == 0 )
		{
			GameDataManager.PlayerPrefsSetInt( "rlnc", 6, true );
			return true;
		}
		else if( counter < 0 )
		{
			return false;
		}
		else
		{
			GameDataManager.PlayerPrefsSetInt( "rlnc", counter - 1, true );
			return false;
		}
	}

	/// <summary>
	/// Works once per component lifetime; the stored -1 stops CanShowRegisterPushPopup from ever
	/// offering again, and the board returns after 0.66 seconds.
	/// </summary>
	public void RegisterLocalNotificationYES()
	{
		if( buttonRegisterLocalNotificationYESused )
		{
			return;
		}

		buttonRegisterLocalNotificationYESused = true;

		SoundManager.Instance.Play( SoundManager.Sound.buttonDown );
		GameDataManager.PlayerPrefsSetInt( "rlnc", -1, true );
		PluginsBinding.Instance.RegisterPush();
		this.Invoke( "BackAfterRegister", 0.66f );
	}

	void BackAfterRegister()
	{
		BoardManager.Instance.BackBoard();
	}

	public void RegisterLocalNotificationNO()
	{
		SoundManager.Instance.Play( SoundManager.Sound.buttonDown );
		BoardManager.Instance.BackBoard();
	}

	public void ShowNewMissionsAnim()
	{
		StopCoroutine( "ShowNewMissionsAnimCor" );
		StartCoroutine( "ShowNewMissionsAnimCor" );
	}

	/// <summary>
	/// Frames jump to the left hidden slots and ease toward their show slots; only the frame at
	/// index 4 decides completion, after which all frames snap into place.
	/// </summary>
	IEnumerator ShowNewMissionsAnimCor()
	{
		bool animIsDone = false;
		for( int i = 0 ; i < missionFramesTrans.Length ; i++ )
		{
			missionFramesTrans[i].localPosition = hideLeftPoss[i];
		}
		do
		{
			for( int i = 0 ; i < missionFramesTrans.Length ; i++ )
			{
				missionFramesTrans[i].localPosition = Vector3.Lerp( missionFramesTrans[i].localPosition, showPoss[i], buttonsSpeed[i] * Time.unscaledDeltaTime );

				if( i == 4 )
				{
					if( Mathf.Abs( missionFramesTrans[i].localPosition.x ) < 2 )
					{
						animIsDone = true;
					}
				}
			}

			yield return null;
		}
		while( !animIsDone );

		for( int i = 0 ; i < missionFramesTrans.Length ; i++ )
		{
			missionFramesTrans[i].localPosition = showPoss[i];
		}
	}

	/// <summary>
	/// Index 1 gives 60·60 = 3600 seconds; an index of 4 or more uses
	/// GAME_NEW_MISSIONS_INTERVAL_IN_MIN.
	/// </summary>
	int GetMissionChangeInterval()
	{
		int counter = GameDataManager.GetInt( GameDataManager.PrefsType.missionChangeIntervalBrickIndex, 0 );
		if( counter < missionChangeTimes.Length )
		{
			return missionChangeTimes[counter] * 60;
		}

		return ParametersFromConfig.GAME_NEW_MISSIONS_INTERVAL_IN_MIN * 60;
	}

	/// <summary>
	/// Stops at missionChangeTimes.Length, so after four calls the configured interval applies for
	/// good.
	/// </summary>
	public void IncrementMissionChangeIntervalIndex()
	{
		int counter = GameDataManager.GetInt( GameDataManager.PrefsType.missionChangeIntervalBrickIndex, 0 );
		if( counter < missionChangeTimes.Length )
		{
			GameDataManager.SetInt( GameDataManager.PrefsType.missionChangeIntervalBrickIndex, ( counter + 1 ));
		}
	}

	/// <summary>
	/// 3725 gives h=1, m=62-60=2 and s=3725-120-3600=5, shown as 01:02:05; under an hour only
	/// minutes and seconds appear, so 125 shows 02:05.
	/// </summary>
	string GetTimeString( int sec )
	{
		int s = sec;
		int m =  sec / 60;
		int h =  sec / 3600;
		m -= h * 60;
		s -= m * 60 + h * 3600;

		if( h > 0 )
		{
			return h.ToString( "00" ) + ":" + m.ToString( "00" ) + ":" + s.ToString( "00" );
		}
		else
		{
			return m.ToString( "00" ) + ":" + s.ToString( "00" );
		}
	}

	/// <summary>
	/// A passed expiry shows as 00:00; only active icons and visible labels are written, and the
	/// game-over label only while that board is current.
	/// </summary>
	void UpdateTxt( int sec )
	{
		if( sec < 0 )
			sec = 0;

		tmpTimeString = GetTimeString( sec );

		for( int i = 0 ; i < missionsButtons.Length ; i++ )
		{
			if( missionsButtons[i].gameObject.activeSelf )
			{
				missionsButtons[i].UpdateTime( tmpTimeString );
			}
		}

		if( missionsTimeAnim.show )
		{
			missionsTime.text = Translator.GetValidatedString( "TIMELEFT" ) + " <color=#ffff00ff>" + tmpTimeString + "</color>";
		}

		if( toNewMissionsTimeAnim.show )
		{
			toNewMissionsTime.text = Translator.GetValidatedString( "NewMissionsAvailableIn" ) + " <color=#ffff00ff>" + tmpTimeString + "</color>";
		}

		if( BoardManager.Instance.currentBoard == BoardManager.Board.gameOver )
		{
			toNewMissionsTimeGameOver.text = Translator.GetValidatedString( "NewMissionsAvailableIn" ) + " <color=#ffff00ff>" + tmpTimeString + "</color>";
		}
	}

	/// <summary>
	/// Writes the same targets as UpdateTxt, with "--:--" in place of a time.
	/// </summary>
	void UpdateTxtWhileWaitingForServerTime()
	{
		tmpTimeString = "--:--";

		for( int i = 0 ; i < missionsButtons.Length ; i++ )
		{
			if( missionsButtons[i].gameObject.activeSelf )
			{
				missionsButtons[i].UpdateTime( tmpTimeString );
			}
		}

		if( missionsTimeAnim.show )
		{
			missionsTime.text = Translator.GetValidatedString( "TIMELEFT" ) + " <color=#ffff00ff>" + tmpTimeString + "</color>";
		}

		if( toNewMissionsTimeAnim.show )
		{
			toNewMissionsTime.text = Translator.GetValidatedString( "NewMissionsAvailableIn" ) + " <color=#ffff00ff>" + tmpTimeString + "</color>";
		}

		if( BoardManager.Instance.currentBoard == BoardManager.Board.gameOver )
		{
			toNewMissionsTimeGameOver.text = Translator.GetValidatedString( "NewMissionsAvailableIn" ) + " <color=#ffff00ff>" + tmpTimeString + "</color>";
		}
	}

	public void SaveTimePrefs()
	{
		GameDataManager.SetInt( GameDataManager.PrefsType.nextMissionsChangeTime, (int)timeOfNextMissionsChange );
	}

	/// <summary>
	/// A passed expiry reads as 0 rather than a negative number.
	/// </summary>
	int GetSecondsToTimerEnd()
	{
		int left = (int)timeOfNextMissionsChange - GameTimer.Instance.GetNowSeconds();
		if( left < 0 )
		{
			left = 0;
		}
		return left;
	}

	void ForceUpdateTimeText()
	{
		UpdateTxt( (int)timeOfNextMissionsChange - GameTimer.Instance.GetNowSeconds() );
	}

	/// <summary>
	/// While waiting for server time nextStepTime is not advanced, so placeholders are written
	/// every frame; otherwise the countdown refreshes once per realtime second.
	/// </summary>
	void Update()
	{
		if( Time.realtimeSinceStartup > nextStepTime )
		{
			if( waitForTimeFromServer && GameTimer.Instance.timeRecievedFromServer == false )
			{
				UpdateTxtWhileWaitingForServerTime();
			}
			else
			{
				nextStepTime = Time.realtimeSinceStartup + 1;

				int left = (int)timeOfNextMissionsChange - GameTimer.Instance.GetNowSeconds();
				if( left <= 0 )
				{
					UpdateTxt( left );

					// A finished set with its chest unopened never expires; this branch just keeps
					// the text at 00:00.
					if( MissionsManager.Instance.AllMissionsAreDone && MissionsManager.Instance.WaitingForOpenChest )
					{
					}
					else
					{

						// While the chest coroutine runs, the rollover is retried a second later;
						// the timer is reset before generating, so the next refresh sees positive
						// time and does not roll over again.
						if( !openChestAnimCorIsRunning )
						{
							MissionsManager.Instance.AddUncollectedMissionsReward();
							availableWatchAdCounter = ParametersFromConfig.AVAILABLE_MISSION_SKIP_WATCH_AD_COUNTER;
							GameDataManager.PlayerPrefsSetInt( "missionAdWatchedForSet", availableWatchAdCounter );
							ResetMissionsTime( );
							ShowNewMissionsAnim();
							MissionsManager.Instance.GenerateNewMissions();
						}
					}
				}
				else
				{
					UpdateTxt( left );
				}
			}
		}

		// The fill normally becomes exactly 1 only through the snap, which also clears the flag,
		// so ApplyLevelUp runs once per full bar.
		if( lerpLevelUpProgress )
		{
			levelProgressBar.fillAmount = Mathf.Lerp( levelProgressBar.fillAmount, targetLevelUpProgress, Time.unscaledDeltaTime * 3.0f );
			if( Mathf.Abs( targetLevelUpProgress - levelProgressBar.fillAmount ) < 0.01f )
			{
				levelProgressBar.fillAmount = targetLevelUpProgress;
				lerpLevelUpProgress = false;
			}

			if( levelProgressBar.fillAmount == 1 )
			{
				ApplyLevelUp();
			}
		}
	}

	/// <summary>
	/// On the missions board the bar is emptied with particles; UpdateMissionsIcons then sets a new
	/// target and restarts the fill from wherever the bar stands.
	/// </summary>
	void ApplyLevelUp()
	{
		if( BoardManager.Instance.currentBoard != BoardManager.Board.gameplay )
		{
			SoundManager.Instance.Play( SoundManager.Sound.levelUp );
		}

		MissionsManager.Instance.PlayerLevel++;
		EventManager.LogProgressionLevelUpEvent();

		if( BoardManager.Instance.currentBoard == BoardManager.Board.missions )
		{
			ParticlesManager.Instance.ShowParticles( new Color( 1f,0.5f,0f ), levelTxt.transform.position, 75 );
			targetLevelUpProgress = 0;
			levelProgressBar.fillAmount = targetLevelUpProgress;
		}

		UpdateMissionsIcons();
		EventManager.LogResourcessEvent( EventManager.GACurrencyDef.exp, GAResourceFlowType.Sink, EventManager.ResourceItemType.level_up, EventManager.ResourceItemID.level_up, (int) MissionsManager.Instance.expForLevelUp );
		MissionsManager.Instance.InvokeLevelUpEvent();
		PluginsBinding.Instance.ReportScore( MissionsManager.Instance.PlayerLevel, PluginsBinding.LeaderboardName.PlayerLevel );
	}

	void ResetMissionsTime()
	{
		timeOfNextMissionsChange = GameTimer.Instance.GetNowSeconds() + GetMissionChangeInterval();
		PluginsBinding.Instance.SetLocalNotification( (int)timeOfNextMissionsChange - GameTimer.Instance.GetNowSeconds(), Translator.GetValidatedString( "NewMissionsAvailablePlayNowToOpenChestWithGems" ), true );
		SaveTimePrefs();
	}

	public void ShowGameplayNotification( MissionsManager.ActiveMission mission )
	{
		// Pop-ups are queued only when debugEnabledGUI is set.
		if( !Settings.Instance.debugEnabledGUI ) return;

		Debug.Log( "ShowGameplayNotification " + mission.type + ", showMissionCorutineRunning = " + showMissionCorutineRunning + ", missionNotificationQueue.Count = " + missionNotificationQueue.Count );
		missionNotificationQueue.Enqueue( mission );
		if( !showMissionCorutineRunning )
		{
			showMissionCorutineRunning = true;
			StartCoroutine( "ShowMissionNotififationCor" );
		}
	}

	/// <summary>
	/// Each pop-up shows for 2.5 realtime seconds with a 1 second gap, and missions queued
	/// meanwhile are picked up by the same loop.
	/// </summary>
	IEnumerator ShowMissionNotififationCor()
	{
		while( missionNotificationQueue.Count > 0 )
		{
			gameplayMissionFrame.UpdateView( missionNotificationQueue.Dequeue() );
			gameplayMissionNotificationAnim.Show();
			SoundManager.Instance.Play( SoundManager.Sound.notification );
			yield return new WaitForSecondsRealtime( 2.5f );

			gameplayMissionNotificationAnim.Hide();
			yield return new WaitForSecondsRealtime( 1 );
		}

		showMissionCorutineRunning = false;
	}

	/// <summary>
	/// If this skip finished the set, the chest-button animation plays on the missions or game-over
	/// board, whichever is current.
	/// </summary>
	public void UnlockMissionByVideoAd()
	{
		availableWatchAdCounter--;
		GameDataManager.PlayerPrefsSetInt( "missionAdWatchedForSet", availableWatchAdCounter );

		if( MissionsManager.Instance.AllMissionsAreDone )
		{
			if( BoardManager.Instance.currentBoard == BoardManager.Board.missions )
			{
				ShowOpenChestButtonAnim();
			}
			else if( BoardManager.Instance.currentBoard == BoardManager.Board.gameOver )
			{
				GameOverBoard.Instance.ShowOpenChestAnim();
			}
		}
	}
}
