/*
 * Scrolls a water texture vertically by moving the texture offset of one material instance that is
 * shared by all listed renderers.
 */
using UnityEngine;

public class WaterUVAnim : MonoBehaviour
{
	public Material waterSharedMaterial;
	public Renderer[] renderers;
	public float speed;
	
	private Vector2 uvV2;
	private Material materialInstance;

	private void Awake()
	{
		uvV2 = Vector2.zero;

		// The first renderer's per-renderer material becomes the shared instance, and every later
		// renderer is given that same instance.
		for (int i = 0; i < renderers.Length; ++i)
        {
			if (materialInstance == null)
            {
				materialInstance = renderers[i].material;
			}
			else
            {
				renderers[i].material = materialInstance;
			}
		}
		materialInstance.mainTextureOffset = uvV2;
	}

	private void OnDestroy()
	{
		Destroy(materialInstance);
	}

	private void Update()
	{
		// The offset grows without limit at speed units per second.
		uvV2.y += speed * Time.deltaTime;
		materialInstance.mainTextureOffset = uvV2;
	}
}
