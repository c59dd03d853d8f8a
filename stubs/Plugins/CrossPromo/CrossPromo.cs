// Stand-in for the cross promotion plugin: showing takes the input lock through the game's callbacks, the banner is a blank placeholder.
using UnityEngine;

namespace CrossPromo
{
	public delegate void StandardDelegate();

	public delegate void FocusRequestDelegate(StandardDelegate _onGranted);

	public enum PlatformID { undef, google }

	public enum State { hide, show }

	public class Options
	{
		public PlatformID platform;
		public string id;
		public bool parentalMode;
		public string textStartButton, textTitleBanner, textParentPopup, textParentButton;
		public Font fontStartButton, fontParentPopup, fontParentButton, fontTitleBanner;
		public bool fadeMode;
		public float refreshInterval;
		public string language;
		public bool setCanvasOrder;
		public int canvasOrderFront, canvasOrderBack;
		public FocusRequestDelegate requestFocusCallback;
		public StandardDelegate releaseFocusCallback;
		public string urlFacebookBrowser, urlFacebookApp;
		public string pathSaveFile;
	}

	public static class CrossPromo
	{
		static Options options;
		static bool shown;

		public static void Init(Options _options)
		{
			options = _options;
			shown = false;
			Debug.Log("CrossPromo: Init " + _options.platform + " " + _options.id);
		}

		// show asks for the lock and shows once it is granted; hide gives it back
		public static void SetState(State _state)
		{
			if (options == null)
				return;
			if (_state == State.show && !shown)
				options.requestFocusCallback(() => shown = true);
			else if (_state == State.hide && shown)
			{
				shown = false;
				options.releaseFocusCallback();
			}
		}

		public static void LoadSingleBanner(ref Texture2D _banner, ref string _link)
		{
			if (options == null)
				return;
			_banner = new Texture2D(512, 128);
			_banner.name = "crosspromo_banner";
			_link = "market://details?id=" + options.id;
		}
	}
}
