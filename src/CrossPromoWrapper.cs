/*
 * Configures and drives the CrossPromo library and forwards its focus requests to the game's input
 * lock and HUD. Init picks the first non-full config for the Google platform and fills in
 * localized texts and fonts from LocaManager and FontManager. It also sets the canvas order, the
 * Facebook URLs and the save-file path, then starts the library. Show switches the library between
 * its show and hide states from anywhere.
 */
using UnityEngine;
using CrossPromo;

public class CrossPromoWrapper : MonoBehaviour
{
	public delegate void OnLockedDelegateCrossPromo ();
	public delegate void OnLockedDelegateHUD (bool _locked);
	
	[System.Serializable]
	public class PlatformConfig
	{
		public PlatformID platform;
		public bool full;
		public string id;
		public bool parental;
	}
	
	public string nameSaveFile = "crosspromo.sav";
	public PlatformConfig[] configs;
	
	public string urlFacebookBrowser;
	public string urlFacebookApp;
	
	public Canvas canvasSetOrder;
	public int canvasOrderFront = 2;
	public int canvasOrderBack;
	
	public static OnLockedDelegateHUD onLockedHUD;
	private StandardDelegate onLockedCrossPromo;
	
	// singleton instance
	private static CrossPromoWrapper instance;
	
	
	public CrossPromoWrapper ()
	{
		instance = this;
	}
	
	
	// initializes the Cross Promo Process whith the given config
	public void Init ()
	{
		Debug.Log ("CrossPromoWrapper: Init()");
		bool configFound = false;
		
		// select config
		Options settings = new Options();
		settings.platform = PlatformID.google;
		// Takes the first entry that matches the platform and is not marked full; if none matches,
		// configFound stays false and Init only logs an error at the end.
		for (int platformNr = 0; platformNr < configs.Length; platformNr++)
		{
			if (configs[platformNr].platform != settings.platform) continue;
			if (configs[platformNr].full) continue;
			settings.id = configs[platformNr].id;
			settings.parentalMode = configs[platformNr].parental;
			configFound = true;
			break;
		}
		
		// set values based on loca language
		settings.textStartButton = LocaManager.GetString("BUTTON_NEWS");
		settings.textTitleBanner = LocaManager.GetString("NEWS_HEADER");
		settings.textParentPopup = LocaManager.GetString("PARENTAL_INFO");
		settings.textParentButton = LocaManager.GetString("PARENTAL_CONFIRM");
		// These read FontManager's static fonts as they stand when Init runs, so they reflect
		// whichever font set FontManager has selected by then.
		settings.fontStartButton = FontManager.fontBold;
		settings.fontParentPopup = FontManager.fontStd;
		settings.fontParentButton = FontManager.fontStd;
		settings.fontTitleBanner = FontManager.fontBold;
		
		// manually switch back on / off
		settings.fadeMode = false;
		// refresh delay in seconds
		settings.refreshInterval = 300;
		
		settings.language = LocaManager.activeLocale;
		
		// set canvas sort order
		settings.setCanvasOrder = true;
		settings.canvasOrderFront = canvasOrderFront;
		settings.canvasOrderBack = canvasOrderBack;

		// callback for focus request and release
		settings.requestFocusCallback = OnRequestLock;
		settings.releaseFocusCallback = OnReleaseLock;
		
		// urls for the Facebook buttons
		settings.urlFacebookBrowser = urlFacebookBrowser;
		settings.urlFacebookApp = urlFacebookApp;

		if (Application.isEditor)
		{
			// In the editor the file goes to a Savegames folder beside the Assets folder, created
			// if missing; builds use the persistent data path instead.
			settings.pathSaveFile = Application.dataPath + "/../Savegames/";
			if (!System.IO.Directory.Exists (settings.pathSaveFile))
			{
				System.IO.Directory.CreateDirectory (settings.pathSaveFile);
			}
			settings.pathSaveFile += nameSaveFile;
		}
		else
		{
			settings.pathSaveFile = Application.persistentDataPath + "/" + nameSaveFile;
		}

		if (configFound) CrossPromo.CrossPromo.Init (settings);
		else Debug.LogError ("CrossPromoWrapper: no suitable config found for " + settings.platform);
	}
	

	// request, blocks input
	public void OnRequestLock (StandardDelegate _callback)
	{
		// The callback is stored so OnGetFocus can call it again later; onLockedHUD is invoked
		// without a null check, so a HUD listener must be assigned before the library requests
		// focus.
		onLockedCrossPromo = _callback;
		
		FocusManager.Lock (true);
		onLockedHUD (true);
		// Input is locked and the HUD told before the library's callback runs, so the library
		// continues with focus already held.
		onLockedCrossPromo ();
	}
	
	
	public void OnGetFocus ()
	{
		// Repeats the HUD notice and the callback without touching FocusManager, so it relies on
		// an earlier OnRequestLock having stored the callback.
		onLockedHUD (true);
		onLockedCrossPromo ();
	}
	

	// release, allow input
	public void OnReleaseLock ()
	{
		// Reverses OnRequestLock: the HUD is told first, then input is unlocked.
		onLockedHUD (false);
		FocusManager.Lock (false);
	}
	
	
	public static void Show (bool _show)
	{
		Debug.Log ("CrossPromoWrapper: Show " + _show);
		CrossPromo.CrossPromo.SetState (_show ? State.show : State.hide);
	}
}
