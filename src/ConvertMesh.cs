/*
 * On Awake, passes every renderer on this object and its children to MaterialManager to share one
 * material.
 */
using UnityEngine;

public class ConvertMesh : MonoBehaviour
{
	void Awake()
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer> ();
		MaterialManager.Instance.ConvertObjectsToOneMaterial(renderers);
	}
}
