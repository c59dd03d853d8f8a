using UnityEngine;
using System.Runtime.InteropServices;

[System.Serializable]
public class FontSet
{
	public string id;
	public Font fontStd;
	public Font fontBold;
	public Font fontCounter;
}


public class FontManager : MonoBehaviour
{
	private static FontManager instance;
	
	public FontSet[] fontsets;
	
	private static int activeSet;
	
	private static string locaChars;
	private static string fontID;
	
	public static Font fontStd { get; protected set; }
	public static Font fontBold { get; protected set; }
	public static Font fontCounter { get; protected set; }
	
	#if UNITY_IOS
	[DllImport ("__Internal")]
	private static extern int checkFont (int name);
	#endif
	
	private void Awake () 
	{
		instance = this;
		
		// if char set is available, init this class. otherwise, wait for it to arrive
		if (!string.IsNullOrEmpty (locaChars)) Init ();
	}
	
	
	public static void SetLocaChars (string _chars, string _fontID)
	{
		locaChars = _chars;
		fontID = _fontID;
		
		if (instance != null) Init ();
	}
	
	
	private static void Init ()
	{
		if (string.IsNullOrEmpty (fontID))
		{
			Debug.LogError ("FontManager Init(): fontID empty!");
		}
		
		if (instance.fontsets == null || instance.fontsets.Length < 1)
		{
			Debug.LogError ("FontManager Init(): no fontsets!");
			return;
		}
		
		activeSet = 0;
		for (int i = 0; i < instance.fontsets.Length; i++)
		{
			if (instance.fontsets[i].id.Equals (fontID))
			{
				activeSet = i;
                break;
			}
		}
		fontStd = instance.fontsets[activeSet].fontStd;
		fontBold = instance.fontsets[activeSet].fontBold;
		fontCounter = instance.fontsets[activeSet].fontCounter;

		// counter font contains only numbers, make sure these are in the material
		fontCounter.RequestCharactersInTexture (locaChars + "0123456789");
		
		// build bold font with all characters
		fontBold.RequestCharactersInTexture (locaChars + "0123456789");
		
		// silly workaround, but seems to work
		fontCounter.RequestCharactersInTexture ("0123456789");

		#if UNITY_IOS
		// check for bug fix
		if (checkFont (1) == 0) fontStd.material.mainTexture = fontBold.material.mainTexture;
		if (checkFont (2) == 0) fontCounter.material.mainTexture = fontBold.material.mainTexture;
		#endif
	}
	

	public static Font GetFont (FontType _type)
	{
		switch (_type)
		{
			case FontType.bold: return fontBold;
			case FontType.counter: return fontCounter;
			default: return fontStd;
		}
	}
}
