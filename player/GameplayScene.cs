// The `gameplay` scene: the play field (x -360..360, y -640..640), its managers and its screens.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class GameplayScene
{
	public static void Create ()
	{
		// The root is 720 by 1280, the field's full width and height, so with the field centred on
		// the origin its edges fall at x ±360 and y ±640.
		var canvas = RectObj ("Canvas", null, 720f, 1280f);
		canvas.gameObject.AddComponent<CanvasSettings> ();

		// The GameManager object also carries the AudioSource used for explosions. Each screen
		// handed to it below is built by the helper call inside its Set, so it exists before it is
		// handed over.
		var manager = Obj ("GameManager", canvas);
		var explosion = manager.AddComponent<AudioSource> ();
		var game = manager.AddComponent<GameManager> ();
		var group = Panel ("GameplayGroup", canvas, true);
		// Stats builds the head-up display inside the gameplay group and returns the GameTimer it
		// made there, which the GameManager then receives as m_gametimer.
		var timer = Stats (group.transform);
		Set (game, "m_gameplayGroup", group);
		Set (game, "m_pause", Pause (canvas));
		Set (game, "m_endGamep", EndGame (canvas));
		Set (game, "m_askContinue", AskContinue (canvas));
		Set (game, "m_explosionSource", explosion);
		Set (game, "m_gametimer", timer);

		// Builds the circle spawner and the power-ups. Nothing else in this scene keeps a
		// reference to them, so nothing is returned.
		Spawner (canvas);

		var collision = Obj ("CircleCollision", canvas);
		// CircleCollision and its AudioSource share one object, and that source becomes its
		// m_source.
		Set (collision.AddComponent<CircleCollision> (), "m_source", collision.AddComponent<AudioSource> ());

		// The drag line: pivots at its start, stretched toward the pointer or the target.
		var connection = Obj ("ConnectionManager", canvas).AddComponent<ConnectionManager> ();
		// Camera.main is read only once, while the scene is built, so a camera tagged MainCamera
		// must already exist by then; PreloadScene creates one under BackgroundController.
		connection.m_camera = Camera.main;
		// The line is built zero long and 10 high, and it is switched off at once.
		var line = RectObj ("ConnectionLine", connection.transform, 0f, 10f, 0f, 0f, 0f);
		line.gameObject.SetActive (false);
		line.gameObject.AddComponent<BoxCollider2D> ();
		Set (connection, "m_line", line.gameObject.AddComponent<ConnectionLine> ());

		var indicator = Obj ("CircleIndicator", canvas).AddComponent<CircleIndicator> ();
		// The marker has no parent and is turned into a prefab, so it is a template for
		// CircleIndicator rather than a part of the canvas.
		var marker = Obj ("IndicatorMarker");
		marker.AddComponent<SpriteRenderer> ().sprite = Blank ("indicator_marker");
		indicator.prefab = Prefab (marker);

		// These managers get no references here.
		Obj ("DifficultyManager", canvas).AddComponent<DifficultyManager> ();
		var health = Obj ("HealthManager", canvas);
		Set (health.AddComponent<HealthManager> (), "m_source", health.AddComponent<AudioSource> ());
		Obj ("GameStats", canvas).AddComponent<GameStats> ();

		var floating = Obj ("FloatingScoreController", canvas).AddComponent<FloatingScoreController> ();
		// The prefab comes from a parentless FloatingScore, while the pool starts with three
		// instances already placed under the controller.
		Set (floating, "m_circleScoreAddedPoolPrefab", Prefab (FloatingScore (null).gameObject));
		Set (floating, "m_circleScoreAddedPool", new List<FloatingScore> {
			FloatingScore (floating.transform), FloatingScore (floating.transform), FloatingScore (floating.transform)
		});

		// Killers: the top one costs a life (Survival), the side ones only discard.
		Killer ("TopKiller", canvas, 0f, 700f, 800f, 100f, true, canvas);
		// TopKiller's box is 800 by 100 at y 700, so it covers x −400..400 and y 650..750, just
		// above the top edge at 640. This one sits at x −420 and is 100 wide, so it covers x
		// −470..−370, just left of −360; its height of 1600 covers y −800..800.
		Killer ("LeftKiller", canvas, -420f, 0f, 100f, 1600f, false, null);
		// This is the mirror of LeftKiller and covers x 370..470.
		Killer ("RightKiller", canvas, 420f, 0f, 100f, 1600f, false, null);
	}

	// The head-up display: score, hearts, spawn bar, level or timer, record button.
	static GameTimer Stats (Transform group)
	{
		// StatsView lives under the gameplay group. The GameTimer built below is its sibling, not
		// its child, while the timer's label sits in TimerGroup inside StatsView.
		var stats = Obj ("StatsView", group).AddComponent<StatsView> ();
		var timerGroup = Obj ("TimerGroup", stats.transform);
		// The label starts at "60". Program.Show prints the first line of this text as the timer
		// and adds "red" when its colour is exactly Color.red.
		var timerLabel = Label ("TimerLabel", timerGroup.transform, null, "60");
		var pulse = timerLabel.gameObject.AddComponent<PulsingAnimation> ();
		Set (pulse, "m_percentage", 1.2f);
		Set (pulse, "m_speed", 0.5f);
		var timer = Obj ("GameTimer", group).AddComponent<GameTimer> ();
		// GameTimer gets both the label it writes to and the pulse attached to that same label.
		Set (timer, "timerText", timerLabel);
		Set (timer, "m_timePulsing", pulse);
		// ScoreLabel starts at "0", and its FlashAnimation targets the label itself.
		var score = Label ("ScoreLabel", stats.transform, null, "0");
		var scoreFlash = score.gameObject.AddComponent<FlashAnimation> ();
		Set (scoreFlash, "m_target", score);
		// The bar and its 250-wide background get the same position, (−120, 560). The bar's
		// 40-by-40 size equals m_spriteSize, the size of one tile.
		var bar = RectObj ("SpawnBar", stats.transform, 40f, 40f, -120f, 560f, 0f);
		var barImage = bar.gameObject.AddComponent<Image> ();
		barImage.sprite = Blank ("spawn_bar");
		var filled = bar.gameObject.AddComponent<FilledTiledBar> ();
		Set (filled, "m_background", RectObj ("SpawnBarBackground", stats.transform, 250f, 40f, -120f, 560f, 0f));
		Set (filled, "m_spriteSize", new Vector2 (40f, 40f));
		// The bar's flash targets the bar's own Image.
		var barFlash = bar.gameObject.AddComponent<FlashAnimation> ();
		Set (barFlash, "m_target", barImage);
		var levelGroup = Obj ("LevelGroup", stats.transform);
		Label ("LevelTitle", levelGroup.transform, "LEVEL");
		// Show reports this button's Image tint as either red or white.
		var record = Btn ("RecordButton", stats.transform);
		Set (stats, "m_score", score);
		Set (stats, "m_fullHeart", Blank ("heart_full"));
		Set (stats, "m_emptyHeart", Blank ("heart_empty"));
		// All three hearts start full. Show counts the live Heart-named images whose sprite is
		// heart_full and prints that number as the lives.
		Set (stats, "m_hearts", new[] {
			Img ("Heart1", stats.transform, "heart_full"), Img ("Heart2", stats.transform, "heart_full"), Img ("Heart3", stats.transform, "heart_full")
		});
		Set (stats, "m_heartSpawnBar", filled);
		Set (stats, "m_levelLabel", Label ("LevelLabel", levelGroup.transform, null, "1"));
		Set (stats, "m_timerGroup", timerGroup);
		Set (stats, "m_levelGroup", levelGroup);
		// These two icon names end in "Icon", so Show prints the sprite each one displays. Their
		// sprite names are not the powerup_ names that PowerUp<T> gives the field's power-up
		// icons.
		Set (stats, "m_timedPowerUpImage", Img ("TimePowerUpIcon", stats.transform, "powerup_time").gameObject);
		Set (stats, "m_heartPowerUpImage", Img ("HeartPowerUpIcon", stats.transform, "powerup_heart").gameObject);
		Set (stats, "m_scoreFlashAnimation", scoreFlash);
		Set (stats, "m_barFlashAnimation", barFlash);
		Set (stats, "m_recordingButton", record.gameObject);
		Set (stats, "m_recordingSprite", record.GetComponent<Image> ());
		// SpawnBarBubble starts with the same sprite as a regular field circle.
		Set (stats, "m_bubbleSprite", Img ("SpawnBarBubble", stats.transform, "bubble_regular_normal"));
		return timer;
	}

	static Pause Pause (Transform canvas)
	{
		var pause = Obj ("Pause", canvas).AddComponent<Pause> ();
		var root = Panel ("PausePanel", pause.transform);
		Label ("PauseTitle", root.transform, "PAUSED");
		// The two buttons are not handed to Pause; only the panel is.
		Btn ("ResumeButton", root.transform, "RESUME");
		Btn ("PauseMenuButton", root.transform, "MENU");
		Set (pause, "m_pauseGroup", root);
		return pause;
	}

	static PopupAskContinue AskContinue (Transform canvas)
	{
		var ask = Obj ("PopupAskContinue", canvas).AddComponent<PopupAskContinue> ();
		var root = Panel ("AskContinuePanel", ask.transform);
		// The icon below starts with no sprite. AskContinue holds the two sprites it can show
		// there: one for extra time and one for revive.
		var bar = Img ("AskContinueBar", root.transform, "countdown_bar");
		// Confirm and Cancel are not handed to the component.
		Btn ("AskContinueConfirm", root.transform);
		Btn ("AskContinueCancel", root.transform);
		Set (ask, "m_askConfirmationGroup", root);
		Set (ask, "m_bar", bar);
		Set (ask, "m_title", Label ("AskContinueTitle", root.transform));
		Set (ask, "m_description", Label ("AskContinueDescription", root.transform));
		Set (ask, "m_icon", Img ("AskContinueIcon", root.transform));
		Set (ask, "m_timeSprite", Blank ("icon_extra_time"));
		Set (ask, "m_continueSprite", Blank ("icon_revive"));
		return ask;
	}

	// The game over screen with its rankings and the screenshot it shares.
	static EndGame EndGame (Transform canvas)
	{
		var end = Obj ("EndGame", canvas).AddComponent<EndGame> ();
		var root = Panel ("EndGamePanel", end.transform);
		// The block covers the panel in black at 80 percent opacity. The content is a later
		// sibling, so Unity's UI draws it over the block.
		var block = Img ("EndGameBlock", root.transform);
		block.color = new Color (0f, 0f, 0f, 0.8f);
		var content = Obj ("EndGameContent", root.transform);
		Label ("GameOverTitle", content.transform, "GAMEOVER");
		Btn ("RetryButton", content.transform, "RETRY");
		Btn ("MenuButton", content.transform, "MENU");
		Btn ("ShareButton", content.transform, "SHARE");
		var loading = Obj ("EndGameLoading", content.transform, false);
		Label ("EndGameLoadingLabel", loading.transform, "LOADING");
		var facebook = Obj ("EndGameFacebookGroup", content.transform, false);
		Label ("EndGameFacebookText", facebook.transform, "FB_ASK_LOGIN");
		Btn ("EndGameLoginButton", facebook.transform, "LOGIN");
		Set (end, "m_endGameGroup", root);
		Set (end, "m_blockScreen", block);
		Set (end, "m_contentArea", content.transform);
		Set (end, "m_rewardVideoButton", Btn ("EndGameRewardVideo", content.transform, "FREE_COINS", false).gameObject);
		Set (end, "m_loading", loading);
		Set (end, "m_facebookGroup", facebook);
		// LeaderboardList builds a new list inside the content; the menu scene builds its own list
		// with the same helper.
		Set (end, "m_leaderboard", LeaderboardList (content.transform));
		// The screenshot rig hangs off the canvas, not off EndGame's panel, so switching that
		// panel off leaves the rig in place.
		Set (end, "m_takeScreenshot", Screenshot (canvas));
		Set (end, "m_replayButton", Btn ("EndGameReplay", content.transform, "REPLAY", false).gameObject);
		Set (end, "m_loadingCanvas", Obj ("EndGameLoadingCanvas", root.transform, false));
		Set (end, "m_gameModeText", Label ("EndGameMode", content.transform));
		Set (end, "m_score", Label ("EndGameScore", content.transform));
		Set (end, "m_receivedCoinsText", Label ("EndGameCoinsReceived", content.transform));
		Set (end, "m_totalCoinsText", Label ("EndGameCoinsTotal", content.transform));
		return end;
	}

	static TakeScreenshot Screenshot (Transform canvas)
	{
		var take = Obj ("TakeScreenshot", canvas).AddComponent<TakeScreenshot> ();
		var watermark = Obj ("WatermarkCamera", take.transform);
		// A disabled camera is not rendered by Unity each frame; it draws only when it is rendered
		// explicitly.
		take.m_watermark = watermark.AddComponent<Camera> ();
		take.m_watermark.enabled = false;
		var view = watermark.AddComponent<ScreenshotView> ();
		var facebook = Obj ("WatermarkFacebookGroup", watermark.transform, false);
		var score = Label ("WatermarkScore", watermark.transform);
		Set (view, "m_gameNameText", Label ("WatermarkGameName", watermark.transform));
		Set (view, "m_defaulScoreColor", Color.white);
		Set (view, "m_scoreText", score);
		Set (view, "m_facebookGroup", facebook);
		Set (view, "m_facebookImage", Img ("WatermarkPicture", facebook.transform, "picture_default"));
		Set (view, "m_medal", Img ("WatermarkMedal", watermark.transform));
		// The medal sprites come in the order gold, silver, bronze. Show prints the name of the
		// shown medal, or "none" while the medal image has no sprite.
		Set (view, "m_medalSprites", Blanks ("medal_gold", "medal_silver", "medal_bronze"));
		// Two colours are given, and only the score text is listed as a graphic to receive them.
		Set (view, "colors", new[] { new Color (0.2f, 0.6f, 1f), new Color (0.1f, 0.3f, 0.5f) });
		Set (view, "coloredGraphics", new Graphic[] { score });
		return take;
	}

	// Circles, power-ups and the spawn area below the field.
	static void Spawner (Transform canvas)
	{
		var spawner = Obj ("CircleSpawner", canvas).AddComponent<CircleSpawner> ();
		var powerUps = Obj ("PowerUps", canvas).transform;
		// There are four regular power-ups, each built by PowerUp<T> with its own tint and an
		// m_duration of 5.
		Set (spawner, "m_powerUps", new PowerUp[] {
			PowerUp<DoublePoints> (powerUps, new Color (1f, 0.8f, 0f)),
			PowerUp<BlackHole> (powerUps, new Color (0.5f, 0f, 1f)),
			PowerUp<Freeze> (powerUps, new Color (0.4f, 0.8f, 1f)),
			PowerUp<SlowMotion> (powerUps, new Color (0f, 1f, 0.5f))
		});
		// ExtraLife goes only into the survival slot, and ExtraTime, with m_seconds set to 10,
		// goes only into the timed slot; neither one is in m_powerUps.
		Set (spawner, "m_survivalSpecialPowerUp", PowerUp<ExtraLife> (powerUps, Color.red));
		var extraTime = PowerUp<ExtraTime> (powerUps, Color.white);
		Set (extraTime, "m_seconds", 10);
		Set (spawner, "m_timedSpecialPowerUp", extraTime);
		// Both prefabs come from parentless circles, so they are templates outside the spawner.
		Set (spawner, "m_circlePrefab", Prefab (Circle (null, false).gameObject));
		Set (spawner, "m_deathCirclePrefab", Prefab (Circle (null, true).gameObject));
		// Six regular circles and two skull circles are built ahead of time under the spawner as
		// its starting lists.
		var circles = new List<Circle> ();
		for (int i = 0; i < 6; i++)
			circles.Add (Circle (spawner.transform, false));
		Set (spawner, "m_circlePreList", circles);
		Set (spawner, "m_deathCirclePreList", new List<Circle> { Circle (spawner.transform, true), Circle (spawner.transform, true) });
		// The spawn area is 600 by 100 at y −700. Centred there, it covers y −750..−650, just
		// below the field's bottom edge at −640.
		Set (spawner, "m_spawnArea", RectObj ("SpawnArea", spawner.transform, 600f, 100f, 0f, -700f));
		Set (spawner, "m_powerUpParent", powerUps);
	}

	static T PowerUp<T> (Transform parent, Color color) where T : PowerUp
	{
		// The object takes the type's name, and its icon child and sprite name follow from it. For
		// DoublePoints, the icon is DoublePointsIcon with the sprite powerup_doublepoints.
		var go = Obj (typeof (T).Name, parent);
		var icon = Obj (typeof (T).Name + "Icon", go.transform, false);
		icon.AddComponent<SpriteRenderer> ().sprite = Blank ("powerup_" + typeof (T).Name.ToLowerInvariant ());
		var powerUp = go.AddComponent<T> ();
		Set (powerUp, "m_duration", 5f);
		Set (powerUp, "m_color", color);
		Set (powerUp, "m_icon", icon);
		return powerUp;
	}

	// A plain circle (points shown) or a skull circle: 100 units across, radius 0.5 scaled by 100.
	static Circle Circle (Transform parent, bool skull)
	{
		var go = Obj (skull ? "SkullCircle" : "Circle", parent);
		// With a scale of 100 and a collider radius of 0.5, the collider's world radius is 50.
		go.transform.localScale = new Vector3 (100f, 100f, 1f);
		var tagger = go.AddComponent<Tagger> ();
		// Show reports skull=yes from the "death" tag, not from the sprite.
		tagger.Tags.Add ("circle");
		if (skull)
			tagger.Tags.Add ("death");
		var renderer = go.AddComponent<SpriteRenderer> ();
		renderer.sprite = Blank (skull ? "bubble_regular_death" : "bubble_regular_normal");
		var collider = go.AddComponent<CircleCollider2D> ();
		collider.radius = 0.5f;
		var circle = go.AddComponent<Circle> ();
		Set (circle, "m_speed", 30f);
		var animation = go.AddComponent<BubbleAnimation> ();
		Set (animation, "m_finalSize", 110f);
		// Both branches leave view as a CircleView, so the three settings after the branch apply
		// to either kind of circle.
		CircleView view;
		if (skull) {
			view = go.AddComponent<CircleView> ();
		} else {
			// Only plain circles get the TextMesh child and CircleViewWithText, whose
			// m_doublePointsColor is yellow.
			var text = Obj ("CirclePoints", go.transform).AddComponent<TextMesh> ();
			text.color = Color.white;
			var pulse = text.gameObject.AddComponent<PulsingAnimation> ();
			Set (pulse, "m_percentage", 1.3f);
			Set (pulse, "m_speed", 0.3f);
			view = go.AddComponent<CircleViewWithText> ();
			Set (view, "m_doublePointsColor", Color.yellow);
			Set (view, "m_text", text);
			Set (view, "m_pulseTexting", pulse);
		}
		Set (view, "m_isDeath", skull);
		Set (view, "m_spriteRenderer", renderer);
		Set (view, "m_bubbleAnimation", animation);
		return circle;
	}

	static FloatingScore FloatingScore (Transform parent)
	{
		// This helper serves both as the pool's prefab source (null parent) and as the maker of
		// the pooled instances.
		var score = Label ("FloatingScore", parent).gameObject.AddComponent<FloatingScore> ();
		Set (score, "m_isUI", true);
		return score;
	}

	static void Killer (string name, Transform canvas, float x, float y, float w, float h, bool mayLoseGame, RectTransform pivot)
	{
		// Obj places the object at (x, y) on the canvas. The box, w by h, is centred on it because
		// its offset is left at zero.
		var go = Obj (name, canvas, x, y);
		var box = go.AddComponent<BoxCollider2D> ();
		box.size = new Vector2 (w, h);
		var killer = go.AddComponent<CircleKiller> ();
		Set (killer, "m_mayLoseGame", mayLoseGame);
		// Only TopKiller gets a pivot; the side killers leave RectPivot unset.
		if (pivot != null)
			killer.RectPivot = pivot;
	}
}
