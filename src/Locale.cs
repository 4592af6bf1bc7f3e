/*
 * Picks and stores the game's language in two parallel forms: a LocaleCode taken from
 * Configuration.Instance.AvailableLocales, and a display name from LocaleStringArray. Both are
 * filled lazily by Init on the first read of the private locale or localeString properties. Each
 * falls back in the same order: a saved PlayerPrefs value, then the configured default, then the
 * device's system language. The ChangeAndSaveLocale overloads update and persist only the display
 * name, under the "Language" key.
 */
using UnityEngine;
using System.Collections.Generic;

public class Locale
{
    private static LocaleCode[] availableLocales = null;
    private static bool inited = false;

	private static LocaleCode _locale = LocaleCode.jp;

	private static string _localeString = "None";
	private static string[] LocaleStringArray = { "English", "Japan", "Korea", "Spanish", "Chinese", "Portuguese", "Russian", "French" };
	private static List<string> LocaleStringList = new List<string>();


	/// <summary>
	/// Returns a position in availableLocales, not a LocaleCode, so it needs Init to have filled
	/// that array; unsupported languages log an error and yield 0.
	/// </summary>
	private static int GetSystemLanguageIndex()
	{
		if (Application.systemLanguage == SystemLanguage.English) {
			return getAvailableLocaleIndex (LocaleCode.en);
		} else if (Application.systemLanguage == SystemLanguage.Japanese) {
			return getAvailableLocaleIndex (LocaleCode.jp);
		} else if (Application.systemLanguage == SystemLanguage.Korean) {
			return getAvailableLocaleIndex (LocaleCode.kr);
		} else if (Application.systemLanguage == SystemLanguage.Spanish) {
			return getAvailableLocaleIndex (LocaleCode.es);
		} else if (Application.systemLanguage == SystemLanguage.Chinese) {
			return getAvailableLocaleIndex (LocaleCode.cn);
		} else if (Application.systemLanguage == SystemLanguage.Portuguese) {
			return getAvailableLocaleIndex (LocaleCode.po);
		} else if (Application.systemLanguage == SystemLanguage.Russian) {
			return getAvailableLocaleIndex (LocaleCode.ru);
		} else if (Application.systemLanguage == SystemLanguage.French) {
			return getAvailableLocaleIndex (LocaleCode.fr);
		} else {
			Debug.LogError ("unsupported language: " + Application.systemLanguage.ToString ());
		}

		return 0;
    }

    /// <summary>
    /// Yields 0 when the code is absent, so any missing locale silently becomes the first
    /// configured one.
    /// </summary>
    private static int getAvailableLocaleIndex(LocaleCode code)
    {
        for (int i = 0; i < availableLocales.Length; i++) {
            if (code == availableLocales[i]) {
                return i;
            }
        }

        return 0;
    }

	/// <summary>
	/// Character width used for text length: 2 for jp, kr and cn, 1 for every other code.
	/// </summary>
	public static int GetOneCharLength()
	{
		switch (CurrentLocale) {
		case LocaleCode.en:
			return 1;
		case LocaleCode.jp:
		case LocaleCode.kr:
		case LocaleCode.cn:
			return 2;

		default:
			return 1;
		}
	}

	private static LocaleCode locale {
		get {
            if (!inited)
                Init();

			return _locale;
		}
		set {
			_locale = value;
		}
	}

    private static int InitialLocaleIndex()
    {
        int index = PlayerPrefs.GetInt("Locale", -1);
        // The saved index is used only if it fits the current array; with 4 locales a saved 5
        // falls through to the configured default.
        if (index != -1 && index < availableLocales.Length) {
            return index;
        }
        
        if (Configuration.Instance.DefaultLocale != LocaleCode.No) {
            LocaleCode code = Configuration.Instance.DefaultLocale;
            for (int i = 0; i < availableLocales.Length; i++) {
                if (code == availableLocales[i]) {
                    return i;
                }
            }
        }
        
        return GetSystemLanguageIndex();
    }

    public static LocaleCode CurrentLocale
    {
        get
        {
            return locale;
        }
        
        set
        {
            locale = value;
        }
    }

    public static string GetLanguageCodeString()
    {
        return locale.ToString();
    }

    /// <summary>
    /// Does not call Init, so before initialization it reports 1 rather than the configured count.
    /// </summary>
    public static int AvailableLocaleCount
    {
        get
        {
            if (availableLocales == null)
                return 1;
            
            return availableLocales.Length;
        }
    }

		private static string localeString {
		get {
                if (!inited)
                    Init();

                return _localeString;
		}
		set {
			_localeString = value;
		}
	}

		public static void Init() {
        if (inited)
            return;

        // Set before the work below, so any getter reached during Init sees inited and does not
        // start Init again.
        inited = true;        

            SetLocaleStringList ();
			availableLocales = Configuration.Instance.AvailableLocales;
			// Indexing is safe because every path of InitialLocaleIndex returns either a checked
			// index or 0.
			_locale = availableLocales [InitialLocaleIndex ()];
				_localeString = InitialLocaleString ();
    }

		private static string InitialLocaleString()
		{

				string Language = PlayerPrefs.GetString ("Language", "None"); // 일치하는 부분이 없어도 넘어가야함.
				if (Language != "None") { //기존에 넘어온 게 있으면 
						return Language;

				}
		
				if (Configuration.Instance.DefaultLocale != LocaleCode.No) { // 수동으로 기본언어 지정해줬을 때. 

						LocaleCode code = Configuration.Instance.DefaultLocale;
						// The position found in availableLocales is used directly as the index
						// into LocaleStringArray.
						return LocaleStringArray [getAvailableLocaleIndex (code)];

				}

				return LocaleStringArray [GetSystemLanguageIndex ()];
		}

	

		/// <summary>
		/// Appends on every call; a second call duplicates entries, though IndexOf still finds the
		/// first copy.
		/// </summary>
		public static void SetLocaleStringList ()
		{
			for (int i = 0; i<LocaleStringArray.Length; i++) {
				LocaleStringList.Add (LocaleStringArray [i]);
			}
		}

		public static string CurrentLocalString {
				get {
					return localeString;
				}

				set {
					localeString = value;
				}
		}

	


		/// <summary>
		/// Returns -1 for a name not in the list, including any call before Init has filled it.
		/// </summary>
		public static int GetLanguageCodeint(string Language)
		{
				return	LocaleStringList.IndexOf (Language);
		}

		public static int GetCurrentLanguageCodeint()
		{
				// Reading localeString runs Init first, so the list is filled before IndexOf
				// searches it.
				return LocaleStringList.IndexOf (localeString);
		}


		public static void ChangeAndSaveLocale(string Language)
	{

				localeString = Language;
				PlayerPrefs.SetString ("Language", localeString);


		}

	/// <summary>
	/// An idx outside 0 to 7 throws; CurrentLocale itself is not changed here.
	/// </summary>
	public static void ChangeAndSaveLocale(int idx)
	{
		
		localeString = LocaleStringArray [idx];
		PlayerPrefs.SetString ("Language", localeString);

	}

}
