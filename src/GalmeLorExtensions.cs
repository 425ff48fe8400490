/*
 * Extension methods for shuffling a list, switching an object between two layers and a membership
 * test on IList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

static class GalmeLorExtensions
{
	/// <summary>
	/// Fisher–Yates shuffle in place: walks n down from the end and swaps each slot with a random
	/// index from 0 to n.
	/// </summary>
	public static void Randomize<T> (this IList<T> list)
	{
		System.Random rng = new System.Random ();

		int n = list.Count;
		while (n > 1)
		{
			n--;
			int k = rng.Next (n + 1);
			var value = list [k];
			list [k] = list [n];
			list [n] = value;
		}
	}

	/// <summary>
	/// Changes only the layer of the object and all its children, never activeSelf.
	/// </summary>
	public static void SetActiveOnLayer (this GameObject obj, bool active)
	{
		if (active) {
			GalmeLor.MoveToLayer(obj.transform, LayerMask.NameToLayer("Obstacles"));
		}
		else {
			GalmeLor.MoveToLayer(obj.transform, LayerMask.NameToLayer("Disabled"));
		}
	}

	public static bool Contains<T> (this IList<T> list, T obj)
	{
		return list.Contains (obj);
	}
}
