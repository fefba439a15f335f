/*
 * Holds app-wide constants: a beta flag and the store page address.
 */
using UnityEngine;

public class GameConstants {

	public const bool IsBeta = false;

	public static string StoreLink {

		get {

			return "https://play.google.com/store/apps/details?id=com.example.bubblegame";

		}

	}

}
