/*
 * Slides a UI RectTransform between the position it has in the scene (shown) and that position plus
 * hideDeltaPos (hidden), easing on real time as GuiAnim does, so it moves while the game is paused.
 */
using System;
using UnityEngine;

public class GuiRectAnim : MonoBehaviour
{
	public Vector2 hideDeltaPos;
	public float speed = 2f;
	public bool hideAtAwake;
	public bool show = true;
	[HideInInspector]
	public bool disableObjectOnHide;

	private RectTransform rectTrans;
	private Vector2 showPos, hidePos;
	private float tmpTime;
	private Action onDone;

	void Awake()
	{
		rectTrans = transform as RectTransform;
		showPos = rectTrans.anchoredPosition;
		hidePos = showPos + hideDeltaPos;
		if (hideAtAwake)
		{
			show = false;
			rectTrans.anchoredPosition = hidePos;
		}
		// Update runs only between Show or Hide and the arrival.
		enabled = false;
	}

	public void Show(Action cb = null)
	{
		gameObject.SetActive(true);
		Move(true, cb);
	}

	public void Hide(Action cb = null)
	{
		// A hidden object that is already off has nothing left to move.
		if (!gameObject.activeInHierarchy)
		{
			show = false;
			if (cb != null) cb();
			return;
		}
		Move(false, cb);
	}

	void Move(bool toShow, Action cb)
	{
		tmpTime = Time.realtimeSinceStartup;
		show = toShow;
		onDone = cb;
		enabled = true;
	}

	public void ShowImmediately()
	{
		gameObject.SetActive(true);
		show = true;
		enabled = false;
		rectTrans.anchoredPosition = showPos;
	}

	public void HideImmediately()
	{
		show = false;
		enabled = false;
		if (rectTrans) rectTrans.anchoredPosition = hidePos;
		if (disableObjectOnHide) gameObject.SetActive(false);
	}

	/// <summary>
	/// The Lerp factor grows with the time since Show or Hide, as in GuiAnim; within 0.01 of the
	/// target it snaps there, stops, turns the object off after a hide if asked, and calls back.
	/// </summary>
	void Update()
	{
		Vector2 target = show ? showPos : hidePos;
		if (Vector2.Distance(rectTrans.anchoredPosition, target) > 0.01f)
		{
			rectTrans.anchoredPosition = Vector2.Lerp(rectTrans.anchoredPosition, target, (Time.realtimeSinceStartup - tmpTime) * speed);
			return;
		}
		rectTrans.anchoredPosition = target;
		enabled = false;
		if (!show && disableObjectOnHide) gameObject.SetActive(false);
		Action cb = onDone;
		onDone = null;
		if (cb != null) cb();
	}
}
