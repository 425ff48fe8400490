/*
 * One level on the level-select list (child i of the list is level index i): its name, progress,
 * combo, crowns and lock state from LevelManager and GameDataManager, and its hard-mode switch.
 * Scene buttons: play -> LevelManager.StartLevelButtonPressed(levelID), keys -> LevelSelectBoardController.UnlockLevelForKeys,
 * video -> LevelSelectBoardController.ShowVideoToUnlockLevel, switch -> DarkModeSwitchButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLevelObject : MonoBehaviour
{
	public DarkModeSwitch darkModeSwitch;

	public Text levelNameTxt;
	public Text progressTxt;
	public GameObject comboObject;
	public Text comboTxt;
	public GameObject[] crowns;
	public GameObject renderImageObject;

	public GameObject lockedObject;
	public GameObject playButton;
	public GameObject keysButton;
	public Text keysPriceTxt;
	public GameObject videoButton;

	int LevelID
	{
		get { return LevelManager.Instance.GetLevelIDWithIndex(transform.GetSiblingIndex()); }
	}

	bool HardMode
	{
		get { return darkModeSwitch.state == DarkModeSwitch.State.dark; }
	}

	void Awake()
	{
		darkModeSwitch.Initialize(this);
	}

	/// <summary>
	/// A tap on the hard-mode switch: a locked switch reports itself (OnSwitchWhenLocked), a switch
	/// that changed reports its new state (OnSwitch), which the level list saves.
	/// </summary>
	public void DarkModeSwitchButton()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		DarkModeSwitch.State before = darkModeSwitch.state;
		darkModeSwitch.SwitchImmediately();
		if (darkModeSwitch.state != before && darkModeSwitch.OnSwitch != null)
		{
			darkModeSwitch.OnSwitch(darkModeSwitch.state);
		}
	}

	public void UpdateLevelName()
	{
		levelNameTxt.text = LevelManager.Instance.GetLevelInfoWithIndex(transform.GetSiblingIndex()).levelNameTranslated;
	}

	public bool ComboObjectActive()
	{
		return comboObject.activeSelf;
	}

	public void Refresh()
	{
		int levelID = LevelID;
		bool unlocked = GameDataManager.Instance.IsLevelUnlocked(levelID);
		lockedObject.SetActive(!unlocked);
		playButton.SetActive(unlocked);
		keysButton.SetActive(!unlocked);
		keysPriceTxt.text = LevelKeysManager.Instance.GetLevelUnlockPrice(levelID).ToString();
		videoButton.SetActive(!unlocked && LevelSelectBoardController.Instance.CanShowUnlockForVideoButton());

		UpdateLevelObject();
	}

	public void UpdateLevelObject()
	{
		UpdateTxts();
		UpdateCrowns();
	}

	public void UpdateTxts()
	{
		int levelID = LevelID;
		progressTxt.text = GameDataManager.Instance.GetLevelProgress(levelID, HardMode) + "%";

		int maxCombo = GameDataManager.Instance.GetLevelMaxCombo(levelID, HardMode);
		comboObject.SetActive(maxCombo > 0);
		comboTxt.text = maxCombo + "/" + LevelManager.Instance.GetLevelInfoWithID(levelID).maxCombo;
	}

	public void UpdateCrowns()
	{
		int count = GameDataManager.Instance.GetLevelCrowns(LevelID, HardMode);
		for (int i = 0; i < crowns.Length; i++)
		{
			crowns[i].SetActive(i < count);
		}
	}

	public void ShowRenderImage()
	{
		renderImageObject.SetActive(true);
	}

	public void ForceHideRenderTexture()
	{
		renderImageObject.SetActive(false);
	}

	public void TemporaryUnlockLevel()
	{
		GameDataManager.Instance.TemporaryUnlockLevel(LevelID);
		Refresh();
	}

	public void ClearTemporaryUnlockedLevel()
	{
		GameDataManager.Instance.ClearTemporaryUnlocked(LevelID);
		Refresh();
	}

	public void UnlockLevel()
	{
		Refresh();
	}
}
