// Stand-in for the cross promotion plugin: its start button opens the promotion, which holds the input lock through the game's callbacks; the banner is a blank placeholder.
using UnityEngine;
using UnityEngine.UI;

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
		static GameObject btnNews, btnClose;

		public static void Init(Options _options)
		{
			options = _options;
			Debug.Log("CrossPromo: Init " + _options.platform + " " + _options.id);
		}

		// show shows the promotion's start button; hide hides it and closes the promotion
		public static void SetState(State _state)
		{
			if (options == null)
				return;
			if (btnNews == null)
			{
				btnNews = NewButton("crossPromoNews", OnNews);
				Text t = btnNews.AddComponent<Text>();
				t.text = options.textStartButton;
				t.font = options.fontStartButton;
				btnClose = NewButton("crossPromoClose", Close);
			}
			btnNews.SetActive(_state == State.show);
			if (_state == State.hide)
				Close();
		}

		static GameObject NewButton(string _name, UnityEngine.Events.UnityAction _onClick)
		{
			GameObject g = new GameObject(_name);
			g.AddComponent<Button>().onClick.AddListener(_onClick);
			g.SetActive(false);
			return g;
		}

		// the start button asks for the lock; the promotion opens once it is granted
		static void OnNews()
		{
			if (btnClose.activeSelf)
				return;
			Debug.Log("CrossPromo: open, requesting the lock");
			options.requestFocusCallback(() => btnClose.SetActive(true));
		}

		static void Close()
		{
			if (!btnClose.activeSelf)
				return;
			btnClose.SetActive(false);
			Debug.Log("CrossPromo: closed, releasing the lock");
			options.releaseFocusCallback();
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
