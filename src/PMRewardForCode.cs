// Redeem codes of the plugin manager. GetProfile asks the redeem-code server (its URL is the config's
// PM_REDEEM_CODE_URL) for the game profile stored under a code; the answer comes later through
// GetProfileSuccessEvent (the profile's JSON) or FailToGetProfileEvent (the server's error code or the network error).
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class PMRewardForCode : MonoBehaviour
{
	static PMRewardForCode instance;

	public static event AdActionString GetProfileSuccessEvent;

	public static event AdActionString FailToGetProfileEvent;

	public static event AdAction<string, int> GetRewardSuccessEvent;

	public static event AdActionString FailToGetRewardEvent;

	public static void InitIfDoesntExist(Transform parent)
	{
		if (instance != null)
			return;
		instance = new GameObject("PMRewardForCode", typeof(PMRewardForCode)).GetComponent<PMRewardForCode>();
		instance.transform.parent = parent;
	}

	/// Asks the person for a reward code in a native prompt: there is none here, so no code comes and no reward.
	public static void GetRewardForCode()
	{
		Debug.Log("[PMRewardForCode] no native prompt for a reward code here");
	}

	public static void GetProfile(string code)
	{
		instance.StartCoroutine(instance.RequestProfile(code));
	}

	IEnumerator RequestProfile(string code)
	{
		WWW www = new WWW(PluginManager.GetParameter("PM_REDEEM_CODE_URL") + "?code=" + WWW.EscapeURL(code));
		yield return www;
		Dictionary<string, object> answer = www.error == null ? Json.Deserialize(www.text) as Dictionary<string, object> : null;
		if (answer != null && answer.ContainsKey("profile"))
		{
			if (GetProfileSuccessEvent != null)
				GetProfileSuccessEvent(Json.Serialize(answer["profile"]));
		}
		else if (FailToGetProfileEvent != null)
		{
			FailToGetProfileEvent(answer != null && answer.ContainsKey("error") ? answer["error"].ToString() : www.error);
		}
	}
}
