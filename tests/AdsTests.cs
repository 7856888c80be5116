/*
 * Exercises ads and purchases through PlayerTest: Menu opens the menu, Do sends command lines and
 * returns what they print, and the assertions read that text and the game's state. IAPButton
 * completes a purchase only after a test sets IAPButton.paid, which the base constructor resets to
 * false before every test.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class AdsTests : PlayerTest
{
	[Fact]
	public void RewardedVideoUnlocksAndOpensALockedPicture()
	{
		Menu();
		// On a fresh prefs file tile 3 is ad-locked, so tapping it opens the reward dialog rather
		// than the picture.
		Assert.Contains("dialogs: RewardDialog | buttons: RewardUnlock RewardPurchase RewardClose", Do("tile 3"));
		string shown = Do("tap RewardUnlock", "wait 0.5");
		Assert.Contains("rewarded video shown", shown);
		Assert.Contains("[GAME]", shown);
		Assert.Equal("polyart/00004", game.rotationCenter.imageSR.sprite.name);
		Assert.True(CUtils.GetBool("adUnlocked_00004"));
		Assert.False(Tile(3).AdLocked.activeSelf);

		Do("tap Back", "tile 7");
		// A fresh request leaves the video not loaded, so the next RewardUnlock takes the
		// not-ready path: a toast, and the dialog closes.
		AdmobController.instance.RequestRewardBasedVideo();
		shown = Do("tap RewardUnlock");
		Assert.Contains("toast: Video not ready", shown);
		Assert.Contains("[MENU] dialogs:  |", shown);
		Assert.False(AdmobController.instance.rewardBasedVideo.IsLoaded());
		Assert.Contains("dialogs:  |", Do("tile 7", "tap RewardClose"));
	}

	[Fact]
	public void UnlockAllIsBoughtOnlyWhenPaid()
	{
		Menu();
		Assert.Contains("purchase unlock_all: not paid", Do("tile 3", "tap RewardPurchase"));
		Assert.True(Tile(3).AdLocked.activeSelf);

		IAPButton.paid = true;
		// Escape saves and quits, so the relaunch has to read the bought unlock back from the
		// prefs file.
		Do("tap RewardPurchase", "key escape");
		Assert.DoesNotContain(true, game.videoToUnlocks);
		Launch();
		Assert.False(Tile(3).AdLocked.activeSelf);
		Assert.Contains("sound: OpenImageSound", Do("tile 3"));
	}

	[Fact]
	public void NoAdsIsBoughtOnlyWhenPaid()
	{
		Menu();
		Assert.Contains("purchase no_ads: not paid", Do("tap Settings", "tap RemoveAds"));
		// While ads are on, the menu's bottom anchor is 150 divided by screen height. After no_ads
		// is bought, the settings screen reaches the bottom at 0.
		Assert.Equal(150f / Screen.height, game.MENU.GetComponent<RectTransform>().anchorMin.y);

		IAPButton.paid = true;
		Assert.Contains("banner hidden", Do("tap RemoveAds"));
		Assert.Equal(0, game.SETTINGS.GetComponent<RectTransform>().anchorMin.y);
		Assert.False(game.adMobManager.enabled);
		string later = Do("tap Back", "tile 0", "tap Back", "wait 45");
		Assert.DoesNotContain("interstitial shown", later);
		Assert.DoesNotContain("banner shown", later);
	}

	[Fact]
	public void PersonalisedAdsToggleFollowsConsent()
	{
		Menu();
		Assert.DoesNotContain("PersonalizedAds", Do("tap Settings"));

		Menu("de-DE");
		Assert.Contains("PersonalizedAds(ON)", Do("tap Settings"));
		Assert.Contains("PersonalizedAds(OFF)", Do("tap PersonalizedAds"));
		Assert.False(CUtils.GetGDPRConsent());
		// The newline right after the unit id rules out the non-personalised suffix. So the first
		// interstitial after switching off is still personalised, and only the next one carries
		// the suffix.
		Assert.Contains("interstitial shown: ca-app-pub-3940256099942544/1033173712\n", Do("tap Back", "tile 0", "tap Back"));
		Assert.Contains("interstitial shown: ca-app-pub-3940256099942544/1033173712 (non-personalised)", Do("tile 0", "tap Back"));
	}

	[Fact]
	public void BannerIsShownAgainEveryTwentySeconds()
	{
		Menu();
		// Multiline makes ^ match at the start of each printed line. So only lines that begin with
		// banner shown count, and big banner shown lines do not.
		Assert.Equal(2, Regex.Matches(Do("wait 45"), "^banner shown", RegexOptions.Multiline).Count);
	}
}
