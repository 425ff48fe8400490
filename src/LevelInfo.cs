// What the game knows of one level: its names, scene, look (fog, far clip, brick shader), path length,
// number of input steps (its longest possible combo), tutorial clips and the menu's preview sound.
using UnityEngine;

[System.Serializable]
public class LevelInfo
{
	public LevelManager.LevelID levelID;
	public string levelName;
	public string sceneName;
	public float fogDistanceStart;
	public float fogDistanceEnd;
	public float cameraClippingPlaneFar;
	public Shader brickShader;
	public int maxCombo;
	public int pathLength;
	public string levelPreviewSoundName;
	public VideoTutorialController.TutorialClip tutorialClips;

	public string levelNameTranslated
	{
		get { return Translator.GetValidatedString(levelName); }
	}
}
