/*
 * Holds the item catalogue and draws a sliding inventory bar at the bottom of the screen, from
 * which owned items are dragged onto the active animal box. Reload filters the catalogue into
 * actItems by ownership, tab and the box's animal type, and SetOffset picks which run of
 * numEntries items fills the slots. Button clicks and drag starts only request focus; the action
 * itself runs in OnGetFocus, and drops are resolved when the drag gesture ends. Static methods
 * reach the single instance stored in Awake, and ownership is saved as one text flag per catalogue
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Catalogue entry set up in the inspector; available, inUse and highlight are overwritten at
/// runtime by Awake, Reload and SetHighlight.
/// </summary>
[System.Serializable]
public class ItemData {
	
	public string		id;
	public Sprite		sprite;
	public AnimalType[]	animals;
	public ItemType		type;
	public Inventory.ItemTab	 tab;
	public ItemFlurryType flurryType;
	public float		wellnessBonus = 0.1f;	// currently unused
	public bool			free;
	public Season		season;					// seasonal items, set to last seasons (retired, discontinued)
	public GameObject	prefab;
	public AudioClip	soundDrop;
	public float		weightBonus;
	public float		healthBonus;

	// runtime
	[HideInInspector] public bool available;     
	/// <summary>
	/// Starts true, but Reload recomputes it, leaving it true only for deco items present in the
	/// active animal box.
	/// </summary>
	[HideInInspector] public bool inUse = true;
	[HideInInspector] public bool highlight;
}

public class Inventory : ISavedata {
	
	enum Buttons { btnNone = 0, btnPrev, btnNext, btnTabs, }
	
	public  ItemData[]	items;
	public  int			numEntries;
	public  int			scrollStep;

	public  GUIStyle[]			styleTabs = new GUIStyle[ (int)ItemTab.numtabs ];
	public  GUIStyle 			styleBG;
	public  Texture2D[]			texTabActive = new Texture2D[ (int)ItemTab.numtabs ];
	public  Vector2				itemOffset;
	public  float				itemSpacing;
	public  GUIStyle 			itemStyle;
	public  GUIStyle 			styleItemMarker;
	public  GUIStyle[]			styleArrows;
	public  Texture2D[]			texArrowsInactive;
	public  Vector2				offsetItemFlyTarget;
	public  AudioClip			soundDrag;
	public  AudioClip			soundDrop;
	public  AudioClip			soundDropFalse;
	public  float				collectTimeMax = 1.5f;
	public  float				itemHighlightFactor;
	public  float				itemHighlightSpeed;

	/// <summary>
	/// Filtered list for the active tab and animal; offset and dragItemIndex both index into it.
	/// </summary>
	private List<ItemData>		actItems = new List<ItemData>();
	/// <summary>
	/// Index in actItems of the item shown in the first slot, kept in range by SetOffset.
	/// </summary>
	private int					offset;
	private UIpos				inventoryPos;
	private bool				dragActive;
	/// <summary>
	/// -1 means no item is picked; otherwise it holds offset plus the slot index.
	/// </summary>
	private int					dragItemIndex = -1;
	/// <summary>
	/// Finger position in unscaled pixels with a top-left origin; OnGUI divides it by
	/// GuiScaling.factor when drawing.
	/// </summary>
	private Vector2				dragItemPosition;
	/// <summary>
	/// One rect per slot, relative to the inventory group, built by InitGUI.
	/// </summary>
	private List<Rect>			itemRects;
	/// <summary>
	/// 0 is the previous arrow, 1 the next arrow, and 2 and up a tab index plus 2; OnGetFocus reads
	/// it.
	/// </summary>
	private int					selectedButton;
	private Rect[]				rectArrows = new Rect[2];
	/// <summary>
	/// Sized for the three tabs counted by ItemTab.numtabs.
	/// </summary>
	private Rect[]				rectTabs = new Rect[3];
	private ItemTab				activeTab;
	private float				highlightCounter;
	private float				highlightIndex;
	private Rect				highlightRect;
	// loaded components
	private DragRecognizer		dragRecognizer;
	private TapRecognizer		tapRecognizer;
	// calc rectangles 
	private Rect				rectBG;
	private Rect				rectItemMarker;
	
	/// <summary>
	/// Set by SetHighlight; while true, only highlighted items can be dragged and all others are
	/// drawn at half alpha.
	/// </summary>
	private bool				isItemHighlighted;

	static Inventory instance;  

	void Awake() {
		instance = this;
		// Keeps the parent object, and with it this inventory, alive across scene loads.
		DontDestroyOnLoad(transform.parent.gameObject);
		
		dragItemIndex = -1; 
		dragActive = false; 
		
		// Ownership starts from the free flag; SetSaveData can only add to it.
		foreach(ItemData item in items) {
			item.available = item.free;
		}
		
		// InitGUI must run first so the slot, arrow and tab rects exist before anything reads
		// them.
		InitGUI();
		SetOffset(0);
		ResetHighlight();
		
		Savegame.AddClass(this);
		useGUILayout = false;
	}
	
	void Start() {
	}
	
	void Update() {
		
		inventoryPos.Update();
		
		highlightCounter += itemHighlightSpeed * Time.deltaTime;
	}
	
	void OnEnable() {
		
		dragRecognizer = GetComponent<DragRecognizer>();
		dragRecognizer.OnGesture += OnDrag;
	}
	
	void OnDisable() {
	}
	
	/// <summary>
	/// A start only records the picked item and asks for focus; dragging becomes active in
	/// OnGetFocus, so Updated and Ended do nothing until then.
	/// </summary>
	public void OnDrag(DragGesture _gesture) {
		
		// START
		if (_gesture.Phase == ContinuousGesturePhase.Started) {
			// only drag item if user is inside store
			Vector2 gesturePosition = new Vector2(_gesture.Position.x/GuiScaling.factor, (GuiScaling.realHeight-_gesture.Position.y)/GuiScaling.factor);
			if (!inventoryPos.IsIn(gesturePosition))
				return;

			for(int i=0; i<numEntries; i++) {
				if (i >= actItems.Count)
					return;
				
				// Slot rects are relative to the bar, so the bar's current rect position is added
				// before testing.
				if (gesturePosition.x >= itemRects[i].x + inventoryPos.rectCurrent.x && gesturePosition.y >= itemRects[i].y + inventoryPos.rectCurrent.y &&
				gesturePosition.x <= itemRects[i].xMax + inventoryPos.rectCurrent.x && gesturePosition.y <= itemRects[i].yMax + inventoryPos.rectCurrent.y) {
					// While a highlight is set, only the highlighted item may be picked.
					if (!instance.isItemHighlighted || actItems[i + offset].highlight) {
						dragItemIndex = i + offset;
						FocusManager.RequestFocus(gameObject, FocusPriority.inventoryItem);
						// Kept unscaled with a flipped y, matching how OnGUI divides it by the
						// factor.
						dragItemPosition = new Vector2(_gesture.Position.x, GuiScaling.realHeight-_gesture.Position.y);
						return;
					}
				}
			}
		}
		// UPDATED
		else if (_gesture.Phase == ContinuousGesturePhase.Updated) {
			if (dragActive)
				dragItemPosition = new Vector2(_gesture.Position.x, GuiScaling.realHeight-_gesture.Position.y);
		}
		// ENDED
		else if (_gesture.Phase == ContinuousGesturePhase.Ended) {
			if (dragActive) {
				dragActive = false;
				FocusManager.ReleaseFocus(null);
			
				// A drop outside the bar goes to the animal box, which decides whether the item is
				// accepted; the item's own drop sound takes precedence over the default.
				if (!IsOver(_gesture.Position) && ParkManager.actAnimalBox != null) {
					if (ParkManager.actAnimalBox.OnItemDrop(actItems[dragItemIndex], _gesture.Position)) {
	                    if (actItems[dragItemIndex].soundDrop != null)
	                        GetComponent<AudioSource>().PlayOneShot(actItems[dragItemIndex].soundDrop);
	                    else
	                        GetComponent<AudioSource>().PlayOneShot(soundDrop);
						Debug.Log("RICHTIG");
					}
					else {
						GetComponent<AudioSource>().PlayOneShot(soundDropFalse);
						Debug.Log("FALSCH");
					}
				}
				else if (ParkManager.actAnimalBox != null) {
					// When the item is dropped back over the bar, the box is told without an item.
					ParkManager.actAnimalBox.OnItemDrop();
				}
				dragItemIndex = -1;
	            
				// Rebuilds the list so inUse markers reflect a deco item that was just placed.
				Reload(instance.activeTab);
			}
		}
	} // OnDrag
	
	/// <summary>
	/// Runs the action requested earlier, chosen by the priority under which focus was requested.
	/// </summary>
	public void OnGetFocus() {
		
        if (FocusManager.GetFocusPriority() == FocusPriority.inventoryItem) {
            // An open popup cancels the drag and gives the focus back.
            if (!HUD.IsPopupActive()) {
                dragActive = true;
		        if (ParkManager.actAnimalBox != null) {
		        	ParkManager.actAnimalBox.OnItemDrag(actItems[dragItemIndex]);
		        }
			    GetComponent<AudioSource>().PlayOneShot(soundDrag);
            }
            else {
                dragItemIndex = -1;
				FocusManager.ReleaseFocus(null);
            }
		}
		else if (FocusManager.GetFocusPriority() == FocusPriority.inventoryTab) {
			
			if (selectedButton == 0) {
				SetOffset(offset-scrollStep);
				Game.PlaySound(SoundType.btnStd);
			}
			else if (selectedButton == 1) {
				SetOffset(offset+scrollStep);
				Game.PlaySound(SoundType.btnStd);
			}
			else {
				
				// selectedButton values 2, 3 and 4 map to deco, std and med.
				ItemTab tab = (ItemTab)(selectedButton - 2);
				AnimalType animal = ParkManager.actAnimalBox != null ? ParkManager.actAnimalBox.animalType : AnimalType.none;
				
				// A tab is switched only when the tutorial allows that action, but the tab sound
				// plays in either case.
				if (tab == ItemTab.std && Tutorial.IsAllowedAction(ActionType.inventoryTabStd)) {
					Reload(tab);
					Tutorial.OnAction(ActionType.inventoryTabStd, animal);
				}
				else if (tab == ItemTab.med && Tutorial.IsAllowedAction(ActionType.inventoryTabMed)) {
					Reload(tab);
					Tutorial.OnAction(ActionType.inventoryTabMed, animal);
				}
				else if (tab == ItemTab.deco && Tutorial.IsAllowedAction(ActionType.inventoryTabDeco)) {
					Reload(tab);
					Tutorial.OnAction(ActionType.inventoryTabDeco, animal);
				}

				Game.PlaySound(SoundType.btnTab);
			}
			
			// Focus is released right after any tab or arrow action, while item focus is held
			// until the drag ends.
			FocusManager.ReleaseFocus(null);
		}
	}
	
	public static void Reload() {
		Reload(instance.activeTab);
	}
	
	/// <summary>
	/// Without an active animal box, actItems is left empty. An item joins the list when it is
	/// owned, belongs to the tab, and lists the box's animal or AnimalType.all. Values from numtabs
	/// up, such as undef, change nothing.
	/// </summary>
	public static void Reload(ItemTab _tab) { 
		
		if (_tab >= ItemTab.numtabs)
			return;
		
		instance.actItems.Clear();
		
		if (ParkManager.actAnimalBox != null) {
			for(int i=0; i<instance.items.Length; i++) {
				if (!instance.items[i].available) 							// available
					continue;
				if (instance.items[i].tab != _tab) 							// in actual tab
					continue;
				
				// The inner loop stops at the first match so each item is added only once.
				for (int j=0; j<instance.items[i].animals.Length; j++) {	// animal type match
					if (instance.items[i].animals[j] == ParkManager.actAnimalBox.animalType || instance.items[i].animals[j] == AnimalType.all) {					
						instance.actItems.Add(instance.items[i]);
						break;
					}
				}
				
				// check if deco item is in use
				instance.items[i].inUse = IsItemTypeDeco(instance.items[i].type) && ParkManager.actAnimalBox != null && ParkManager.actAnimalBox.IsDecoPresent(instance.items[i].id);
			}
		}
		
		// Changing tabs starts at the first item; reloading the same tab only re-clamps the
		// current offset to the new count.
		if (instance.activeTab != _tab) {
			instance.activeTab = _tab;
			SetOffset(0);
		}
		else
			SetOffset(instance.offset);
	}
	
	/// <summary>
	/// Everything inside the group is positioned relative to the bar's current rect; the dragged
	/// item is drawn after EndGroup in scaled screen coordinates so it can leave the bar.
	/// </summary>
	public void OnGUI() {
		
		GuiScaling.SetScaling(true);
		
		// overall group
		GUI.BeginGroup(inventoryPos.rectCurrent);
		
		if (inventoryPos.IsVisible()) {
		
			GUI.depth = 2;
			
			// background & tabs		
			GUI.DrawTexture(rectBG, styleBG.normal.background);
			
			// Arrows appear only when there are more items than slots, and each is inert at its
			// end of the range.
			if (actItems.Count > numEntries) {
			
				// Previous Item 
				if (offset > 0) {
					if (GUI.Button(rectArrows[0], GUIContent.none, styleArrows[0])) {
						selectedButton = 0;
						FocusManager.RequestFocus(gameObject, FocusPriority.inventoryTab);
					}
				}
				else	// arrow inactive
					GUI.DrawTexture(rectArrows[0], texArrowsInactive[0]);
				
				// Next Item
				if (offset < actItems.Count - numEntries) {
					if (GUI.Button(rectArrows[1], GUIContent.none, styleArrows[1])) {
						selectedButton = 1;
						FocusManager.RequestFocus(gameObject, FocusPriority.inventoryTab);
					}
				}
				else	// arrow inactive
					GUI.DrawTexture(rectArrows[1], texArrowsInactive[1]);
			}
			
			// tabs		
			for(int i=0; i<(int)ItemTab.numtabs; i++) {
				// The active tab, and all tabs during a drag, are drawn as plain textures and
				// cannot be clicked.
				if (activeTab == (ItemTab)i)
					GUI.DrawTexture(rectTabs[i], texTabActive[i]);
				else if (dragActive)
					GUI.DrawTexture(rectTabs[i], styleTabs[i].normal.background);
				else {
					
					// In the tutorial, tabs whose action isn't allowed are drawn inert.
					if (Tutorial.isActive) {
						if (i == (int)ItemTab.std && !Tutorial.IsAllowedAction(ActionType.inventoryTabStd)
						|| i == (int)ItemTab.med && !Tutorial.IsAllowedAction(ActionType.inventoryTabMed)
						|| i == (int)ItemTab.deco && !Tutorial.IsAllowedAction(ActionType.inventoryTabDeco)) {
							GUI.DrawTexture(rectTabs[i], styleTabs[i].normal.background);
							continue;
						}
					}
					
					// A click only records the tab and asks for focus; the switch itself happens
					// in OnGetFocus.
					if (GUI.Button(rectTabs[i], GUIContent.none, styleTabs[i]) && !HUD.IsPopupActive()) {
						selectedButton = i + 2;
						FocusManager.RequestFocus(gameObject, FocusPriority.inventoryTab);
					}
				}
			}
			
			// items
			for(int i=offset; i<offset+numEntries; i++) {
				if (i >= actItems.Count)
					break;
				
				// The item being dragged leaves its slot empty.
				if (i == dragItemIndex) {
					continue;
				}
				
				if (actItems[i].highlight) {
					// The sine pulse scales the rect around its centre: with factor 0.2, sine 1
					// and an 80-wide slot, the rect is 96 wide and starts 8 to the left.
					float factor = Mathf.Sin(highlightCounter);
					Vector2 offsetVector = new Vector2( itemHighlightFactor * factor * itemRects[i-offset].width, itemHighlightFactor * factor * itemRects[i-offset].height);
					Rect pulseRect = new Rect(itemRects[i-offset].x - 0.5f*offsetVector.x, itemRects[i-offset].y - 0.5f*offsetVector.y, itemRects[i-offset].width + offsetVector.x, itemRects[i-offset].height + offsetVector.y);
					GUI.DrawTexture(pulseRect, actItems[i].sprite.texture);
				}
				else {
					// All other items are faded while a highlight is set.
					if (isItemHighlighted) {
						GUI.color = new Color(1,1,1,0.5f);
					}
					
					// The sprite is the group background, so the marker rect is placed relative to
					// the slot.
					GUI.BeginGroup(itemRects[i-offset], actItems[i].sprite.texture);
					if (actItems[i].inUse)				// mark item active
						GUI.DrawTexture(rectItemMarker, styleItemMarker.normal.background);
					GUI.EndGroup();
					
					GUI.color = Color.white;
				}
			}
			
			GUI.depth = 1;
		}
		GUI.EndGroup();

		// item while dragging
		if (dragActive) {
			Vector2 itemSize = new Vector2(actItems[dragItemIndex].sprite.texture.width, actItems[dragItemIndex].sprite.texture.height);
			// Drawn at texture size, centred on the finger horizontally with its bottom edge at
			// the finger.
			GUI.DrawTexture(new Rect(dragItemPosition.x/GuiScaling.factor - itemSize.x*0.5f, dragItemPosition.y/GuiScaling.factor - itemSize.y, itemSize.x, itemSize.y), actItems[dragItemIndex].sprite.texture);
		}

		// overall restore
		GuiScaling.SetScaling(false);
	}
	
	/// <summary>
	/// Null unless a drag is active with an index inside actItems.
	/// </summary>
	public static ItemData GetDragItem() {
		
		if (!instance.dragActive || instance.dragItemIndex < 0 || instance.dragItemIndex >= instance.actItems.Count)
			return null;
		
		return instance.actItems[instance.dragItemIndex];
	}

	/// <summary>
	/// Hiding cancels any drag and returns focus; showing reloads the active tab when an animal box
	/// is present.
	/// </summary>
	public static void Show(bool _show) {
		
		if (instance == null)
			return;
		
		if (_show && HUD.IsStoreVisible())	// fix for quick tap shows inventory but on own new area
			return;
		
		instance.inventoryPos.SetOnOff(_show);

		if (!_show && instance.dragActive) {
			instance.dragActive = false;
			instance.dragItemIndex = -1;
			FocusManager.ReleaseFocus(null);
		}
			
		if (_show && ParkManager.actAnimalBox != null)
			Reload(instance.activeTab);
	}
	
	/// <summary>
	/// Works like Show(bool) but reloads the given tab, and skips the null-instance and
	/// store-visibility checks.
	/// </summary>
	public static void Show(bool _show, ItemTab _tab) {
		
		instance.inventoryPos.SetOnOff(_show);

		if (!_show && instance.dragActive) {
			instance.dragActive = false;
			instance.dragItemIndex = -1;
			FocusManager.ReleaseFocus(null);
		}
			
		if (_show  && ParkManager.actAnimalBox != null)
			Reload(_tab);
	}

	public static bool IsAtPosition() {
		return instance.inventoryPos.IsReady();
	}

	public static bool IsVisible() {
		return instance.inventoryPos.IsVisible();
	}

	/// <summary>
	/// Centre of the background rect relative to the bar, not to the screen.
	/// </summary>
	public static Vector2 GetFlyTarget() {
		return instance.rectBG.center;
	}

	/// <summary>
	/// Clamps to 0..Count-numEntries: with 7 items and 5 slots, 4 becomes 2 and -1 becomes 0, and
	/// the offset is always 0 when there are fewer items than slots.
	/// </summary>
	public static void SetOffset(int _offset) {
		
		if (_offset < 0 || instance.actItems.Count < instance.numEntries) {
			instance.offset = 0;
			return;
		}
		else if (_offset > instance.actItems.Count - instance.numEntries) {
			instance.offset = instance.actItems.Count - instance.numEntries;
			return;
		}
		
		instance.offset = _offset;
	}
	
	/// <summary>
	/// The first catalogue item with the id is used; an unknown id does nothing.
	/// </summary>
	public static void ScrollToItem(string _id) {
		foreach(ItemData item in instance.items) {
			if (item.id.CompareTo(_id) == 0) {
				ScrollToItem(item);
				break;
			}
		}
	}
	
	/// <summary>
	/// Switches to the item's tab and puts the item in the first slot as far as the clamp allows;
	/// an item missing from the filtered list leaves the offset as Reload set it.
	/// </summary>
	public static void ScrollToItem(ItemData _item) {
		
		if (_item == null)
			return;
		
		Reload(_item.tab);
		
		for(int i=0; i<instance.actItems.Count; i++) {
			if (instance.actItems[i] == _item) {
				SetOffset(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Cancels a drag without notifying the animal box.
	/// </summary>
	public static void ReleaseItem() {
		if (instance.dragActive) {
			instance.dragActive = false;
			instance.dragItemIndex = -1;
			FocusManager.ReleaseFocus(null);
		}
	}
	
	/// <summary>
	/// Uses the same y flip and scaling as a drag start.
	/// </summary>
	public static bool IsOver(Vector2 _fingerPos) {
		Vector2 gesturePosition = new Vector2(_fingerPos.x/GuiScaling.factor, (GuiScaling.realHeight-_fingerPos.y)/GuiScaling.factor);
		return instance.inventoryPos.IsIn(gesturePosition);
	}
	
	public static float GetMoveProgress() {
		return instance.inventoryPos.GetProgress();
	}
	
	/// <summary>
	/// One flag per catalogue entry in array order, each followed by a separator: owned, not owned,
	/// owned gives 1|0|1|. Reordering items changes which flag loads into which item.
	/// </summary>
	public override string GetSaveData() {
		
		string data = string.Empty;
		for(int i=0; i<items.Length; i++) {
			data += items[i].available ? "1" : "0";
			data += "|";
		}
		
		return data;
	}
	
	/// <summary>
	/// Flags can only set available, so free items stay owned and a 0 flag never removes an item.
	/// Extra flags are ignored, and the empty part after the trailing separator is skipped.
	/// </summary>
	public override void SetSaveData(char _version, string _in) {
		// _version is compared with character code 0, not with the digit.
		if (_version == 0 || string.IsNullOrEmpty(_in))
			return;

		string[] flags = _in.Split('|');
		for(int i=0; i<flags.Length; i++) {
			
			if (i >= items.Length)
				break;
			
			if (flags[i].Length < 1)
				continue;
				
			if (flags[i][0] == '1')
				items[i].available = true;
		}
	}
	
	/// <summary>
	/// The on rect sits flush with the bottom of the scaled screen and the off rect 20 units below
	/// it, both centred horizontally; all other rects are relative to the bar.
	/// </summary>
	private void InitGUI() {
		
		// inventory
		float width = styleBG.fixedWidth;
		float height = styleBG.margin.top+styleBG.fixedHeight+styleBG.margin.bottom;
		
		this.inventoryPos = new UIpos(new Rect(0.5f*(GuiScaling.scaledWidth-width), GuiScaling.scaledHeight - height, width, height),
									  new Rect(0.5f*(GuiScaling.scaledWidth-width), GuiScaling.scaledHeight + 20, width, height), 
									  3, false);
		
		// Prev Item Button
		rectArrows[0] = new Rect(styleArrows[0].margin.left, styleArrows[0].margin.top, styleArrows[0].fixedWidth, styleArrows[0].fixedHeight);
		// Tab Background & Tabs
		this.rectBG = new Rect(0, styleBG.margin.top, styleBG.fixedWidth, styleBG.fixedHeight);
		
		// Next Item Button
		rectArrows[1] = new Rect(rectBG.width-styleArrows[1].fixedWidth-styleArrows[1].margin.right, styleArrows[1].margin.top, styleArrows[1].fixedWidth, styleArrows[1].fixedHeight);

		for(int i=0; i<(int)ItemTab.numtabs; i++)
			rectTabs[i] = new Rect(styleTabs[i].margin.left, styleTabs[i].margin.top, styleTabs[i].fixedWidth, styleTabs[i].fixedHeight);
		// Items
		this.itemRects = new List<Rect>();
		Vector2 firstPosItem = new Vector2(rectBG.x + this.itemOffset.x, rectBG.y + this.itemOffset.y);
		// Slots run left to right: with an offset x of 40, spacing 10 and width 80, they start at
		// 40, 130 and 220.
		for(int i=0; i<numEntries; i++) {
			itemRects.Add( new Rect(firstPosItem.x + i*(itemSpacing + itemStyle.fixedWidth), firstPosItem.y, itemStyle.fixedWidth, itemStyle.fixedHeight));
		}
		// Item Markers
		rectItemMarker = new Rect(styleItemMarker.margin.left, styleItemMarker.margin.top, styleItemMarker.fixedWidth, styleItemMarker.fixedHeight);
	}
	
	/// <summary>
	/// Returns null when no item has the id.
	/// </summary>
	public static ItemData GetItemData(string _id) {
		
		for(int i=0; i<instance.items.Length; i++) {
			if (instance.items[i].id.CompareTo(_id) == 0) 
				return instance.items[i];
		}
		
		return null;
	}
	
	public static bool IsItemTypeDeco(ItemType _type) {
		switch(_type) {
			case ItemType.deco_food:
			case ItemType.deco_water:
			case ItemType.deco_sleep:
			case ItemType.deco_std:
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Marks the first item with the id as owned.
	/// </summary>
	public static void AddItem(string _id) {	// called on store purchase
		for(int i=0; i<instance.items.Length; i++) {
			if (instance.items[i].id.CompareTo(_id) == 0) {
				instance.items[i].available = true;
				return;
			}
		}
		
		Reload();
	}
	
	public static void ResetHighlight() {
		for(int i=0; i<instance.items.Length; i++) {
			instance.items[i].highlight = false;
		}
		
		instance.isItemHighlighted = false;
	}
	
	/// <summary>
	/// Clears all highlights, then highlights the first item with the id and switches to the tab
	/// for its type. An empty or unknown id still leaves isItemHighlighted set, so every item is
	/// faded and none can be dragged until ResetHighlight.
	/// </summary>
	public static void SetHighlight(string _highlight) {
		
		ResetHighlight();
		instance.isItemHighlighted = true;
		
		if (string.IsNullOrEmpty(_highlight))
			return;
		
		for(int i=0; i<instance.items.Length; i++) {
			if (instance.items[i].id.CompareTo(_highlight) == 0) {
				instance.items[i].highlight = true;
				
				switch(instance.items[i].type) {
				case ItemType.deco_food:
				case ItemType.deco_water:
				case ItemType.deco_sleep:
				case ItemType.deco_std:
					Inventory.Reload(ItemTab.deco);
				break;
				case ItemType.water:
				case ItemType.food:
				case ItemType.litter:
				case ItemType.snack:
					Inventory.Reload(ItemTab.std);
				break;
				default:
					Inventory.Reload(ItemTab.med);
				break;
				}
				
				return;
			}
		}
	}
	
	/// <summary>
	/// Only tabFood is handled, giving the std tab's centre at the bar's shown position; any other
	/// target yields Vector2.zero.
	/// </summary>
	public static Vector2 GetButtonCenter(TutorialTarget _target) {
		
		switch(_target) {
		case TutorialTarget.tabFood:
			return new Vector2(instance.inventoryPos.rectOn.x + instance.rectTabs[(int)ItemTab.std].center.x, instance.inventoryPos.rectOn.y + instance.rectTabs[(int)ItemTab.std].center.y);
		}
			
		return Vector2.zero;
	}
	
	/// <summary>
	/// Returns undef when the id isn't found.
	/// </summary>
	public static ItemFlurryType GetFlurryID(string _itemID) {
		
		for(int i=0; i<instance.items.Length; i++) {
			if (instance.items[i].id.CompareTo(_itemID) == 0) 
				return instance.items[i].flurryType;
		}
		
		return ItemFlurryType.undef;
	}
	
	/// <summary>
	/// numtabs counts the three real tabs and sizes the tab arrays; undef lies past it, so Reload
	/// ignores it.
	/// </summary>
	public enum ItemTab { deco, std, med, numtabs, undef, }
	
} // Inventory
