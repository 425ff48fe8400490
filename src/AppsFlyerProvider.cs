// Stand-in for the AppsFlyer attribution tracker: its start and the purchase events are logged with their values.
using UnityEngine;

public class AppsFlyerProvider : MonoBehaviour
{
	public void Initialize(Transform parent, string[] ids)
	{
		transform.parent = parent;
		Debug.Log("[AppsFlyer] init appId=" + ids[0] + " devKey=" + ids[1] + " providerId=" + ids[2]);
	}

	public static void TrackPurchaseEvent(string productId, float price, int quantity, string currency)
	{
		Debug.Log("[AppsFlyer] purchase " + productId + " price=" + price + " quantity=" + quantity + " currency=" + currency);
	}

	public static void TrackVerifiedPurchaseEvent(string productId, float price, int quantity, string currency)
	{
		Debug.Log("[AppsFlyer] verified purchase " + productId + " price=" + price + " quantity=" + quantity + " currency=" + currency);
	}
}
