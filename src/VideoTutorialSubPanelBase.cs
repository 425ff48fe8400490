/*
 * Base panel for the video tutorial, which specific panels use directly. It computes off-screen
 * positions from the canvas width once, and slides the panel in or out over one second with
 * LeanTween. Slide-outs deactivate the object when they finish. Callers pass callbacks that run at
 * the end of each tween; the controller uses them to unlock input.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using static SafeAreaController;

public class VideoTutorialSubPanelBase : MonoBehaviour
{
	protected readonly Vector3 basePos = Vector3.zero;
	protected Vector3 offscreenLeft;
	protected Vector3 offscreenRight;
	
	/// <summary>
	/// Makes Initialize run only once, whether it is called from Awake or from
	/// VideoTutorialController.ShowExplicit.
	/// </summary>
	protected bool initialized;
	
	[SerializeField, UsedImplicitly] private GameObject button;

	protected virtual void Awake()
	{
		if (!VideoTutorialController.AllClipsShown)
		{
			Initialize();
		}
	}
	
	public virtual void Initialize()
	{
		if (initialized)
		{
			return;
		}
		
		initialized = true;
		
		float width = GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect.width;
		// Instance is SafeAreaController.Instance, through the static using.
		if (Instance.IsIphoneX)
		{
			width = 1125;
		}
		offscreenLeft = new Vector3(-width, 0f, 0f);
		offscreenRight = new Vector3(width, 0f, 0f);
	}

	/// <summary>
	/// Does nothing here, since specific panels carry their own content; VideoTutorialSubPanel
	/// overrides it.
	/// </summary>
	public virtual void SetData(VideoTutorialController.TutorialClipData clip, string description)
	{
		
	}
	
	/// <summary>
	/// Starts from offscreenRight, so the panel enters moving leftward.
	/// </summary>
	public virtual void SlideIn(Action callback = null)
	{
		gameObject.SetActive(true);

		transform.localPosition = offscreenRight;

		LeanTween.moveLocal(gameObject, basePos, 1.0f)
			.setEaseInOutCubic()
			.setOnComplete(() =>
			{
				callback?.Invoke();
			});
	}

	public virtual void SlideInLeft(Action callback = null)
	{
		gameObject.SetActive(true);

		transform.localPosition = offscreenLeft;

		LeanTween.moveLocal(gameObject, basePos, 1.0f)
			.setEaseInOutCubic()
			.setOnComplete(() =>
			{
				callback?.Invoke();
			});
	}
	
	/// <summary>
	/// Leaves toward offscreenLeft, the same direction a forward SlideIn moves.
	/// </summary>
	public virtual void SlideOut(Action callback = null)
	{
		transform.localPosition = basePos;

		LeanTween.moveLocal(gameObject, offscreenLeft, 1.0f)
			.setEaseInOutCubic()
			.setOnComplete(() =>
			{
				gameObject.SetActive(false);
				callback?.Invoke();
			});
	}

	public virtual void SlideOutRight(Action callback = null)
	{
		transform.localPosition = basePos;

		LeanTween.moveLocal(gameObject, offscreenRight, 1.0f)
			.setEaseInOutCubic()
			.setOnComplete(() =>
			{
				gameObject.SetActive(false);
				callback?.Invoke();
			});
	}
	
	public void ShowImmediately()
	{
		transform.localPosition = basePos;
		gameObject.SetActive(true);
	}
	
	public void HideImmediately()
	{
		gameObject.SetActive(false);
	}
	
	public void ShowButton(bool show)
	{
		button.SetActive(show);
	}
	
}
