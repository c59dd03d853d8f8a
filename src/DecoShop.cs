/*
 * Runs a tabbed shop of decoration items, drawn with Unity's immediate-mode GUI from static
 * methods that act on the one instance set in Start. Draw never changes the selection itself: a
 * click records the pending choice in newTab, newItem or confirmState and requests focus, and
 * OnGetFocus then applies it (switching tabs, selecting, buying or opening the banner link) before
 * releasing focus. Each item's bought and new flags are saved as a compact string and restored by
 * SetSaveData. DecoObject instances register through AddObject and are active only while their id
 * counts as bought. InitGUI lays out every rect once, from the styles' fixed sizes and margins.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One purchasable entry; level is the player level it needs, and it stays locked while level - 1
/// exceeds Progress.level.
/// </summary>
[System.Serializable]
public class DecoShopItem {
	public Texture2D icon;
	public string id;
	public int costs;
	public int level;
	/// <summary>
	/// When true, a purchase adds the id to the Inventory; when false, OnBuy activates the matching
	/// scene DecoObject instead.
	/// </summary>
	public bool inventoryItem = true;
	
	/// <summary>
	/// These two flags are what GetSaveData stores, two characters per item.
	/// </summary>
	[HideInInspector]
	public bool bought, isNew;
	/// <summary>
	/// rect sits at the origin of the item's own group, and rectGroup places that group inside the
	/// category's scrolling item area; InitGUI fills both.
	/// </summary>
	[HideInInspector]
	public Rect rect, rectGroup;
}

[System.Serializable]
public class DecoCategory {
	public AnimalType type;
	public DecoShopItem[] items;
	public Texture2D texTab, texTabH;
	
	[HideInInspector]
	public Rect rect, rectMarker, rectItemGroup;
	
	[HideInInspector]
	public bool enabled;
	/// <summary>
	/// Count of isNew items in this category, shown as a marker on the tab and summed into the
	/// static numNew.
	/// </summary>
	[HideInInspector]
	public int numNew;
}

public class DecoShop : IScrollableWindow {
	/// <summary>
	/// Total of new items over all categories; UpdateNew, SetSaveData, OnShow and OnGetFocus keep
	/// it equal to the sum of the category counts.
	/// </summary>
	public static int numNew{get; protected set;}
	
	public DecoCategory[] categories;
	public GUIStyle styleBanner, styleTab, styleTabMarker, styleItem, styleBought, styleLocked, styleCoin, styleCosts, styleLevel,
		stylePopupConfirm, styleWndConfirm, styleBtnConfirmYes, styleBtnConfirmNo, styleConfirmPreview, styleConfirmCosts, styleConfirmCoin;
	public Texture2D texBuyBG;
	public float bgBuyAlpha = 0.7f;
	
	private Rect rectTabBar, rectBanner, rectBought, rectLocked, rectLevel, rectCoin, rectCosts,
		rectPopupConfirm, rectWndConfirm, rectBtnConfirmYes, rectBtnConfirmNo,
		rectConfirmPreview, rectConfirmCosts, rectConfirmCoin;
	/// <summary>
	/// selectedItem is -1 while no purchase popup is open; otherwise it indexes the item awaiting
	/// confirmation in the selected tab.
	/// </summary>
	private static int selectedTab, selectedItem;
	/// <summary>
	/// Choices clicked in Draw wait here until OnGetFocus applies or rejects them.
	/// </summary>
	private static int newTab, newItem;
	
	/// <summary>
	/// Popup background fade, rising towards 1 while an item is selected and falling towards 0
	/// otherwise.
	/// </summary>
	private float bgBuyCounter;
	private static ConfirmState confirmState;
	
	private Texture2D bannerTexture;
	private string bannerLink;
	
	/// <summary>
	/// Static, so DecoObjects can register before the shop instance exists.
	/// </summary>
	private static List<DecoObject> decoObjects;
	private static DecoShop instance = null;
	
	// Use this for initialization
	void Awake () {
		// instance is only set in Start, so until then IsDecoBought answers false to any
		// DecoObject that registers early; SetSaveData later re-syncs their active state.
		Savegame.AddClass(this);
	}
	void Start () {
		instance = this;
		selectedTab = 0;
		selectedItem = -1;
		
		styleCosts.font = Game.GetFont(styleCosts.font);
		stylePopupConfirm.font = Game.GetFont(stylePopupConfirm.font);
		styleWndConfirm.font = Game.GetFont(styleWndConfirm.font);
		styleBtnConfirmYes.font = Game.GetFont(styleBtnConfirmYes.font);
		styleBtnConfirmNo.font = Game.GetFont(styleBtnConfirmNo.font);
		styleConfirmPreview.font = Game.GetFont(styleConfirmPreview.font);
		styleConfirmCosts.font = Game.GetFont(styleConfirmCosts.font);
		
		InitGUI();
		// Starts the item list scrolled to the top.
		scrolling = 0f;
	}
	
	// Update is called once per frame
	protected override void Update () {
		// At 2 per second the fade takes about half a second; the bound is tested before adding,
		// so it can end slightly past 1, e.g. 0.99 + 2 * 0.02 = 1.03.
		if(selectedItem >= 0 && bgBuyCounter < 1f)
			bgBuyCounter += 2f * Time.deltaTime;
		else if(selectedItem < 0 && bgBuyCounter > 0f)
			bgBuyCounter -= 2f * Time.deltaTime;
		
		base.Update();
	}
	
	/// <summary>
	/// Must run inside an OnGUI pass; _fade scales the item area's alpha and slides the tab bar in.
	/// </summary>
	public static void Draw(float _fade) {
		#region left stuff
		GUI.color = new Color(1f, 1f, 1f, _fade);
		// A copy of the category rect, shifted by the current scroll offset so the whole item
		// group scrolls together.
		Rect rect = new Rect(instance.categories[selectedTab].rectItemGroup);
		rect.y += instance.scrolling;
		GUI.BeginGroup(rect);
		if(instance.bannerTexture != null) {
			GUIStyle styleTmp = new GUIStyle();
			styleTmp.fixedWidth = instance.rectBanner.width;
			styleTmp.fixedHeight = instance.rectBanner.height;
			styleTmp.normal.background = instance.bannerTexture;
			// Banner clicks are ignored while the purchase popup is open.
			if(GUI.Button(instance.rectBanner, string.Empty, styleTmp)
				&& selectedItem < 0) {
				confirmState = ConfirmState.banner;
				FocusManager.RequestFocus(instance.gameObject);
			}
		}
		for(int i = 0; i < instance.categories[selectedTab].items.Length; i++) {
			DecoShopItem item = instance.categories[selectedTab].items[i];
			GUI.BeginGroup(item.rectGroup);
			// styleItem is shared, so its background is swapped to each item's icon just before
			// that item is drawn.
			instance.styleItem.normal.background = item.icon;
			if(item.bought) {
				GUI.Label(item.rect, string.Empty, instance.styleItem);
				GUI.DrawTexture(instance.rectBought, instance.styleBought.normal.background);
			}
			else if(item.level - 1 > Progress.level) {
				GUI.Label(item.rect, string.Empty, instance.styleItem);
				GUI.Label(instance.rectLocked, string.Empty, instance.styleLocked);
				GUI.Label(instance.rectLevel, item.level.ToString(), instance.styleLevel);
			}
			else {
				// While a popup is open, items are drawn as labels so they cannot be clicked.
				if(selectedItem >= 0)
					GUI.Label(item.rect, string.Empty, instance.styleItem);
				else if(GUI.Button(item.rect, string.Empty, instance.styleItem) && !instance.buttonLocked) {
					newItem = i;
					FocusManager.RequestFocus(instance.gameObject);
				}
				// Costs turn red when the player's coins do not cover them.
				instance.styleCosts.normal.textColor = item.costs <= Store.IngameStore.coins ? Color.black : Color.red;
				GUI.Label(instance.rectCosts, item.costs.ToString(), instance.styleCosts);
				GUI.DrawTexture(instance.rectCoin, instance.styleCoin.normal.background);
			}
			GUI.EndGroup();
		}
		GUI.EndGroup();
		#endregion
		
		#region tabbar
		GUI.color = Color.white;
		// The tab bar slides in from the left as _fade rises; at _fade 0.5 it is shifted by half
		// its width.
		if(_fade < 1f) {
			Rect tabRect = new Rect(instance.rectTabBar);
			tabRect.x -= (1f - _fade) * instance.rectTabBar.width;
			GUI.BeginGroup(tabRect);
		}
		else
			GUI.BeginGroup(instance.rectTabBar);
		for(int i = 0; i < instance.categories.Length; i++) {
			// The selected tab is drawn as a plain highlighted texture and takes no clicks.
			if(i == selectedTab)
				GUI.DrawTexture(instance.categories[i].rect, instance.categories[i].texTabH);
			else {
				instance.styleTab.normal.background = instance.categories[i].texTab;
				if(instance.categories[i].enabled) {
					if(GUI.Button(instance.categories[i].rect, string.Empty, instance.styleTab) && selectedItem < 0) {
						newTab = i;
						FocusManager.RequestFocus(instance.gameObject);
					}
				}
				else {
					// Disabled tabs are drawn half transparent but stay clickable outside the
					// tutorial; OnGetFocus then opens the store for that animal's in-app purchase.
					GUI.color = new Color(1f, 1f, 1f, 0.5f);
					if(GUI.Button(instance.categories[i].rect, string.Empty, instance.styleTab) && selectedItem < 0
						&& !Tutorial.isActive) {
						newTab = i;
						FocusManager.RequestFocus(instance.gameObject);
					}
					GUI.color = Color.white;
				}
				if(instance.categories[i].numNew > 0)
					GUI.Label(instance.categories[i].rectMarker, instance.categories[i].numNew.ToString(), instance.styleTabMarker);
			}
		}
		GUI.EndGroup();
		#endregion
		
		#region popup
		if(instance.bgBuyCounter > 0f && selectedItem >= 0) {
			GUI.color = new Color(0f, 0f, 0f, instance.bgBuyCounter * instance.bgBuyAlpha);
			// Scaling is switched off so the dimming texture covers the real screen, not just the
			// scaled GUI area.
			GuiScaling.SetScaling(false);
			GUI.DrawTexture(GuiScaling.realScreenRect, instance.texBuyBG);
			GuiScaling.SetScaling(true);
			
			GUI.color = Color.white;
			GUI.BeginGroup(instance.rectPopupConfirm);
			GUI.Label(instance.rectWndConfirm, LocaManager.GetString("BUY_DECO_CONFIRM"), instance.styleWndConfirm);
			GUI.DrawTexture(instance.rectConfirmPreview, instance.categories[selectedTab].items[selectedItem].icon);
			GUI.Label(instance.rectConfirmCosts, instance.categories[selectedTab].items[selectedItem].costs.ToString(), instance.styleConfirmCosts);
			GUI.Label(instance.rectConfirmCoin, string.Empty, instance.styleConfirmCoin);
			if(GUI.Button(instance.rectBtnConfirmYes, string.Empty, instance.styleBtnConfirmYes)) {
				confirmState = ConfirmState.confirmed;
				FocusManager.RequestFocus(instance.gameObject);
			}
			if(GUI.Button(instance.rectBtnConfirmNo, string.Empty, instance.styleBtnConfirmNo)) {
				confirmState = ConfirmState.cancel;
				FocusManager.RequestFocus(instance.gameObject);
			}
			
			GUI.EndGroup();
		}
		#endregion
		
		GUI.color = Color.white;
	}
	
	/// <summary>
	/// Runs after a RequestFocus from Draw; the checks go in a fixed order, so a pending tab change
	/// wins over a banner click, a popup answer or an item click made in the same pass.
	/// </summary>
	public void OnGetFocus() {
		if(selectedTab != newTab) {
			// A disabled tab is not selected; the store opens and selectedTab stays as it was.
			if(categories[newTab].enabled) {
				selectedTab = newTab;
				if(selectedTab >= 0) {
					for(int j = 0; j < categories[selectedTab].items.Length; j++) {
						categories[selectedTab].items[j].isNew = false;
					}
					// Opening a tab clears its new markers and removes them from the total.
					numNew -= categories[selectedTab].numNew;
					categories[selectedTab].numNew = 0;
					// The scroll area takes over the new category's item group and starts at the
					// top.
					rectGroup = categories[selectedTab].rectItemGroup;
					delta = 0f;
					scrolling = 0f;
				}
			}
			else
				Store.IngameStoreUI.Show(AnimalData.GetIapId(categories[newTab].type));
			// Resetting newTab keeps the next focus call from entering this branch again.
			newTab = selectedTab;
			Game.PlaySound(SoundType.btnTab);
		}
		else if(confirmState == ConfirmState.banner) {
			Application.OpenURL(bannerLink);
			confirmState = ConfirmState.undef;
			Game.PlaySound(SoundType.btnStd);
		}
		else if(confirmState != ConfirmState.undef) {
			if(confirmState == ConfirmState.confirmed) {
				// Buying deducts the coins and either stores the item in the Inventory or
				// activates its scene object.
				OnBuy(instance.categories[selectedTab].items[selectedItem]);
				Game.PlaySound(SoundType.btnBuy);
			}
			else
				Game.PlaySound(SoundType.btnClose);
			// Confirming or cancelling both close the popup.
			selectedItem = -1;
			confirmState = ConfirmState.undef;
		}
		else {
			// Only an unbought, affordable item opens the popup; otherwise newItem is reset to
			// selectedItem so the click is dropped.
			if(!categories[selectedTab].items[newItem].bought && categories[selectedTab].items[newItem].costs <= Store.IngameStore.coins) {
				selectedItem = newItem;
			}
			else
				newItem = selectedItem;
			Game.PlaySound(SoundType.btnStoreItem);
		}
		FocusManager.ReleaseFocus(gameObject);
	}
	
	/// <summary>
	/// Format: for each item its bought and new flags as "1" or "0" followed by "|", with "&amp;"
	/// closing each category; two items, the first bought and the second new, give "10|01|&amp;".
	/// </summary>
	public override string GetSaveData() {
		string data = string.Empty;
		for(int i = 0; i < categories.Length; i++) {
			for(int j = 0; j < categories[i].items.Length; j++) {
				data += categories[i].items[j].bought ? "1" : "0";
				data += categories[i].items[j].isNew ? "1|" : "0|";
			}
			data += "&";
		}
		
		return data;
	}
	/// <summary>
	/// The new counters are reset first, so they are rebuilt only from the flags read here.
	/// </summary>
	public override void SetSaveData(char _version, string _in) {
		numNew = 0;
		for(int i = 0; i < categories.Length; i++)
			categories[i].numNew = 0;
		// An empty string or a zero version leaves all item flags as they were and only the
		// counters cleared.
		if(_version == 0 || string.IsNullOrEmpty(_in))
			return;
		
		// The trailing "&" yields an empty last token, which the length check below skips, as it
		// does the empty token after each item's trailing "|".
		string[] tokens = _in.Split(new char[] {'&'});
		for(int i = 0; i < tokens.Length; i++) {
			// Extra categories or items in the string are ignored, and items missing from it keep
			// their current flags.
			if(i >= categories.Length)
				break;
			if(tokens[i].Length < 1)
				continue;
			string[] itemTokens = tokens[i].Split(new char[] {'|'});
			for(int j = 0; j < itemTokens.Length; j++) {
				if(j >= categories[i].items.Length)
					break;
				if(itemTokens[j].Length < 1)
					continue;
				categories[i].items[j].bought = itemTokens[j][0] == '1';
				if(itemTokens[j].Length < 2)
					continue;
				categories[i].items[j].isNew = itemTokens[j][1] == '1';
				if(categories[i].items[j].isNew) {
					numNew++;
					categories[i].numNew++;
				}
			}
		}
		
		// Re-syncs every registered scene object with the restored bought flags.
		if(decoObjects != null) {
			for(int i = 0; i < decoObjects.Count; i++) {
				decoObjects[i].gameObject.SetActive(IsDecoBought(decoObjects[i].decoID));
			}
		}
	}
	
	/// <summary>
	/// Searches only the first category, so an id found only in another category yields false.
	/// </summary>
	public static bool IsDecoBought(string _id) {
		if(instance == null)
			return false;
		for(int i = 0; i < instance.categories[0].items.Length; i++) {
			if(instance.categories[0].items[i].id.CompareTo(_id) == 0)
				return instance.categories[0].items[i].bought;
		}
		return false;
	}
	/// <summary>
	/// Duplicates are not filtered; the return value is the active state DecoObject gives itself.
	/// </summary>
	public static bool AddObject(DecoObject _obj) {
		if(decoObjects == null)
			decoObjects = new List<DecoObject>();
		decoObjects.Add(_obj);
		return IsDecoBought(_obj.decoID);
	}
	
	/// <summary>
	/// Affordability is checked when the item is selected in OnGetFocus, not here.
	/// </summary>
	public static void OnBuy(DecoShopItem _item) {
		_item.bought = true;
		Store.IngameStore.AddCoins(-_item.costs);
		if(_item.inventoryItem) {
			Inventory.AddItem(_item.id);
			Inventory.Reload();
		}
		else {
			// Only the first DecoObject with a matching id is activated.
			for(int i = 0; i < decoObjects.Count; i++) {
				if(decoObjects[i].decoID.CompareTo(_item.id) == 0) {
					decoObjects[i].gameObject.SetActive(true);
					break;
				}
			}
		}
		FlurryHandler.LogEvent("BuyDeco", _item.id, Progress.level.ToString());
		ActionCounter.OnAction(ActionType.buyDeco);
	}
	
	/// <summary>
	/// Showing clears the current tab's new markers, the tutorial forces tab 1, tab availability is
	/// recomputed, and a cross-promo banner is loaded on show and dropped on hide.
	/// </summary>
	public static void OnShow(bool _show) {
		if(_show) {
			instance.scrolling = 0f;
			if(selectedTab >= 0) {
				for(int j = 0; j < instance.categories[selectedTab].items.Length; j++) {
					instance.categories[selectedTab].items[j].isNew = false;
				}
				numNew -= instance.categories[selectedTab].numNew;
				instance.categories[selectedTab].numNew = 0;
			}
		}
		instance.enabled = _show;
		instance.delta = 0f;
		if(Tutorial.isActive) {
			newTab = 1;
			selectedTab = 1;
			instance.rectGroup = instance.categories[selectedTab].rectItemGroup;
			instance.delta = 0f;
			instance.scrolling = 0f;
		}
		// Availability is recomputed on each show and on each hide.
		for(int i = 0; i < instance.categories.Length; i++)
			instance.categories[i].enabled = instance.categories[i].type == AnimalType.none
				|| ParkManager.IsAnimalAvailable(instance.categories[i].type);
		if(_show)
			CrossPromo.CrossPromo.LoadSingleBanner(ref instance.bannerTexture, ref instance.bannerLink);
		else
			instance.bannerTexture = null;
	}
	
	private enum ConfirmState {undef = 0, confirmed, cancel, banner}
	
	private void InitGUI() {
		// Tab bar height covers n tabs and n - 1 gaps; three tabs of 80 with a margin of 10 give
		// 260, centred vertically below the top margin.
		float height = styleTab.fixedHeight * categories.Length + styleTab.margin.bottom * (categories.Length - 1);
		rectTabBar = new Rect(0f, (GuiScaling.scaledHeight - styleTab.margin.top - height) * 0.5f + styleTab.margin.top, styleTab.fixedWidth, height);
		
		// The item area is as wide as two item columns or the banner, whichever is wider.
		float width = Mathf.Max(styleItem.fixedWidth * 2f + styleItem.margin.right, styleBanner.fixedWidth);
		float height_banner = styleBanner.margin.top + styleBanner.fixedHeight + styleBanner.margin.bottom;
		// Centred horizontally, but never further left than the right edge of the tab bar.
		float pos_x = Mathf.Max((GuiScaling.scaledWidth - width) * 0.5f, styleTab.fixedWidth + styleTab.margin.right);
		// Each item is centred within its half of the area.
		float pos_item_left = (width * 0.5f - styleItem.fixedWidth) * 0.5f;
		float pos_item_right = (width * 0.5f - styleItem.fixedWidth) * 0.5f + width * 0.5f;
		for(int i = 0; i < categories.Length; i++) {
			categories[i].rect = new Rect(0f, i * (styleTab.fixedHeight + styleTab.margin.bottom), styleTab.fixedWidth, styleTab.fixedHeight);
			categories[i].rectMarker = new Rect(categories[i].rect.x + styleTabMarker.margin.left, categories[i].rect.y + styleTabMarker.margin.top, styleTabMarker.fixedWidth, styleTabMarker.fixedHeight);
			
			// Two items per row, so five items need Ceil(2.5) = 3 rows.
			int numItems = System.Convert.ToInt32(Mathf.Ceil(categories[i].items.Length * 0.5f));
			categories[i].rectItemGroup = new Rect(pos_x,
				0f,
				width, height_banner + (styleItem.fixedHeight + styleItem.margin.bottom) * numItems);
			for(int j = 0; j < categories[i].items.Length; j++) {
				categories[i].items[j].rect = new Rect(0f,
					0f,
					styleItem.fixedWidth, styleItem.fixedHeight);
				categories[i].items[j].rectGroup = new Rect(categories[i].items[j].rect);
				categories[i].items[j].rectGroup.x = j % 2 == 0 ? pos_item_left : pos_item_right;
				// Even indices go in the left column and odd ones in the right; row j / 2 starts
				// below the banner and its margins.
				categories[i].items[j].rectGroup.y = styleBanner.margin.top + styleBanner.fixedHeight + styleBanner.margin.bottom + styleItem.margin.bottom + (j / 2) * (styleItem.fixedHeight + styleItem.margin.bottom);
			}
		}
		
		// calculate some rects for gui elements inside the item rect
		rectBought = new Rect(styleBought.margin.left, styleBought.margin.top, styleBought.fixedWidth, styleBought.fixedHeight);
		rectLocked = new Rect(styleLocked.margin.left, styleLocked.margin.top, styleLocked.fixedWidth, styleLocked.fixedHeight);
		rectCoin = new Rect(styleCoin.margin.left, styleCoin.margin.top, styleCoin.fixedWidth, styleCoin.fixedHeight);
		rectCosts = new Rect(styleCosts.margin.left, styleCosts.margin.top, styleCosts.fixedWidth, styleCosts.fixedHeight);
		rectLevel = new Rect(styleLevel.margin.left, styleLevel.margin.top, styleLevel.fixedWidth, styleLevel.fixedHeight);
		rectBanner = new Rect((width - styleBanner.fixedWidth) * 0.5f, styleBanner.margin.top, styleBanner.fixedWidth, styleBanner.fixedHeight);
		
		// The scroll area starts with the initially selected tab's item group.
		rectGroup = categories[selectedTab].rectItemGroup;
		
		rectPopupConfirm = new Rect((GuiScaling.scaledWidth - stylePopupConfirm.fixedWidth) * 0.5f + stylePopupConfirm.margin.left, (GuiScaling.scaledHeight - stylePopupConfirm.fixedHeight) * 0.5f + stylePopupConfirm.margin.top, stylePopupConfirm.fixedWidth, stylePopupConfirm.fixedHeight);
		rectWndConfirm = new Rect(styleWndConfirm.margin.left, styleWndConfirm.margin.top, styleWndConfirm.fixedWidth, styleWndConfirm.fixedHeight);
		// The yes and no buttons are anchored to the bottom right corner of the popup window.
		rectBtnConfirmYes = new Rect(rectWndConfirm.width - styleBtnConfirmYes.margin.right - styleBtnConfirmYes.fixedWidth, rectWndConfirm.height - styleBtnConfirmYes.margin.bottom - styleBtnConfirmYes.fixedHeight, styleBtnConfirmYes.fixedWidth, styleBtnConfirmYes.fixedHeight);
		rectBtnConfirmNo = new Rect(rectWndConfirm.width - styleBtnConfirmNo.margin.right - styleBtnConfirmNo.fixedWidth, rectWndConfirm.height - styleBtnConfirmNo.margin.bottom - styleBtnConfirmNo.fixedHeight, styleBtnConfirmNo.fixedWidth, styleBtnConfirmNo.fixedHeight);
		rectConfirmPreview = new Rect(styleConfirmPreview.margin.left, styleConfirmPreview.margin.top, styleConfirmPreview.fixedWidth, styleConfirmPreview.fixedHeight);
		rectConfirmCosts = new Rect(styleConfirmCosts.margin.left, styleConfirmCosts.margin.top, styleConfirmCosts.fixedWidth, styleConfirmCosts.fixedHeight);
		rectConfirmCoin = new Rect(styleConfirmCoin.margin.left, styleConfirmCoin.margin.top, styleConfirmCoin.fixedWidth, styleConfirmCoin.fixedHeight);
	}
	
	/// <summary>
	/// Marks each unbought item whose level is Progress.level + 1 as new, since that level is the
	/// one the lock rule just opened; items that are already new stay new, and both counters are
	/// rebuilt.
	/// </summary>
	public static void UpdateNew() {
		numNew = 0;
		for(int j = 0; j < instance.categories.Length; j++) {
			instance.categories[j].numNew = 0;
			for(int k = 0; k < instance.categories[j].items.Length; k++) {
				if(!instance.categories[j].items[k].bought && instance.categories[j].items[k].level == Progress.level + 1) {
					instance.categories[j].items[k].isNew = true;
				}
				if(instance.categories[j].items[k].isNew) {
					numNew++;
					instance.categories[j].numNew++;
				}
			}
		}
	}
	
	/// <summary>
	/// Closes any open popup and always allows the window to close.
	/// </summary>
	public static bool OnClose() {
		selectedItem = -1;
		return true;
	}
	
	/// <summary>
	/// Collects the icons of items with level _level + 1, which by the lock rule are the ones that
	/// become purchasable once Progress.level reaches _level.
	/// </summary>
	public static Texture2D[] GetNewItemsForLevel(int _level) {
		List<Texture2D> items = new List<Texture2D>();
		for(int i = 0; i < instance.categories.Length; i++) {
			for(int j = 0; j < instance.categories[i].items.Length; j++) {
				if(instance.categories[i].items[j].level == _level + 1) {
					items.Add(instance.categories[i].items[j].icon);
				}
			}
		}
		return items.ToArray();
	}
}
