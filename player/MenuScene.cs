// The `menu` scene: the main menu and every panel it opens.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class MenuScene
{
	/// <summary>
	/// These are the ten background colour ids. Each id is also the name of a Customize button and
	/// of the sprite that button shows.
	/// </summary>
	public static readonly string[] BackgroundIds = {
		"cs_bg_black", "cs_bg_grey", "cs_bg_red", "cs_bg_orange", "cs_bg_yellow",
		"cs_bg_green", "cs_bg_cyan", "cs_bg_blue", "cs_bg_purple", "cs_bg_magenta"
	};

	/// <summary>
	/// The four bubble form ids are used the same way, but they are marked as skins.
	/// </summary>
	public static readonly string[] BubbleFormIds = { "cs_bs_normal", "cs_bs_octagonal", "cs_bs_square", "cs_bs_star" };

	public static void Create ()
	{
		// This is the same 720-by-1280 root as in the gameplay scene.
		var canvas = RectObj ("Canvas", null, 720f, 1280f);
		canvas.gameObject.AddComponent<CanvasSettings> ();

		// Menu receives only the main panel and the RemoveAds button; the other main-panel buttons
		// are not handed to it.
		var menu = Obj ("Menu", canvas).AddComponent<Menu> ();
		var main = Panel ("MainPanel", menu.transform);
		Label ("Title", main.transform, "PLAY");
		Btn ("SurvivalButton", main.transform, "SURVIVAL_GAME");
		Btn ("TimedButton", main.transform, "TIMED_GAME");
		Btn ("ScoresButton", main.transform, "SCORE");
		Btn ("OptionsButton", main.transform, "OPTIONS");
		Btn ("TutorialButton", main.transform, "TUTORIAL");
		Btn ("InviteButton", main.transform, "INVITE");
		Btn ("ShopButton", main.transform, "SHOP");
		Btn ("CustomizeButton", main.transform, "CUSTOMIZE");
		Btn ("GameButton", main.transform, "GAME");
		Set (menu, "m_removeAds", Btn ("RemoveAdsButton", main.transform, "REMOVE_ADS").gameObject);
		Set (menu, "m_mainMenu", main);
		// The loading screen is a second panel beside the main one under Menu.
		var loading = Panel ("LoadingScreen", menu.transform);
		Label ("LoadingLabel", loading.transform, "LOADING");
		Set (menu, "m_loadingScreen", loading);
		// Store is built first because the same instance goes both to Menu and to Customize.
		var store = Store (canvas);
		Set (menu, "m_tutorial", Tutorial (canvas));
		Set (menu, "m_options", Options (canvas));
		Set (menu, "m_leaderboardMode", LeaderboardMode (canvas));
		Set (menu, "m_store", store);
		Set (menu, "m_gc", GameCenter (canvas));
		Set (menu, "m_customize", Customize (canvas, store));
	}

	static TutorialView Tutorial (Transform canvas)
	{
		var view = Obj ("TutorialView", canvas).AddComponent<TutorialView> ();
		var root = Panel ("TutorialPanel", view.transform);
		Set (view, "m_tutorialGroup", root);
		Set (view, "m_tutorialText", Label ("TutorialText", root.transform));
		Set (view, "m_tipText", Label ("TutorialTip", root.transform));
		Set (view, "m_nextButton", Btn ("TutorialNext", root.transform).gameObject);
		Set (view, "m_prevButton", Btn ("TutorialPrev", root.transform).gameObject);
		// The active step's indicator is white and the others are grey.
		Set (view, "m_activeStepIndicatorColor", Colors (Color.white));
		Set (view, "m_stepIndicatorColor", Colors (Color.grey));
		// There are four step indicators, one for each of the four clips in m_steps.
		Set (view, "m_stepIndicator", new[] {
			Btn ("TutorialStep1", root.transform), Btn ("TutorialStep2", root.transform),
			Btn ("TutorialStep3", root.transform), Btn ("TutorialStep4", root.transform)
		});

		// Clip 1: a hand links two bubbles with a line.
		var clip1 = Obj ("TutorialClip1", root.transform, false).AddComponent<TutorialClip1> ();
		// The two bubbles sit 300 apart, at x −150 and 150. The path's start and end share those
		// positions, so the hand moves from one bubble to the other.
		var start1 = Img ("Clip1StartBubble", clip1.transform, "bubble_normal");
		var end1 = Img ("Clip1EndBubble", clip1.transform, "bubble_normal");
		start1.transform.localPosition = new Vector3 (-150f, 0f, 0f);
		end1.transform.localPosition = new Vector3 (150f, 0f, 0f);
		Set (clip1, "m_startBubble", start1);
		Set (clip1, "m_endBubble", end1);
		// The line starts at x −150, at the start bubble, with zero length and a height of 7. Show
		// prints its length, read from sizeDelta.x.
		Set (clip1, "m_connectionLine", RectObj ("Clip1Line", clip1.transform, 0f, 7f, -150f, 0f, 0f));
		Set (clip1, "m_hand", Img ("Clip1Hand", clip1.transform, "hand").transform);
		Set (clip1, "m_selectedSprite", Blank ("bubble_selected"));
		Set (clip1, "m_originalSprite", Blank ("bubble_normal"));
		// The indicator ring starts hidden.
		var indicator1 = Img ("Clip1Indicator", clip1.transform, "indicator_ring").gameObject;
		indicator1.SetActive (false);
		Set (clip1, "m_circleIndicator", indicator1);
		// Show skips objects whose name contains Path, so these two markers never appear in its
		// clip lines.
		Set (clip1, "path", new[] { Obj ("Clip1PathStart", clip1.transform, -150f, 0f).transform, Obj ("Clip1PathEnd", clip1.transform, 150f, 0f).transform });

		// Clip 2: two bubbles merge and score.
		var clip2 = Obj ("TutorialClip2", root.transform, false).AddComponent<TutorialClip2> ();
		// Clip 2 uses bare 100-by-100 rects at the same x positions as clip 1.
		Set (clip2, "m_startBubble", RectObj ("Clip2StartBubble", clip2.transform, 100f, 100f, -150f, 0f));
		var end2 = RectObj ("Clip2EndBubble", clip2.transform, 100f, 100f, 150f, 0f);
		Set (clip2, "m_endBubble", end2);
		// The point text starts at "1" and is a child of the end bubble, so it moves with that
		// bubble.
		Set (clip2, "m_pointText", Label ("Clip2Points", end2, null, "1"));
		var floating = Label ("Clip2FloatingScore", clip2.transform).gameObject.AddComponent<FloatingScore> ();
		Set (floating, "m_isUI", true);
		Set (clip2, "m_floatingScore", floating);

		// Clip 3: a skull bubble costs a heart.
		var clip3 = Obj ("TutorialClip3", root.transform, false).AddComponent<TutorialClip3> ();
		// The heart starts full.
		Set (clip3, "m_heart", Img ("Clip3Heart", clip3.transform, "heart_full"));
		Set (clip3, "m_fullHeart", Blank ("heart_full"));
		Set (clip3, "m_emptyHeart", Blank ("heart_empty"));
		Set (clip3, "m_startBubble", RectObj ("Clip3StartBubble", clip3.transform, 100f, 100f, -150f, 0f));
		Set (clip3, "m_endBubble", RectObj ("Clip3EndBubble", clip3.transform, 100f, 100f, 150f, 0f));

		// Clip 4: bubbles flow into a spinning power-up.
		var clip4 = Obj ("TutorialClip4", root.transform, false).AddComponent<TutorialClip4> ();
		// There are three bubbles below the centre, at (−200, −100), (0, −200) and (200, −100).
		// The target at (0, 100) is above all three.
		var bubbles4 = new[] {
			RectObj ("Clip4Bubble1", clip4.transform, 100f, 100f, -200f, -100f),
			RectObj ("Clip4Bubble2", clip4.transform, 100f, 100f, 0f, -200f),
			RectObj ("Clip4Bubble3", clip4.transform, 100f, 100f, 200f, -100f)
		};
		foreach (var bubble in bubbles4)
			bubble.gameObject.SetActive (false);
		Set (clip4, "m_bubbles", bubbles4);
		Set (clip4, "m_endTransform", RectObj ("Clip4Target", clip4.transform, 100f, 100f, 0f, 100f));
		// The step order, clip1 to clip4, follows TutorialStep1 to TutorialStep4.
		Set (view, "m_steps", new ITutorialStep[] { clip1, clip2, clip3, clip4 });
		return view;
	}

	static Options Options (Transform canvas)
	{
		var options = Obj ("Options", canvas).AddComponent<Options> ();
		var root = Panel ("OptionsPanel", options.transform);
		Label ("OptionsTitle", root.transform, "OPTIONS");
		// The sound, notification and language buttons are kept so that each can carry its icon.
		var sound = Btn ("SoundButton", root.transform, "SOUND");
		var notification = Btn ("NotificationButton", root.transform, "NOTIFICATION");
		var language = Btn ("LanguageButton", root.transform, "LANGUAGE");
		Btn ("RestorePurchasesButton", root.transform, "RESTORE_PURCHASES");
		// The Facebook label is a child of its button and starts as LOGIN; only the label goes to
		// Options.
		var facebook = Label ("FacebookButtonLabel", Btn ("FacebookButton", root.transform).transform, "LOGIN");
		Btn ("FacebookPageButton", root.transform, "FACEBOOK_PAGE");
		Btn ("SupportButton", root.transform, "SUPPORT");
		Btn ("EveryplayButton", root.transform, "EVERYPLAY_COM");
		Set (options, "m_optionsMenu", root);
		// Every swappable icon's name ends in Icon, so Show prints its sprite. The icons start as
		// sound_on, flag_usa and notification_on, and Options gets both sprites each one can
		// switch between.
		Set (options, "m_soundSprite", Img ("SoundIcon", sound.transform, "sound_on"));
		Set (options, "m_soundOn", Blank ("sound_on"));
		Set (options, "m_soundOff", Blank ("sound_off"));
		Set (options, "m_flagSprite", Img ("FlagIcon", language.transform, "flag_usa"));
		Set (options, "m_brFlag", Blank ("flag_br"));
		Set (options, "m_usaFlag", Blank ("flag_usa"));
		Set (options, "m_notificationSprite", Img ("NotificationIcon", notification.transform, "notification_on"));
		Set (options, "m_notificationOn", Blank ("notification_on"));
		Set (options, "m_notificationOff", Blank ("notification_off"));
		Set (options, "m_facebookText", facebook);
		return options;
	}

	static LeaderboardMode LeaderboardMode (Transform canvas)
	{
		var mode = Obj ("LeaderboardMode", canvas).AddComponent<LeaderboardMode> ();
		var root = Panel ("LeaderboardModePanel", mode.transform);
		Label ("LeaderboardModeTitle", root.transform, "LEADERBOARDS");
		var login = Obj ("LeaderboardLoginGroup", root.transform);
		Label ("LeaderboardLoginText", login.transform, "FB_ASK_LOGIN");
		Btn ("LeaderboardLoginButton", login.transform, "LOGIN");
		var loading = Obj ("LeaderboardLoading", root.transform, false);
		Label ("LeaderboardLoadingLabel", loading.transform, "LOADING");
		var buttons = Obj ("LeaderboardButtons", root.transform, false);
		var survival = Btn ("SurvivalScoresButton", buttons.transform, "SURVIVAL_GAME");
		var timed = Btn ("TimedScoresButton", buttons.transform, "TIMED_GAME");
		Set (mode, "m_leaderboardMode", root);
		Set (mode, "m_loginFacebookGroup", login);
		Set (mode, "m_loading", loading);
		Set (mode, "m_buttonsGroup", buttons);
		// The best-score labels are children of the two mode buttons.
		Set (mode, "m_survivalScore", Label ("SurvivalBestScore", survival.transform));
		Set (mode, "m_timedScore", Label ("TimedBestScore", timed.transform));
		// The leaderboard list goes under the canvas, outside the panel, so it does not go
		// inactive along with the panel.
		Set (mode, "m_leaderboardView", LeaderboardList (canvas));
		return mode;
	}

	static Store Store (Transform canvas)
	{
		var store = Obj ("Store", canvas).AddComponent<Store> ();
		var root = Panel ("StorePanel", store.transform);
		Label ("StoreTitle", root.transform, "SHOP");
		var removeAds = Btn ("StoreRemoveAds", root.transform, "REMOVE_ADS");
		var loading = Obj ("StoreLoading", root.transform, false);
		Label ("StoreLoadingLabel", loading.transform, "LOADING");
		Set (store, "m_store", root);
		Set (store, "m_removeAds", removeAds.gameObject);
		Set (store, "m_coinAmount", Label ("StoreCoins", root.transform));
		// Each price label sits on its own button; the pack buttons themselves are not handed to
		// Store.
		Set (store, "m_noAdsPrice", Label ("StoreNoAdsPrice", removeAds.transform));
		Set (store, "m_coinsPack1Price", Label ("StorePack1Price", Btn ("StorePack1", root.transform).transform));
		Set (store, "m_coinsPack2Price", Label ("StorePack2Price", Btn ("StorePack2", root.transform).transform));
		Set (store, "m_coinsPack3Price", Label ("StorePack3Price", Btn ("StorePack3", root.transform).transform));
		Set (store, "m_loading", loading);
		Set (store, "m_rewardVideoButton", Btn ("StoreRewardVideo", root.transform, "FREE_COINS", false).gameObject);
		return store;
	}

	static GameCenterView GameCenter (Transform canvas)
	{
		var view = Obj ("GameCenterView", canvas).AddComponent<GameCenterView> ();
		var root = Panel ("GameCenterPanel", view.transform);
		Btn ("GCLeaderboardsButton", root.transform, "LEADERBOARDS");
		Btn ("GCAchievementsButton", root.transform, "ACHIEVEMENTS");
		Set (view, "m_gameCenterRoot", root);
		return view;
	}

	// One PurchasableSkinItemButton per background colour and bubble form, named by its item id.
	static Customize Customize (Transform canvas, Store store)
	{
		var customize = Obj ("Customize", canvas).AddComponent<Customize> ();
		var root = Panel ("CustomizePanel", customize.transform);
		Label ("CustomizeTitle", root.transform, "CUSTOMIZE");
		Btn ("CustomizeShopButton", root.transform, "SHOP");
		// Customize gets the Store built in Create, the same one Menu holds.
		Set (customize, "m_store", store);
		Set (customize, "m_root", root);
		Set (customize, "m_coinsAmount", Label ("CustomizeCoins", root.transform));
		// Selected items are tinted green and the rest white. Show prints each button's normal
		// colour whenever its alpha is above 0.
		Set (customize, "m_selectedColor", Colors (Color.green));
		Set (customize, "m_unselectedColor", Colors (Color.white));
		Label ("BackgroundColorTitle", root.transform, "BG_COLOR");
		// Ten background buttons come first, then four bubble forms, fourteen items in all, all
		// under the panel.
		foreach (var id in BackgroundIds)
			SkinItem (id, root.transform, customize, false);
		Label ("BubbleFormTitle", root.transform, "BUBBLE_FORM");
		foreach (var id in BubbleFormIds)
			SkinItem (id, root.transform, customize, true);
		return customize;
	}

	static void SkinItem (string id, Transform parent, Customize customize, bool isSkin)
	{
		// The button is named by the id and shows the sprite of the same id, for example
		// cs_bg_red.
		var button = Btn (id, parent);
		button.GetComponent<Image> ().sprite = Blank (id);
		var item = button.gameObject.AddComponent<PurchasableSkinItemButton> ();
		Set (item, "m_customize", customize);
		Set (item, "itemId", id);
		// The lock and coins images are children named from the id, for example cs_bg_redLock.
		// Show lists the parent name of each live lock image, which is the item id.
		Set (item, "m_lock", Img (id + "Lock", button.transform, "lock").gameObject);
		Set (item, "m_coins", Img (id + "Coins", button.transform, "coins").gameObject);
		// isSkin is false for background colours and true for bubble forms.
		Set (item, "isSkin", isSkin);
		Set (item, "m_button", button);
	}
}
