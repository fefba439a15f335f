/// <summary>
/// Keeps the current language in static state, falling back to English, and broadcasts changes
/// through onLanguageChanged. SetLanguage saves the language's prefix and syncs m_currentIndex,
/// which NextLanguage advances and wraps through m_loadedLanguages.
/// </summary>
public class Localization  {
	
	
	public delegate void OnLanguageChanged(ILanguage language);
	public static OnLanguageChanged onLanguageChanged;
	
	private static ILanguage m_language = null;
	public static English English = new English();
	public static Portuguese Portuguese = new Portuguese();

	private static int m_currentIndex = 0;

	/// <summary>
	/// Must stay below the English and Portuguese fields, because static initializers run in
	/// textual order and would otherwise store nulls here.
	/// </summary>
	private static ILanguage[] m_loadedLanguages = new ILanguage[]{English,Portuguese};
	
	public static ILanguage CurrentLanguage
	{
		get	
		{
			if(m_language == null)
			{
				m_language = English;
			}

			return m_language;
		}

		private set
		{
			m_language = value;
		}
	
	}

	public static void SetLanguage(ILanguage newLanguage)
	{
		// Passing null makes the getter fall back to English, so the saved prefix is then usa.
		CurrentLanguage = newLanguage;
		SecureData.Save("SK_LANGUAGE",CurrentLanguage.Prefix);

		if(onLanguageChanged != null)
		{
			onLanguageChanged(CurrentLanguage);
		}
		
		for(int i = 0; i < m_loadedLanguages.Length; i++)
		{
			if(m_loadedLanguages[i].Prefix.Equals(CurrentLanguage.Prefix))
			{
				m_currentIndex = i;
			}
		}
	}

	public static void NextLanguage()
	{
		m_currentIndex++;

		if(m_currentIndex >= m_loadedLanguages.Length)
		{
			m_currentIndex = 0;
		}


		SetLanguage(m_loadedLanguages[m_currentIndex]);
	}
}
