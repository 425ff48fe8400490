/*
 * Static helpers for recursive layer assignment, a signed 2D angle, real-time waits that ignore
 * Time.timeScale, and device traits from screen size and system memory. Screen proportion and
 * low-memory results are computed once and cached in static fields.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
public class GalmeLor : MonoBehaviour
{
	static float screenProportiesNormalizedFactor = -1;
	static bool checkDeviceMemory = true;
	private static bool isLowMemoryDevice = false;

	void Awake() {
	}
	
	public static void MoveToLayer(Transform root, int layer)
	{
		root.gameObject.layer = layer;
		foreach (Transform child in root)
			MoveToLayer(child, layer);
	}
	
	/// <summary>
	/// Atan2(x, y) measures each angle from the +y axis; the difference is negated, converted to
	/// degrees and wrapped into -180..180. For v0 = (0,1) and v1 = (1,0): 0 and pi/2, so angle = -90.
	/// </summary>
	public float GetVectorsAngle2D(Vector2 v0, Vector2 v1)
	{
		float v0Angle = Mathf.Atan2(v0.x, v0.y);
		float v1Angle = Mathf.Atan2(v1.x, v1.y);
		
		float angle = (v1Angle - v0Angle) * -Mathf.Rad2Deg;
		if (angle > 180)
			return angle - 360;
		else
			if (angle < -180)
				return angle + 360;
		return angle;
	}
	
	public static Coroutine WaitForRealSeconds(MonoBehaviour behaviour, float seconds)
	{
		return behaviour.StartCoroutine (WaitForRealSecondsIEnumerator (seconds));
	}
	
	/// <summary>
	/// Yields once per frame until realtimeSinceStartup passes the end time, so pausing with
	/// timeScale does not lengthen the wait.
	/// </summary>
	static IEnumerator WaitForRealSecondsIEnumerator (float seconds)
	{
		float endRealTime = Time.realtimeSinceStartup + seconds;
		while (endRealTime > Time.realtimeSinceStartup)
		{
			yield return 1;
		}
	}
	
	IEnumerator WaitOneRealSecond()
	{
		yield return StartCoroutine (WaitForRealSecondsIEnumerator (1));
	}
	
	#region S - parameters

	/// <summary>
	/// -1 marks the value as not yet computed; it is computed once, from the long side over the
	/// short side, so later rotation does not change it.
	/// </summary>
	public static float ScreenProportiesNormalizedFactor
	{
		get
		{
			if (screenProportiesNormalizedFactor == -1)
			{
				int x = Screen.width;
				int y = Screen.height;
				if (x < y)
				{
					x = y;
					y = Screen.width;
				}
				// Maps 4:3 to 4/3*2.25-3 = 0 and 16:9 to 16/9*2.25-3 = 1, so wider screens give
				// larger values.
				screenProportiesNormalizedFactor = (float)x / y * 2.25f - 3f; // 4:3 = 0, 16:9 = 1
			}
			return screenProportiesNormalizedFactor;
		}
	}

	public static bool IsSlowDevice
	{
		get
		{
			return false;
		}
	}
	
	public static bool IsVeryFastDevice
	{
		get
		{
			return false;
		}
	}
	
	/// <summary>
	/// Both sides must exceed the limits: 1536x2048 counts, 768x1024 does not.
	/// </summary>
	public static bool IsRetinaDevice
	{
		get
		{
			if (Mathf.Min(Screen.width, Screen.height) > 768 && Mathf.Max(Screen.width, Screen.height) > 1024)
				return true;
			else
				return false;
		}
	}
	
	#endregion
	
	/// <summary>
	/// systemMemorySize is in megabytes, so devices under 900 MB count as low memory; the result is
	/// checked once and cached.
	/// </summary>
	public static bool IsLowMemoryDevice
		
	{
		get
		{
			if (checkDeviceMemory)
			{
				checkDeviceMemory = false;
				isLowMemoryDevice = false;
				
				if (SystemInfo.systemMemorySize < 900)
					isLowMemoryDevice = true;
			}
			return isLowMemoryDevice;
		}
	}
	
	public static bool IsIPadDevice()
	{
		return false;
	}
}
