/*
 * Builds and animates the end-of-round board after a round ends. Showing happens in one coroutine,
 * ShowGameOverBoardAnimCor, which first reports the round, then fills progress, best score,
 * buttons and combo text at once, then steps through timed waits to light crowns, grant gem
 * rewards, offer a rating or chest prompt, maybe play an ad and finally restore the board
 * controls. A separate pair of named coroutines slides the mission buttons in or out, and
 * RefreshBoard and ShowOpenChestAnim each stop the other's slide before starting their own. The
 * show flag and the back-button block hold across the whole sequence until HandleHide resets the
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameOverBoard : MonoBehaviour {
	/// <summary>
	/// Lazy scene lookup, cached in the static field after the first hit; returns null while no
	/// GameOverBoard exists in the scene, so callers must check.
	/// </summary>
	public static GameOverBoard Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType(typeof(GameOverBoard)) as GameOverBoard;
				if (instance == null) { return null; }
			}
			return instance;
		}
	}
	static GameOverBoard instance = null;
	

	public Text gameoverProgressTxt;
	public Image gameoverProgressImage;
	public Text gameoverBestProgressTxt; 
	public GameObject restartButtonObject;
	public GameObject nextLevelButtonObject;
	public GameObject backToLevelSelectButtonObject;
	public GameObject[] disableInIntroLevel;
	public GameObject[] enableInIntroLevel;

	public enum GameOverAdMode:int {
		normal=0,
		afterRevive=1,
	}
	
	public Image[] crownsDisabled;
	public Image[] crownsEnabled;
	public Text levelName;
	public Text longestCombo;
	public Text newBestCombo;
	public Image longestComboBg;

	public GuiRectAnim leftUpMissionsButton;

	public Transform missionsButtonsParent;

	/// <summary>
	/// Only the y coordinate of the mission buttons parent for a won round (progress 100 or more);
	/// Init combines it with the parent's starting x and z.
	/// </summary>
	public float missionsButtonsParentPosWin;
	public float missionsButtonsParentPosFail;

	Vector3 missionsButtonsParentPosWinVector3, missionsButtonsParentPosFailVector3;

	public GameObject extremeTxt;
    
	public GuiRectAnim crownsNotification;
	public GuiRectAnim comboNotification;


	/// <summary>
	/// Set once by Init; both HandleHide and the show coroutine call Init lazily, so the cached
	/// positions exist before first use.
	/// </summary>
	bool initialized;

    void Awake() {
		BoardManager.Instance.OnBoardShow += HandleOnBoardShow;
	}//Awake

	/// <summary>
	/// Every time the game over board is shown, the mission buttons are slid back in (unless a
	/// chest is waiting) and the screenshot controller is told.
	/// </summary>
	void HandleOnBoardShow(BoardManager.Board board) {
		if(board == BoardManager.Board.gameOver) {
			RefreshBoard();
			ScreenshotController.Instance.HandleShowGameOverBoard();
		}
	}//HandleOnBoardShow

	/// <summary>
	/// Copies the parent's current local position and swaps only y, so both cached positions keep
	/// the starting x and z.
	/// </summary>
	void Init() {
		if(initialized) { return; }
		initialized = true;

		Vector3 lv = missionsButtonsParent.localPosition;
		lv.y = missionsButtonsParentPosWin;
		missionsButtonsParentPosWinVector3 = lv;

		lv.y = missionsButtonsParentPosFail;
		missionsButtonsParentPosFailVector3 = lv;
	}//Init



	public void Show(float delay) {
		// Cancels any pending delayed call first, so calling this repeatedly leaves one pending
		// call and only the last delay counts.
		this.CancelInvoke("Show");
		this.Invoke("Show", delay);
	}

	bool show;
	public void Show() {
		// Guard so the board sequence runs once per showing; HandleHide clears it for the next
		// round.
		if(show) return;
		show = true;
		this.StartCoroutine(ShowGameOverBoardAnimCor());
	}

	/// <summary>
	/// Clears the show guard and hides both notification popups so the next round starts with them
	/// closed.
	/// </summary>
	public void HandleHide() {
		if(!initialized) {
			Init();
		}
		show = false;
		comboNotification.Hide(null);
		crownsNotification.Hide(null);
	}

	/// <summary>
	/// Kept as a field because the value read at the start is reused after several seconds of
	/// waits, when the reward is granted.
	/// </summary>
	bool isPerfectCombo;
	IEnumerator ShowGameOverBoardAnimCor() { 
		string ballName = Shop.Instance.CurrentBallName();
		string hatName = Shop.Instance.CurrentHatName();
		string gameMode = GameManager.Instance.UseHardMode ? "extreme" : "normal";
		int sessionID = BELNERENInfocCalls.infocSessionID;
		// Round stats are read here, before any waiting, so they describe the round that just
		// ended.
		BELNERENInfocCalls.LevelData((int)LevelManager.Instance.currentLevelInfo.levelID,
								LevelManager.Instance.currentLevelInfo.levelName,
								gameMode,
								MissionsManager.Instance.PlayerLevel,
								ballName,
								hatName,
								(int)GameplayProgressController.Instance.currentProgress,
								PerfectTimeManager.Instance.currentMaxCombo,
								PerfectTimeManager.Instance.CrownsCount,
								BELNERENInfocCalls.GetReviveTimes(),
								BELNERENInfocCalls.GetDiamondsGetsInThisRound(),
								sessionID);
		if(!initialized) {
			Init();
		}	
		
		// The back button stays blocked for the whole sequence and is released only 0.5 s after
		// the controls come back at the end.
		BoardManager.Instance.blockBackButton = true;
		BoardManager.Instance.SwitchBoard(BoardManager.Board.gameOver);

		BoardManager.Instance.blockBackButton = true;

		// The game over board has its controls hidden now and shown again near the end of this
		// coroutine.
		BoardManager.Instance.boards[(int)BoardManager.Board.gameOver].HideControls();

		extremeTxt.SetActive(GameManager.Instance.UseHardMode);
		
		MissionsManager.Instance.missionBoardController.UpdateInformationOnGameOverBoard();

		int currentProgress = (int)GameplayProgressController.Instance.currentProgress;

		if(currentProgress >= 100) {
			missionsButtonsParent.localPosition = missionsButtonsParentPosWinVector3;
			gameoverProgressTxt.color = GameColorManager.Instance.highlightTextGUIColor;
		}
		else {
			missionsButtonsParent.localPosition = missionsButtonsParentPosFailVector3;
			gameoverProgressTxt.color = GameColorManager.Instance.defaultTextGUIColor;
		}

		// For example, progress 73 shows "73%" and fills the bar to 0.73.
		gameoverProgressTxt.text = currentProgress + "%";
		gameoverProgressImage.fillAmount = currentProgress / 100f;

		int hiscore = GameDataManager.Instance.GetLevelProgress(GameManager.Instance.currentLevelID, GameManager.Instance.UseHardMode);
		// Progress 0 shows no best line. Otherwise, with a stored best of 80 and progress 73 the
		// text is "Highscore 80%"; with a best of 60, or no stored best (0), it shows the new
		// highscore text.
		if(currentProgress < 1) {
			gameoverProgressTxt.color = GameColorManager.Instance.defaultTextGUIColor;
			gameoverBestProgressTxt.text = string.Empty;
		}
		else if(hiscore > 0 && hiscore >= currentProgress) {
			gameoverBestProgressTxt.color = GameColorManager.Instance.defaultTextGUIColor;
			gameoverBestProgressTxt.text = Translator.GetValidatedString("Highscore") + " " + hiscore + "%";
		}
		else {
			gameoverBestProgressTxt.color = GameColorManager.Instance.highlightTextGUIColor;
			gameoverBestProgressTxt.text = Translator.GetValidatedString("newHighscore").ToUpper();
		}


		if(currentProgress == 100) {
			gameoverProgressTxt.color = GameColorManager.Instance.highlightTextGUIColor;
		}
		else {
			gameoverProgressTxt.color = GameColorManager.Instance.defaultTextGUIColor;
		}

		// A locked level gets only the back-to-level-select button; a full clear with a next level
		// allowed gets only next level; all other cases get only restart.
		if(!GameDataManager.Instance.IsLevelUnlocked(GameManager.Instance.currentLevelID))
		{
			restartButtonObject.SetActive(false);
			nextLevelButtonObject.SetActive(false);
			backToLevelSelectButtonObject.SetActive(true);
		}
		else if(currentProgress == 100 && LevelManager.Instance.CanShowNextLevelButton()) 
		{
			restartButtonObject.SetActive(false);
			nextLevelButtonObject.SetActive(true);
			backToLevelSelectButtonObject.SetActive(false);
		} else {
			restartButtonObject.SetActive(true);
			nextLevelButtonObject.SetActive(false);
			backToLevelSelectButtonObject.SetActive(false);
		} 

		// Resets scale left over from the previous round's crown pop animation.
		for(int i = 0; i < crownsEnabled.Length; i++) {
			crownsEnabled[i].transform.localScale = Vector3.one;
		} // for  

		levelName.text = LevelManager.Instance.currentLevelInfo.levelNameTranslated;
		isPerfectCombo = PerfectTimeManager.Instance.CurrentComboIsPerfect;

		// A max combo of 0 leaves the combo text empty, which ShowComboNotification later checks
		// to skip its popup.
		if(PerfectTimeManager.Instance.currentMaxCombo == 0) {
			longestCombo.text = string.Empty;
			longestComboBg.enabled = false;
			newBestCombo.enabled = false;
		}
		else {
			newBestCombo.enabled = PerfectTimeManager.Instance.currentComboIsBest; 
			if(isPerfectCombo) {
				longestCombo.color = GameColorManager.Instance.highlightTextGUIColor;
				longestCombo.text = Translator.GetValidatedString("perfectCombo") + " x " + PerfectTimeManager.Instance.currentMaxCombo;
			}
			else {
				longestCombo.color = GameColorManager.Instance.defaultTextGUIColor;
				longestCombo.text = Translator.GetValidatedString("Combo") + " x " + PerfectTimeManager.Instance.currentMaxCombo;
			}
			longestComboBg.enabled = true;
		} // if / else
 
		// Indexes crownsEnabled with crownsDisabled's length, so crownsEnabled must be at least as
		// long.
		for(int i = 0; i < crownsDisabled.Length; i++) {
			crownsDisabled[i].enabled = true;
			crownsEnabled[i].enabled = false;
		}	// for
		

		// Longer pause when crowns are about to be revealed: 0.8 s instead of 0.2 s.
		if(PerfectTimeManager.Instance.CrownsCount == 0) {
			yield return new WaitForSeconds(.2f);
		}
		else {
			yield return new WaitForSeconds(.8f);
		}


		// Lights crowns one by one, 0.4 s apart. With CrownsCount 2, crowns 0 and 1 light and the
		// loop breaks at 2. Only indexes 0 to 2 map to a gem reward type.
		for(int i = 0; i < crownsDisabled.Length; i++) {
			if(i < PerfectTimeManager.Instance.CrownsCount) {
				crownsDisabled[i].enabled = false;
				crownsEnabled[i].enabled = true;
				StartCoroutine(AnimCrown(i));                
				if(i == 0) {
					SceneDiamondsRewardManager.Instance.AddDiamondsRewardIfNeed(SceneDiamondsRewardManager.LevelDiamondRewardType.crown_1, crownsEnabled[i].transform.position, GameManager.Instance.UseHardMode);
				}
				else if (i == 1) {
					SceneDiamondsRewardManager.Instance.AddDiamondsRewardIfNeed(SceneDiamondsRewardManager.LevelDiamondRewardType.crown_2, crownsEnabled[i].transform.position, GameManager.Instance.UseHardMode);
				}
				else if (i == 2) {
					SceneDiamondsRewardManager.Instance.AddDiamondsRewardIfNeed(SceneDiamondsRewardManager.LevelDiamondRewardType.crown_3, crownsEnabled[i].transform.position, GameManager.Instance.UseHardMode);
				}
			}
			else {
				break;
			}
			yield return new WaitForSeconds(.4f); 
		} // for 

		
		// A perfect combo grants its gem reward here, after the crowns, and switches the label to
		// upper case.
		if(isPerfectCombo) {
			SceneDiamondsRewardManager.Instance.AddDiamondsRewardIfNeed(SceneDiamondsRewardManager.LevelDiamondRewardType.perfectCombo, longestCombo.transform.position, GameManager.Instance.UseHardMode);

			longestCombo.color = GameColorManager.Instance.highlightTextGUIColor;
			longestCombo.text = Translator.GetValidatedString("perfectCombo").ToUpper() + " x " + PerfectTimeManager.Instance.currentMaxCombo;

			// Board checks like this one skip effects, sounds and prompts if the player has
			// already left the game over board during the waits.
			if(BoardManager.Instance.currentBoard == BoardManager.Board.gameOver) {
				ParticlesManager.Instance.ShowParticles(GameColorManager.Instance.highlightTextGUIColor, longestComboBg.transform.position, 125);
				SoundManager.Instance.Play(SoundManager.Sound.crown, 1, 1.45f, false);
			}
		} // if

		// The rating prompt wins over the chest prompt; the chest animation runs only when the
		// rating prompt is not shown.
		if(BoardManager.Instance.currentBoard == BoardManager.Board.gameOver && GameManager.Instance.levelWin && GameManager.Instance.rateMeController.CanShow()) {
			yield return new WaitForSeconds(.05f);
			GameManager.Instance.rateMeController.Show();
		} 
		else if(BoardManager.Instance.currentBoard == BoardManager.Board.gameOver && MissionsManager.Instance.AllMissionsAreDone && MissionsManager.Instance.WaitingForOpenChest) {
			yield return new WaitForSeconds(.2f);
			ShowOpenChestAnim();
		}

		yield return new WaitForSeconds(.5f);
		// When the energy check passes, the 0.25 s pause happens even if no-ads is enabled and no
		// ad is shown.
		if(EnergyManager.Instance.CanShowEngGameAd(EnergyManager.Instance.CurrentEnergy)) {
			if(!GameManager.Instance.EnabledNoAds) {
				PluginsBinding.Instance.ShowGameEndAd();
			}

			yield return new WaitForSeconds(.25f);
		} // EnergyManager.Instance.CanShowEngGameAd

		if(BoardManager.Instance.currentBoard == BoardManager.Board.gameOver) {
			BoardManager.Instance.boards[(int)BoardManager.Board.gameOver].Show();

			ScreenshotController.Instance.ShowShareButtonIfNeed();
		}

		yield return new WaitForSeconds(.5f);
		BoardManager.Instance.blockBackButton = false;
	}//ShowGameOverBoardAnimCor

	public void ShowOpenChestAnim() {
		EventManager.TrackGAEvent(EventManager.GAEventType.ScrEndGame_openChestAvailable, LevelManager.Instance.currentLevelInfo.levelName, GameManager.Instance.levelWin);
		BELNERENInfocCalls.MissionsSystem((int)LevelManager.Instance.currentLevelInfo.levelID, LevelManager.Instance.currentLevelInfo.levelName, MissionsManager.Instance.PlayerLevel, BELNERENInfocCalls.MissionsSystemScene.result_page, BELNERENInfocCalls.MissionsSystemComplete.complete_4, BELNERENInfocCalls.MissionsSystemAction.open_chest);

		// Stops the inward slide so the two slides don't fight over the same position. Both are
		// started by name, which the string StopCoroutine needs.
		StopCoroutine("AnimMissionButtonsParentToCenter");
		StartCoroutine("AnimMissionButtonsParentToRight");
	} // ShowOpenChestAnim

	/// <summary>
	/// Two stage pop. At 60 fps, speed 10 adds about 0.17 per frame, so growing from 1 to 1.66
	/// takes about 6 frames, then speed 15 settles to 1.1 in about 4 frames. Lerp clamps the factor
	/// above 1.
	/// </summary>
	IEnumerator AnimCrown(int crownIndex) {

		Transform targetTrans = crownsEnabled[crownIndex].transform;
		Vector3 scale0 = Vector3.one;
		Vector3 scale1 = scale0 * 1.66f;
		Vector3 scale2 = scale0 * 1.1f;

		float speed = 10f;
		float factor = 0;

		bool playParticle = true;

		do {
			factor += Time.deltaTime * speed;
			targetTrans.localScale = Vector3.Lerp(scale0, scale1, factor);
			// Fires once, halfway up. Crown 2 gets 50 + 2*25 = 100 particles and pitch 1 + 2*0.15
			// = 1.3.
			if(playParticle && factor > .5f) {
				playParticle = false;

				if(BoardManager.Instance.currentBoard == BoardManager.Board.gameOver) {
					ParticlesManager.Instance.ShowParticles(Color.yellow, targetTrans.position, 50 + crownIndex * 25);
					SoundManager.Instance.Play(SoundManager.Sound.crown, 1, 1 + crownIndex * .15f, false);
				}
			}
			yield return null;
		} while(factor < 1f);


		factor = 0;
		speed = 15f;
		do {
			factor += Time.deltaTime * speed;
			targetTrans.localScale = Vector3.Lerp(scale1, scale2, factor);
			yield return null;
		} while(factor < 1f);

	}//AnimCrown

	IEnumerator AnimMissionButtonsParentToRight() {
		
		leftUpMissionsButton.Hide(null);

		Vector3 targerPos = missionsButtonsParent.localPosition;
		targerPos.x = 2000f;

		do {
			// Each frame covers 4*deltaTime of the remaining distance, so it eases out and never
			// quite arrives. The loop stops past 1995 and snaps to 2000.
			missionsButtonsParent.localPosition = Vector3.Lerp(missionsButtonsParent.localPosition, targerPos, 4f * Time.deltaTime);
			yield return null;
		}
		while(missionsButtonsParent.localPosition.x < 1995f);

		missionsButtonsParent.localPosition = targerPos;

	}

	public void RefreshBoard() {
		// While a chest is waiting to be opened, the buttons stay off to the right, where
		// ShowOpenChestAnim moved them.
		if(MissionsManager.Instance.AllMissionsAreDone && MissionsManager.Instance.WaitingForOpenChest) {
			return;
		}

		StopCoroutine("AnimMissionButtonsParentToRight");
		StartCoroutine("AnimMissionButtonsParentToCenter");
	} // RefreshBoard

	IEnumerator AnimMissionButtonsParentToCenter() {

		leftUpMissionsButton.Show(null);

		Vector3 targerPos = missionsButtonsParent.localPosition;
		targerPos.x = 0;

		do {
			// Same easing as the outward slide, toward x = 0; the loop stops within 5 of it and
			// the final line snaps the exact position.
			missionsButtonsParent.localPosition = Vector3.Lerp(missionsButtonsParent.localPosition, targerPos, 4f * Time.deltaTime);
			yield return null;
		}
		while(missionsButtonsParent.localPosition.x > 5f);

		missionsButtonsParent.localPosition = targerPos;
	}

	public void ShowComboNotification() {
		if(longestCombo.text == string.Empty) {
			return;
		}
		// Calling again while the popup is open restarts the 5 s auto-hide timer instead of
		// reopening it.
		if(!comboNotification.show) {
			comboNotification.Show(null);
		} 
		StopCoroutine("HideComboNotification");

		StartCoroutine("HideComboNotification");
	} // ShowComboNotification

	IEnumerator HideComboNotification() {
		// Realtime wait, so the timer still runs while time scale is zero.
		yield return new WaitForSecondsRealtime(5f);
		comboNotification.Hide(null);
	}

	public void HideComboNotificationButton() {
		// Stops the pending auto-hide so it can't fire after a manual close.
		StopCoroutine("HideComboNotification");

		comboNotification.Hide(null);
	}

	/// <summary>
	/// Same pattern as the combo popup: open once, and restart the 5 s auto-hide timer on each
	/// call.
	/// </summary>
	public void ShowCrownsNotification() {
		if(!crownsNotification.show) {
			crownsNotification.Show(null);
		}
		StopCoroutine("HideCrownsNotification");
		StartCoroutine("HideCrownsNotification");
	}

	IEnumerator HideCrownsNotification() {
		yield return new WaitForSecondsRealtime(5f);
		crownsNotification.Hide(null);
	}

	public void HideCrownsNotificationButton() {
		StopCoroutine("HideCrownsNotification");

		crownsNotification.Hide(null);
	}

	public void GameRestartButton() { 
		// Clears the revive and diamond counters that LevelData reads at the start of
		// ShowGameOverBoardAnimCor, so they count only the restarted round.
		BELNERENInfocCalls.ClearReviveTimes();
		BELNERENInfocCalls.ClearDiamondsGetsInThisRound();
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
		GameManager.Instance.GameRestartCurrentLevel(); 
	} // GameRestartButton
 
} // GameOverBoard
