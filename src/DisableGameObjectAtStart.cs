/*
 * Deactivates its own GameObject in Start, after every Awake has run.
 */
using UnityEngine;

public class DisableGameObjectAtStart : MonoBehaviour
{
	void Start()
	{
		gameObject.SetActive (false);
	}
}
