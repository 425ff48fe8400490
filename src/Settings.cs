// The settings board: the music switch with the mark shown while the music is off, the autoplayer
// mark shown while a continued level plays itself, and the debug GUI switch.
using UnityEngine;

public class Settings : MonoBehaviour
{
	private static Settings instance = null;
	public static Settings Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(Settings)) as Settings;
			}
			return instance;
		}
	}

	public GameObject autoplayerObject;
	public bool debugEnabledGUI;
	/// <summary>Shown over the music button while the music is off.</summary>
	public GameObject musicOffMark;

	public void HandleShow()
	{
		musicOffMark.SetActive(!SoundManager.Instance.music_on);
	}

	/// <summary>The music button: switches the music off, or back on.</summary>
	public void MusicButton()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		SoundManager.Instance.music_on = !SoundManager.Instance.music_on;
		if (SoundManager.Instance.music_on)
		{
			LevelSelectBoardController.Instance.EnableMusic();
		}
		else
		{
			LevelSelectBoardController.Instance.DisableMusic();
		}
		HandleShow();
	}

	public void HandleHide()
	{
		PlayerPrefs.Save();
	}
}
