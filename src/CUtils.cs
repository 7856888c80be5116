/*
 * Static helpers over PlayerPrefs, the ads and the store links. Flags are stored as the ints 1 or
 * 0 under fixed keys. Ad calls go through AdmobController.instance and skip showing once ads are
 * removed. Store links follow ConfigController's store flags. The setters don't save, so a caller
 * must save afterwards, as ButtonGPDRToggle does with PlayerPrefs.Save.
 */
using UnityEngine;

public static class CUtils
{
	/// <summary>
	/// The rate dialog is offered at most this many times, enough for completions 5 to 8 and one more.
	/// </summary>
	public const int MAX_RATE_PROMPT = 5;

	public static bool GetBool(string key, bool defaultValue = false)
	{
		// Any stored value other than 1, such as 2, reads as false; a missing key gives the
		// default.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static void SetAgreedTOS()
	{
		SetBool("agreed_tos", true);
	}

	public static bool IsAgreedTOS()
	{
		return GetBool("agreed_tos");
	}

	public static void SetGDPRApplicable(bool applicable)
	{
		SetBool("gdpr_applicable", applicable);
	}

	public static bool IsGDPRApplicable()
	{
		return GetBool("gdpr_applicable");
	}

	public static void SetGDPRConsent(bool consent)
	{
		SetBool("gdpr_consent", consent);
	}

	public static bool GetGDPRConsent()
	{
		return GetBool("gdpr_consent");
	}

	public static void SetRateGame()
	{
		SetBool("rate_game", true);
	}

	public static bool IsGameRated()
	{
		return GetBool("rate_game");
	}

	public static void addRatePromptCount()
	{
		// A missing count reads as 0, so the first call stores 1.
		PlayerPrefs.SetInt("rate_prompt_count", PlayerPrefs.GetInt("rate_prompt_count") + 1);
	}

	public static bool IsPromptRateMax()
	{
		// After the fifth call to addRatePromptCount the count is 5, and this returns true from
		// then on.
		return PlayerPrefs.GetInt("rate_prompt_count") >= MAX_RATE_PROMPT;
	}

	public static void SetRemoveAds(bool removed)
	{
		SetBool("NOADS", removed);
	}

	public static bool IsAdsRemoved()
	{
		return GetBool("NOADS");
	}

	public static void SetUnlockAll(bool unlocked)
	{
		SetBool("unlock_all", unlocked);
	}

	public static bool IsUnlockAll()
	{
		return GetBool("unlock_all");
	}

	/// <summary>
	/// This needs initAds to have created bannerView; before that, bannerView is null and the call
	/// throws.
	/// </summary>
	public static void ShowBannerAd()
	{
		if (!IsAdsRemoved())
		{
			AdmobController.instance.bannerView.Show();
		}
	}

	/// <summary>
	/// Closes the banner even once ads are removed, since PurchaseNoAds removes them first.
	/// </summary>
	public static void CloseBannerAd()
	{
		AdmobController.instance.bannerView.Hide();
	}

	public static void ShowInterstitialAd(bool now)
	{
		if (!IsAdsRemoved())
		{
			AdmobController.instance.ShowInterstitial(now);
		}
	}

	public static void OpenStore()
	{
		// Opens the game's own page in the store this build targets.
		OpenStore(ConfigController.Config.androidPackageID);
	}

	public static void OpenStore(string packageID)
	{
		Config config = ConfigController.Config;
		// The flags are checked in this order, so with more than one set, Amazon wins over
		// Samsung, Huawei and Mi. isPlayStore is never read here; Google Play is simply the
		// fallback.
		if (config.isAmazonApp)
		{
			Application.OpenURL("amzn://apps/android?p=" + packageID);
		}
		else if (config.isSamsung)
		{
			Application.OpenURL("samsungapps://ProductDetail/" + packageID);
		}
		else if (config.isHuawei)
		{
			Application.OpenURL("appmarket://details?id=" + packageID);
		}
		else if (config.isMi)
		{
			Application.OpenURL("mimarket://details?id=" + packageID);
		}
		else
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + packageID);
		}
	}

	/// <summary>
	/// The Play Store and Amazon list a developer's apps; the other stores open the named app's page.
	/// </summary>
	public static void OpenStoreDeveloper(string developer)
	{
		Config config = ConfigController.Config;
		if (config.isAmazonApp)
		{
			Application.OpenURL("amzn://apps/android?showAll=1&p=" + developer);
		}
		else if (config.isSamsung || config.isHuawei || config.isMi)
		{
			OpenStore(developer);
		}
		else
		{
			Application.OpenURL("https://play.google.com/store/apps/developer?id=" + developer);
		}
	}
}
