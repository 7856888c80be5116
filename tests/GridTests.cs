/*
 * Checks the picture grid and the game screen: tab numbering, locks, promo tiles and the index
 * mapping that skips them, solving a picture, and the rate prompt schedule. Tile only finds items
 * the list view currently shows. GameController's private complete_count is read and set by
 * reflection, so renaming that field breaks these tests at run time.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class GridTests : PlayerTest
{
	[Fact]
	public void TabsShowNumbersLocksFinishedPicturesAndPromoTiles()
	{
		Menu();
		// Prefs keys count from 0 and labels count from 1, so Image201 marks picture 202 finished.
		// Tile 1 loses its number, while tile 0 still shows 201.
		PlayerPrefs.SetInt("Image201", 1);
		Do("tap Tab2");
		Assert.Equal("201", Tile(0).indexText.text);
		Assert.True(Tile(3).AdLocked.activeSelf);
		Assert.Equal("crosspromo_ads/ads01", Tile(10).image.sprite.name);
		Assert.Equal("polyart/00202", Tile(1).image.sprite.name);
		Assert.Equal(string.Empty, Tile(1).indexText.text);
		Do("tap Tab4");
		Assert.Equal("crosspromo_ads/ads08", Tile(160).image.sprite.name);

		// With ads removed, the relaunch puts the picture numbered 11 in tile 10 instead of promo
		// art.
		CUtils.SetRemoveAds(true);
		Do("key escape");
		Launch();
		Assert.Equal("11", Tile(10).indexText.text);
		Assert.Null(game.mLoopListView.GetShownItemByItemIndex(200));
	}

	[Fact]
	public void GetRealIndexSkipsPromoSlots()
	{
		Launch();
		// Grid positions map to picture indexes past the promo slots before them: 235 gives 212
		// and 222 gives 200. Promo positions 30 and 80 give -3 and -8. With inhouseAdsCount at 0,
		// 235 stays 235.
		Assert.Equal(212, game.GetRealIndex(235));
		Assert.Equal(200, game.GetRealIndex(222));
		Assert.Equal(-3, game.GetRealIndex(30));
		Assert.Equal(-8, game.GetRealIndex(80));
		game.inhouseAdsCount = 0;
		Assert.Equal(235, game.GetRealIndex(235));
	}

	[Fact]
	public void OpeningAPictureSplitsItOnTheGameScreen()
	{
		Menu();
		string shown = Do("tile 1");
		Assert.Contains("sound: OpenImageSound", shown);
		Assert.Contains("[GAME] dialogs:  | buttons: Back | turn: 77", shown);
		Assert.Equal("polyart/00002", game.rotationCenter.imageSR.sprite.name);
		Assert.False(game.rotationCenter.imageSR.enabled);
		// Five children here, and one after Back, show that opening a picture adds its parts under
		// rotationCenter.
		Assert.Equal(5, game.rotationCenter.transform.childCount);
		Assert.Equal(360, Tile(1).transform.localEulerAngles.z);
	}

	[Fact]
	public void DraggingThePartsHomeFinishesThePicture()
	{
		Menu();
		Do("tile 0");
		// Dragging -30 leaves turn at 10 and the third child at 20 degrees. A further -8 reaches 0
		// and finishes the picture.
		Assert.Contains("buttons: Back | turn: 10", Do("drag -30"));
		Transform part = game.rotationCenter.transform.GetChild(2);
		Assert.Equal(20, part.localEulerAngles.z);
		string shown = Do("drag -8");
		Assert.Contains("sound: ImageFinishedGame", shown);
		Assert.Contains("big banner shown", shown);
		Assert.Contains("buttons: Next More | turn: 0", shown);
		Assert.Equal(0, part.localEulerAngles.z);
		Assert.True(game.rotationCenter.imageSR.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("Image0"));
		Assert.Equal("polyart/00001", Tile(0).image.sprite.name);
		Assert.Equal(string.Empty, Tile(0).indexText.text);
	}

	[Fact]
	public void NextShowsTheFinishedTileOnTheMenu()
	{
		Menu();
		Do("tile 5", "drag -125");
		string shown = Do("tap Next", "wait 1");
		Assert.Contains("[MENU]", shown);
		Assert.Contains("sound: ImageFinishedMenu", shown);
		Assert.True(Tile(5).image.gameObject.activeSelf);
		Assert.Equal(1, Tile(5).image.transform.localScale.x);
		Assert.Equal(Tile(5).transform.position.y, game.uiParticlesParent.position.y);
		Assert.True(game.uiParticlesParent.GetComponentsInChildren<ParticleSystem>()[1].isPlaying);
		Assert.Equal(1, typeof(GameController).GetField("complete_count", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game));
	}

	[Fact]
	public void RatePromptOnItsScheduleElseInterstitials()
	{
		Menu();
		// The fifth prompt, at 16, reaches the cap, so 24 gets none.
		foreach (int completed in new[] { 4, 5, 6, 7, 8, 9, 14, 16, 24 })
		{
			string shown = Prompt(completed);
			Assert.Equal(completed >= 5 && completed <= 8 || completed == 16, game.rateDialog.activeSelf);
			Assert.Equal(completed == 14, shown.Contains("interstitial shown"));
		}
		PlayerPrefs.SetInt("rate_prompt_count", 0);
		CUtils.SetRateGame();
		Prompt(16);
		Assert.False(game.rateDialog.activeSelf);
	}

	private string Prompt(int completed)
	{
		// Closing any rate dialog first makes activeSelf reflect only this round's call.
		Do("tap RateClose");
		typeof(GameController).GetField("complete_count", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, completed);
		return Printed(() =>
		{
			game.promptRateIfRequired();
			// The wait runs inside the same capture, so whatever the prompt prints during it is
			// returned too.
			Program.Command("wait 0.5");
		});
	}

	[Fact]
	public void BackFromAnUnsolvedPictureRemovesItsParts()
	{
		Menu();
		Do("tile 0");
		string shown = Do("tap Back");
		Assert.Contains("interstitial shown", shown);
		Assert.Contains("[MENU]", shown);
		Assert.Equal(1, game.rotationCenter.transform.childCount);
		Assert.Equal(0, game.rotationCenter.turn);
	}
}
