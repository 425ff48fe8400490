// Saves a screenshot of each level's end when the result board opens, and shows the result board's
// share button once it is saved; the button shares it (PluginsBinding.ShowShare).
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotController : MonoBehaviour
{
	private static ScreenshotController instance = null;
	public static ScreenshotController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ScreenshotController)) as ScreenshotController;
			}
			return instance;
		}
	}

	public GameObject shareButton;

	bool screenshotSaved;

	public string ScreenshotPath
	{
		get { return Path.Combine(Application.persistentDataPath, "screenshot.png"); }
	}

	public void HandleShowGameOverBoard()
	{
		screenshotSaved = false;
		StartCoroutine(SaveScreenshot());
	}

	IEnumerator SaveScreenshot()
	{
		// The frame must be drawn before its pixels can be read.
		yield return new WaitForEndOfFrame();

		Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		texture.Apply();
		File.WriteAllBytes(ScreenshotPath, texture.EncodeToPNG());
		Destroy(texture);

		screenshotSaved = true;
	}

	public void ShowShareButtonIfNeed()
	{
		if (screenshotSaved)
		{
			shareButton.SetActive(true);
		}
	}

	public void HideShareButton()
	{
		shareButton.SetActive(false);
	}

	/// <summary>Back to the result board once the share panel opened, without the button sound.</summary>
	public void BackFromShareBoardSilent()
	{
		if (BoardManager.Instance.currentBoard == BoardManager.Board.share)
		{
			BoardManager.Instance.BackBoard();
		}
	}
}
