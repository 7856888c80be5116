/*
 * Builds the whole UI tree in code. Load resets the engine loop and creates the ConfigController,
 * GameController and AdmobController objects. It then adds one CanvasGroup per screen under a
 * shared Canvas, followed by the dialogs, the fade image and the audio sources, and stores each
 * object in the GameController field that uses it. Child, Button, Canvas and Purchase are the
 * builders: each object gets the name the host's tap command looks for, and its active flag at
 * creation decides whether it can be tapped at the start. Objects created later are drawn after,
 * and over, earlier ones, so creation order decides which image covers which button.
 */
using System.Linq;
using SuperScrollView;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The main scene, built in code as the engine would load it: the objects that GameController's fields name,
/// the grid's "Grid Button" template, and every button wired to the method it calls.
/// </summary>
public static class MainScene
{
	public static void Load()
	{
		EngineLoop.Reset();
		new GameObject("ConfigController").AddComponent<ConfigController>();
		GameController game = new GameObject("GameController").AddComponent<GameController>();
		game.adMobManager = new GameObject("AdmobController").AddComponent<AdmobController>();
		game.sprites = new string[800];
		game.adsSprites = new string[8];
		// The test i % 4 == 3 marks indices 3, 7, 11 and so on: one picture in four, 200 of the
		// 800.
		game.videoToUnlocks = Enumerable.Range(0, 800).Select(i => i % 4 == 3).ToArray();
		game.fadeSpeed = 5;
		Transform canvas = new GameObject("Canvas").transform;

		game.MENU = Canvas("MENU", canvas);
		Transform menu = game.MENU.transform;
		GameObject grid = Child("Grid", menu);
		game.myScrollRect = grid.AddComponent<ScrollRect>();
		game.myScrollRect.content = (RectTransform)Child("Content", grid.transform).transform;
		game.myScrollRect.content.rect.width = 1080;
		game.gridContainer = game.myScrollRect.content;
		game.mLoopListView = grid.AddComponent<LoopStaggeredGridView>();
		// The key must equal the name NewGridButton gives each tile, because the stub's
		// NewListViewItem finds pooled tiles by GameObject name.
		game.mLoopListView.mItemTemplates["Grid Button"] = NewGridButton;
		for (int tab = 0; tab < 4; tab++)
		{
			// This is copied on each pass so each tab's listener keeps its own index, 0 to 3,
			// instead of the loop variable's final value of 4.
			int tabIndex = tab;
			Button("Tab" + (tab + 1), menu, () => game.SetTab(tabIndex));
		}
		Button("Settings", menu, game.SetSettings);
		Button("Tutorial", menu, game.SetTutorial);
		game.uiParticlesParent = (RectTransform)Child("UIParticles", menu).transform;
		game.uiParticlesParent.gameObject.AddComponent<UIParticles>();
		// PlayParticles plays every ParticleSystem under UIParticles, so these two always start
		// together.
		Child("Stars", game.uiParticlesParent).AddComponent<ParticleSystem>();
		Child("Sparks", game.uiParticlesParent).AddComponent<ParticleSystem>();

		game.GAME = Canvas("GAME", canvas);
		Transform play = game.GAME.transform;
		game.rotationCenter = Child("RotationCenter", play).AddComponent<RotationCenter>();
		game.rotationCenter.imageSR = Child("Image", game.rotationCenter.transform).AddComponent<SpriteRenderer>();
		game.backButton = Button("Back", play, game.BackClicked);
		game.nextButton = Button("Next", play, () => game.SetGrid(true));
		game.moreButton = Button("More", play, game.showMoreApp);

		game.SETTINGS = Canvas("SETTINGS", canvas);
		Transform settings = game.SETTINGS.transform;
		Button("Back", settings, game.SetGrid);
		Button("Rate", settings, game.RateApp);
		Button("Share", settings, game.ShareApp);
		Purchase("RemoveAds", settings, "no_ads", game.PurchaseNoAds);
		// It starts inactive, so the personalised-ads switch can't be tapped until something
		// activates it.
		game.personalizedAds = Child("PersonalizedAds", settings, false);
		game.buttonGPDRToggle = game.personalizedAds.AddComponent<ButtonGPDRToggle>();
		// The Text sits on the button object itself, so the host's button list prints it as ON or
		// OFF.
		game.buttonGPDRToggle.stateText = game.personalizedAds.AddComponent<Text>();
		game.personalizedAds.AddComponent<Button>().onClick.AddListener(game.buttonGPDRToggle.Toggle);

		game.TUTORIAL = Canvas("TUTORIAL", canvas);
		Button("Back", game.TUTORIAL.transform, game.SetGrid);

		// The overlay is created after the screens but before the dialogs, so when shown it lies
		// over every screen button and under the dialogs' buttons.
		game.termsDialogOverlay = Child("Overlay", canvas, false);
		game.termsDialogOverlay.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
		game.termsDialog = Child("TermsDialog", canvas, false);
		Button("Accept", game.termsDialog.transform, game.AcceptClicked);
		Button("Terms", game.termsDialog.transform, game.showTOS);
		Button("Privacy", game.termsDialog.transform, game.showPrivacy);
		game.gdprScreen = Child("GdprScreen", canvas, false);
		Button("Consent", game.gdprScreen.transform, game.consentClicked);
		Button("NoConsent", game.gdprScreen.transform, game.noconsentClicked);

		game.rateDialog = Child("RateDialog", canvas, false);
		Transform rate = game.rateDialog.transform;
		game.rateEnjoyText = Child("EnjoyText", rate);
		game.rateReviewText = Child("ReviewText", rate, false);
		game.rateYesButton = Button("RateYes", rate, game.RateYesClicked);
		game.rateNoButton = Button("RateNo", rate, game.RateNoClicked);
		game.rateReviewButton = Button("RateReview", rate, game.ReviewApp, false);
		game.rateFeedbackButton = Button("RateFeedback", rate, game.SendFeedback, false);
		Button("RateClose", rate, game.CloseRateDialog);

		game.rewardDialog = Child("RewardDialog", canvas, false);
		game.rewardUnlockButton = Button("RewardUnlock", game.rewardDialog.transform, game.showRewardVideo);
		game.rewardPurchaseButton = Purchase("RewardPurchase", game.rewardDialog.transform, "unlock_all", game.purchaseAll);
		Button("RewardClose", game.rewardDialog.transform, game.CloseRewardDialog);

		// The fade comes after every screen and dialog, so it would cover them all. While
		// raycastTarget stays false, it blocks no taps.
		game.fadeImage = Child("Fade", canvas).AddComponent<Image>();
		game.fadeImage.color = new Color(0, 0, 0, 0);
		game.fadeImage.raycastTarget = false;

		game.openImageSound = Child("OpenImageSound", canvas).AddComponent<AudioSource>();
		game.imageFinishedGame = Child("ImageFinishedGame", canvas).AddComponent<AudioSource>();
		game.imageFinishedMenu = Child("ImageFinishedMenu", canvas).AddComponent<AudioSource>();
	}

	/// <summary>
	/// Makes one tile: a Button to take taps, a GridButton for the picture, the lock and the index,
	/// and the LoopStaggeredGridViewItem that the grid keeps.
	/// </summary>
	private static LoopStaggeredGridViewItem NewGridButton()
	{
		GameObject tile = new GameObject("Grid Button");
		tile.AddComponent<Button>();
		GridButton button = tile.AddComponent<GridButton>();
		button.image = Child("Image", tile.transform).AddComponent<Image>();
		button.image.raycastTarget = false;
		button.AdLocked = Child("AdLocked", tile.transform);
		button.indexText = Child("Index", tile.transform).AddComponent<Text>();
		return tile.AddComponent<LoopStaggeredGridViewItem>();
	}

	private static CanvasGroup Canvas(string name, Transform parent)
	{
		GameObject canvas = Child(name, parent);
		// Every screen is fitted to the safe area, leaving room for the banner.
		canvas.AddComponent<AdjustRectTransformForSafeArea>();
		return canvas.AddComponent<CanvasGroup>();
	}

	/// <summary>
	/// Passing false keeps the object, and everything under it, out of the host's tap list, since
	/// that list checks activeInHierarchy.
	/// </summary>
	private static GameObject Child(string name, Transform parent, bool active = true)
	{
		GameObject child = new GameObject(name);
		child.transform.SetParent(parent);
		child.SetActive(active);
		return child;
	}

	private static GameObject Button(string name, Transform parent, UnityAction onClick, bool active = true)
	{
		GameObject button = Child(name, parent, active);
		button.AddComponent<Button>().onClick.AddListener(onClick);
		return button;
	}

	/// <summary>
	/// A button that buys the product through the store; the purchase, once paid, runs the given method.
	/// </summary>
	private static GameObject Purchase(string name, Transform parent, string productId, UnityAction paid)
	{
		GameObject button = Child(name, parent);
		button.AddComponent<Button>();
		IAPButton store = button.AddComponent<IAPButton>();
		store.productId = productId;
		// The product argument is dropped, and paid runs on each completed purchase of this id.
		store.onPurchaseComplete.AddListener(product => paid());
		return button;
	}
}
