/*
 * When this renderer is no longer seen by any camera, asks the nearest parent SceneElementBase to
 * disable itself, only if that element allows it; a missing parent is logged as an error.
 */
using UnityEngine;

public class DisableOnInvivibleHelper : MonoBehaviour
{
	SceneElementBase seb;

	void Awake ()
	{
		seb = GetComponentInParent<SceneElementBase> ();
	}

	void OnBecameInvisible ()
	{
		if (seb == null)
		{
			Debug.LogError("name = " + name + ", (seb==null) = ");
			return;
		}
		if (seb.disableAfterBecameInvisible)
		{
			seb.DisableOnInvisible ();
		}
	}
}
