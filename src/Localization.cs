using UnityEngine;
using System;
using System.Collections.Generic;

public class Localization : MonoBehaviour
{
	
	static Localization theInstance = null;
	
	public  TextAsset[]  i18n_files = null;          //! list of all laguage translation files
	public  static   string   currentLang  = "en";  //! the current language key name
	/// <summary>
	/// Order must match i18n_files: a code's index here selects its file.
	/// </summary>
	private static   string[] langs        = {"en", "fr", "de", "it", "ru"};
	
	public static Dictionary<string, Dictionary<string, string>> i18 = new Dictionary<string, Dictionary<string, string>>();

	public static event EventHandler onLanguageChange;
	
	public static Localization Instance
	{
		get
		{
			if (theInstance == null)
			{
				theInstance = GameObject.Find ("Main Camera").GetComponent<Localization>();
				if (theInstance == null)
					theInstance = new Localization();
			}
			return theInstance;
		}
	}
	
	void Awake(){
		PlayerPrefs.SetString("language", "en");
		
		// Loads the file for currentLang, "en" on the first run, before switching to the system
		// language; a language still loaded from an earlier run is not loaded again.
		if(!i18.ContainsKey(currentLang)){ setTranslates(); }
		
		setLanguage(Localization.GetSystemLanguage());
	}
	
	/// <summary>
	/// Only the five codes in langs are returned; Spanish, Portuguese and unlisted languages fall
	/// back to "en".
	/// </summary>
	public static string GetSystemLanguage()
	{
		switch (Application.systemLanguage)
		{
		case SystemLanguage.English:
			return "en";
		case SystemLanguage.German:
			return "de";  
		case SystemLanguage.Spanish:
			return "en";
		case SystemLanguage.French:
			return "fr";
		case SystemLanguage.Italian:
			return "it";
		case SystemLanguage.Portuguese:
			return "en";
		case SystemLanguage.Russian:
			return "ru";
		default:
			return "en";
		}
	}

	public static void setTranslates () {
		WDebug.Log ("--->>>   currentLang = " + currentLang);
		WDebug.Log ("--->>>   Array.IndexOf(langs, currentLang) = " + Array.IndexOf(langs, currentLang));
		WDebug.Log ("--->>>   Config.Instance.i18n_files = " + Instance.i18n_files);

		// currentLang must be one of langs; IndexOf gives -1 otherwise and the array index throws.
		string data = Instance.i18n_files[Array.IndexOf(langs, currentLang)].ToString();
		
		JSONObject json = new JSONObject(data);

		Dictionary<string, string> translations = new Dictionary<string, string>();
		
		for(int i = 0, l = json.Count; i < l; i++){
			// For a repeated key, the first value is kept and the repeat is logged.
			if (translations.ContainsKey(json.keys[i])) {
				WDebug.Log(json.keys[i]);
			} else{
				translations.Add(json.keys[i], json[json.keys[i]].str);
			}
		}
		
		// Dictionary.Add throws if this language is already loaded, so call only for a language
		// not yet in i18.
		i18.Add(currentLang, translations);
	}

	//eg: t("MENUTITLE") //returns the MENUTITLE translation in the current language
	public static string t(string token){
		
		// Only checks that some language is loaded; currentLang itself must be present or the
		// indexer throws.
		if(i18.Count > 0 && i18[currentLang].ContainsKey(token)){ //if not translation entry returns a notice with the key instead

			string result = i18[currentLang][token];

			// Files write line breaks as /n and quotes as /"; e.g. "Hi/nthere" becomes two lines.
			while (result.Contains("/n")) {
				result = result.Replace("/n", "\n");
			}
			
			while (result.Contains("/\"")) {
				result = result.Replace("/\"", "\"");
			}
			
			return result;
		}else{
			return "no translate for token " + token;
		}
	}

	public static string t(string token, params System.Object[] replaces){
		string re = t(token);
		
		for(int i = 0; i < replaces.Length; i++){
			// e.g. "Got {0} {1}" with (5, "gold") gives "Got 5 gold"; placeholders with no
			// matching argument stay as text.
			re = re.Replace("{"+i+"}", replaces[i].ToString()); //{0}, {1}, {2}, ...
		}

		// Decoding runs again so escapes inside replacement values also become real characters.
		while (re.Contains("/n")) {
			re = re.Replace("/n", "\n");
		}
		
		while (re.Contains("/\"")) {
			re = re.Replace("/\"", "\"");
		}

		return re;
	}

	public static void setLanguage(string lang){
		currentLang = lang;
		
		// The empty handler gives the invocation below a target; it is taken off first, so it is
		// there once however often the language is set.
		GameEvents.OnLocanizationChanged -= NoChange;
		GameEvents.OnLocanizationChanged += NoChange;
		
		if(!i18.ContainsKey(currentLang)){ setTranslates(); }

		GameEvents.OnLocanizationChanged();
	}

	static void NoChange(){
	}
}
