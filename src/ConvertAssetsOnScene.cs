/*
 * Bakes flat-coloured materials into a palette texture. For each mesh in the scene, each submesh
 * whose material has a colour but no main texture gets its vertex UVs pointed at the palette entry
 * nearest that colour. The mesh is then collapsed to one submesh drawn with sharedMaterial.
 */
using System.Collections.Generic;
using UnityEngine;


public class ConvertAssetsOnScene : MonoBehaviour
{
	public Texture2D mapTexture;
	public Material sharedMaterial;

	public List<ColorUvPair> colorUvPairs;

	public struct ColorUvPair {
		public Color color;
		public Vector2 uv;



	}

	void ConvertMeshes()
	{
		var meshFilters = FindObjectsOfType<MeshFilter>();

		foreach (var meshFilter in meshFilters) {

			var mesh = meshFilter.mesh;
			var meshRenderer = meshFilter.GetComponent<MeshRenderer>();

			if (mesh == null || meshRenderer == null) {
				Debug.LogWarning(meshFilter.gameObject.name + " has either no mesh or mesh renderer, skipping.");
				continue;
			}

			var materialCount = meshRenderer.materials.Length;
			var subMeshCount = mesh.subMeshCount;

			// Submeshes pair with materials by index, so a count mismatch skips the whole object.
			if (subMeshCount != materialCount) {
				Debug.LogWarning(meshFilter.gameObject.name + ": subMeshCount doesn't match materialCount, skipping.");
				continue;
			}

			var originalUVs = mesh.uv;
			// A colour-only mesh may come without a UV channel; it gets one UV per vertex.
			if (originalUVs.Length == 0) originalUVs = new Vector2[mesh.vertexCount];

			for (int subMeshIndex = 0; subMeshIndex < materialCount; subMeshIndex++) {

				var material = meshRenderer.materials[subMeshIndex];

				if (!material.HasProperty("_Color")) {
					continue;
				}

				// Textured submeshes keep their original UVs.
				if (material.HasProperty("_MainTex") && material.mainTexture != null) {
					continue;
				}

				var triangles = mesh.GetTriangles(subMeshIndex);
				var uv = GetTextureCoords(material.color);

				// A vertex shared by several submeshes keeps the UV of the last submesh that
				// writes it.
				foreach (var index in triangles) {
					originalUVs[index] = uv;
				}

			}

			meshRenderer.sharedMaterials = new Material[]{sharedMaterial};

			// Uses the edited UVs and a single submesh, holding every submesh's triangles, to match the
			// one shared material.
			var allTriangles = mesh.triangles;
			mesh.subMeshCount = 1;
			mesh.triangles = allTriangles;
			mesh.uv = originalUVs;

		}
	}

	/// <summary>
	/// Picks the pair with the smallest sum of absolute R, G and B differences, ignoring alpha; on
	/// a tie the earlier pair is kept. Red (1,0,0) scores 0.2 against (0.9,0.1,0) and 2 against
	/// white, so the first wins. Needs at least one pair.
	/// </summary>
	Vector2 GetTextureCoords(Color color)
	{
		var minDist = float.PositiveInfinity;
		var uv = colorUvPairs[0].uv;

		for (int i = 0; i < colorUvPairs.Count; i++) {

			var dist = Mathf.Abs(color.r - colorUvPairs[i].color.r) + Mathf.Abs(color.g - colorUvPairs[i].color.g) + Mathf.Abs(color.b - colorUvPairs[i].color.b);

			if (dist < minDist) {
				minDist = dist;
				uv = colorUvPairs[i].uv;
			}

		}

		return uv;
	}
}
