// Stand-in for the plugin manager's cloud save: there is no cloud here, so it is never available, the
// game keeps its data in ObscuredPrefs, nothing is stored in it and it never loads.
using UnityEngine;

namespace PM
{
	public static class CloudSave
	{
		public static bool isAvailable = false;

		public static event AdAction LoadCompleteHandler;

		public static void SetInt(string key, int val)
		{
		}

		public static int GetInt(string key, int val)
		{
			return val;
		}

		public static void SetString(string key, string val)
		{
		}

		public static string GetString(string key, string val)
		{
			return val;
		}

		public static void Synchronize()
		{
			Debug.Log("CloudSave.Synchronize: no cloud save available");
		}
	}
}
