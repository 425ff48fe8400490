// Android facts for the plugin manager, read from Android's Java classes (off a device they answer 0).
using UnityEngine;

public class AndroidUtilitiesManager
{
	static AndroidUtilitiesManager instance;

	public static AndroidUtilitiesManager Instance
	{
		get
		{
			if (instance == null)
				instance = new AndroidUtilitiesManager();
			return instance;
		}
	}

	public int GetSDKVersion()
	{
		using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
			return version.GetStatic<int>("SDK_INT");
	}
}
