/*
 * Shows or hides a language picker panel and applies the language whose prefix matches the chosen
 * string.
 */
using UnityEngine;

public class LanguageMenu : MonoBehaviour {

	[SerializeField]
	private GameObject m_languageMenu;

	public void OpenLanguageMenu() {

		m_languageMenu.SetActive(true);

	}

	public void CloseLanguageMenu() {

		m_languageMenu.SetActive(false);

	}

	/// <summary>
	/// A string matching neither prefix changes nothing, but the panel still closes.
	/// </summary>
	public void SwitchLanguage(string language) {

		if (language.Equals(Localization.Portuguese.Prefix)) {

			Localization.SetLanguage(Localization.Portuguese);

		} else if (language.Equals(Localization.English.Prefix)) {

			Localization.SetLanguage(Localization.English);

		}

		this.CloseLanguageMenu();

	}

}
