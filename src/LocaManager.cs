using UnityEngine;
using GarvoMex;

public class LocaManager : MonoBehaviour
{
	public static string systemLocale { get; protected set; }
	public static string activeLocale { get; protected set; }
	
	public static string baseFileName = "xml/loca_";
	
	private static LocaManager instance;
	
	private static ILocaManager locaMgr;

	public string editorLocale = "en";

	public LocaManager()
	{
		activeLocale = "en";
		instance = this;
	}

	public static void InitForEditor ()
	{
		instance.Awake ();
	}
	
	
	public void Awake ()
	{
		locaMgr = ILocaManager.Instance ();

		systemLocale = SystemLocaleWrapper.GetPreferredLocale ();

		if (Application.isEditor)
			SetLocale (editorLocale);
		else if (string.IsNullOrEmpty (systemLocale))
			SetLocale (string.Empty);	// default = English, programatically
		else
		{
			systemLocale = systemLocale.Replace ('_', '-');
			systemLocale = systemLocale.ToLower();
			
			SetLocale (systemLocale);
		}

		// tell FontManager about the characters that may need to appear in our font
		FontManager.SetLocaChars (locaMgr.GetUsedCharacterSet (), GetString ("FONT"));
	}
	
	
	// returns localized string based on given locale id
	public static string GetString (string _id)
	{
		if (_id == null || _id == string.Empty)
		{
			Debug.LogError("empty loca id");
			return "ERROR";
		}
		
		if (_id.IndexOf ('.') == -1) _id = "Default." + _id;
		
		string loca = locaMgr [_id];
		
		if (loca == null)
		{
			return "UNKNOWN_LOCA_" + _id;
		}
		
		loca = loca.Replace ("%BREAK%", "\n");
		
		return loca;
	}
	
	
	// checks if id is present in xml/loca
	public static bool Exists (string _id)
	{
		if (_id.IndexOf ('.') == -1) _id = "Default." + _id;

		if (locaMgr [_id] == null) return false;
		else return true;
	}
	
	
	// changes locale in language manager
	public static void SetLocale (string _locale)
	{
		activeLocale = _locale;
		
		TextAsset xmlAsset;
		
		// go back through locale hierarchy to find the next best fit
		do
		{
			xmlAsset = Resources.Load<TextAsset> (baseFileName + activeLocale);
			
			if (xmlAsset != null)
			{
				locaMgr.LoadFromText (xmlAsset.bytes);
				print ("SetLocale: " + activeLocale + " (requested locale was: " + _locale + ")");
				return;
			}
			
			activeLocale = GetFallbackLanguage (activeLocale);
		}
		while (!string.IsNullOrEmpty (activeLocale));
		
		print ("SetLocale: " + _locale + " not found!");
	}
	
	
	// checks if the given locale has a fallback language ("de" if given "de-at") ending at english, and returns this fallback locale or null
	private static string GetFallbackLanguage (string _language)
	{
		if (_language == null || string.Equals (_language, "en")) return null;
		
		int pos = _language.IndexOf ('-');
		
		string back = string.Empty;
		
		if (pos < 0) back = "en";
		else back = _language.Substring (0, pos);

		Debug.Log ("LocaManager: GetFallbackLanguage(" + _language + "): " + back);
		return back;
	}
}
