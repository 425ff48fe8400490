// Stand-in for the observer of launches from a Facebook notification: there is no Facebook app here, so
// the game never starts from one and LaunchedAfterFBNotifcationEvent is never raised.
using UnityEngine;

public class FBNotificationObserver : MonoBehaviour
{
	public event AdAction LaunchedAfterFBNotifcationEvent;

	void Start()
	{
		Debug.Log("[FBNotificationObserver] no launch from a Facebook notification");
	}
}
