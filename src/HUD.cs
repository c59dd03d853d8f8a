// The main screen: start screen, the play screen's status and buttons, and the popups.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the start screen, the play screen's status bars and buttons, and one popup at a time;
/// clicks are only recorded in OnGUI and carried out later in OnGetFocus, once FocusManager grants
/// the HUD the focus.
/// </summary>
public class HUD : MonoBehaviour {
	/// <summary>
	/// Popup draw function, called each OnGUI with the popup's fade progress.
	/// </summary>
	public delegate void Show(float _fade);

	/// <summary>
	/// ShowPopup takes the last entry of a type; Start places each and sets its draw function.
	/// </summary>
	public PopupInfo[] popups;
	public Texture2D texBg;
	public LocaleInfo[] locales;
	public PopupStyleInfo startTitle, startNews, startPlay;
	public PopupStyleInfo infoCoins, infoLevel, infoXp, infoDay, infoDayTime;
	public GUIStyle styleXpFill, styleDayFill, styleBadge;
	public PopupStyleInfo btnBack, btnShop, btnAchievements, btnMap, btnClockout, btnTransporter, btnZoo;

	private enum Btn {none, play, news, back, shop, achievements, map, clockout, transporter, zoo, popup}

	/// <summary>
	/// Set in Awake; every static method goes through it.
	/// </summary>
	private static HUD instance;
	/// <summary>
	/// The popup being drawn, or null; Update clears it once it has faded out.
	/// </summary>
	private PopupInfo actPopup;
	/// <summary>
	/// Popups requested while another is shown, opened one by one in request order.
	/// </summary>
	private Queue<PopupInfo> queue = new Queue<PopupInfo>();
	/// <summary>
	/// Textures per style slot, indexed like the active popup's styles and rebuilt by Open; a
	/// texture takes the place of a slot's text.
	/// </summary>
	private Texture2D[] popupTex;
	/// <summary>
	/// Empty until SetNewsItemIcons, so DrawLevelup then draws no icons.
	/// </summary>
	private Texture2D[] newsIcons = new Texture2D[0];
	private LocaleInfo locale;
	/// <summary>
	/// The click recorded in OnGUI, handled and reset to none in OnGetFocus.
	/// </summary>
	private Btn pressed;
	private int pressedIndex;
	/// <summary>
	/// Opacity of popup content: the fade progress for alpha popups, otherwise 1.
	/// </summary>
	private float alpha;
	/// <summary>
	/// Whether the open stats popup shows the arriving animal rather than the one in the current
	/// box.
	/// </summary>
	private bool statsNew;
	private AnimalType statsType;
	private bool storeVisible, locked;

	void Awake() {
		instance = this;
		// Turns off GUILayout for this OnGUI; all drawing uses fixed rects.
		useGUILayout = false;
		Store.IngameStore.StoreVisibilityCallback = OnStoreVisibility;
		CrossPromoWrapper.onLockedHUD = OnLocked;
	}

	void Start() {
		Rect screen = GuiScaling.scaledScreenRect;
		// Screen-level styles are placed against the scaled screen rect, the same space OnGUI
		// draws in with scaling on.
		foreach(PopupStyleInfo s in new PopupStyleInfo[] {startTitle, startNews, startPlay, infoCoins, infoLevel, infoXp, infoDay, infoDayTime,
			btnBack, btnShop, btnAchievements, btnMap, btnClockout, btnTransporter, btnZoo})
			InitStyle(s, screen);
		styleBadge.font = Game.GetFont(styleBadge.font);

		for(int i = 0; i < popups.Length; i++) {
			PopupInfo p = popups[i];
			// The shown rect; the hidden rect is moved just off the screen on the fade side, e.g.
			// a 400 wide popup fading left gets x = -400.
			Rect on = Place(screen, p.size.x, p.size.y, p.anchor, p.offset);
			Rect off = on;
			switch(p.fadeDirection) {
			case Direction.left: off.x = -on.width; break;
			case Direction.right: off.x = screen.width; break;
			case Direction.top: off.y = -on.height; break;
			case Direction.bottom: off.y = screen.height; break;
			}
			p.pos = new UIpos(on, off, p.fadeSpeed, false);
			// Slot rects are relative to the popup's own rect, since DrawSlots draws them inside a
			// GUI group at the popup's current position.
			for(int j = 0; j < p.styles.Length; j++)
				InitStyle(p.styles[j], new Rect(0f, 0f, on.width, on.height));
			// Only these four types get a draw function; the others show their slots only.
			switch(p.type) {
			case PopupType.decoShop: p.showFunction = DecoShop.Draw; break;
			case PopupType.achievements: p.showFunction = ActionCounter.Draw; break;
			case PopupType.map: p.showFunction = DrawMap; break;
			case PopupType.levelup: p.showFunction = DrawLevelup; break;
			}
		}

		// Needs at least one locale; the last entry matching the active locale wins, otherwise the
		// first is kept.
		locale = locales[0];
		for(int i = 0; i < locales.Length; i++) {
			if(locales[i].langID == LocaManager.activeLocale)
				locale = locales[i];
		}
		startNews.style.normal.background = locale.news;
	}

	void Update() {
		if(actPopup == null)
			return;
		// Advances the fade; when a closed popup becomes invisible, the next queued one opens.
		actPopup.pos.Update();
		if(!actPopup.pos.IsVisible()) {
			actPopup = null;
			if(queue.Count > 0)
				Open(queue.Dequeue());
		}
	}

	void OnGUI() {
		GuiScaling.SetScaling(true);
		// An active popup replaces the start or play screen, so no HUD button can be clicked
		// behind it.
		if(actPopup != null)
			DrawPopup(actPopup);
		else if(Game.state == Game.GameState.start)
			DrawStart();
		else if(Game.state == Game.GameState.ingame)
			DrawPlay();
		// Reset so GUI drawn after this is not left tinted or faded.
		GUI.color = Color.white;
		GuiScaling.SetScaling(false);
	}

	private void DrawStart() {
		GUI.DrawTexture(startTitle.rect, locale.title);
		if(GUI.Button(startNews.rect, string.Empty, startNews.style))
			Press(Btn.news, 0);
		if(GUI.Button(startPlay.rect, string.Empty, startPlay.style))
			Press(Btn.play, 0);
	}

	private void DrawPlay() {
		GUI.Label(infoCoins.rect, Store.IngameStore.coins.ToString(), infoCoins.style);
		// Shown one higher than Progress.level.
		GUI.Label(infoLevel.rect, (Progress.level + 1).ToString(), infoLevel.style);
		GUI.Label(infoXp.rect, string.Empty, infoXp.style);
		Fill(infoXp.rect, styleXpFill, Progress.visibleXp);
		GUI.Label(infoDay.rect, DayManager.labelDay, infoDay.style);
		GUI.Label(infoDayTime.rect, string.Empty, infoDayTime.style);
		Fill(infoDayTime.rect, styleDayFill, DayManager.GetRelDayTime());
		// Status stays visible while locked; only the buttons are hidden.
		if(locked)
			return;
		Button(btnBack, Btn.back, CamControl.state != CamState.free && Tutorial.IsBackButtonActive(), 0);
		Button(btnShop, Btn.shop, Tutorial.IsShopButtonActive(), DecoShop.numNew);
		Button(btnAchievements, Btn.achievements, Tutorial.IsAchievementsButtonActive(), ActionCounter.numNew);
		Button(btnMap, Btn.map, CamControl.state == CamState.free && Tutorial.IsMapButtonActive(), 0);
		Button(btnClockout, Btn.clockout, DayManager.ReadyToFinish(), 0);
		Button(btnTransporter, Btn.transporter, ParkManager.newAnimal != null && ParkManager.newAnimal.ready && CamControl.state != CamState.transporter, 0);
		Button(btnZoo, Btn.zoo, ParkManager.IsRequestActive(), 0);
	}

	/// <summary>
	/// Draws a button only when _show holds, with a count badge at its top left when _badge is
	/// above zero.
	/// </summary>
	private void Button(PopupStyleInfo _b, Btn _id, bool _show, int _badge) {
		if(!_show)
			return;
		if(GUI.Button(_b.rect, string.Empty, _b.style))
			Press(_id, 0);
		if(_badge > 0)
			GUI.Label(new Rect(_b.rect.x + styleBadge.margin.left, _b.rect.y + styleBadge.margin.top, styleBadge.fixedWidth, styleBadge.fixedHeight), _badge.ToString(), styleBadge);
	}

	private void Fill(Rect _bar, GUIStyle _fill, float _value) {
		RectOffset m = _fill.margin;
		// Width scales with the value clamped to 0..1: a 200 wide bar with margins 10 and 10 at
		// 0.5 fills 90.
		GUI.DrawTexture(new Rect(_bar.x + m.left, _bar.y + m.top, (_bar.width - m.left - m.right) * Mathf.Clamp01(_value), _bar.height - m.top - m.bottom), _fill.normal.background);
	}

	private void DrawPopup(PopupInfo _p) {
		float fade = _p.pos.GetProgress();
		// Background darkness follows the fade, up to the popup's alphaBg, drawn unscaled over the
		// whole real screen.
		GUI.color = new Color(0f, 0f, 0f, fade * _p.alphaBg);
		GuiScaling.SetScaling(false);
		GUI.DrawTexture(GuiScaling.realScreenRect, texBg);
		GuiScaling.SetScaling(true);
		// Sliding popups keep full opacity; only alpha popups fade their content.
		alpha = _p.fadeDirection == Direction.alpha ? fade : 1f;
		// Content slots first, then the draw function, then the buttons last so they lie on top.
		DrawSlots(_p, false);
		if(_p.showFunction != null)
			_p.showFunction(fade);
		DrawSlots(_p, true);
	}

	// the last style of a popup is its close button (adoption: the last two are yes and no)
	private void DrawSlots(PopupInfo _p, bool _buttons) {
		// Splits styles into content slots before firstButton and button slots from it on.
		int firstButton = _p.styles.Length - (_p.type == PopupType.adoption ? 2 : 1);
		GUI.color = new Color(1f, 1f, 1f, alpha);
		GUI.BeginGroup(_p.pos.rectCurrent);
		for(int i = _buttons ? firstButton : 0; i < (_buttons ? _p.styles.Length : firstButton); i++) {
			PopupStyleInfo s = _p.styles[i];
			// A texture wins over text; a null text skips the slot, which hides a button such as
			// the adoption "no".
			if(popupTex[i] != null)
				GUI.DrawTexture(s.rect, popupTex[i]);
			else if(_p.strings[i] == null)
				continue;
			else if(!_buttons)
				GUI.Label(s.rect, _p.strings[i], s.style);
			else if(GUI.Button(s.rect, _p.strings[i], s.style) && _p.pos.IsReady())
				Press(Btn.popup, i);
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// Grid of buttons in the style of styles[1], one per house; unavailable animals are drawn at
	/// half opacity but still clickable.
	/// </summary>
	private void DrawMap(float _fade) {
		AnimalHouse[] houses = ParkManager.instance.houses;
		for(int i = 0; i < houses.Length; i++) {
			GUI.color = new Color(1f, 1f, 1f, ParkManager.IsAnimalAvailable(houses[i].animalType) ? alpha : alpha * 0.5f);
			if(GUI.Button(Cell(actPopup.styles[1], i), LocaManager.GetString("ANIMAL_" + houses[i].animalType.ToString().ToUpper()), actPopup.styles[1].style) && actPopup.pos.IsReady())
				Press(Btn.popup, actPopup.styles.Length + i);
		}
	}

	private void DrawLevelup(float _fade) {
		GUI.color = new Color(1f, 1f, 1f, alpha);
		// Icons laid out in the grid of styles[2].
		for(int i = 0; i < newsIcons.Length; i++)
			GUI.DrawTexture(Cell(actPopup.styles[2], i), newsIcons[i]);
	}

	// the _index-th copy of a style's rect, in rows across the popup
	private Rect Cell(PopupStyleInfo _s, int _index) {
		// Returns absolute coordinates, as the draw functions run outside DrawSlots' group: popup
		// width 500, rect.x 20, width 100, right margin 20 give w 120 and 4 columns, so index 5
		// lands in column 1, row 1.
		Rect p = actPopup.pos.rectCurrent;
		float w = _s.rect.width + _s.style.margin.right, h = _s.rect.height + _s.style.margin.bottom;
		int cols = Mathf.Max(1, (int)((p.width - _s.rect.x) / w));
		return new Rect(p.x + _s.rect.x + (_index % cols) * w, p.y + _s.rect.y + (_index / cols) * h, _s.rect.width, _s.rect.height);
	}

	private void Press(Btn _id, int _index) {
		pressed = _id;
		pressedIndex = _index;
		// Nothing is done here; if FocusManager is locked, for example while the store is visible,
		// the request is dropped and the click has no effect.
		FocusManager.RequestFocus(gameObject);
	}

	public void OnGetFocus() {
		// Popup buttons play the close sound, all other buttons the standard one.
		Game.PlaySound(pressed == Btn.popup ? SoundType.btnClose : SoundType.btnStd);
		switch(pressed) {
		case Btn.play: Game.SetNextState(Game.GameState.ingame); break;
		case Btn.news: Application.OpenURL(locale.newsLink); break;
		case Btn.back:
			AnimalBox box = ParkManager.actAnimalBox;
			if(box != null) {
				ParkManager.OnLeaveBox();
				CamControl.SetState(CamState.free, box.camPositionLeave);
			}
			else
				CamControl.SetState(CamState.free, null);
			break;
		case Btn.shop: ShowPopup(PopupType.decoShop); break;
		case Btn.achievements: ShowPopup(PopupType.achievements); break;
		case Btn.map: ShowPopup(PopupType.map); break;
		case Btn.clockout: DayManager.FinishDay(); break;
		case Btn.transporter:
			ActionCounter.OnAction(ActionType.clickTransporter);
			CamControl.SetState(CamState.transporter, ParkManager.transporter.camTarget);
			break;
		case Btn.zoo: ParkManager.ShowRequest(); break;
		case Btn.popup:
			// Closes only once the popup is fully shown.
			if(actPopup != null && actPopup.pos.IsOn())
				Close(actPopup, pressedIndex);
			break;
		}
		pressed = Btn.none;
		// Frees the focus so the next request can win.
		FocusManager.ReleaseFocus(gameObject);
	}

	private void Open(PopupInfo _p) {
		actPopup = _p;
		// Fresh texts per open; slots no case fills stay null and are skipped by DrawSlots.
		string[] s = _p.strings = new string[_p.styles.Length];
		popupTex = new Texture2D[_p.styles.Length];
		// Title key from the type, e.g. levelup gives "POPUP_LEVELUP".
		s[0] = LocaManager.GetString("POPUP_" + _p.type.ToString().ToUpper());
		// Button slots get empty text so DrawSlots draws them.
		for(int i = _p.styles.Length - (_p.type == PopupType.adoption ? 2 : 1); i < s.Length; i++)
			s[i] = string.Empty;
		switch(_p.type) {
		case PopupType.animalStats:
			// The arriving animal while the camera is at the transporter, otherwise the animal of
			// the current box.
			statsNew = ParkManager.newAnimal != null && CamControl.state == CamState.transporter;
			if(statsNew) {
				AnimalInfo a = ParkManager.newAnimal;
				statsType = a.animalType;
				SetStats(a.name, a.instance.portrait, a.affliction, a.weight, a.wellness, a.health, a.days);
			}
			else {
				Animal a = ParkManager.actAnimalBox.animal;
				statsType = a.type;
				SetStats(a.animalName, a.portrait, a.affliction, a.weight, a.wellness, a.health, a.days);
			}
			break;
		case PopupType.adoption:
			s[1] = ParkManager.requestedText;
			popupTex[2] = AnimalData.instance.adoptionPics[ParkManager.requestPic];
			if(!Tutorial.IsAllowedAction(ActionType.adoptionDenied))
				s[s.Length - 1] = null;	// no "no" while the tutorial waits for the adoption
			break;
		case PopupType.tutor: s[1] = Tutorial.actText; break;
		case PopupType.clockout:
			s[1] = ParkManager.instance.xpPerDay.ToString();
			s[2] = ParkManager.instance.moneyPerDay.ToString();
			break;
		case PopupType.levelup: s[1] = (Progress.level + 1).ToString(); break;
		case PopupType.decoShop: DecoShop.OnShow(true); break;
		case PopupType.achievements: ActionCounter.OnShow(true); break;
		}
		// Starts the fade in.
		_p.pos.SetOnOff(true);
	}

	/// <summary>
	/// Fills the fixed stats layout: name 1, portrait 2, affliction icon 3 and text 4, values 5 to
	/// 8.
	/// </summary>
	private void SetStats(string _name, Texture2D _pic, int _affliction, float _weight, float _wellness, float _health, int _days) {
		string[] s = actPopup.strings;
		s[1] = _name;
		popupTex[2] = _pic;
		// A negative affliction index means none and uses the no-affliction icon and text.
		popupTex[3] = _affliction >= 0 ? AnimalData.instance.afflictions[_affliction].icon : AnimalData.instance.IconNoAffliction;
		s[4] = LocaManager.GetString(_affliction >= 0 ? AnimalData.instance.afflictions[_affliction].locaID : "POPUP_NO_AFFLICTION");
		// Values from 0 to 1 appear as percent in place of "%s": 0.734 gives 73.
		s[5] = LocaManager.GetString("POPUP_WEIGHT").Replace("%s", Mathf.RoundToInt(_weight * 100f).ToString());
		s[6] = LocaManager.GetString("POPUP_WELLNESS").Replace("%s", Mathf.RoundToInt(_wellness * 100f).ToString());
		s[7] = LocaManager.GetString("POPUP_HEALTH").Replace("%s", Mathf.RoundToInt(_health * 100f).ToString());
		s[8] = LocaManager.GetString("POPUP_DAYS").Replace("%s", _days.ToString());
	}

	// _index: the pressed style (adoption: the second last is yes), or styles.Length + house for the map
	private void Close(PopupInfo _p, int _index) {
		// DecoShop.OnClose can refuse, keeping the shop open.
		if(_p.type == PopupType.decoShop && !DecoShop.OnClose())
			return;
		_p.pos.SetOnOff(false);
		switch(_p.type) {
		case PopupType.animalStats:
			if(statsNew)
				ParkManager.OnAccommodationAccepted(true);
			ActionCounter.OnAction(ActionType.closeAnimalStats, statsType);
			break;
		// Yes is the second last style; any other index counts as no.
		case PopupType.adoption: ParkManager.OnRequestAccepted(_index == _p.styles.Length - 2); break;
		case PopupType.tutor: ActionCounter.OnAction(ActionType.closeTutor); break;
		case PopupType.clockout:
			// Rewards are granted before the new day starts.
			Game.AddCoins(ParkManager.instance.moneyPerDay);
			Progress.AddXP(ParkManager.instance.xpPerDay);
			DayManager.StartNewDay();
			break;
		case PopupType.levelup: ActionCounter.OnAction(ActionType.closeLevelup); break;
		case PopupType.decoShop:
			DecoShop.OnShow(false);
			ActionCounter.OnAction(ActionType.closeShop);
			break;
		case PopupType.achievements:
			ActionCounter.OnShow(false);
			ActionCounter.OnAction(ActionType.closeAchievements);
			break;
		case PopupType.map:
			// An index below styles.Length is the close button and only closes the map.
			if(_index >= _p.styles.Length) {
				AnimalHouse house = ParkManager.instance.houses[_index - _p.styles.Length];
				// An available animal moves the camera to its house; otherwise the store opens for
				// that animal's purchase.
				if(ParkManager.IsAnimalAvailable(house.animalType))
					CamControl.SetState(CamState.free, house.GetComponent<CameraTarget>());
				else
					Store.IngameStoreUI.Show(AnimalData.GetIapId(house.animalType));
			}
			ActionCounter.OnAction(ActionType.closeMap);
			break;
		}
	}

	private void InitStyle(PopupStyleInfo _s, Rect _area) {
		_s.style.font = Game.GetFont(_s.style.font);
		// A fixed size of 0 fills the area inside the margins.
		_s.rect = Place(_area, _s.style.fixedWidth, _s.style.fixedHeight, _s.anchor, _s.style.margin);
	}

	// a rect of the given size (0: the area less the margins) at the anchor's corner/edge/centre of the area, kept off its edges by the margins
	private static Rect Place(Rect _area, float _w, float _h, TextAnchor _anchor, RectOffset _m) {
		if(_w <= 0f)
			_w = _area.width - _m.left - _m.right;
		if(_h <= 0f)
			_h = _area.height - _m.top - _m.bottom;
		// TextAnchor runs UpperLeft to LowerRight row by row, so modulo 3 gives the column and
		// division by 3 the row.
		int col = (int)_anchor % 3, row = (int)_anchor / 3;
		// Centred in the space inside the margins: an 800 by 600 area, a 200 wide rect,
		// MiddleCenter and left margin 20 give x = (800 - 200 + 20) / 2 = 310.
		return new Rect(_area.x + (col == 0 ? _m.left : col == 1 ? (_area.width - _w + _m.left - _m.right) * 0.5f : _area.width - _w - _m.right),
			_area.y + (row == 0 ? _m.top : row == 1 ? (_area.height - _h + _m.top - _m.bottom) * 0.5f : _area.height - _h - _m.bottom), _w, _h);
	}

	private void OnStoreVisibility(bool _visible) {
		storeVisible = _visible;
		// Locking the focus makes every click ignored while the store is shown.
		FocusManager.Lock(_visible);
	}

	private void OnLocked(bool _locked) {
		// Hides the play screen buttons while true.
		locked = _locked;
	}

	/// <summary>
	/// Uses no instance state, so it works before Awake.
	/// </summary>
	public static void OnGameStateChanged(Game.GameState _state) {
		if(_state == Game.GameState.start)
			Store.IngameStoreUI.ShowStartButton(true);
		CrossPromoWrapper.Show(_state == Game.GameState.start);
	}

	public static void ShowPopup(PopupType _type) {
		PopupInfo p = null;
		for(int i = 0; i < instance.popups.Length; i++) {
			if(instance.popups[i].type == _type)
				p = instance.popups[i];
		}
		// An unknown type is logged; a busy HUD queues the popup for Update to open.
		if(p == null)
			Debug.LogError("HUD: no popup for " + _type);
		else if(instance.actPopup != null)
			instance.queue.Enqueue(p);
		else
			instance.Open(p);
	}

	public static bool IsPopupActive() {
		return instance.actPopup != null;
	}

	public static bool IsStoreVisible() {
		return instance.storeVisible;
	}

	public static void SetNewsItemIcons(Texture2D[] _icons) {
		instance.newsIcons = _icons;
	}

	/// <summary>
	/// Centres are in scaled GUI coordinates, as placed in Start; other targets give Vector2.zero.
	/// </summary>
	public static Vector2 GetButtonCenter(TutorialTarget _target) {
		switch(_target) {
		case TutorialTarget.btnShop: return instance.btnShop.rect.center;
		case TutorialTarget.btnAchievements: return instance.btnAchievements.rect.center;
		case TutorialTarget.btnZoo: return instance.btnZoo.rect.center;
		case TutorialTarget.btnTransporter: return instance.btnTransporter.rect.center;
		case TutorialTarget.btnBack: return instance.btnBack.rect.center;
		case TutorialTarget.btnClockout: return instance.btnClockout.rect.center;
		case TutorialTarget.btnMap: return instance.btnMap.rect.center;
		}
		return Vector2.zero;
	}
}
