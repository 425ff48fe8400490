/*
 * Decides whether a rate-the-app popup may appear, shows it, and logs the player's answer. The
 * caller checks CanShow before calling Show. Show records the popup as shown and picks one of two
 * object sets from the safeRateMePopup flag. Both buttons log an event for the shown variant and
 * then close through the back-button path.
 */
using UnityEngine;

// ReSharper disable once InconsistentNaming
public class RateMeController : MonoBehaviour
{
	public GuiRectAnim myAnim;

	public GameObject[] safeObjects;
	public GameObject[] unsafeObjects;

	public bool CanShow()
	{
		if (!ParametersFromConfig.SHOW_RATE_ME_POPUP)
			return false;

		if (PluginManager.IsInReview())
			return false;

		if (GameDataManager.GetInt(GameDataManager.PrefsType.ShowRateMePopupWasShown) == 1)
			return false;

		// Показать только после 2х или больше пройденных уровней.
		return GameDataManager.Instance.GetCompletedLevelsCount() >= 2;
	}

	public void Show()
	{
		// This is written before the board switches, so CanShow returns false from now on, even if
		// the player leaves without answering.
		GameDataManager.SetInt(GameDataManager.PrefsType.ShowRateMePopupWasShown, 1);

		for (int i = 0; i < safeObjects.Length; i++)
			safeObjects[i].SetActive(PluginsBinding.Instance.safeRateMePopup);

		// The unsafe set gets the opposite state of the safe set, so only one of the two sets is
		// active.
		for (int i = 0; i < unsafeObjects.Length; i++)
			unsafeObjects[i].SetActive(!PluginsBinding.Instance.safeRateMePopup);
		
		BoardManager.Instance.SwitchBoard(BoardManager.Board.rateMe);
	}

	public void NoButton()
	{
		if (PluginsBinding.Instance.safeRateMePopup)
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrRateMe_Safe_No);
		else
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrRateMe_Unsafe_No);

		GameManager.Instance.BackButton();
	}

	public void YesButton()
	{
		if (PluginsBinding.Instance.safeRateMePopup)
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrRateMe_Safe_Yes);
		else
			EventManager.TrackGAEvent(EventManager.GAEventType.ScrRateMe_Unsafe_Yes);

		PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));
		GameManager.Instance.BackButton();
	}
}
