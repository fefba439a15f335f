/*
 * Starts the app: covers the screen at once, applies the saved sound setting, and either opens the
 * language menu or reapplies the saved language. A language change starts the music, registers for
 * push and fades into the menu scene. The handler is attached before any language is set here.
 */
using UnityEngine;

public class Preload : MonoBehaviour {

	[SerializeField]
	private LanguageMenu m_languageMenu;

	[SerializeField]
	private AudioSource m_mainAudioSource;

	private TransitionEffect m_transitionEffect {

		get {

			return TransitionEffect.GeInstance();

		}

	}

	private void Start() {

		m_transitionEffect.InstantBlackout();

		Localization.onLanguageChanged += OnLanguageSwitched;

		bool sound = SecureData.Get("SK_SOUND", true);
		AudioListener.volume = (sound ? 1 : 0);

		// An empty stored language means none has been chosen yet, so the picker opens and the
		// blackout is lifted to make it visible.
		string language = SecureData.Get("SK_LANGUAGE", string.Empty);

		if (string.IsNullOrEmpty(language)) {

			m_languageMenu.OpenLanguageMenu();
			m_transitionEffect.Dismiss(null);

		} else {

			m_languageMenu.SwitchLanguage(language);

		}

        if (Application.platform == RuntimePlatform.Android) {

            SoomlaPlugin.GetInstance().Restore();

        }

	}

    private void RegisterPush() {
        
        OneSignalPlugin.GetInstance().RegisterPush();

    }

	private void StartSound() {

		m_mainAudioSource.Play();

	}

	private void OnLanguageSwitched(ILanguage currentLanguage) {
		
		this.StartSound();
		this.RegisterPush();

		m_transitionEffect.Blackout(() => {

			SceneController.LoadMenu();

		});

	}

	/// <summary>
	/// The event is static, so the handler is removed when this object goes away.
	/// </summary>
	private void OnDestroy() {

		Localization.onLanguageChanged -= OnLanguageSwitched;

	}

}
