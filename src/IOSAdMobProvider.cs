// Stand-in for the ad networks behind the plugin manager (AdMob and the rest): interstitials and rewarded
// videos load a moment after they are asked for; a shown ad closes, and a shown video reports watched,
// after a few seconds. Tests may make shown videos fail or be cancelled (failVideos, cancelVideos).
using System.Collections;
using UnityEngine;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]

/// <summary>
/// The interstitial and the rewarded video each move through idle, loading, cached and shown. One
/// show spends a cached ad, so callers must cache again before the next show.
/// </summary>
public class IOSAdMobProvider : MonoBehaviour
{
	const string Network = "AdMob";
	const float LoadSeconds = 1f;
	const float ShowSeconds = 3f;

	/// <summary>
	/// Only Initialize sets this, so it stays null until some caller initializes a provider.
	/// </summary>
	public static IOSAdMobProvider Instance;

	/// <summary>
	/// Both flags are read when a shown video ends. failVideos is checked first, so with both set
	/// the video fails.
	/// </summary>
	internal bool failVideos;
	internal bool cancelVideos;

	/// <summary>
	/// The loading flags turn a repeated cache request into a no-op while a load is under way.
	/// </summary>
	bool interstitialCached, interstitialLoading, videoCached, videoLoading;

	public event AdAction AdFailEvent;
	public event AdAction EndOfAdEvent;
	public event AdActionString InterstitialCachedSuccessfulEvent;
	public event AdActionDoubleString GetInterstitialRequestEvent;
	public event AdActionString InterstitialDisplayEvent;
	public event AdActionString InterstitialClickedEvent;
	public event AdActionInt VideoWatchedWithSuccessEvent;
	public event AdAction VideoWatchingCaneceledEvent;
	public event AdAction FailWhileWathchingVideoEvent;
	public event AdActionString VideoCachedSuccessfulEvent;
	public event AdActionDoubleString GetVideoRequestEvent;
	public event AdActionString VideoDisplayEvent;
	public event AdActionString VideoClickEvent;

	public void Initialize(Transform parent, string[] ids)
	{
		Instance = this;
		transform.parent = parent;
		Debug.Log("[Ads] init " + string.Join(", ", ids));
	}

	public bool IsInterstitialCached()
	{
		return interstitialCached;
	}

	public void CacheInterstitial(string variant)
	{
		if (interstitialCached || interstitialLoading)
			return;
		interstitialLoading = true;
		if (GetInterstitialRequestEvent != null)
			GetInterstitialRequestEvent(Network, variant);
		StartCoroutine(LoadInterstitial());
	}

	IEnumerator LoadInterstitial()
	{
		// Real-time waits keep loading and showing going while Time.timeScale is 0, as during a
		// pause.
		yield return new WaitForSecondsRealtime(LoadSeconds);
		interstitialLoading = false;
		interstitialCached = true;
		if (InterstitialCachedSuccessfulEvent != null)
			InterstitialCachedSuccessfulEvent(Network);
	}

	public void ShowAd(string variant)
	{
		// Without a cached interstitial, the failure is reported at once and nothing is shown.
		if (!interstitialCached)
		{
			if (AdFailEvent != null)
				AdFailEvent();
			return;
		}
		// The flag is cleared before the show starts, so a second ShowAd during the three seconds
		// fails instead of showing twice.
		interstitialCached = false;
		StartCoroutine(ShowInterstitial(variant));
	}

	IEnumerator ShowInterstitial(string variant)
	{
		Debug.Log("[Ads] interstitial shown: " + variant);
		if (InterstitialDisplayEvent != null)
			InterstitialDisplayEvent(Network);
		yield return new WaitForSecondsRealtime(ShowSeconds);
		if (EndOfAdEvent != null)
			EndOfAdEvent();
	}

	public bool IsVideoAvailable()
	{
		return videoCached;
	}

	public void CacheVideo(string variant)
	{
		if (videoCached || videoLoading)
			return;
		videoLoading = true;
		if (GetVideoRequestEvent != null)
			GetVideoRequestEvent(Network, variant);
		StartCoroutine(LoadVideo());
	}

	IEnumerator LoadVideo()
	{
		yield return new WaitForSecondsRealtime(LoadSeconds);
		videoLoading = false;
		videoCached = true;
		if (VideoCachedSuccessfulEvent != null)
			VideoCachedSuccessfulEvent(Network);
	}

	public void ShowVideoForCoin(string variant)
	{
		// A missing video is reported through the same event as a video that fails while playing;
		// AdFailEvent is not raised here.
		if (!videoCached)
		{
			if (FailWhileWathchingVideoEvent != null)
				FailWhileWathchingVideoEvent();
			return;
		}
		videoCached = false;
		StartCoroutine(ShowVideo(variant));
	}

	IEnumerator ShowVideo(string variant)
	{
		Debug.Log("[Ads] rewarded video shown: " + variant);
		if (VideoDisplayEvent != null)
			VideoDisplayEvent(Network);
		yield return new WaitForSecondsRealtime(ShowSeconds);
		// The outcome is chosen after the wait, so flags set while the video plays still decide
		// it.
		if (failVideos)
		{
			if (FailWhileWathchingVideoEvent != null)
				FailWhileWathchingVideoEvent();
		}
		else if (cancelVideos)
		{
			if (VideoWatchingCaneceledEvent != null)
				VideoWatchingCaneceledEvent();
		}
		else if (VideoWatchedWithSuccessEvent != null)
		{
			// The reward passed to listeners is always 1.
			VideoWatchedWithSuccessEvent(1);
		}
	}
}
