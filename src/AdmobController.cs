/*
 * Runs the game's AdMob ads. setupAdunit fills in the unit ids and starts the SDK. initAds then
 * builds and requests the banner, the interstitial and the rewarded video, so it must run after
 * setupAdunit. Every request goes through CreateRequest, which reads the stored consent when it is
 * called, so a changed consent applies from the next load on. The interstitial and the rewarded
 * video each request a new ad when one closes, and other code reaches this object through the
 * static instance set in Awake.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobController : MonoBehaviour
{
	/// <summary>
	/// Awake sets this, so the last AdmobController to wake is the one CUtils and the other callers
	/// use.
	/// </summary>
	public static AdmobController instance;

	public string bannerAdUnitId, bigBannerAdUnitId, interstitialAdUnitId, rewardedAdUnitId;
	// An interstitial that is not asked for now waits at least this long after the last one.
	public float interstitialInterval = 60;

	public BannerView bannerView;
	public BannerView bigBannerView;
	public InterstitialAd interstitial;
	public RewardBasedVideoAd rewardBasedVideo;
	/// <summary>
	/// This is the Time.time of the last interstitial shown. It starts at 0, so with an interval of
	/// 60 a call that is not forced shows nothing in the first 60 seconds of game time.
	/// </summary>
	private float lastInterstitialTime;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// initAds builds its ads from these ids, so this must run first.
	/// </summary>
	public void setupAdunit()
	{
		// Google's test units; a release build puts the game's own units here.
		bannerAdUnitId = "ca-app-pub-3940256099942544/6300978111";
		bigBannerAdUnitId = "ca-app-pub-3940256099942544/6300978111";
		interstitialAdUnitId = "ca-app-pub-3940256099942544/1033173712";
		rewardedAdUnitId = "ca-app-pub-3940256099942544/5224354917";
		MobileAds.Initialize("ca-app-pub-3940256099942544~3347511713");
	}

	/// <summary>
	/// Requests the banner, the interstitial and the rewarded video, non-personalised without consent.
	/// </summary>
	public void initAds()
	{
		bannerView = new BannerView(bannerAdUnitId, AdSize.SmartBanner, AdPosition.Bottom);
		bannerView.LoadAd(CreateRequest());

		interstitial = new InterstitialAd(interstitialAdUnitId);
		// Each load serves one show, so the next interstitial is requested as soon as this one
		// closes; otherwise IsLoaded would stay false after the first show.
		interstitial.OnAdClosed += (sender, args) => interstitial.LoadAd(CreateRequest());
		interstitial.LoadAd(CreateRequest());

		rewardBasedVideo = RewardBasedVideoAd.Instance;
		// The reward goes to GameController.instance, so that object must already be awake when a
		// video is shown.
		rewardBasedVideo.OnAdRewarded += (sender, reward) => GameController.instance.rewardImage();
		rewardBasedVideo.OnAdClosed += (sender, args) => RequestRewardBasedVideo();
		RequestRewardBasedVideo();
	}

	private AdRequest CreateRequest()
	{
		AdRequest.Builder builder = new AdRequest.Builder();
		// Consent is read for each request, so ads that are already loaded keep the old setting.
		// The extra npa=1 asks AdMob for non-personalised ads.
		if (!CUtils.GetGDPRConsent())
		{
			builder.AddExtra("npa", "1");
		}
		return builder.Build();
	}

	public void RequestRewardBasedVideo()
	{
		rewardBasedVideo.LoadAd(CreateRequest(), rewardedAdUnitId);
	}

	public void ShowRewardBasedVideo()
	{
		rewardBasedVideo.Show();
	}

	public void ShowInterstitial(bool now)
	{
		// The now flag skips only the interval, not the loaded check. For example, with an
		// interval of 60 and the last ad at 30 s, a call at 80 s with now false shows nothing,
		// while a call at 90 s shows one.
		if (interstitial.IsLoaded() && (now || Time.time - lastInterstitialTime >= interstitialInterval))
		{
			lastInterstitialTime = Time.time;
			interstitial.Show();
		}
	}

	public void ShowMopubBanner()
	{
		if (bigBannerView == null)
		{
			// The big banner is created and requested on the first show only, and later calls
			// reuse it; Hide does nothing before that first show.
			bigBannerView = new BannerView(bigBannerAdUnitId, AdSize.MediumRectangle, AdPosition.Center);
			bigBannerView.LoadAd(CreateRequest());
		}
		bigBannerView.Show();
	}

	public void HideMopubBanner()
	{
		if (bigBannerView != null)
		{
			bigBannerView.Hide();
		}
	}
}
