// The start of the game: builds the scenes, loads `preload` and plays typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// This holds the last point given by press, move or tap; release reuses it.
	/// </summary>
	static Vector3 s_pointer;

	public static int Main (string[] args)
	{
		Launch ();
		// When a file is named by the first argument, it is read instead of standard input.
		TextReader input = args.Length > 0 ? new StreamReader (args [0]) : Console.In;
		string line;
		// Reading stops at the end of input or when Execute returns false after quit. Main returns
		// 0 either way.
		while ((line = input.ReadLine ()) != null && Execute (line)) {
		}
		return 0;
	}

	public static void Launch ()
	{
		// All three scenes are registered before the first load, so each can be loaded by its name
		// afterwards.
		EngineHost.RegisterScene ("preload", PreloadScene.Create);
		EngineHost.RegisterScene ("menu", MenuScene.Create);
		EngineHost.RegisterScene ("gameplay", GameplayScene.Create);
		EngineHost.LoadFirstScene ("preload");
	}

	// Runs one command; false after `quit`.
	public static bool Execute (string line)
	{
		// Extra spaces are dropped, so "click  Popup   Confirm" gives three words. A blank line
		// returns true without any echo.
		var words = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return true;
		Console.Out.WriteLine ("> " + string.Join (" ", words));
		switch (words [0]) {
		case "quit":
			return false;
		// A case whose guard fails falls through to default, so "wait abc" or "click Popup" prints
		// the unknown-command error.
		case "wait" when words.Length == 2 && TryNumber (words [1], out float seconds):
			EngineHost.Run (seconds);
			break;
		// A frame runs only when a method was found and called.
		case "click" when words.Length == 3 || words.Length == 4:
			if (Click (words [1], words [2], words.Length == 4 ? words [3] : null))
				EngineHost.Step ();
			break;
		// press and move do the same thing: store the point and run one frame with the pointer
		// down.
		case "press" when Point (words):
			Pointer (true);
			break;
		case "move" when Point (words):
			Pointer (true);
			break;
		// release takes no coordinates; it lifts the pointer at s_pointer.
		case "release" when words.Length == 1:
			Pointer (false);
			break;
		// tap runs two frames at one point, first down and then up.
		case "tap" when Point (words):
			Pointer (true);
			Pointer (false);
			break;
		// escape is the only key accepted.
		case "key" when words.Length == 2 && words [1] == "escape":
			EngineHost.PressKey (KeyCode.Escape);
			EngineHost.Step ();
			break;
		case "show" when words.Length == 1:
			Show ();
			break;
		default:
			Console.Out.WriteLine ("error: unknown command: " + line.Trim ());
			break;
		}
		return true;
	}

	static bool TryNumber (string word, out float value)
	{
		// The invariant culture makes "0.5" parse the same way under any system locale.
		return float.TryParse (word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static bool Point (string[] words)
	{
		// s_pointer changes only when both numbers parse, so "press 10 x" leaves the last point in
		// place.
		if (words.Length != 3 || !TryNumber (words [1], out float x) || !TryNumber (words [2], out float y))
			return false;
		s_pointer = new Vector3 (x, y, 0f);
		return true;
	}

	// Puts the pointer on the play field (screen and world units are the same), then runs a frame.
	static void Pointer (bool down)
	{
		EngineHost.SetPointer (s_pointer, down);
		EngineHost.Step ();
	}

	// What a button does: calls a public method of a component on the active object of that name.
	static bool Click (string objectName, string methodName, string argument)
	{
		// If several active objects share a name, the first one in EngineHost.Objects wins;
		// inactive ones are skipped.
		var target = EngineHost.Objects.FirstOrDefault (go => go.name == objectName && go.activeInHierarchy);
		if (target == null) {
			Console.Out.WriteLine ("error: no active object " + objectName);
			return false;
		}
		foreach (var component in target.GetComponents<MonoBehaviour> ()) {
			// Components are tried in order, and public instance methods include inherited ones.
			// The first method with that name and 0 or 1 parameters whose argument converts is the
			// one called.
			foreach (var method in component.GetType ().GetMethods (BindingFlags.Public | BindingFlags.Instance)) {
				var parameters = method.GetParameters ();
				if (method.Name != methodName || parameters.Length != (argument == null ? 0 : 1))
					continue;
				object[] values;
				try {
					// A failed conversion skips only this overload, so another method of the same
					// name with a fitting parameter type can still match.
					values = argument == null ? new object[0] : new[] { Convert (argument, parameters [0].ParameterType) };
				} catch (Exception) {
					continue;
				}
				try {
					// Reflection wraps any exception thrown by the method in a
					// TargetInvocationException. The inner message is printed and true is still
					// returned, so a frame still runs.
					method.Invoke (component, values);
				} catch (TargetInvocationException e) {
					Console.Out.WriteLine ("[error] " + component.GetType ().Name + "." + methodName + ": " + e.InnerException.Message);
				}
				return true;
			}
		}
		Console.Out.WriteLine ("error: no method " + methodName + (argument == null ? "()" : "(arg)") + " on " + objectName);
		return false;
	}

	static object Convert (string value, Type type)
	{
		// Enum names match regardless of case, so usa and USA name the same member.
		if (type.IsEnum)
			return Enum.Parse (type, value, true);
		// Other types go through ChangeType with the invariant culture, so "1.5" becomes 1.5f for
		// a float. Text that does not fit throws, and Click catches it.
		return System.Convert.ChangeType (value, type, CultureInfo.InvariantCulture);
	}

	// Prints the screen as text.
	static void Show ()
	{
		// The active objects are captured once, and every section below uses that same snapshot.
		var live = EngineHost.Objects.Where (go => go.activeInHierarchy).ToList ();
		var output = new StringBuilder ();
		output.AppendLine ("scene: " + EngineHost.ActiveScene);
		// The panels listed are the live objects that Build.Panels contains, in Objects order.
		output.AppendLine ("panels: " + string.Join (", ", live.Where (Build.Panels.Contains).Select (go => go.name)));
		foreach (var go in live) {
			var label = go.GetComponent<Text> ();
			// Disabled or empty labels are left out. Newlines become \n so that each label stays
			// on one line.
			if (label != null && label.enabled && !string.IsNullOrEmpty (label.text))
				output.AppendLine ("label " + go.name + ": " + label.text.Replace ("\n", "\\n"));
		}
		// Buttons the scripts tint (selected items, tabs) and the Customize items still locked.
		foreach (var go in live) {
			var button = go.GetComponent<Button> ();
			// Buttons whose normal colour is fully transparent are skipped.
			if (button != null && button.colors.normalColor.a > 0f) {
				output.AppendLine ("button " + go.name + ": " + button.colors.normalColor);
			}
		}
		// A lock image's parent is the item it locks, so this line lists item ids.
		var locked = live.Where (go => go.GetComponent<Image> () != null && go.GetComponent<Image> ().sprite != null && go.GetComponent<Image> ().sprite.name == "lock").ToList ();
		if (locked.Count > 0)
			output.AppendLine ("locked: " + string.Join (", ", locked.Select (go => go.transform.parent.name)));
		// Icons the scripts swap (sound, notifications, flag, power-ups): the sprite shown.
		foreach (var go in live.Where (go => go.name.EndsWith ("Icon") && go.GetComponent<Image> () != null && go.GetComponent<Image> ().sprite != null))
			output.AppendLine ("icon " + go.name + ": " + go.GetComponent<Image> ().sprite.name);
		// The record button's tint: red while recording.
		var record = live.FirstOrDefault (go => go.name == "RecordButton");
		if (record != null)
			output.AppendLine ("record: " + (record.GetComponent<Image> ().color == Color.red ? "red" : "white"));
		// The tutorial's arrows shown, and its clips' parts: where each is, its sprite, the line's length.
		var arrows = live.Where (go => go.name == "TutorialPrev" || go.name == "TutorialNext").Select (go => go.name).ToList ();
		if (arrows.Count > 0)
			output.AppendLine ("arrows: " + string.Join (", ", arrows));
		foreach (var go in live.Where (go => go.name.StartsWith ("Clip") && !go.name.Contains ("Path") && go.GetComponent<Text> () == null)) {
			var p = go.transform.localPosition;
			var image = go.GetComponent<Image> ();
			// Math.Round rounds halves to even, so 2.5 prints as 2 and 3.5 as 4. Objects named
			// ...Line also print their width as their length.
			output.AppendLine (string.Format ("clip {0} x={1} y={2}{3}{4}", go.name, (int)Math.Round (p.x), (int)Math.Round (p.y),
				image != null && image.sprite != null ? " sprite=" + image.sprite.name : "",
				go.name.EndsWith ("Line") ? " length=" + (int)Math.Round (go.GetComponent<RectTransform> ().sizeDelta.x) : ""));
		}
		var hearts = live.Where (go => go.name.StartsWith ("Heart") && go.GetComponent<Image> () != null).ToList ();
		if (hearts.Count > 0)
			output.AppendLine ("lives: " + hearts.Count (go => go.GetComponent<Image> ().sprite.name == "heart_full"));
		var timer = live.FirstOrDefault (go => go.name == "TimerLabel");
		if (timer != null)
			output.AppendLine ("timer: " + timer.GetComponent<Text> ().text.Split ('\n') [0] + (timer.GetComponent<Text> ().color == Color.red ? " red" : ""));
		foreach (var go in live) {
			var circle = go.GetComponent<Circle> ();
			if (circle == null)
				continue;
			var position = go.transform.position;
			var tagger = go.GetComponent<Tagger> ();
			// These positions are world positions, unlike the local ones in the clip lines.
			output.AppendLine (string.Format ("circle x={0} y={1} points={2} state={3} powerup={4} skull={5} sprite={6}",
				(int)Math.Round (position.x), (int)Math.Round (position.y), circle.Points, circle.State,
				circle.PowerUp != null ? circle.PowerUp.GetType ().Name : "none",
				tagger != null && tagger.Tags.Contains ("death") ? "yes" : "no", go.GetComponent<SpriteRenderer> ().sprite?.name));
		}
		// The background bubbles behind every scene, with their tint and sprite.
		foreach (var go in live.Where (go => go.GetComponent<SimpleCircle> () != null)) {
			var position = go.transform.position;
			var renderer = go.GetComponent<SpriteRenderer> ();
			output.AppendLine (string.Format ("bubble x={0} y={1} color={2} sprite={3}",
				(int)Math.Round (position.x), (int)Math.Round (position.y), renderer.color, renderer.sprite?.name));
		}
		var camera = Camera.main;
		if (camera != null)
			output.AppendLine ("background: " + camera.backgroundColor);
		// The image Share writes: its medal (none while hidden) and the score's colour.
		var watermark = live.FirstOrDefault (go => go.name == "WatermarkScore")?.GetComponent<Text> ();
		// Nothing is printed while the watermark score is empty.
		if (watermark != null && watermark.text != "") {
			var medal = live.FirstOrDefault (go => go.name == "WatermarkMedal")?.GetComponent<Image> ().sprite;
			output.AppendLine ("watermark: medal=" + (medal != null ? medal.name : "none") + " color=" + watermark.color);
		}
		// The listener's volume (the sound setting) and the music's pitch (slow motion).
		output.AppendLine (string.Format (CultureInfo.InvariantCulture, "sound: volume={0} pitch={1:0.###}",
			AudioListener.volume, SoundManager.GetInstance ().GetComponent<AudioSource> ().pitch));
		// The whole report is written in one call at the end.
		Console.Out.Write (output.ToString ());
	}
}
