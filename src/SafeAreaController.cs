// Tells whether the screen is a tall, notched one (iPhone X class: longer than 2:1), for the layouts
// that stretch past its edges.
using UnityEngine;

public class SafeAreaController : MonoBehaviour
{
	private static SafeAreaController instance = null;
	public static SafeAreaController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(SafeAreaController)) as SafeAreaController;
			}
			return instance;
		}
	}

	public bool IsIphoneX
	{
		get { return Mathf.Max(Screen.width, Screen.height) > 2 * Mathf.Min(Screen.width, Screen.height); }
	}
}
