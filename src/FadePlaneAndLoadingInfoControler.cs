/*
 * The plane that fades over the screen while a level loads, with the loading progress on it. ready
 * is true while the plane fully covers the screen (LevelManager loads the scene behind it).
 */
using UnityEngine;
using UnityEngine.UI;

public class FadePlaneAndLoadingInfoControler : MonoBehaviour
{
	public Image fadePlane;
	public GameObject loadingInfoObject;
	public Image progressBar;

	[HideInInspector]
	public bool ready;

	private float targetAlpha, fadeSpeed;

	private static FadePlaneAndLoadingInfoControler instance = null;
	public static FadePlaneAndLoadingInfoControler Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(FadePlaneAndLoadingInfoControler)) as FadePlaneAndLoadingInfoControler;
				if (instance == null)
				{
					return null;
				}
			}
			return instance;
		}
	}

	void Awake()
	{
		enabled = false;
	}

	/// <summary>
	/// Fades the plane in over time seconds; ready turns true when it is opaque.
	/// </summary>
	public void Show(float time)
	{
		Fade(1f, time);
	}

	/// <summary>
	/// Fades the plane out over time seconds and turns it off at the end.
	/// </summary>
	public void Hide(float time)
	{
		Fade(0f, time);
	}

	void Fade(float alpha, float time)
	{
		ready = false;
		targetAlpha = alpha;
		fadeSpeed = 1f / time;
		fadePlane.gameObject.SetActive(true);
		enabled = true;
	}

	public void ShowImmediately()
	{
		fadePlane.gameObject.SetActive(true);
		SetAlpha(1f);
		targetAlpha = 1f;
		ready = true;
		enabled = false;
	}

	public void ShowProgress(float progress)
	{
		loadingInfoObject.SetActive(true);
		progressBar.fillAmount = progress;
	}

	public void HideProgress()
	{
		loadingInfoObject.SetActive(false);
	}

	void Update()
	{
		float a = Mathf.MoveTowards(fadePlane.color.a, targetAlpha, fadeSpeed * Time.unscaledDeltaTime);
		SetAlpha(a);
		if (a != targetAlpha) return;
		enabled = false;
		if (targetAlpha > 0f) ready = true;
		else fadePlane.gameObject.SetActive(false);
	}

	void SetAlpha(float a)
	{
		Color c = fadePlane.color;
		c.a = a;
		fadePlane.color = c;
	}
}
