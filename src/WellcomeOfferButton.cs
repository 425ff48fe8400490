/*
 * Registers this offer button and its timer text with WellcomeOfferController on Awake, and opens
 * the offer board when the button is pressed.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class WellcomeOfferButton : MonoBehaviour
{
	[SerializeField, UsedImplicitly] private Text timerText;

	private void Awake()
	{
		WellcomeOfferController.Instance.objectsOfWellcomeOffer.Add(gameObject);

		WellcomeOfferController.Instance.timeOfWellcomeOffer.Add(timerText);
	}

	[UsedImplicitly]
	public void OnButtonOfferPressed()
	{
		SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
		BoardManager.Instance.SwitchBoard(BoardManager.Board.wellcomeOffer);
	}
}
