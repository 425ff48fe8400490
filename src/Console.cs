// The plugin manager's on-screen log console of its debug mode. The player draws no screen and the log
// already goes to standard output, so the console only marks that it exists.
using UnityEngine;

public class Console : MonoBehaviour
{
	public static bool isInstance;

	void Awake()
	{
		isInstance = true;
	}

	void OnDestroy()
	{
		isInstance = false;
	}
}
