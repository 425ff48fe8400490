// Base of the level scene's elements: one that allows it is switched off once no camera sees it
// (DisableOnInvivibleHelper asks).
using UnityEngine;

public class SceneElementBase : MonoBehaviour
{
	public bool disableAfterBecameInvisible;

	public void DisableOnInvisible()
	{
		gameObject.SetActive(false);
	}
}
