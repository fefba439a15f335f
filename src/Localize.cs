/*
 * Keeps a Text component's string in step with the current language. Awake applies the key and
 * subscribes to Localization.onLanguageChanged, and OnDestroy unsubscribes. ChangeKey, or the
 * SetLocalizationKey extension that adds this component when missing, swaps the key and reapplies
 * it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Localize : MonoBehaviour {

	[SerializeField]
	private string key;

	private Text m_text;

	private void Awake()
	{

		m_text = GetComponent<Text>();

		LocalizeMe(Localization.CurrentLanguage);

		Localization.onLanguageChanged += LocalizeMe;
	}

	public void ChangeKey(string newKey)
	{
		key = newKey;

		LocalizeMe(Localization.CurrentLanguage);
	}

	private void LocalizeMe(ILanguage language)
	{
		// An empty key leaves the label's existing text untouched.
		if(!string.IsNullOrEmpty(key))
		{
			m_text.text = language.GetString(key);
		}
	}

	private void OnDestroy()
	{
		Localization.onLanguageChanged -= LocalizeMe;
	}
}

internal static class LocalizeExtension
{
	public static void SetLocalizationKey(this Text text , string key)
	{
		Localize localize = text.gameObject.GetComponent<Localize>();

		if(localize == null)
		{
			localize = text.gameObject.AddComponent<Localize>();
		}

		localize.ChangeKey(key);
	}
}
