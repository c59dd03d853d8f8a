// The host's part (stands in for the editor's scene 2 and its prefabs): camera, houses and boxes, animals, transporter, inventory, the store's Canvas, the smaller scene objects.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Store;

public static partial class Scenes
{
	/// <summary>
	/// Creates a camera target object at the given local pose. The field of view is 60 unless a
	/// closer shot passes a smaller one.
	/// </summary>
	static CameraTarget Target(string _name, GameObject _parent, float _x, float _y, float _z, float _rotX, float _fov = 60f)
	{
		return Add<CameraTarget>(Obj(_name, _parent, _x, _y, _z, _rotX), t => t.fov = _fov);
	}

	static ParticleSystem Particles(string _name, GameObject _parent)
	{
		// Playing on awake is turned off, so the effect starts only when game code plays it.
		ParticleSystem p = Add<ParticleSystem>(Obj(_name, _parent));
		p.playOnAwake = false;
		return p;
	}

	/// <summary>
	/// Puts the object itself on _layer and gives it a box whose centre sits _cy above its origin:
	/// height 3 with _cy 1.5 spans heights 0 to 3.
	/// </summary>
	static BoxCollider Collider(GameObject _g, int _layer, float _sx, float _sy, float _sz, float _cy = 0f)
	{
		_g.layer = _layer;
		return Add<BoxCollider>(_g, c => { c.size = new Vector3(_sx, _sy, _sz); c.center = new Vector3(0f, _cy, 0f); });
	}

	/// <summary>
	/// Marks the object through Engine.MakeTemplate and returns it, so builders can assign a
	/// template inline to a prefab field.
	/// </summary>
	static GameObject Template(GameObject _g)
	{
		Engine.MakeTemplate(_g);
		return _g;
	}

	// ---- camera: the free view over the park starts at CamStart ----

	static void BuildCamera()
	{
		// The camera is created at exactly the pose of CamStart, so the first frame already shows
		// the start view.
		CameraTarget start = Target("CamStart", null, 0f, 20f, -12f, 50f);
		GameObject g = Obj("MainCamera", null, 0f, 20f, -12f, 50f);
		Camera cam = Add<Camera>(g, c => c.fieldOfView = 60f);
		g.With<HUDFPS>().With<DragRecognizer>().With<TapRecognizer>().With<PinchRecognizer>();
		// moveRect spans x from -12 to 12 and z from -20 to -4. moveHeight keeps the camera's
		// height between 12 and 30.
		Add<CamControl>(g, c => { c.cam = cam; c.moveRect = new Rect(-12f, -20f, 24f, 16f); c.moveHeight = new Vector2(12f, 30f); c.startPosition = start; });
		g.With<ClickRayCast>();
		// LookAt is a child placed 20 units in front of the camera, so the head tracker's target
		// moves with the view.
		GameObject look = Obj("LookAt", g, 0f, 0f, 20f);
		Add<HeadTracker>(Obj("HeadTracker", g), h => h.lookat = look);
		Add<BoxInteraction>(Obj("BoxInteraction").With<DragRecognizer>().With<TapRecognizer>(), b => b.cleanSpeed = 2f);
	}

	// ---- houses: the house object is the map's camera target, its boxes lie 17 units ahead ----

	static AnimalHouse House(AnimalType _type, float _x, int _boxes)
	{
		// The house stands at z -12 and its content and boxes at local z 17, so those end up at
		// world z 5.
		GameObject h = Obj("house_" + _type, null, _x, 0f, -12f);
		Add<CameraTarget>(h, t => t.fov = 60f);
		GameObject content = Obj("content_" + _type, h, 0f, 0f, 17f).With<MeshRenderer>();
		// Boxes are spread 6 units apart around the house's centre: two boxes get x -3 and 3, and
		// a single box gets 0.
		return Add<AnimalHouse>(h, a => { a.animalType = _type; a.contentObject = content; a.boxes = Each(_boxes, i => Box(h, _type, i, (i - (_boxes - 1) * 0.5f) * 6f)); });
	}

	static AnimalBox Box(GameObject _house, AnimalType _type, int _index, float _x)
	{
		// Box names combine the type and the index, so a slash path through a box name, such as
		// box_squirrel_1, picks out one box's equipment.
		GameObject b = Obj("box_" + _type + "_" + _index, _house, _x, 0f, 17f);
		Collider(b, layerClick, 5f, 3f, 5f, 1.5f);
		// Only the ready position is kept for the AnimalBox field. The other positions are created
		// as children, each with its own action type.
		BoxPosition ready = Position(b, "pos_ready", AnimalActionType.ready, 0f, -1f, 180f);
		Position(b, "pos_idle", AnimalActionType.idle, -1f, 0.5f, 90f);
		Position(b, "pos_sleep", AnimalActionType.sleep, 1.4f, 1.4f, 0f);
		Position(b, "pos_eat", AnimalActionType.eat, -1.2f, -1.2f, 225f);
		Position(b, "pos_drink", AnimalActionType.drink, 1.2f, -1.2f, 135f).moveStyle = MoveStyle.short1;
		Position(b, "pos_deco", AnimalActionType.special1, 0f, 1.6f, 0f);
		// The bonuses below rely on this order: index 3 is the sleep equipment and index 4 the
		// deco.
		BoxEquipment[] eq = { Equip(b, "water", BoxEquipmentType.water, 1.8f, -1.8f), Equip(b, "food", BoxEquipmentType.food, -1.8f, -1.8f),
			Equip(b, "litter", BoxEquipmentType.litter, -1.8f, 1.8f), Equip(b, "sleep", BoxEquipmentType.sleep, 1.8f, 1.8f), Equip(b, "deco", BoxEquipmentType.deco, 0f, 2.2f) };
		eq[3].healthBonus = 0.05f;
		eq[4].wellnessBonus = 0.05f;
		// The bucket is made apart from the equipment array and handed over as the trash bucket.
		BoxEquipment bucket = Equip(b, "bucket", BoxEquipmentType.bucket, 2.2f, 0.5f);
		GameObject clipboard = Obj("clipboard", b, 2.3f, 1f, 0.3f);
		// The clipboard's collider is on layer 0, not on the click layer.
		Collider(clipboard, 0, 0.8f, 1f, 0.2f);
		GameObject hose = Obj("hose", b, 0f, 1f, -1.5f);
		// The hose gets an off position above and behind it, and its own water particle system.
		WaterHose water = Add<WaterHose>(hose, w => { w.objPosInActive = Obj("hose_off", b, 0f, 4f, -3f); w.particles = Particles("fx_water", hose); });
		return Add<AnimalBox>(b, a => {
			a.animalType = _type;
			// There are three camera targets: the box view, a closer stroke view with a 50-degree
			// field of view, and a leave target 17 units back, which brings it to the house's z.
			a.camPosition = Target("cam", b, 0f, 6f, -6f, 45f);
			a.camStrokePosition = Target("cam_stroke", b, 0f, 3f, -3.5f, 40f, 50f);
			a.camPositionLeave = Target("cam_leave", b, 0f, 0f, -17f, 50f);
			a.readyPosition = ready;
			a.equipments = eq;
			a.trashBucket = bucket;
			// Two dirt patches sit at x -0.8 and 0.8, and two litter piles at (-1.2, 1.2) and
			// (0.2, 1.6). The index names each piece and pushes each later litter pile 0.4 further
			// back.
			a.dirt = new[] { -0.8f, 0.8f }.Select((x, i) => Add<BoxDirt>(Piece("dirt_" + i, b, x, 0.02f, -0.2f, 1.2f, 0.1f))).ToArray();
			a.litterPiles = new[] { -1.2f, 0.2f }.Select((x, i) => Add<LitterPile>(Piece("litter_" + i, b, x, 0.2f, 1.2f + i * 0.4f, 0.8f, 0.4f))).ToArray();
			a.clipboard = clipboard;
			a.waterHose = water;
			a.todoMarker = Obj("todo", b, 0f, 4f, 0f).With<MeshRenderer>();
		});
	}

	static BoxPosition Position(GameObject _box, string _name, AnimalActionType _action, float _x, float _z, float _rotY)
	{
		GameObject g = Obj(_name, _box, _x, 0f, _z, 0f, _rotY);
		// The target is the position object's own transform, so its local offset and Y rotation
		// set where the animal stands and which way it faces.
		return Add<BoxPosition>(g, p => { p.action = _action; p.target = g.transform; });
	}

	// equipment with its drop collider on the item layer (the trash bucket takes no items)
	static BoxEquipment Equip(GameObject _box, string _name, BoxEquipmentType _type, float _x, float _z)
	{
		GameObject g = Obj("eq_" + _name, _box, _x, 0f, _z).With<Animator>().With<MeshRenderer>();
		// The drop collider is a child named drop on the item layer, 1.2 by 0.6 by 1.2 and raised
		// 0.3. The bucket gets a null item box.
		BoxCollider drop = _type == BoxEquipmentType.bucket ? null : Collider(Obj("drop", g), layerItem, 1.2f, 0.6f, 1.2f, 0.3f);
		return Add<BoxEquipment>(g, e => { e.type = _type; e.itemBox = drop; });
	}

	// a visible, hittable piece (dirt patch, litter pile)
	static GameObject Piece(string _name, GameObject _box, float _x, float _y, float _z, float _size, float _height)
	{
		GameObject g = Obj(_name, _box, _x, _y, _z);
		// The material is named after the piece, as in dirt_0.
		Add<MeshRenderer>(g).sharedMaterial = Mat(_name);
		Collider(g, 0, _size, _height, _size);
		return g;
	}

	// ---- prefabs ----

	static GameObject AnimalPrefab(AnimalType _type)
	{
		// Prefabs are built 50 units below the park, out of view.
		GameObject g = Obj("animal_" + _type, null, 0f, -50f, 0f);
		// The root collider is on the click layer, while a separate itemBox child on the item
		// layer receives dragged items.
		Collider(g, layerClick, 1f, 1f, 1f, 0.5f);
		g.With<AudioSource>().With<Animator>().With<AnimalStates>();
		GameObject mesh = Obj("mesh", g);
		MeshRenderer r = Add<MeshRenderer>(mesh);
		BoxCollider item = Collider(Obj("itemBox", g), layerItem, 1.5f, 1.5f, 1.5f, 0.5f);
		Add<Animal>(g, a => {
			// Materials and textures are named after the animal type, so each prefab gets its own
			// clean, dirty and type placeholders and a 160x160 portrait.
			a.type = _type; a.bandages = Obj("bandages", mesh); a.matClean = Mat(_type + "_clean"); a.matDirty = Mat(_type + "_dirty");
			a.picAnimalType = Tex("type_" + _type); a.portrait = Tex("portrait_" + _type, 160, 160); a.moveSpeed = 1.5f; a.itemBox = item; a.renderer = r;
			a.particleOnItemDrag = Particles("fx_item", g); a.particlesOnStroke = Particles("fx_stroke", g); a.particlesOnHappy = Particles("fx_happy", g); a.particlesOnHeal = Particles("fx_heal", g);
		});
		return Template(g);
	}

	static GameObject TransporterPrefab()
	{
		GameObject g = Obj("transporter", null, 0f, 0f, -3f);
		Collider(g, layerClick, 3f, 2.5f, 5f, 1.25f);
		Animator an = Add<Animator>(g);
		g.With<AudioSource>().With<AnimationEvents>();
		AudioClip horn = Clip("transporter_horn");
		// The start trigger plays a 3-second arrive state whose events play the horn and then
		// report arrival. start_instant reaches arrived in 0.1 seconds without the horn.
		an.Bind("start", null, "arrive", 3f, null, Event("OnPlaySound", horn), Event("OnArrival"));
		an.Bind("start_instant", null, "arrived", 0.1f, null, Event("OnArrival"));
		an.Bind("open", null, "open", 1f, null, Event("OnOpened"));
		// Leaving also sounds the horn before OnLeft.
		an.Bind("leave", null, "leave", 2f, null, Event("OnPlaySound", horn), Event("OnLeft"));
		Add<AnimalDelivery>(g, d => { d.camTarget = Target("cam", g, 0f, 4f, -7f, 25f); d.particles = Particles("fx_transporter", g); });
		return Template(g);
	}

	static AnimationEvent Event(string _function, UnityEngine.Object _object = null, string _text = "")
	{
		// Every event carries float parameter 1, and an empty string unless a text is given.
		return new AnimationEvent { functionName = _function, objectReferenceParameter = _object, stringParameter = _text, floatParameter = 1f };
	}

	static GameObject ParticlePrefab(string _name)
	{
		GameObject g = Obj(_name, null, 0f, -50f, 0f);
		// The effect lasts one second without looping, with ParticleInstanceAutoDestroy on the
		// same object.
		Add<ParticleSystem>(g, p => { p.loop = false; p.duration = 1f; });
		Add<ParticleInstanceAutoDestroy>(g);
		return Template(g);
	}

	// ---- inventory: items of every tab ----

	static void BuildInventory()
	{
		// The inventory hangs under a new GUI parent and has its own drag and tap recognizers.
		GameObject g = Obj("Inventory", Obj("GUI")).With<DragRecognizer>().With<TapRecognizer>().With<AudioSource>();
		AnimalType[] all = { AnimalType.all };
		Add<Inventory>(g, v => {
			// The saving managers in scene 2 use ids 1 to 7, one each; this one is 5.
			v.saveId = 5;
			// Basic care items go to every animal type. Medicine goes to the med tab with health
			// bonus 0.7. The two deco items go only to their own animal type, each with free set
			// to false and its own model template.
			v.items = new[] {
				Item("water", ItemType.water, Inventory.ItemTab.std, all), Item("food", ItemType.food, Inventory.ItemTab.std, all), Item("litter", ItemType.litter, Inventory.ItemTab.std, all),
				Item("snack", ItemType.snack, Inventory.ItemTab.std, all, i => i.weightBonus = 0.05f), Item("pill", ItemType.pill, Inventory.ItemTab.med, all, i => i.healthBonus = 0.7f),
				Item("bandage", ItemType.bandage, Inventory.ItemTab.med, all, i => i.healthBonus = 0.7f),
				Item("deco_nutbowl", ItemType.deco_food, Inventory.ItemTab.deco, new[] { AnimalType.squirrel }, i => { i.free = false; i.prefab = Template(Obj("deco_nutbowl_model").With<MeshRenderer>()); }),
				Item("deco_skunk_bed", ItemType.deco_sleep, Inventory.ItemTab.deco, new[] { AnimalType.skunk }, i => { i.free = false; i.prefab = Template(Obj("deco_skunk_bed_model").With<MeshRenderer>()); }) };
			v.numEntries = 5;
			v.scrollStep = 1;
			// Tab styles are ordered deco, std, med, each 100x40 with left margins 20, 130 and
			// 240. The active textures follow the same order.
			v.styleTabs = new[] { "deco", "std", "med" }.Select((n, i) => Style("tab_" + n, 100, 40, 20 + i * 110)).ToArray();
			v.texTabActive = new[] { "deco", "std", "med" }.Select(n => Tex("tab_" + n + "_active", 100, 40)).ToArray();
			v.styleBG = Style("inventory_bg", 700, 140, 0, 40);
			v.itemOffset = new Vector2(60f, 20f);
			v.itemSpacing = 16f;
			v.itemStyle = Style("item", 100, 100);
			v.styleItemMarker = Style("item_in_use", 30, 30, 70);
			// The next arrow takes its 5-pixel margin on the right, and the previous arrow takes
			// it on the left.
			v.styleArrows = new[] { Style("arrow_prev", 40, 60, 5, 80), Style("arrow_next", 40, 60, 0, 80, 5) };
			v.texArrowsInactive = new[] { Tex("arrow_prev_off", 40, 60), Tex("arrow_next_off", 40, 60) };
			v.itemHighlightFactor = 0.1f;
			v.itemHighlightSpeed = 4f;
		});
	}

	static ItemData Item(string _id, ItemType _type, Inventory.ItemTab _tab, AnimalType[] _animals, Action<ItemData> _set = null)
	{
		// Items are free unless the setter says otherwise. The sprite is named item_ plus the id.
		ItemData d = new ItemData { id = _id, sprite = Spr("item_" + _id), animals = _animals, type = _type, tab = _tab, free = true };
		if (_set != null)
			_set(d);
		return d;
	}

	// ---- the store's Canvas: start button, store panel (shown by its animator's states), entry prefab ----

	static IapItem[] StoreItems()
	{
		// house_skunk is the id that the bundle lists as its content and that AnimalData links to
		// the skunk type. Only the house has a coin price.
		return new[] {
			new IapItem { id = "house_skunk", skuGoogle = "host.park.house_skunk", trackingGoogle = "trk_house_skunk", locaIdTitle = "STORE_SKUNK_TITLE", locaIdDescription = "STORE_SKUNK_DESC",
				icon = Spr("store_house_skunk"), coins = 100 },
			new IapItem { id = "bundle_all", type = IapType.bundle, skuGoogle = "host.park.bundle_all", trackingGoogle = "trk_bundle_all", locaIdTitle = "STORE_BUNDLE_TITLE",
				locaIdDescription = "STORE_BUNDLE_DESC", icon = Spr("store_bundle_all"), bundleContent = new[] { "house_skunk" } } };
	}

	static void BuildStoreUI()
	{
		GameObject c = Obj("StoreCanvas");
		Canvas canvas = Add<Canvas>(c);
		Animator an = Add<Animator>(c);
		GameObject start = UiButton("btnStoreStart", c, "STORE_BUTTON");
		Text newItems = Add<Text>(Obj("storeNewItemsCount", Obj("storeNewItems", start)));
		// Background, header and scroll area are plain objects. The store panel is a RectTransform
		// inside the scroll area.
		GameObject bg = Obj("storeBackground", c).With<Image>(), header = Obj("storeHeader", c).With<Text>(), scroll = Obj("storeScroll", c);
		Add<LocaText>(header, l => { l.id = "STORE_HEADER"; l.fontType = FontType.bold; });
		Text coins = Add<Text>(Obj("storeCoins", c));
		RectTransform panel = Add<RectTransform>(Obj("storePanel", scroll));
		GameObject close = UiButton("btnStoreClose", c, null), restore = UiButton("btnStoreRestore", c, "STORE_RESTORE");
		// store collects every object that the store states show or hide. The start button is
		// handled by its own states.
		GameObject[] store = { bg, header, coins.gameObject, scroll, close, restore };
		// Every object starts hidden, so only animator state changes make the store or its start
		// button appear.
		foreach (GameObject o in store.Concat(new[] { start }))
			o.SetActive(false);
		// Setting start to true enters start_on, which shows the start button, and false hides it
		// again. The store parameter does the same for the whole store group, each state lasting
		// 0.3 seconds.
		an.Bind("start", true, "start_on", 0.3f, Show(true, start));
		an.Bind("start", false, "start_off", 0.3f, Show(false, start));
		an.Bind("store", true, "store_on", 0.3f, Show(true, store));
		an.Bind("store", false, "store_off", 0.3f, Show(false, store));

		GameObject e = Obj("storeEntry");
		Image entryBg = Add<Image>(e);
		Text text = Add<Text>(Obj("storeEntryText", e));
		Image pic = Add<Image>(Obj("storeEntryPicture", e)), check = Add<Image>(Obj("storeEntryBought", e));
		IngameStoreButton buy = EntryButton(e, "btnBuy", false), buyCoins = EntryButton(e, "btnBuyCoins", true);
		// The entry's two buy buttons differ only in coinButton. The entry itself becomes the
		// entry template below.
		Add<IngameStoreEntry>(e, x => { x.description = text; x.picture = pic; x.button = buy; x.btnCoins = buyCoins; x.check = check; x.bg = entryBg; });

		Add<IngameStoreUI>(c, u => {
			u.entryPrefab = Template(e); u.textCoins = coins; u.canvasSetOrder = canvas; u.panel = panel; u.btnStart = start; u.btnClose = close; u.btnRestore = restore;
			u.header = header; u.background = bg; u.scroll = scroll; u.textNewItemsNotifier = newItems; u.offlineString = "---";
		});
	}

	static GameObject UiButton(string _name, GameObject _parent, string _loca)
	{
		GameObject g = Obj(_name, _parent).With<Image>();
		// Every UI button routes its click through StoreClick. A localized label child is added
		// only when a text id is given, so the close button has none.
		Add<Button>(g).onClick.AddListener(StoreClick(g));
		if (_loca != null)
			Add<LocaText>(Obj(_name + "Text", g).With<Text>(), l => l.id = _loca);
		return g;
	}

	static IngameStoreButton EntryButton(GameObject _entry, string _name, bool _coins)
	{
		GameObject g = Obj(_name, _entry).With<Image>();
		Button b = Add<Button>(g);
		b.onClick.AddListener(StoreClick(g));
		Text label = Add<Text>(Obj(_name + "Text", g));
		return Add<IngameStoreButton>(g, x => { x.coinButton = _coins; x.text = label; x.button = b; });
	}

	// stands in for the persistent onClick call IngameStoreUI.OnClick(button) set in the editor: bound to the button object, so a copied entry calls with its own button
	static UnityAction StoreClick(GameObject _button)
	{
		// Builds a UnityAction closed over _button as OnStoreClick's first argument. The method is
		// looked up by name, so renaming it or changing its visibility breaks every store button.
		return (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), _button, typeof(Scenes).GetMethod("OnStoreClick", BindingFlags.Static | BindingFlags.NonPublic));
	}

	static void OnStoreClick(GameObject _button)
	{
		// Walks up from the button to the IngameStoreUI on the store canvas and passes it the
		// clicked object.
		_button.GetComponentInParent<IngameStoreUI>().OnClick(_button);
	}

	static StateMachineBehaviour[] Show(bool _active, params GameObject[] _objects)
	{
		// Each call makes a new ShowObjects behaviour for one state.
		return new StateMachineBehaviour[] { new ShowObjects { objects = _objects, active = _active } };
	}

	// ---- one object for each remaining script the scene holds ----

	static void BuildSmallParts()
	{
		// The zone ids are meadow and pond. The scale widens each zone along x, and the pond zone
		// is also turned 30 degrees.
		Add<DropZone>(Obj("dropzone_meadow", null, 0f, 0f, 12f), d => d.id = "meadow").transform.localScale = new Vector3(2f, 1f, 1f);
		Add<DropZone>(Obj("dropzone_pond", null, 40f, 0f, 0f, 0f, 30f), d => d.id = "pond").transform.localScale = new Vector3(3f, 1f, 1f);
		// decoID deco_bench matches the item in the DecoShop's park category.
		Add<DecoObject>(Obj("deco_bench", null, 0f, 0f, 10f).With<MeshRenderer>(), d => d.decoID = "deco_bench");
		GameObject online = Obj("OnlineOnly"), offline = Obj("OfflineOnly");
		// There is one group per network state: the online group holds a banner, the offline group
		// a localized hint.
		Add<ConditionalActive>(online, a => { a.type = ConditionalActiveType.online; a.objects = new[] { Obj("online_banner", online).With<MeshRenderer>() }; });
		GameObject hint = Obj("offline_hint", offline).With<Text>();
		Add<LocaText>(hint, l => l.id = "OFFLINE_HINT");
		Add<ConditionalActive>(offline, a => { a.type = ConditionalActiveType.offline; a.objects = new[] { hint }; });
		// The sleep camera is a camera target that also carries FixedCamera.
		Target("Camera_Sleep", null, 0f, 12f, -10f, 30f).gameObject.With<FixedCamera>();
		Add<Snowglobe>(Obj("Snowglobe", null, 0f, 12.5f, -8f).With<ParticleSystem>(), s => { s.minEmissionRate = 0f; s.maxEmissionRate = 50f; s.maxShakeDiff = 2f; });
		GameObject dog = Obj("dog", null, 4f, 0f, -2f);
		// The dog and its back point are plain transforms that the shadow mover is given.
		Add<ShadowMover>(Obj("Shadow"), s => { s.transformDog = dog.transform; s.transformDogBack = Obj("dog_back", dog, 0f, 0f, -0.5f).transform; });
		Obj("projector", null, 4f, 5f, -2f, 90f).With<Projector>();
		Collider(Obj("signpost", null, -3f, 0f, -3f).With<ClickBehaviorZoomTo>(), layerClick, 1f, 2f, 1f, 1f);
		Add<Facebook>(Obj("Facebook"), f => { f.urlApp = "fb://page/park"; f.urlBrowser = "https://facebook.example.com/park"; });
		Obj("ScreenshotTool").With<ScreenshotTool>();
		GameObject ambience = Obj("Ambience");
		// A 30-second bird loop that starts by itself, because the setter turns playOnAwake back
		// on after Add turned it off. It fades in over 2 seconds to volume 0.8.
		Add<AudioSource>(ambience, a => { a.clip = Clip("ambience_birds", 30f); a.loop = true; a.playOnAwake = true; });
		Add<AutoAudioFadeIn>(ambience, f => { f.time = 2f; f.volumeMax = 0.8f; });
	}
}

// The host's part: stands in for the store Canvas's animation clips: entering the state shows or hides the objects.
public class ShowObjects : StateMachineBehaviour
{
	public GameObject[] objects;
	public bool active;

	public override void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
	{
		// Entering the state sets every listed object to the same active flag. Leaving does
		// nothing, so the opposite state has to undo it.
		foreach (GameObject o in objects)
			o.SetActive(active);
	}
}

// The host's part: stands in for the animals' animator controller; each copy binds its own states, since AnimalAnimatorEvents keeps its animal.
// An action's state starts with the walk to its position (action 0 ready, 1-3 idle, 4 sleep, 5 eat, 6 drink, 7-9 specials); "moving" and "moveStyle" only pick clips.
public class AnimalStates : MonoBehaviour
{
	/// <summary>
	/// The array index is the value of the animator's action parameter.
	/// </summary>
	static readonly AnimalState[] actions = { AnimalState.ready, AnimalState.idle1, AnimalState.idle2, AnimalState.idle3, AnimalState.sleep, AnimalState.eat, AnimalState.drink,
		AnimalState.deco1, AnimalState.deco2, AnimalState.deco3 };

	void Awake()
	{
		Animator a = GetComponent<Animator>();
		// Action 0 lasts 2 seconds, actions 1 to 3 last five and the rest six. The idle actions
		// end with OnIdleFinished and all others with OnActionFinished. Binding in Awake gives
		// each copy its own behaviours.
		for (int i = 0; i < actions.Length; i++)
			a.Bind("action", i, actions[i].ToString(), i == 0 ? 2f : i < 4 ? 5f : 6f, States(actions[i]), new AnimationEvent { functionName = i > 0 && i < 4 ? "OnIdleFinished" : "OnActionFinished" });
		a.Bind("touch", null, "touch1", 1.2f, States(AnimalState.touch1), new AnimationEvent { functionName = "OnHappy" });
		// Feeding fires an effect named fx_stars, which matches the particle prefab built for
		// Game, and then OnHappy.
		a.Bind("feed", null, "feed", 1.5f, States(AnimalState.feed), new AnimationEvent { functionName = "StartParticleEffect", stringParameter = "fx_stars" }, new AnimationEvent { functionName = "OnHappy" });
		a.Bind("wrong_item", null, "touch2", 1f, States(AnimalState.touch2));
		// The stroke loop lasts 600 seconds, so it holds until stroke is set to false and
		// strokeOut plays.
		a.Bind("stroke", true, "strokeLoop", 600f, States(AnimalState.strokeLoop));
		a.Bind("stroke", false, "strokeOut", 0.5f, States(AnimalState.strokeOut));
	}

	static StateMachineBehaviour[] States(AnimalState _state)
	{
		// A new behaviour is made for each call, so no two states or animals share one.
		return new StateMachineBehaviour[] { new AnimalAnimatorEvents { state = _state } };
	}
}
