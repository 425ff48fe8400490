/*
 * Runs the continue-from-checkpoint board. When BoardManager shows it, HandleShow does one of
 * three things: it opens the daily-bonus revive, it may show an end-game ad on every third
 * continue, or it starts a countdown that opens GameOverBoard when it runs out. OkButton spends a
 * revive, or opens the revive shop when none are left. HideBoardAndContinueGame then drains the
 * crown display, turns the autoplayer on and resumes the level. showCounter counts continues
 * within one game; HandleGameStart sets it, and it gates both the ad and UsedAllRevivesInThisGame.
 * After a continue, DisableAutoplayerCor keeps the autoplayer on for three game-time seconds, and
 * HandleGameEnd can cut that short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ContinueFromCheckpointController : MonoBehaviour
{
	public Image clockFill;

	static ContinueFromCheckpointController instance = null;
	/// <summary>
	/// Looks the controller up in the scene on first use and caches it; while none exists it
	/// returns null and searches again on the next call.
	/// </summary>
	public static ContinueFromCheckpointController Instance {
		get {
			if (instance == null) {
				
				instance = FindObjectOfType(typeof(ContinueFromCheckpointController)) as ContinueFromCheckpointController;
				
				if (instance == null) {
					return null;
				}	
			}
			
			return instance;
		}
	}

	Color colorGreen;
	Color colorRed;
	Color colorOrange;
	public GameObject okButtonObj;
	int showCounter;

	//crowns
	public GameObject[] crowns;
	public Image[] crownFill;
	public GameObject loseCrownsTxtObj;

	bool blockInput;

	//revive autoplayer
	bool autoplayerAfterContinue;
	public Image autoplayerTimer;
	public Text autplayerText;

	//ad
	bool allowAd;
	/// <summary>
	/// Step for the end-game ad in HandleShow: with 3, the ad branch is taken when showCounter is
	/// 3, 6, 9 and so on.
	/// </summary>
	int endGameAdOnSkipInterval = 3;

	/// <summary>
	/// When true, HideBoardAndContinueGame skips the crown drain and then clears this flag.
	/// </summary>
	public bool restartLeveAfterEnergyPanelClose;

	void Start()
	{
		BoardManager.Instance.OnBoardShow += HandleOnBoardShow;

		colorGreen = Color.green;
		colorRed = Color.red;
		colorOrange = new Color(1f, 0.8f, 0f);

		autoplayerTimer.enabled = false;
		autplayerText.enabled = false;
		autoplayerAfterContinue = false;

		// Both a level win and a game over go through HandleGameEnd, so either one ends the
		// post-continue autoplayer window.
		GameManager.Instance.OnGameStart += HandleGameStart;
		GameManager.Instance.OnGameLevelWin += HandleGameEnd;
		GameManager.Instance.OnGameOver += HandleGameEnd;

	}

	void HandleOnBoardShow(BoardManager.Board board)
	{
		if(board == BoardManager.Board.continueFromCheckpoint)
			HandleShow();
	}

	void HandleGameStart ()
	{
		// Re-arms the ad on every game start, so HandleShow can show at most one ad between
		// starts.
		allowAd = true;
		// A continued game counts one more continue and starts the post-continue autoplayer
		// window; a fresh game resets the count to zero.
		if (GameManager.Instance.continueGame) {
			showCounter++;
			StartCoroutine("DisableAutoplayerCor");

		} else {
			showCounter = 0;
		}
	}

	public void HandleGameEnd()
	{
		// Stops the autoplayer countdown and, only if it was still running, hides its timer and
		// text and turns the autoplayer off.
		StopCoroutine("DisableAutoplayerCor");

		if (autoplayerAfterContinue) {
			autoplayerAfterContinue = false;
			autoplayerTimer.enabled = false;
			autplayerText.enabled = false;
			Settings.Instance.autoplayerObject.SetActive(false);
		}
	}

	public bool UsedAllRevivesInThisGame(){
		// True once the number of continues in this game reaches the configured maximum.
		return showCounter >= ParametersFromConfig.MAX_REVIVES_PER_ONE_GAME;
	}

	public void HandleShow()
	{
		// Refreshes the crowns and resets the clock to empty green, and stops any countdown left
		// from an earlier showing before a branch is chosen.
		UpdateBoard();
		clockFill.fillAmount = 0;
		clockFill.color = colorGreen;
		StopCoroutine("Timer");

		// A pending daily bonus takes over: no ad, no countdown, and none of the input reset, ad
		// caching or display event below.
		if (ReviveManager.Instance.CheckIfNeedToShowDailyBonus()) {

			EnergyManager.Instance.delayNextGameEndAd = false;
			SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
			ReviveManager.Instance.ShowDailyBonusRevive();
		}
		else {

			// With showCounter at 3 and ads not disabled, the ad plays only if allowAd is still
			// set; either way allowAd is cleared and no countdown starts, so a second showing at
			// the same count gets neither ad nor timer.
			if (showCounter > 0 && showCounter % endGameAdOnSkipInterval == 0 && !GameManager.Instance.EnabledNoAds) {
				if (allowAd) {
					PluginsBinding.Instance.ShowGameEndAd();
					EnergyManager.Instance.delayNextGameEndAd = true;
				}
				allowAd = false;
			} else {
				EnergyManager.Instance.delayNextGameEndAd = false;
				// A configured time of zero or less leaves the board open with no countdown.
				if (ParametersFromConfig.GAME_CONTINUE_FROM_CHECKPOINT_BOARD_TIME_IN_SEC > 0) {
					StartCoroutine("Timer");
				}
			}
				
			blockInput = false;
			ReviveManager.Instance.CacheWideoAd();

			BELNERENInfocCalls.Revive(
				(int)LevelManager.Instance.currentLevelInfo.levelID, 
				LevelManager.Instance.currentLevelInfo.levelName, 
				GameManager.Instance.UseHardMode?"extreme":"normal", 
				BELNERENInfocCalls.ReviveAction.display_interface, 
				BELNERENInfocCalls.GetReviveTimes()
			);
		}
	}

	/// <summary>
	/// Fills the clock over the configured seconds using unscaled time, so it keeps running while
	/// the game is paused. It goes green to orange in the first half and orange to red in the
	/// second: with 10 seconds, at 7.5 s the factor is 0.75, halfway from orange to red. When time
	/// is up it opens GameOverBoard only if this board is still current.
	/// </summary>
	IEnumerator Timer()
	{
		float duration = ParametersFromConfig.GAME_CONTINUE_FROM_CHECKPOINT_BOARD_TIME_IN_SEC;
		float startTime = Time.unscaledTime;
		float endTime = startTime + duration;
		float currentTime = startTime;
		float factor = 0;

		// do-while draws factor 0 on the first frame before any time is added.
		do {
			factor = (currentTime - startTime) / duration;
			clockFill.fillAmount = factor;

			if (factor < 0.5f)
				clockFill.color = Color.Lerp(colorGreen, colorOrange, factor * 2);
			else
				clockFill.color = Color.Lerp(colorOrange, colorRed, (factor - 0.5f) * 2);

			currentTime += Time.unscaledDeltaTime;
			yield return null;
		} while (currentTime < endTime);

		clockFill.fillAmount = 1;
		clockFill.color = colorRed;

		if (BoardManager.Instance.currentBoard == BoardManager.Board.continueFromCheckpoint) {
			GameOverBoard.Instance.Show();
		}
	}

	void UpdateBoard()
	{
		okButtonObj.SetActive(true);

		// Crowns show only when the first crown in PerfectTimeManager is at least 0.2 full;
		// otherwise the crown row and its warning text are hidden.
		if (PerfectTimeManager.Instance.crownFill [0].fillAmount < 0.2f) {
			loseCrownsTxtObj.SetActive(false);
			for (int i = 0; i < crowns.Length; i++) {
				crowns[i].SetActive(false);
			}
		} else {
			loseCrownsTxtObj.SetActive(true);
			for (int i = 0; i < crowns.Length; i++) {
				crowns[i].SetActive(true);
			}
			// Copies fill by index, so PerfectTimeManager.crownFill needs at least as many entries
			// as crownFill.
			for (int i = 0; i < crownFill.Length; i++) {
				crownFill [i].fillAmount = PerfectTimeManager.Instance.crownFill [i].fillAmount;
			}
		}
	}

	public void BackButton()
	{
		// Both buttons ignore presses unless this board is the current one.
		if(BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
			return;

		GameManager.Instance.continueGame = false;
		GameTimer.Instance.startStep = 0;
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		StopCoroutine("Timer");
		GameOverBoard.Instance.Show();
	}

	public void OkButton()
	{
		if(BoardManager.Instance.currentBoard != BoardManager.Board.continueFromCheckpoint)
			return;

		// The countdown is stopped before either branch, so it is not running when the revive shop
		// opens.
		StopCoroutine("Timer");
		if(ReviveManager.Instance.Revivals <= 0)
		{
			GameManager.Instance.ShowReviveShop();
		}
		else
		{
			SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
			ReviveManager.Instance.UseRevive();
			HideBoardAndContinueGame();
		}
	}

	/// <summary>
	/// Logs the continue and stores the player's current brick depth as the restart point. It
	/// blocks the back button and hides the board's controls, then runs HideAnim, which resumes the
	/// level and unblocks the button.
	/// </summary>
	public void HideBoardAndContinueGame()
	{
		BELNERENInfocCalls.Revive(
            (int)LevelManager.Instance.currentLevelInfo.levelID, 
            LevelManager.Instance.currentLevelInfo.levelName, 
            GameManager.Instance.UseHardMode?"extreme":"normal", 
            BELNERENInfocCalls.ReviveAction.continue_btn, 
            BELNERENInfocCalls.GetReviveTimes());

		BELNERENInfocCalls.IncreaseReviveTimes();

		GameManager.Instance.continueGameFromBrick = PlayerMovingTowards.Instance.currentPlayerBrick.arrayDepth;
		BoardManager.Instance.blockBackButton = true;
		BoardManager.Instance.boards[(int)BoardManager.Board.continueFromCheckpoint].HideControls();

		StopCoroutine("HideAnim");
		// The crown flag is read before restartLeveAfterEnergyPanelClose is cleared below; crowns
		// drain only if they are shown and this is not a restart after the energy panel.
		StartCoroutine("HideAnim", !restartLeveAfterEnergyPanelClose && loseCrownsTxtObj.activeSelf);

		if(restartLeveAfterEnergyPanelClose)
			restartLeveAfterEnergyPanelClose = false;
		
	}

	IEnumerator HideAnim(bool showCrownsAnim)
	{
		if (showCrownsAnim) {
			// Drains crowns from last to first at 3 fill per real-time second, snapping each to 0
			// below 0.1, so it ends while the game is paused with timeScale 0 too.
			for (int i = crownFill.Length - 1; i >= 0; i--) {

				while (crownFill [i].fillAmount > 0.1f) {
					crownFill [i].fillAmount -= Time.unscaledDeltaTime * 3;
					yield return null;
				}
				crownFill [i].fillAmount = 0;
			}
		}

		// Resumes only after any crown drain ends, then releases the back button blocked in
		// HideBoardAndContinueGame.
		EnableAutoplayerAfterContinue();
		GameManager.Instance.GameContinueCurrentLevel();
		BoardManager.Instance.blockBackButton = false;
		yield return null;
	}

	public void EnableAutoplayerAfterContinue()
	{
		autoplayerAfterContinue = true;
		Settings.Instance.autoplayerObject.SetActive(true);
	}

	/// <summary>
	/// Keeps the autoplayer on for 3 seconds of scaled game time while emptying the timer image,
	/// then hides both and turns the autoplayer off.
	/// </summary>
	IEnumerator DisableAutoplayerCor()
	{
		float autoplayerDuration = 3;
		float startTime = Time.time;
		float endTime = startTime + autoplayerDuration;

		Color c1 = Color.white;
		Color c0 = c1;
		c0.a = 0;

		autoplayerTimer.fillAmount = 1;
		autoplayerTimer.enabled = true;
		autplayerText.enabled = true;
		autplayerText.color = c1;

		do {
			autoplayerTimer.fillAmount = 1 - (Time.time - startTime) / autoplayerDuration;

			// The text stays opaque until the fill drops under one sixth, the last half second,
			// then fades out: at fill 0.1 its alpha is 0.6.
			if (autoplayerTimer.fillAmount < 0.16666666666666666666666666666667f) {
				autplayerText.color = Color.Lerp(c0, c1, autoplayerTimer.fillAmount * 6);
			}

			yield return null;
		} while (Time.time < endTime);

		autoplayerAfterContinue = false;
		autoplayerTimer.enabled = false;
		autplayerText.enabled = false;

		Settings.Instance.autoplayerObject.SetActive(false);
	}
}
