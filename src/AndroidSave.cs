// Stand-in for the Android cloud save (Play Games saved games): no service here, so it is not available.
using UnityEngine;

public static class AndroidSave
{
	public static bool isAvalible = false;

	public static void ResetAllValues()
	{
		Debug.Log("AndroidSave.ResetAllValues: no cloud save available");
	}

	public static void Synchronize()
	{
		Debug.Log("AndroidSave.Synchronize: no cloud save available");
	}
}
