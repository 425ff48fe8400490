/*
 * Explains energy once, the first time a level cannot start for want of it (GameManager.ShowEnergyPanel);
 * the board is closed through GameManager.BackButton.
 */
using UnityEngine;

public class EnergyTutorialController : MonoBehaviour
{
	public bool CanShow()
	{
		return GameDataManager.PlayerPrefsGetInt("canShowEnergyTutorial", 1) == 1;
	}

	public void Show()
	{
		GameDataManager.PlayerPrefsSetInt("canShowEnergyTutorial", 2);
		BoardManager.Instance.SwitchBoard(BoardManager.Board.energyTutorial);
	}
}
