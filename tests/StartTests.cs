/*
 * Checks the first screens: the terms dialog on first launch, the consent step after Accept, the
 * terms and privacy links, the screen fades, and escape saving and quitting. Each test's prefs
 * file starts empty, so Launch counts as a first launch until escape has saved.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : PlayerTest
{
	[Fact]
	public void FirstLaunchShowsTermsOverMenuAndLaterLaunchStartsMenuAtOnce()
	{
		Assert.Contains("[MENU] dialogs: TermsDialog | buttons: Accept Terms Privacy", Launch());
		Assert.NotNull(game.mLoopListView.GetShownItemByItemIndex(221));
		Do("tap Accept", "key escape");

		string later = Launch();
		Assert.Contains("banner shown", later);
		Assert.Contains("[MENU] dialogs:  | buttons: Tab1 Tab2 Tab3 Tab4 Settings Tutorial", later);
	}

	/// <summary>
	/// Each row gives the culture, the consent button to tap (null when no consent screen appears),
	/// whether consent rules apply, and the consent stored. The empty invariant culture is asked as
	/// well.
	/// </summary>
	[Theory]
	[InlineData("en-US", null, false, true)]
	[InlineData("de-DE", "Consent", true, true)]
	[InlineData("", "NoConsent", true, false)]
	public void AcceptStoresConsentBeforeTutorial(string culture, string gdprButton, bool applies, bool consent)
	{
		Launch(culture);
		string shown = Do("tap Accept");
		if (gdprButton != null)
		{
			Assert.Contains("dialogs: GdprScreen | buttons: Consent NoConsent", shown);
			shown = Do("tap " + gdprButton);
		}
		Assert.Contains("[TUTORIAL] dialogs:  |", shown);
		Assert.True(CUtils.IsAgreedTOS());
		Assert.Equal(applies, CUtils.IsGDPRApplicable());
		Assert.Equal(consent, CUtils.GetGDPRConsent());
		Assert.Equal(!consent, shown.Contains("banner shown: ca-app-pub-3940256099942544/6300978111 (non-personalised)"));
	}

	[Fact]
	public void TermsAndPrivacyOpenTheirPages()
	{
		Launch();
		string shown = Do("tap Terms", "tap Privacy");
		Assert.Contains("open URL: http://www.sample-studio.example/terms.html", shown);
		Assert.Contains("open URL: http://www.sample-studio.example/privacy.html", shown);
	}

	[Fact]
	public void ScreensSwitchThroughTheFade()
	{
		Menu();
		Assert.Contains("[SETTINGS] dialogs:  | buttons: Back Rate Share RemoveAds", Do("tap Settings"));
		Assert.Contains("[MENU]", Do("tap Back"));
		// This is called outside Do, so its output is not captured; only the state after the fade
		// is checked.
		Program.Command("tap Tutorial");
		Assert.Equal(1, game.TUTORIAL.alpha);
		Assert.True(game.fadeImage.color.a <= 0);
		Assert.False(game.fadeImage.raycastTarget);
	}

	[Fact]
	public void EscapeSavesAndQuits()
	{
		Launch();
		Do("tap Accept");
		Assert.Contains("quit", Do("key escape"));
		// The relaunch finds the accepted terms in the prefs that escape saved.
		Assert.True(Application.isQuitting);
		Launch();
		Assert.True(CUtils.IsAgreedTOS());
	}
}
