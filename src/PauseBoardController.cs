/*
 * The pause board's resume countdown: counts down on real time (the game is paused) and then
 * resumes play through GameManager.SetPause(false).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PauseBoardController : MonoBehaviour
{
	public Text countdownTxt;
	public int countdownSeconds = 3;

	[HideInInspector]
	public bool countdownIsRunning;

	public void StartCountdown()
	{
		countdownIsRunning = true;
		StartCoroutine(CountdownCor());
	}

	IEnumerator CountdownCor()
	{
		countdownTxt.gameObject.SetActive(true);
		for (int i = countdownSeconds; i > 0; i--)
		{
			countdownTxt.text = i.ToString();
			yield return new WaitForSecondsRealtime(1f);
		}
		countdownTxt.gameObject.SetActive(false);
		countdownIsRunning = false;
		GameManager.Instance.SetPause(false);
	}
}
