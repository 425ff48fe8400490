/*
 * Shows one tutorial clip on a panel that either plays a video or shows a static image, depending
 * on VideoTutorialController.UseStaticImages. Initialize works out the off-screen positions and,
 * for video, binds a new render texture to both the player and the RawImage. SetData loads the
 * clip or sprite and the caption; the slide methods move the panel and start playback once the
 * slide-in ends.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static SafeAreaController;

public class VideoTutorialSubPanel : VideoTutorialSubPanelBase
{
	#region References

	[SerializeField, UsedImplicitly] private VideoPlayer videoPlayer;
	[SerializeField, UsedImplicitly] private Image staticImageForLowMemory;
	[SerializeField, UsedImplicitly] private Text text;
	
	#endregion

	protected override void Awake()
	{
		// When every clip has already been seen, initialization waits until ShowExplicit calls
		// Initialize.
		if (!VideoTutorialController.AllClipsShown)
		{
			Initialize();
		}
	}
	
	public override void Initialize()
	{
		if (initialized)
		{
			return;
		}
		
		initialized = true;
		ShowButton(false);

		// The slide distance is the canvas width, so a panel at offscreenLeft or offscreenRight
		// lies just outside the visible area.
		float width = GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect.width;
		if (Instance.IsIphoneX)
		{
			width = 1125;
		}
		offscreenLeft = new Vector3(-width, 0f, 0f);
		offscreenRight = new Vector3(width, 0f, 0f);

		if (VideoTutorialController.UseStaticImages)
		{
			videoPlayer.gameObject.SetActive(false);
		}
		else
		{
			staticImageForLowMemory.gameObject.SetActive(false);

			var player = GetComponentInChildren<VideoPlayer>();
			var image = GetComponentInChildren<RawImage>();
			// A fixed-size texture is created per panel, so each of the two alternating panels
			// renders its video separately.
			var renderTexture = new RenderTexture(870, 1024, 0, RenderTextureFormat.ARGB32);
			image.texture = renderTexture;
			player.targetTexture = renderTexture;
		}
	}

	private void OnDestroy()
	{
		// The render texture made in Initialize belongs to this panel alone.
		if (initialized && !VideoTutorialController.UseStaticImages)
		{
			Destroy(videoPlayer.targetTexture);
		}
	}

	public override void SetData(VideoTutorialController.TutorialClipData clipData, string description)
	{
		if (VideoTutorialController.UseStaticImages)
		{
			staticImageForLowMemory.sprite = clipData.staticImage;
		}
		else
		{		
			videoPlayer.clip = clipData.clip;
			// A null clip can occur after the controller's Awake has unloaded clips, so Prepare is
			// only called when a clip is set.
			if (videoPlayer.clip != null)
			{
				videoPlayer.Prepare();
			}
		}
		
		text.text = description;
	}
	
	public override void SlideIn(Action callback = null)
	{
		gameObject.SetActive(true);

		transform.localPosition = offscreenRight;

		LeanTween.moveLocal(gameObject, basePos, 1.0f)
			.setEaseInOutCubic()
			.setOnComplete(() =>
			{
				// If preparation has not finished when the slide ends, PlayVideo starts playback
				// once it completes.
				if (!VideoTutorialController.UseStaticImages)
				{
					if (videoPlayer.isPrepared)
					{
						videoPlayer.Play();
					}
					else
					{
						videoPlayer.prepareCompleted += PlayVideo;
					}
				}
				callback?.Invoke();
			});
	}

	public override void SlideInLeft(Action callback = null)
	{
		gameObject.SetActive(true);

		transform.localPosition = offscreenLeft;

		LeanTween.moveLocal(gameObject, basePos, 1.0f)
			.setEaseInOutCubic()
			.setOnComplete(() =>
			{
				if(!VideoTutorialController.UseStaticImages)
				{ 
					if (videoPlayer.isPrepared)
					{
						videoPlayer.Play();
					}
					else
					{
						videoPlayer.prepareCompleted += PlayVideo;
					}
				}
				callback?.Invoke();
			});
	}

	/// <summary>
	/// Removes itself from prepareCompleted after playing, so each subscription plays the video
	/// only once.
	/// </summary>
	public void PlayVideo(VideoPlayer source)
	{
		source.Play();
		source.prepareCompleted -= PlayVideo;
	}
	
	public override void SlideOut(Action callback = null)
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

	public override void SlideOutRight(Action callback = null)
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
}
