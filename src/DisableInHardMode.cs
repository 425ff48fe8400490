/*
 * Deactivates its GameObject in Start when GameManager reports hard mode is on.
 */
using UnityEngine;

public class DisableInHardMode : MonoBehaviour
{
	void Start ()
	{
		if (GameManager.Instance.UseHardMode)
			gameObject.SetActive (false);
	}
}
