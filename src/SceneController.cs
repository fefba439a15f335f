/*
 * Loads the menu or gameplay scene by name, storing the chosen game kind in a static field before
 * gameplay loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController {

	public static GameManager.kind GameKind;

	public static void LoadMenu() {

		SceneManager.LoadScene("menu");

	}

	public static void LoadGameplay(GameManager.kind gameplayKind) {

		GameKind = gameplayKind;

		SceneManager.LoadScene("gameplay");

	}

}
