// One shared material for the scenes' plain objects (their colours sit in their meshes' UVs on its
// atlas), so they draw together: objects marked ConvertMesh, and each level scene (MaterialChanger).
using UnityEngine;

public class MaterialManager : MonoBehaviour
{
	private static MaterialManager instance = null;
	public static MaterialManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(MaterialManager)) as MaterialManager;
			}
			return instance;
		}
	}

	public Material sharedMaterial;

	public void ConvertObjectsToOneMaterial(Renderer[] renderers)
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sharedMaterials = new Material[] { sharedMaterial };
		}
	}

	/// <summary>Converts the renderers of the level scene being loaded.</summary>
	public void ConvertMaterials()
	{
		string sceneName = LevelManager.Instance.currentLevelInfo.sceneName;
		foreach (MeshRenderer renderer in FindObjectsOfType<MeshRenderer>())
		{
			if (renderer.gameObject.scene.name == sceneName)
			{
				ConvertObjectsToOneMaterial(new Renderer[] { renderer });
			}
		}
	}
}
