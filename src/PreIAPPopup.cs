// Stand-in for the native popup shown before a purchase: there is no native popup here; the person's
// tap on buy is taken as confirmed, so the purchase goes on to the store (BuyInappEvent).
using UnityEngine;

public class PreIAPPopup : MonoBehaviour
{
	public event AdAction DisableAllTouchesEvent;

	public event AdAction EnableAllTouchesEvent;

	public event AdActionString BuyInappEvent;

	public event AdActionString CancelBuyInappEvent;

	public bool ShouldBeUsed
	{
		get { return true; }
	}

	public void Initialize(Transform parent)
	{
		transform.parent = parent;
	}

	public void ShowPopup(string inapp, string title, string description, string price)
	{
		if (DisableAllTouchesEvent != null)
			DisableAllTouchesEvent();
		Debug.Log("[PreIAPPopup] " + title + ": " + description + " (" + price + ") confirmed");
		if (EnableAllTouchesEvent != null)
			EnableAllTouchesEvent();
		if (BuyInappEvent != null)
			BuyInappEvent(inapp);
	}
}
