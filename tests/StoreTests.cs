/*
 * Checks the links the game opens for rating, feedback, more games, sharing and promo tiles, and
 * how the store flags on ConfigController.Config change them. processCompleteShowRate raises the
 * rate dialog directly, and a short wait lets it appear before its buttons are tapped.
 */
using UnityEngine;
using Xunit;

public class StoreTests : PlayerTest
{
	private const string PlayPage = "open URL: https://play.google.com/store/apps/details?id=com.sample.studio.picture.puzzle";

	[Fact]
	public void RateDialogReviewsOrSendsFeedback()
	{
		Menu();
		game.processCompleteShowRate(0);
		Assert.Contains("dialogs: RateDialog | buttons: RateYes RateNo RateClose", Do("wait 0.1"));
		Assert.Contains("buttons: RateReview RateClose", Do("tap RateYes"));
		Assert.Contains(PlayPage, Do("tap RateReview"));
		Assert.True(CUtils.IsGameRated());
		Assert.Contains("[MENU] dialogs:  |", Do("tap RateClose"));

		game.processCompleteShowRate(0);
		Assert.Contains("buttons: RateFeedback RateClose", Do("wait 0.1", "tap RateNo"));
		// The subject names the app and the store, URL-encoded with %20 for spaces. The body is a
		// single encoded newline.
		Assert.Contains("open URL: mailto:support@sample-studio.example?subject=Feedback%20for%20Poly4u(Playstore%20version%201.0)&body=%0A", Do("tap RateFeedback"));
		Do("tap RateClose");
		// Closing resets the dialog to its first stage: the yes button is back and the feedback
		// button is hidden.
		Assert.True(game.rateYesButton.activeSelf && !game.rateFeedbackButton.activeSelf);
		Assert.Contains(PlayPage, Do("tap Settings", "tap Rate"));
	}

	/// <summary>
	/// Each row gives the flag to set, the app page prefix, the store named in the feedback
	/// subject, and the more games link.
	/// </summary>
	[Theory]
	[InlineData("isAmazonApp", "amzn://apps/android?p=", "FireOS", "amzn://apps/android?showAll=1&p=com.color.by.number.free.sandbox.pixel.art.coloring")]
	[InlineData("isSamsung", "samsungapps://ProductDetail/", "Samsung%20Android", "samsungapps://ProductDetail/com.merge.plane.car.dragon.gem.free")]
	[InlineData("isHuawei", "appmarket://details?id=", "HW%20Android", "appmarket://details?id=com.")]
	[InlineData("isMi", "mimarket://details?id=", "Android", "mimarket://details?id=com.color.by.number.free.sandbox.pixel.art.coloring")]
	[InlineData("isPlayStore", "https://play.google.com/store/apps/details?id=", "Playstore", "https://play.google.com/store/apps/developer?id=Sample%20Studio%20Ltd")]
	public void StoreFlagPicksTheStore(string flag, string appPage, string feedbackStore, string moreGames)
	{
		Menu();
		game.processCompleteShowRate(0);
		// isPlayStore is cleared first so that the row's flag alone is on. The isPlayStore row
		// sets it back to true by reflection.
		ConfigController.Config.isPlayStore = false;
		typeof(Config).GetField(flag).SetValue(ConfigController.Config, true);
		Assert.Contains("open URL: " + appPage + "com.sample.studio.picture.puzzle", Do("wait 0.1", "tap RateYes", "tap RateReview", "tap RateClose"));
		game.processCompleteShowRate(0);
		Assert.Contains("?subject=Feedback%20for%20Poly4u(" + feedbackStore, Do("wait 0.1", "tap RateNo", "tap RateFeedback"));
		// A drag of -40 solves tile 0's picture, so the finished screen offers More.
		string more = Do("tap RateClose", "tile 0", "drag -40", "tap More");
		Assert.Contains("open URL: " + moreGames, more);
		if (flag == "isHuawei")
		{
			// For this flag the more games link is checked only by its start, plus a printed line
			// ending in the suffix below.
			Assert.Contains(".huawei\n", more);
		}
	}

	[Theory]
	[InlineData("en-US", "share: sharelogo \"Try this amazing game. https://appgallery1.huawei.com/#/app/YOUR_APPGALLERY_APP_ID \"")]
	[InlineData("de-DE", "share: sharelogo \"Probier dieses tolle Spiel aus. https://appgallery1.huawei.com/#/app/YOUR_APPGALLERY_APP_ID \"")]
	public void ShareSendsTheLogoWithTextAndLink(string culture, string share)
	{
		Menu(culture);
		Assert.Contains(share, Do("tap Settings", "tap Share"));
		ConfigController.Config.isAmazonApp = true;
		// Setting isAmazonApp swaps the shared link to that flag's app page for the same package.
		Assert.Contains(" amzn://apps/android?p=com.sample.studio.picture.puzzle\"", Do("tap Share"));
	}

	[Fact]
	public void PromoTileOffersTheDownloadOfItsPackage()
	{
		Menu();
		// Answer 0 opens the promoted package's page. Answer 1 opens nothing, and the same tile
		// asks again.
		Assert.Contains("alert: DOWNLOAD?  [0: Yes] [1: No]", Do("tile 10"));
		Assert.Contains("open URL: https://play.google.com/store/apps/details?id=com.color.by.number.free.sandbox.pixel.art.coloring", Do("alert 0"));
		Do("tile 40");
		Assert.DoesNotContain("open URL", Do("alert 1"));
		Do("tile 40");
		Assert.Contains("open URL: https://play.google.com/store/apps/details?id=com.merge.plane.car.dragon.gem.free", Do("alert 0"));

		// Menu relaunches on the same prefs file under de-DE, so the alert's words come out
		// localised.
		Menu("de-DE");
		Assert.Contains("alert: HERUNTERLADEN?  [0: Ja] [1: Nein]", Do("tile 10"));
	}
}
