// The host's part (stands in for the editor's scenes): scenes 0 (quality), 1 (intro) and 3 (the rate tester), scene 2's managers with their inspector values, and the builders' helpers.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Layer numbers for clickable objects and item receivers. HostSession's layer table uses the
	/// same values.
	/// </summary>
	public const int layerClick = 8, layerItem = 9;

	public static void Register()
	{
		// Scene 0 holds only the quality setter. The builders run when the engine loads their
		// scene, not during registration.
		Engine.RegisterScene(0, () => Add<QualitySetter>(Obj("QualitySetter")));
		Engine.RegisterScene(1, BuildIntro);
		Engine.RegisterScene(2, BuildPark);
		Engine.RegisterScene(3, BuildRateTester);
	}

	// ---- helpers ----

	static GameObject Obj(string _name, GameObject _parent = null, float _x = 0, float _y = 0, float _z = 0, float _rotX = 0, float _rotY = 0)
	{
		GameObject g = new GameObject(_name);
		if (_parent != null)
			g.transform.SetParent(_parent.transform, false);
		g.transform.localPosition = new Vector3(_x, _y, _z);
		// Only X and Y rotations can be given; Z is always 0.
		g.transform.localRotation = Quaternion.Euler(_rotX, _rotY, 0);
		return g;
	}

	// adds a component, sets its fields, then gives every art field still empty a named placeholder
	static T Add<T>(GameObject _g, Action<T> _set = null) where T : Component
	{
		T c = _g.AddComponent<T>();
		// Audio sources are made silent before the setter runs, so a setter can still turn
		// playOnAwake back on, as the ambience does.
		if (c is AudioSource)
			(c as AudioSource).playOnAwake = false;
		if (_set != null)
			_set(c);
		// Placeholders go only to MonoBehaviours and only to public instance fields visible on T
		// that are still null after the setter. Only GUIStyle, Texture2D, AudioClip and Font
		// fields get one, each named after its field.
		if (c is MonoBehaviour)
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(c) == null)
				{
					if (f.FieldType == typeof(GUIStyle))
						f.SetValue(c, Style(f.Name, 100, 50, 10, 10, 10, 10));
					else if (f.FieldType == typeof(Texture2D))
						f.SetValue(c, Tex(f.Name));
					else if (f.FieldType == typeof(AudioClip))
						f.SetValue(c, Clip(f.Name));
					else if (f.FieldType == typeof(Font))
						f.SetValue(c, new Font(f.Name));
				}
		return c;
	}

	static Texture2D Tex(string _name, int _w = 64, int _h = 64)
	{
		// Sizes are clamped to at least 1, so a style of width 0, such as xp_fill, gets a 1x1
		// background.
		Texture2D t = new Texture2D(Math.Max(1, _w), Math.Max(1, _h));
		t.name = _name;
		return t;
	}

	static AudioClip Clip(string _name, float _length = 1f) { return new AudioClip { name = _name, length = _length }; }
	/// <summary>
	/// Each sprite gets its own 96x96 texture with the same name.
	/// </summary>
	static Sprite Spr(string _name) { return new Sprite { name = _name, texture = Tex(_name, 96, 96) }; }
	static Material Mat(string _name) { return new Material { name = _name }; }

	// a style with a fixed size, margins and a named background
	static GUIStyle Style(string _bg, float _w, float _h, int _l = 0, int _t = 0, int _r = 0, int _b = 0)
	{
		// RectOffset takes left, right, top, bottom, so the l, t, r, b parameters are reordered
		// here: Style(x, 40, 60, 0, 80, 5) gives top 80 and right 5.
		GUIStyle s = new GUIStyle { fixedWidth = _w, fixedHeight = _h, margin = new RectOffset(_l, _r, _t, _b) };
		// The background size follows the fixed size, truncated to whole pixels.
		s.normal.background = Tex(_bg, (int)_w, (int)_h);
		return s;
	}

	static PopupStyleInfo Slot(string _hint, float _w, float _h, TextAnchor _anchor, int _l = 0, int _t = 0, int _r = 0, int _b = 0)
	{
		// The style's background is named hud_ plus the hint.
		return new PopupStyleInfo { hint = _hint, style = Style("hud_" + _hint, _w, _h, _l, _t, _r, _b), anchor = _anchor };
	}

	/// <summary>
	/// _make receives 0 to _count - 1, so Each(2, ...) calls it with 0 and 1.
	/// </summary>
	static T[] Each<T>(int _count, Func<int, T> _make) { return Enumerable.Range(0, _count).Select(_make).ToArray(); }

	// ---- scene 1: the intro ----

	static void BuildIntro()
	{
		Add<GuiScaling>(Obj("GuiScaling"));
		GameObject g = Obj("Intro");
		// A half-second fade that uses a placeholder texture named overlay_black.
		Add<ScreenOverlay>(g, o => { o.fadeTime = 0.5f; o.texture = Tex("overlay_black"); });
		Add<AudioSource>(g).clip = Clip("intro_music", 5f);
		Add<Intro>(g, i => {
			i.styleSkip = Style("intro_skip", 200, 60, 0, 0, 20, 20);
			// Two intro scenes, IntroScene1 and IntroScene2, each with a 1.5-second animation clip
			// named intro_1 or intro_2.
			i.introScenes = Each(2, n => {
				GameObject s = Obj("IntroScene" + (n + 1));
				Add<Animation>(s).clip = new AnimationClip { name = "intro_" + (n + 1), length = 1.5f };
				return s;
			});
		});
		Add<TapRecognizer>(g);	// after Intro, whose OnDisable looks it up when the scene is left
	}

	// ---- scene 3: the debug rate tester, whose button would cover the game's screens ----

	static void BuildRateTester()
	{
		Add<RateMyApp>(Obj("RateMyApp"), r => { r.appIdFreeGoogle = "host.park.free"; r.appIdFullGoogle = "host.park.full"; });
		Obj("RateMyAppPluginTester").With<RateMyAppPluginTester>();
	}

	// ---- scene 2: the park ----

	static void BuildPark()
	{
		Add<LocaManager>(Obj("LocaManager"));
		// One font set with the id default. Its three fonts are only named, not loaded.
		Add<FontManager>(Obj("FontManager"), f => f.fontsets = new[] { new FontSet { id = "default", fontStd = new Font("font_std"), fontBold = new Font("font_bold"), fontCounter = new Font("font_counter") } });
		Add<GuiScaling>(Obj("GuiScaling"));
		Add<OnlineTester>(Obj("OnlineTester"));
		Add<FocusManager>(Obj("FocusManager"));
		Add<Savegame>(Obj("Savegame"), s => { s.savegameName = "park.sav"; s.savegameKey = "host-park-key"; });
		Add<SeasonManager>(Obj("SeasonManager"), s => s.season = Season.christmas);
		Add<Store.IngameStore>(Obj("IngameStore"), s => { s.items = StoreItems(); s.googleBillingFree = "host-billing-key-free"; });
		BuildStoreUI();
		BuildCamera();
		// Ten prefabs, one for each AnimalType value from 2 to 11, each in its own one-element
		// array. AnimalData below hands them out by index in that order.
		GameObject[][] animals = Each(10, i => new[] { AnimalPrefab((AnimalType)(i + 2)) });
		// fx_stars is the particle prefab given to Game and named by the animals' feed event.
		GameObject transporter = TransporterPrefab(), fx = ParticlePrefab("fx_stars");
		// There are two houses: two squirrel boxes around x -8 and one skunk box at x 8.
		AnimalHouse[] houses = { House(AnimalType.squirrel, -8f, 2), House(AnimalType.skunk, 8f, 1) };
		BuildSmallParts();
		Add<DropZoneManager>(Obj("DropZoneManager"));	// after the zones: Unity sets no order for their Start calls

		Add<AnimalData>(Obj("AnimalData"), d => {
			// Each affliction sets the range of health an animal starts with and the item that
			// treats it.
			d.afflictions = new[] {
				new AfflictionInfo { locaID = "AFFLICTION_COLD", icon = Tex("affliction_cold"), healthStartMin = 0.2f, healthStartMax = 0.4f, medicationItem = ItemType.pill },
				new AfflictionInfo { locaID = "AFFLICTION_WOUND", icon = Tex("affliction_wound"), healthStartMin = 0.3f, healthStartMax = 0.5f, medicationItem = ItemType.bandage } };
			d.squirrels = animals[0]; d.skunks = animals[1]; d.marmots = animals[2]; d.wolfs = animals[3]; d.raccoons = animals[4];
			d.bears = animals[5]; d.owls = animals[6]; d.deers = animals[7]; d.beavers = animals[8]; d.eagles = animals[9];
			d.adoptionTexts = new[] { new AdoptionRequest { animalType = AnimalType.all, locaID = "ADOPTION_ALL" }, new AdoptionRequest { animalType = AnimalType.squirrel, locaID = "ADOPTION_SQUIRREL" } };
			d.adoptionPics = Each(2, i => Tex("adoption_" + i, 200, 150));
			d.transporterPics = Each(2, i => Tex("transporter_" + i));
			// Both special animals reuse the squirrel prefab.
			d.specialAnimals = new[] {
				new AnimalInfo { animalType = AnimalType.squirrel, name = "NAME_SPECIAL_1", weight = 0.3f, wellness = 0.3f, health = 0.3f, affliction = 0, prefab = animals[0][0] },
				new AnimalInfo { animalType = AnimalType.squirrel, name = "NAME_SPECIAL_2", weight = 0.4f, wellness = 0.5f, health = 0.4f, affliction = 1, prefab = animals[0][0] } };
			d.freeAnimalTypes = new[] { AnimalType.squirrel };
			// This id matches the store item house_skunk and links it to the skunk type.
			d.iapAnimalTypes = new[] { new IapAnimal { id = "house_skunk", animalTypes = new[] { AnimalType.skunk } } };
		});
		// The park manager gets the houses built above and the transporter prefab.
		Add<ParkManager>(Obj("ParkManager").With<AudioSource>(), p => { p.saveId = 1; p.xpPerDay = 30; p.moneyPerDay = 50; p.houses = houses; p.prefabTransporter = transporter; });
		// A day lasts 600 seconds.
		Add<DayManager>(Obj("DayManager").With<AudioSource>(), d => { d.saveId = 2; d.secondsPerDay = 600f; d.clockoutSecondsMin = 30f; d.animalDelayMin = 20f; d.animalDelayMax = 40f; });
		Add<Progress>(Obj("Progress").With<AudioSource>(), p => {
			p.saveId = 3; p.barFillTime = 1f; p.barClearTime = 0.5f; p.styleStar = Style("xp_star", 120, 50);
			p.timeFlyingXP = 1.5f; p.offsetFlyingXP = -40f; p.wayFlyingXP = -120f; p.maxSizeFactor = 1.5f;
		});
		Add<ActionCounter>(Obj("ActionCounter").With<AudioSource>().With<DragRecognizer>(), a => {
			a.saveId = 4;
			// Every action gives 5 xp, except tapAnimal with 1, heal and animalAccepted with 20,
			// and animalAdopted with 40.
			a.actions = new[] { ActionType.giveFood, ActionType.giveWater, ActionType.giveLitter, ActionType.giveSnack, ActionType.giveMedication, ActionType.heal, ActionType.strokeAnimal,
				ActionType.tapAnimal, ActionType.sweepBox, ActionType.cleanBox, ActionType.animalAccepted, ActionType.animalAdopted, ActionType.giveDeco, ActionType.buyDeco, ActionType.collectAchievement }
				.Select(t => new ActionInfo { type = t, xp = t == ActionType.heal || t == ActionType.animalAccepted ? 20 : t == ActionType.animalAdopted ? 40 : t == ActionType.tapAnimal ? 1 : 5 }).ToArray();
			// Each achievement has two counts with rewards: feeding once pays 20 and ten times
			// 100; adopting once pays 50 and five times 200.
			a.achievements = new[] { Achievement("ACH_FEED", ActionType.giveFood, 1, 20, 10, 100), Achievement("ACH_ADOPT", ActionType.animalAdopted, 1, 50, 5, 200) };
			a.adoptionGold = new[] { new AdoptionGold { animal = AnimalType.squirrel, gold = 100 }, new AdoptionGold { animal = AnimalType.skunk, gold = 150 } };
			a.stylesBG = new[] { "todo", "done", "collected" }.Select(n => Style("achievement_" + n, 600, 100, 0, 80, 0, 10)).ToArray();
			a.styleMoney = Style("achievement_reward", 80, 40, 500, 30);
			a.styleTitle = Style("achievement_title", 400, 40, 20, 10);
		});
		BuildInventory();
		Add<DecoShop>(Obj("DecoShop").With<DragRecognizer>(), d => {
			d.saveId = 6;
			// The items reuse ids from elsewhere: deco_bench is the park's DecoObject, while the
			// nut bowl and skunk bed have inventoryItem set and match the inventory's deco items.
			d.categories = new[] { Category(AnimalType.none, "park", Deco("deco_bench", 50, 1, false)), Category(AnimalType.squirrel, "squirrel", Deco("deco_nutbowl", 50, 1, true)),
				Category(AnimalType.skunk, "skunk", Deco("deco_skunk_bed", 80, 2, true)) };
			d.styleBanner = Style("deco_banner", 440, 120, 0, 100, 0, 20);
			d.styleTab = Style("deco_tab", 120, 100, 0, 0, 20, 10);
			d.styleTabMarker = Style("deco_tab_new", 30, 30, 90, -5);
			d.styleItem = Style("deco_item", 200, 200, 0, 0, 20, 20);
			d.styleBought = Style("deco_bought", 60, 60, 130, 10);
			d.styleLocked = Style("deco_locked", 80, 80, 60, 60);
			d.styleLevel = Style("deco_level", 60, 40, 70, 80);
			d.styleCoin = Style("deco_coin", 40, 40, 20, 150);
			d.styleCosts = Style("deco_costs", 100, 40, 60, 150);
			d.stylePopupConfirm = Style("deco_confirm", 500, 300);
			d.styleWndConfirm = Style("deco_confirm_wnd", 500, 300);
			d.styleBtnConfirmYes = Style("deco_confirm_yes", 100, 80, 0, 0, 130, 20);
			d.styleBtnConfirmNo = Style("deco_confirm_no", 100, 80, 0, 0, 20, 20);
			d.styleConfirmPreview = Style("deco_confirm_preview", 150, 150, 30, 80);
			d.styleConfirmCosts = Style("deco_confirm_costs", 100, 40, 220, 120);
			d.styleConfirmCoin = Style("deco_confirm_coin", 40, 40, 330, 120);
		});
		// The marker is created first so the tutorial can be given it.
		TutorialTargetMarker marker = Add<TutorialTargetMarker>(Obj("TutorialMarker").With<ParticleSystem>(), m => { m.texMarker = Tex("tutorial_marker", 128, 128); m.markerSpeed = 1f; m.particlesSpeed = 5f; });
		// The tutorial saves under id 7, the last of the scene's save ids.
		Add<Tutorial>(Obj("Tutorial"), t => { t.saveId = 7; t.targetMarker = marker; t.states = TutorialStates(); });
		SetupHud(Add<HUD>(Obj("HUD")));
		CrossPromoWrapper promo = Add<CrossPromoWrapper>(Obj("CrossPromo"), c => {
			c.configs = new[] { new CrossPromoWrapper.PlatformConfig { platform = CrossPromo.PlatformID.google, id = "host.park.free" } };
			c.urlFacebookBrowser = "https://facebook.example.com/park"; c.urlFacebookApp = "fb://page/park";
			c.canvasSetOrder = Add<Canvas>(Obj("CrossPromoCanvas"));
		});
		// Game's object also holds a one-second screen overlay.
		GameObject game = Obj("Game").With<AudioSource>();
		Add<ScreenOverlay>(game, o => { o.fadeTime = 1f; o.texture = Tex("overlay_black"); });
		Add<Game>(game, g => {
			g.timerAutosave = 60f; g.crossPromoWrapper = promo; g.prefabsParticleEffect = new[] { fx };
			// One SoundInfo for each SoundType below numSoundTypes, each with a single clip named
			// snd_ plus the type.
			g.sounds = Each((int)SoundType.numSoundTypes, i => new SoundInfo { type = (SoundType)i, sounds = new[] { Clip("snd_" + (SoundType)i) } });
		});
		Add<AdmobWrapper>(Obj("Admob"), a => a.keyGoogle = "host-admob-google");
		Add<FlurryHandler>(Obj("Flurry"), f => f.apiKeyAndroidGoogleFree = "host-flurry-free");
	}

	/// <summary>
	/// The extension form of Add, used for chaining. The component goes through the same
	/// placeholder filling but cannot take a setter.
	/// </summary>
	static GameObject With<C>(this GameObject _g) where C : Component
	{
		Add<C>(_g);
		return _g;
	}

	static AchievementInfo Achievement(string _loca, ActionType _action, int _count1, int _reward1, int _count2, int _reward2)
	{
		// Every achievement counts actions for all animal types.
		return new AchievementInfo { loca = _loca, action = _action, animal = AnimalType.all,
			counts = new[] { new AchievementCount { count = _count1, reward = _reward1 }, new AchievementCount { count = _count2, reward = _reward2 } } };
	}

	static DecoCategory Category(AnimalType _type, string _name, params DecoShopItem[] _items)
	{
		// Tab textures are named deco_tab_ plus the category name, with _active added for the
		// highlighted one.
		return new DecoCategory { type = _type, items = _items, texTab = Tex("deco_tab_" + _name, 120, 100), texTabH = Tex("deco_tab_" + _name + "_active", 120, 100) };
	}

	static DecoShopItem Deco(string _id, int _costs, int _level, bool _inventory)
	{
		// The icon is 200x200 and named after the item id.
		return new DecoShopItem { id = _id, icon = Tex(_id + "_icon", 200, 200), costs = _costs, level = _level, inventoryItem = _inventory };
	}

	// the tutorial: feed the animal, its card, the first transporter, an adoption request, the end
	static TutState[] TutorialStates()
	{
		// The fifth state has no text and waits for closeAnimalStats again. The last state sets
		// pretendInactive and turns on the shop, achievements, clockout and map buttons.
		return new[] {
			new TutState { loca = "TUT_WELCOME", requiredAction = ActionType.closeTutor, popupDelay = 1f },
			new TutState { loca = "TUT_FOOD", requiredAction = ActionType.giveFood, highlightedItem = "food", inventoryTab = Inventory.ItemTab.std, target = TutorialTarget.tabFood, popupDelay = 0.5f },
			new TutState { loca = "TUT_CLIPBOARD", requiredAction = ActionType.closeAnimalStats, target = TutorialTarget.clipboard, popupDelay = 1f },
			new TutState { loca = "TUT_TRANSPORTER", requiredAction = ActionType.clickTransporter, tutorialAction = TutorialAction.startFirstTransporter, target = TutorialTarget.btnTransporter,
				inTutorialBox = false, btnBackActive = true, popupDelay = 0.5f },
			new TutState { requiredAction = ActionType.closeAnimalStats, inTutorialBox = false, btnBackActive = true, popupDelay = 0f },
			new TutState { loca = "TUT_ADOPTION", requiredAction = ActionType.animalAdopted, tutorialAction = TutorialAction.forceRequestSquirrel, target = TutorialTarget.btnZoo,
				inTutorialBox = false, btnBackActive = true, popupDelay = 0.5f },
			new TutState { loca = "TUT_DONE", requiredAction = ActionType.closeTutor, pretendInactive = true, inTutorialBox = false, btnBackActive = true, btnShopActive = true,
				btnAchievementsActive = true, btnClockoutActive = true, btnMapActive = true, popupDelay = 0.5f } };
	}

	// the HUD's inspector values
	static void SetupHud(HUD _h)
	{
		_h.texBg = Tex("popup_bg");
		// Two locales, en and de, each with its own title and news textures.
		_h.locales = new[] { "en", "de" }.Select(l => new LocaleInfo { langID = l, title = Tex("title_" + l, 600, 200), news = Tex("news_" + l, 220, 120), newsLink = "http://news.example.com/" + l }).ToArray();
		// Slot margins are left, top, right, bottom, so the title sits 60 pixels below the top
		// centre.
		_h.startTitle = Slot("start_title", 600, 200, TextAnchor.UpperCenter, 0, 60);
		_h.startNews = Slot("start_news", 220, 120, TextAnchor.LowerLeft, 30, 0, 0, 30);
		_h.startPlay = Slot("start_play", 240, 120, TextAnchor.LowerCenter, 0, 0, 0, 80);
		_h.infoCoins = Slot("coins", 160, 50, TextAnchor.UpperLeft, 20, 20);
		_h.infoLevel = Slot("level", 60, 50, TextAnchor.UpperLeft, 200, 20);
		_h.infoXp = Slot("xp", 200, 30, TextAnchor.UpperLeft, 270, 30);
		_h.infoDay = Slot("day", 180, 50, TextAnchor.UpperRight, 0, 20, 20);
		_h.infoDayTime = Slot("daytime", 180, 20, TextAnchor.UpperRight, 0, 75, 20);
		// The fill styles have size 0 and 2-pixel margins, so they get 1x1 backgrounds.
		_h.styleXpFill = Style("xp_fill", 0, 0, 2, 2, 2, 2);
		_h.styleDayFill = Style("daytime_fill", 0, 0, 2, 2, 2, 2);
		_h.styleBadge = Style("badge", 30, 30, 70, -10);
		_h.btnBack = Slot("btn_back", 100, 100, TextAnchor.LowerLeft, 20, 0, 0, 20);
		_h.btnShop = Slot("btn_shop", 100, 100, TextAnchor.UpperRight, 0, 120, 20);
		_h.btnAchievements = Slot("btn_achievements", 100, 100, TextAnchor.UpperRight, 0, 230, 20);
		_h.btnMap = Slot("btn_map", 100, 100, TextAnchor.UpperRight, 0, 340, 20);
		_h.btnClockout = Slot("btn_clockout", 100, 100, TextAnchor.LowerRight, 0, 0, 20, 20);
		_h.btnTransporter = Slot("btn_transporter", 100, 100, TextAnchor.UpperLeft, 20, 120);
		_h.btnZoo = Slot("btn_zoo", 100, 100, TextAnchor.UpperLeft, 20, 230);
		// slot 0 is the title, the last slot the close button (adoption: yes and no)
		_h.popups = new[] {
			Popup(PopupType.animalStats, 600, 600, Slot("stats_name", 0, 40, TextAnchor.UpperCenter, 20, 80, 20), Slot("stats_picture", 160, 160, TextAnchor.UpperLeft, 30, 130),
				Slot("stats_affliction_icon", 64, 64, TextAnchor.UpperRight, 0, 130, 30), Slot("stats_affliction", 300, 40, TextAnchor.UpperRight, 0, 200, 30),
				Slot("stats_weight", 300, 40, TextAnchor.UpperRight, 0, 250, 30), Slot("stats_wellness", 300, 40, TextAnchor.UpperRight, 0, 300, 30),
				Slot("stats_health", 300, 40, TextAnchor.UpperRight, 0, 350, 30), Slot("stats_days", 300, 40, TextAnchor.UpperRight, 0, 400, 30), Close()),
			Popup(PopupType.adoption, 600, 500, Slot("adoption_text", 0, 120, TextAnchor.UpperCenter, 30, 90, 30), Slot("adoption_picture", 200, 150, TextAnchor.UpperCenter, 0, 220),
				Slot("adoption_yes", 120, 80, TextAnchor.LowerLeft, 60, 0, 0, 30), Slot("adoption_no", 120, 80, TextAnchor.LowerRight, 0, 0, 60, 30)),
			Popup(PopupType.tutor, 600, 300, Slot("tutor_text", 0, 150, TextAnchor.UpperCenter, 30, 70, 30), Slot("tutor_close", 80, 80, TextAnchor.LowerRight, 0, 0, 20, 20)),
			Popup(PopupType.clockout, 500, 400, Slot("clockout_xp", 200, 50, TextAnchor.UpperCenter, 0, 120), Slot("clockout_money", 200, 50, TextAnchor.UpperCenter, 0, 190), Close()),
			Popup(PopupType.levelup, 500, 400, Slot("levelup_level", 100, 60, TextAnchor.UpperCenter, 0, 90), Slot("levelup_item", 80, 80, TextAnchor.UpperLeft, 40, 180, 10, 10), Close()),
			Popup(PopupType.decoShop, 1024, 768, Slot("close", 80, 80, TextAnchor.UpperRight, 0, 10, 10)),
			Popup(PopupType.achievements, 1024, 768, Slot("close", 80, 80, TextAnchor.UpperRight, 0, 10, 10)),
			Popup(PopupType.map, 600, 400, Slot("map_house", 220, 80, TextAnchor.UpperLeft, 40, 100, 20, 20), Close()) };
	}

	/// <summary>
	/// The shared close slot: 80x80, at the bottom centre, raised 20 pixels.
	/// </summary>
	static PopupStyleInfo Close() { return Slot("close", 80, 80, TextAnchor.LowerCenter, 0, 0, 0, 20); }

	static PopupInfo Popup(PopupType _type, float _w, float _h, params PopupStyleInfo[] _slots)
	{
		// Every popup gets a title slot first, so the slots passed in start at index 1. Popups at
		// least 1024 wide fade by alpha; smaller ones use Direction.top.
		return new PopupInfo { id = _type.ToString(), type = _type, size = new Vector2(_w, _h), offset = new RectOffset(), anchor = TextAnchor.MiddleCenter, fadeSpeed = 4f,
			alphaBg = 0.7f, fadeDirection = _w >= 1024 ? Direction.alpha : Direction.top,
			styles = new[] { Slot("title", 0, 60, TextAnchor.UpperCenter, 20, 20, 20) }.Concat(_slots).ToArray() };
	}
}
