/*
 * The hand that shows where to tap before a level starts: it taps up and down over its place in
 * the scene while shown, on real time.
 */
using UnityEngine;

public class HandAnim : MonoBehaviour
{
	public float amplitude = 20f;
	public float tapsPerSecond = 1.5f;

	private Vector3 startPos;

	public void Init()
	{
		startPos = transform.localPosition;
		Hide();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		transform.localPosition = startPos;
	}

	void Update()
	{
		transform.localPosition = startPos + Vector3.up * amplitude * Mathf.Abs(Mathf.Sin(Time.unscaledTime * tapsPerSecond * Mathf.PI));
	}
}
