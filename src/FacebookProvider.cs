// Stand-in for the Facebook provider of the plugin manager: no Facebook here, a like is logged.
using UnityEngine;

public static class FacebookProvider
{
	public static void FacebookLike()
	{
		Debug.Log("[Facebook] like");
	}

	public static void FacebookLike(string fbPageUrl)
	{
		Debug.Log("[Facebook] like " + fbPageUrl);
	}

	public static void FacebookLike(PMFBSite site)
	{
		Debug.Log("[Facebook] like " + site);
	}
}
