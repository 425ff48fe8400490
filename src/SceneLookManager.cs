// The look of the loaded level: its bricks (found by depth), their shared material instances coloured
// from the level's palette, the background colours (through BgControler), the background camera shown
// in the menus, and the white flash plane.
using System.Collections;
using UnityEngine;

public class SceneLookManager : MonoBehaviour
{
	private static SceneLookManager instance = null;
	public static SceneLookManager Instance
	{
		get {
			if( instance == null )
			{
				instance = FindObjectOfType(typeof(SceneLookManager)) as SceneLookManager;
				if( instance == null )
				{
					return null;
				}
			}
			return instance;
		}
	}

	public Material brickMaterial;
	public Camera bgCamera;
	public Renderer whitePlane;

	[System.NonSerialized]
	public Material defaultBrickMaterialInstance;
	[System.NonSerialized]
	public Material disabledBrickMaterialInstance;

	Brick[] bricks = new Brick[0];
	Color[] defaultBgColors;
	float whitePlaneAlpha;
	float whitePlaneFadeSpeed;

	void Awake()
	{
		defaultBrickMaterialInstance = new Material(brickMaterial);
		disabledBrickMaterialInstance = new Material(brickMaterial);
		whitePlane.enabled = false;
	}

	void Start()
	{
		GameColorManager.Instance.OnColorChanged += HandleOnColorChanged;
	}

	void HandleOnColorChanged()
	{
		defaultBrickMaterialInstance.color = GameColorManager.Instance.DefaultColor();
		disabledBrickMaterialInstance.color = GameColorManager.Instance.DisabledColor();
	}

	/// <summary>
	/// Gathers the loaded level's bricks by depth and gives them the default brick material.
	/// </summary>
	public void InitLevel(int levelID)
	{
		Brick[] found = FindObjectsOfType<Brick>();
		bricks = new Brick[found.Length];
		for (int i = 0; i < found.Length; i++)
		{
			bricks[found[i].arrayDepth] = found[i];
			found[i].GetComponent<Renderer>().sharedMaterial = defaultBrickMaterialInstance;
		}
	}

	public Brick GetBrickWithDepth(int depth)
	{
		if (depth < 0 || depth >= bricks.Length)
		{
			return null;
		}
		return bricks[depth];
	}

	/// <summary>
	/// Colour i goes to background theme i; the menu's own colours are kept for SetDefaultBgColor.
	/// </summary>
	public void SetBgColors(Color[] colors)
	{
		Material[] materials = BgControler.CurrentInstance.bgMaterials;
		if (defaultBgColors == null)
		{
			defaultBgColors = new Color[materials.Length];
			for (int i = 0; i < materials.Length; i++)
			{
				if (materials[i] != null) defaultBgColors[i] = materials[i].color;
			}
		}

		for (int i = 0; i < materials.Length && i < colors.Length; i++)
		{
			if (materials[i] != null) materials[i].color = colors[i];
		}
	}

	public void SetDefaultBgColor()
	{
		if (defaultBgColors != null)
		{
			SetBgColors(defaultBgColors);
		}
	}

	public void SetBgCameraActive(bool state)
	{
		bgCamera.enabled = state;
	}

	/// <summary>
	/// Flashes the white plane at the given alpha, fading it out at the given speed (alpha per second).
	/// </summary>
	public void ShowWhitePlane(float alpha, float fadeSpeed)
	{
		whitePlaneAlpha = alpha;
		whitePlaneFadeSpeed = fadeSpeed;
		StopCoroutine("FadeWhitePlane");
		StartCoroutine("FadeWhitePlane");
	}

	IEnumerator FadeWhitePlane()
	{
		Color c = Color.white;
		whitePlane.enabled = true;
		while (whitePlaneAlpha > 0)
		{
			c.a = whitePlaneAlpha;
			whitePlane.sharedMaterial.color = c;
			yield return null;
			whitePlaneAlpha -= Time.unscaledDeltaTime * whitePlaneFadeSpeed;
		}
		whitePlane.enabled = false;
	}
}
