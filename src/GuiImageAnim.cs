/*
 * Fades a UI Image (a board's dimmer) between the alpha it has in the scene (shown) and 0 (hidden),
 * on real time so it also fades while the game is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiImageAnim : MonoBehaviour
{
	public float fadeTime = .25f;
	[HideInInspector]
	public bool disableObjectOnHide;

	private Image image;
	private float showAlpha;
	private bool show;

	void Awake()
	{
		image = GetComponent<Image>();
		showAlpha = image.color.a;
		enabled = false;
	}

	public void Show()
	{
		gameObject.SetActive(true);
		show = true;
		enabled = true;
	}

	public void ShowWithoutAnim()
	{
		gameObject.SetActive(true);
		show = true;
		enabled = false;
		SetAlpha(showAlpha);
	}

	public void Hide()
	{
		show = false;
		if (gameObject.activeInHierarchy) enabled = true;
	}

	void Update()
	{
		float target = show ? showAlpha : 0f;
		float a = Mathf.MoveTowards(image.color.a, target, Time.unscaledDeltaTime / fadeTime);
		SetAlpha(a);
		if (a != target) return;
		enabled = false;
		if (!show && disableObjectOnHide) gameObject.SetActive(false);
	}

	void SetAlpha(float a)
	{
		Color c = image.color;
		c.a = a;
		image.color = c;
	}
}
