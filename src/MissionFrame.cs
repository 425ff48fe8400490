/*
 * One mission on the missions and game-over boards (and the gameplay pop-up): what it asks, whether
 * it is done, skipped or collected, and a skip button that plays a video while skips are left.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionFrame : MonoBehaviour
{
	public Text indexTxt;
	public Text descriptionTxt;
	public GameObject doneObject;
	public GameObject skippedObject;
	public ScaleAnim collectedMark;
	public GameObject skipButton;

	public void SetIndex(int index)
	{
		indexTxt.text = (index + 1).ToString();
	}

	public void UpdateView(MissionsManager.ActiveMission mission)
	{
		string level = mission.missionScope == MissionsModel.MissionScope.level ? LevelManager.Instance.GetLevelInfoWithID(mission.levelID).levelNameTranslated : Translator.GetValidatedString("anyLevel");
		descriptionTxt.text = Translator.GetValidatedString("Mission" + mission.type).Replace("_VALUE_", mission.target.ToString()).Replace("_LEVEL_", level)
			+ " " + mission.counter + "/" + mission.target;
		doneObject.SetActive(mission.isDone && !mission.isSkipped && !mission.isCollected);
		skippedObject.SetActive(mission.isSkipped);
		collectedMark.gameObject.SetActive(mission.isCollected);
		skipButton.SetActive(!mission.isDone && MissionsManager.Instance.missionBoardController.AllowWatchAd && PluginsBinding.Instance.IsVideoAvailable(PluginsBinding.BonusType.unlockMission));
	}

	/// <summary>
	/// Turns the done mark into the collected one, popping it in unless immediately is set.
	/// </summary>
	public void CollectMission(bool immediately)
	{
		doneObject.SetActive(false);
		collectedMark.gameObject.SetActive(true);
		if (!immediately) collectedMark.Show();
	}

	public void SkipButton()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		PluginsBinding.Instance.ShowVideo(PluginsBinding.BonusType.unlockMission);
	}
}
