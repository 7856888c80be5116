// Stand-in for the Google Mobile Ads SDK: no ads are fetched. An ad is ready a second of game time after its
// request, shows as one printed line (marked non-personalised where the request asks for it) and fires its
// events; the rewarded video pays its reward when shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) { }
	}

	public class AdRequest
	{
		internal Dictionary<string, string> extras = new Dictionary<string, string>();

		public class Builder
		{
			private AdRequest request = new AdRequest();
			public Builder AddExtra(string key, string value) { request.extras[key] = value; return this; }
			public AdRequest Build() { return request; }
		}
	}

	public class Reward : EventArgs
	{
		public string Type = "unlock";
		public double Amount = 1;
	}

	public enum AdPosition { Bottom, Center }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize { name = "banner" }, MediumRectangle = new AdSize { name = "big banner" };
		internal string name;
	}

	public class Ad
	{
		protected string adUnitId;
		private AdRequest request;
		private float readyAt;
		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request)
		{
			this.request = request;
			readyAt = Time.time + 1;
		}

		public bool IsLoaded() { return request != null && Time.time >= readyAt; }

		protected void Print(string what)
		{
			string npa;
			Console.WriteLine(what + (request.extras.TryGetValue("npa", out npa) && npa == "1" ? " (non-personalised)" : string.Empty));
		}

		protected void Close()
		{
			request = null;
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}

	public class BannerView : Ad
	{
		private AdSize size;
		public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; this.size = size; }
		public void Show() { Print(size.name + " shown: " + adUnitId); }
		public void Hide() { Console.WriteLine(size.name + " hidden: " + adUnitId); }
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void Show()
		{
			if (!IsLoaded()) return;
			Print("interstitial shown: " + adUnitId);
			Close();
		}
	}

	public class RewardBasedVideoAd : Ad
	{
		// Each call gives a new video, so a scene loaded again keeps no handlers of the one before.
		public static RewardBasedVideoAd Instance { get { return new RewardBasedVideoAd(); } }
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			LoadAd(request);
		}

		public void Show()
		{
			if (!IsLoaded()) return;
			Print("rewarded video shown: " + adUnitId);
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
			Close();
		}
	}
}
