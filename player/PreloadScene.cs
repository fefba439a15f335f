// The `preload` scene: the start of the game and the objects it keeps across scenes.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static class PreloadScene
{
	public static void Create ()
	{
		var canvas = RectObj ("Canvas", null, 720f, 1280f);
		canvas.gameObject.AddComponent<CanvasSettings> ();

		// Language picker: `click LanguageMenu SwitchLanguage usa` (or br).
		var languageMenu = Obj ("LanguageMenu", canvas).AddComponent<LanguageMenu> ();
		// The labels are siblings of the buttons in the panel, not their children.
		var picker = Panel ("LanguagePanel", languageMenu.transform);
		Btn ("EnglishButton", picker.transform);
		Label ("EnglishLabel", picker.transform, null, "English");
		Btn ("PortugueseButton", picker.transform);
		Label ("PortugueseLabel", picker.transform, null, "Português");
		Set (languageMenu, "m_languageMenu", picker);

		// Black cover used between scenes.
		var transition = Obj ("TransitionEffect").AddComponent<TransitionEffect> ();
		var cover = Panel ("Transition", transition.transform, true);
		var coverImage = cover.AddComponent<Image> ();
		coverImage.color = Color.black;
		Set (transition, "m_root", cover);
		Set (transition, "m_image", coverImage);

		var skins = Obj ("SkinController").AddComponent<SkinController> ();
		// Each bubble form gets its own sprite set, built by BubbleSprites.
		Set (skins, "m_regular", BubbleSprites ("regular"));
		Set (skins, "m_octagonal", BubbleSprites ("octagonal"));
		Set (skins, "m_star", BubbleSprites ("star"));
		Set (skins, "m_square", BubbleSprites ("square"));

		// Background: the main camera and the rising background circles.
		var background = Obj ("BackgroundController").AddComponent<BackgroundController> ();
		var cameraObject = Obj ("Main Camera", background.transform);
		// The MainCamera tag is what Camera.main finds, and both GameplayScene and Program.Show
		// rely on it. At z −10 the camera looks along +z at the field on z 0.
		cameraObject.tag = "MainCamera";
		cameraObject.transform.localPosition = new Vector3 (0f, 0f, -10f);
		var camera = cameraObject.AddComponent<Camera> ();
		camera.backgroundColor = Color.black;
		var spawner = Obj ("SimpleCircleSpawner", background.transform).AddComponent<SimpleCircleSpawner> ();
		Set (spawner, "m_spawnMS", 1500);
		Set (spawner, "m_circlePrefab", Prefab (MakeSimpleCircle (null).gameObject));
		var pool = new List<SimpleCircle> ();
		// Four background circles are built ahead of time. The spawn area matches the gameplay
		// one: 600 by 100 at y −700.
		for (int i = 0; i < 4; i++)
			pool.Add (MakeSimpleCircle (spawner.transform));
		Set (spawner, "m_circlePreList", pool);
		Set (spawner, "m_spawnArea", RectObj ("BackgroundSpawnArea", spawner.transform, 600f, 100f, 0f, -700f));
		Set (background, "m_camera", camera);
		Set (background, "m_simpleSpawners", new[] { spawner });
		// The killer box is 2000 by 100 at y 900, covering y 850..950. That is well above the
		// field's top at 640 and much wider than the spawn area.
		var killer = Obj ("SimpleCircleKiller", background.transform, 0f, 900f);
		var killerBox = killer.AddComponent<BoxCollider2D> ();
		killerBox.size = new Vector2 (2000f, 100f);
		killer.AddComponent<SimpleCircleKiller> ();

		var sound = Obj ("SoundManager");
		// This AudioSource sits on the SoundManager object. It becomes the Preload's main audio
		// source, and Program.Show reads its pitch through SoundManager.
		var music = sound.AddComponent<AudioSource> ();
		sound.AddComponent<SoundManager> ();

		// Confirmation popup shared by every scene: `click Popup Confirm` / `click Popup Cancel`.
		var popups = Obj ("PopupController").AddComponent<PopupController> ();
		var popupObject = Panel ("Popup", popups.transform, true);
		var popup = popupObject.AddComponent<Popup> ();
		Set (popup, "m_message", Label ("PopupMessage", popupObject.transform));
		// Confirm is not handed to Popup; Cancel is, as a GameObject.
		Btn ("PopupConfirm", popupObject.transform);
		Set (popup, "m_cancelButton", Btn ("PopupCancel", popupObject.transform).gameObject);
		Set (popups, "m_confirmationPopup", popup);

		// Preload is built last, after the language menu and the audio source it receives.
		var preload = Obj ("Preload").AddComponent<Preload> ();
		Set (preload, "m_languageMenu", languageMenu);
		Set (preload, "m_mainAudioSource", music);
	}

	// One sprite set of SkinController (its private struct), each sprite named after form and kind.
	static object BubbleSprites (string form)
	{
		// BindingFlags.NonPublic is what lets GetNestedType find the private nested type.
		var type = typeof (SkinController).GetNestedType ("BubbleSprites", BindingFlags.NonPublic);
		// Held as an object, the struct is boxed once, so every SetValue writes into that one box,
		// and that box is what gets returned.
		object set = Activator.CreateInstance (type);
		// GetFields() with no flags returns only public fields. Each field gets "bubble_" + form +
		// "_" + its lowercase name; for example, a field Death in form regular gets
		// bubble_regular_death.
		foreach (var field in type.GetFields ())
			field.SetValue (set, Blank ("bubble_" + form + "_" + field.Name.ToLowerInvariant ()));
		return set;
	}

	static SimpleCircle MakeSimpleCircle (Transform parent)
	{
		var go = Obj ("SimpleCircle", parent);
		// On the Ignore Raycast layer, so a press on the field reaches the game's circles only.
		go.layer = 2;
		// A scale of 60 and a radius of 0.5 give a collider 60 across, smaller than the 100 of a
		// game circle. The tint is white at 30 percent alpha.
		go.transform.localScale = new Vector3 (60f, 60f, 1f);
		var renderer = go.AddComponent<SpriteRenderer> ();
		renderer.color = new Color (1f, 1f, 1f, 0.3f);
		var animation = go.AddComponent<BubbleAnimation> ();
		Set (animation, "m_finalSize", 66f);
		var collider = go.AddComponent<CircleCollider2D> ();
		collider.radius = 0.5f;
		var circle = go.AddComponent<global::SimpleCircle> ();
		Set (circle, "m_renderer", renderer);
		Set (circle, "m_bubbleAnimation", animation);
		Set (circle, "m_speed", 10f);
		return circle;
	}
}
