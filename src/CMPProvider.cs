// Stand-in for the CMP SDK's start-up: nothing to connect to here, so the call is printed to the log.
using UnityEngine;

public static class CMPProvider
{
	public static void InitCMP()
	{
		Debug.Log("[CMP] InitCMP");
	}
}
