// Small helpers: numbers with thousands separators, and the transform, layer and renderer set-up of
// objects built in code (the shop slots).
using System.Globalization;
using UnityEngine;

public static class Utils
{
	/// <summary>12345 gives "12,345".</summary>
	public static string CommaSeperated(int value)
	{
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public static void SetLayerRecursive(Transform root, int layer)
	{
		GalmeLor.MoveToLayer(root, layer);
	}

	public static void ResetTransform(Transform trans)
	{
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
		trans.localScale = Vector3.one;
	}

	public static void AddMeshRenderer(GameObject go, Material material)
	{
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
	}
}
