/*
 * Tells on the game-over board why the last game ended: the object for GameManager.gameOverType is
 * shown, the others hidden.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// One per GameManager.GameOverType, in the enum's order.
	/// </summary>
	public GameObject[] gameOverCauseObjects;

	private static TutorialManager instance = null;
	public static TutorialManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
				if (instance == null)
				{
					return null;
				}
			}
			return instance;
		}
	}

	public void ShowGameOverCause()
	{
		for (int i = 0; i < gameOverCauseObjects.Length; i++)
		{
			gameOverCauseObjects[i].SetActive(i == (int)GameManager.Instance.gameOverType);
		}
	}
}
