using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour
{
	[SerializeField]
	private GameObject
		m_optionsMenu;

	[SerializeField]
	private Image
		m_soundSprite;
	[SerializeField]
	private Sprite
		m_soundOn;
	[SerializeField]
	private Sprite
		m_soundOff;

	[SerializeField]
	private Image
		m_flagSprite;
	[SerializeField]
	private Sprite
		m_brFlag;
	[SerializeField]
	private Sprite
		m_usaFlag;

	[SerializeField]
	private Image
		m_notificationSprite;
	[SerializeField]
	private Sprite
		m_notificationOn;
	[SerializeField]
	private Sprite
		m_notificationOff;

	[SerializeField]
	private Text
		m_facebookText;

	private OneSignalPlugin 
		m_oneSignalPlugin {
		get { return OneSignalPlugin.GetInstance (); }
	}

	private FacebookPlugin m_facebookPlugin { 
		get { return FacebookPlugin.GetInstance (); }
	}

	private void Awake ()
	{
		Localization.onLanguageChanged += OnLanguageSwitched;
	}

	/// <summary>
	/// Languages other than the two handled keep the current flag.
	/// </summary>
	private void OnLanguageSwitched (ILanguage currentLanguage)
	{
		if (currentLanguage is Portuguese)
			m_flagSprite.sprite = m_brFlag;
		if (currentLanguage is English)
			m_flagSprite.sprite = m_usaFlag;

	}
	/// <summary>
	/// Mostra as opções
	/// </summary>
	public void ShowOptions ()
	{
		m_optionsMenu.SetActive (true);

		// Ajusta som
		AdjustdSound ();

		// Ajustar opçao de notificaçao
		AdjustNotification ();

		// Ajusta o flag
		OnLanguageSwitched (Localization.CurrentLanguage);

		// Ajusta o login
		m_facebookPlugin.CheckLogin (this.addAction<bool> ((logged) => {
			AdjustLogin (logged);
		}));
	}

	/// <summary>
	/// Clican para fechar o option no main menu
	/// </summary>
	public void CloseOptions ()
	{
		// Fecha as opções
		m_optionsMenu.SetActive (false);
	}

	/// <summary>
	/// Clica para ligar ou desligar o som
	/// </summary>
	public void SoundOnOff ()
	{
		// Sound and notifications default to on until first toggled.
		bool on = SecureData.Get ("SK_SOUND", true);

		on = !on;

		SecureData.Save ("SK_SOUND", on);

		// Ajustar Som
		AdjustdSound ();
	}

	private void AdjustdSound ()
	{
		bool on = SecureData.Get ("SK_SOUND", true);

		AudioListener.volume = on ? 1 : 0;
		m_soundSprite.sprite = on ? m_soundOn : m_soundOff;
	}

	/// <summary>
	/// Clica para aceitar ou desativar as notificações
	/// </summary>
	public void NotificatoinOnOff ()
	{
		bool on = SecureData.Get ("SK_NOTIFICATION", true);

		on = !on;

		SecureData.Save ("SK_NOTIFICATION", on);

		// Ajustar notificacao
		AdjustNotification ();
	}

	private void AdjustNotification ()
	{
		bool on = SecureData.Get ("SK_NOTIFICATION", true);

		m_notificationSprite.sprite = on ? m_notificationOn : m_notificationOff;

		// Applies the subscription each time the options open, not only on toggle.
		m_oneSignalPlugin.SetSubscription (on);
	}

	/// <summary>
	/// Restores purchases
	/// </summary>
	public void RestorePurchases ()
	{
		SoomlaPlugin.GetInstance ().Restore ();
	}

	public void LoginFacebook ()
	{
		// Acts as a toggle: logs out when logged in, otherwise starts login and updates the label
		// from its result.
		m_facebookPlugin.CheckLogin (this.addAction<bool> ((logged) => {
			// Ta logado,precisa deslogar
			if (logged) {
				m_facebookPlugin.Logout ();
				AdjustLogin (false);
			}
			// Não ta logado, faz o login
			else {
				m_facebookPlugin.Login (this.addAction<bool> ((result) => {
					AdjustLogin (result);
				}));
			}
		}));
	}

	private void AdjustLogin (bool logged)
	{
		if (logged) {
			m_facebookText.SetLocalizationKey ("LOGOUT");
		} else {
			m_facebookText.SetLocalizationKey ("LOGIN");
		}
	}

	/// <summary>
	/// Clica para trocar a lingua
	/// </summary>
	public void SwitchLanguage ()
	{
		Localization.NextLanguage ();
	}

	public void ShowFacebookPage ()
	{
		Application.OpenURL ("https://social.example/gamepage");
	}

	public void ShowSupportPage ()
	{
		Application.OpenURL ("https://support.example/");
	}

	public void ShowEveryplayPage ()
	{
		Application.OpenURL ("https://videos.example/gamepage");
	}

	private void OnDestroy ()
	{
		Localization.onLanguageChanged -= OnLanguageSwitched;
	}
}
