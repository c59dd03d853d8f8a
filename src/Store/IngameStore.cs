/*
 * Keeps the in-app purchase state for a fixed list of items and connects it to the OpenIAB billing
 * plugin and the IngameStoreUI list. Awake restores owned items and the coin balance from
 * PlayerPrefs. Start maps each item id to its Google SKU and starts billing once the device is
 * online. The plugin's events then mark items as owned, fill in titles and prices, and rebuild the
 * UI list. The static busy flag serialises billing work: it is set when a query or purchase is
 * sent and cleared by the matching result event, and OnBuy and Restore refuse to run while it is
 * set. Purchases, coin changes and inventory results are written back through Save.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using OnePF;


namespace Store
{

/// <summary>
/// High-Level class that connects the IngameStoreUI
/// and In App Purchase Plugin OpenIAB.
/// Make sure that the ID-Strings that are mapped to the Platform Billing sytems 
/// resolve valid SKUs for every possible platform you want to publish your app.
/// </summary>



public class IngameStore : MonoBehaviour
{
   /// <summary>
   /// Items in store order; they are matched by id, and several paths also match skuGoogle. An
   /// amount above 0 means the item is owned.
   /// </summary>
   public IapItem[] items;
   /// <summary>
   /// Passed to OpenIAB as the Google store key in Start.
   /// </summary>
   [TextArea(13,10)] public string googleBillingFree;
   [TextArea(13,10)] public string googleBillingFull;
   public IapEditorPlatform editorPlatform = IapEditorPlatform.google;
   /// <summary>
   /// PlayerPrefs key of the save format that starts with the coin balance; Save always writes
   /// here.
   /// </summary>
   public string savekeyNew = "ItemStoreNew";
   /// <summary>
   /// Key of the older save format, which has no coin field; Load reads it only when savekeyNew is
   /// absent.
   /// </summary>
   public string savekey = "ItemStore";

   /// <summary>
   /// These callbacks are static so the app can set them before any IngameStore has woken; for that
   /// reason Awake reapplies LocaCallback.
   /// </summary>
   static IngameStoreLockFocusDelegate lockCallback;
	 static IngameStoreVisibilityDelegate storeVisibilityCallback;
   static LocaDelegate locaCallback;
   static IngameStorePurchaseDelegate purchaseCallback, buyWithCoinsCallback;

   /// <summary>
   /// Set from Start until the first inventory result, and between sending a purchase or restore
   /// and its result event; OnBuy, Restore and the buttons check it.
   /// </summary>
   public static bool busy { get; protected set; }
   public static bool initialized { get; protected set; }
   /// <summary>
   /// Soft-currency balance, restored by Load and changed by AddCoins, which keeps it at 0 or
   /// above.
   /// </summary>
   public static int coins { get; protected set; }
   public static int numItemsAvailable { get; protected set; }
   public static bool fullVersion { get; protected set; }

   // ------------------------------------------------
   // unity monos
   // ------------------------------------------------

   static IngameStore instance;

   /// <summary>
   /// Keeps the first IngameStore across scene loads and destroys any later copy, so the static
   /// instance always refers to the surviving object.
   /// </summary>
   void Awake ()
   {
      fullVersion = false;
      if (instance != null)
      {
         Destroy (gameObject);
         return;
      }

      instance = this;

      // A LocaCallback set before this object existed was only stored, because instance was null;
      // assigning it again runs the setter's title and description fill now.
      if (locaCallback != null)
      {
         LocaCallback = locaCallback;
      }

      DontDestroyOnLoad (gameObject);
      // Load runs before Start, so saved ownership and coins are in place before any billing event
      // arrives.
      Load ();

   }


   void Start ()
   {
      // Handlers are subscribed before init is scheduled, so no result event from the plugin
      // arrives unhandled.
      OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
      OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
      OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
      OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
      OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
      OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;

      Options myoptions = new Options ();
      myoptions.checkInventory = false;

      Debug.Log ("IngameStore - Awake Google");

      {

         myoptions.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
         myoptions.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
         // Maps each item id to its Google SKU, so later calls to the plugin can pass item ids in
         // place of store SKUs.
         myoptions.storeKeys.Add (OpenIAB_Android.STORE_GOOGLE, googleBillingFree);
         for (int i = 0; i < items.Length; i++) {
            MapSku (items[i].id, OpenIAB_Android.STORE_GOOGLE, items[i].skuGoogle);
         }
      }

      // Set verification mode to ONLY known SKUs
      //
      // ! Make sure your'e using the right RSA key that matches your application's package name
      //               otherwise the items will not be purchased. 
      myoptions.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
      myoptions.storeSearchStrategy = SearchStrategy.BEST_FIT;

      Debug.Log ("IngameStore - OpenIAB.init()");
     
      // Init waits for connectivity. busy stays set until an inventory result clears it, so
      // purchases are refused until then.
      instance.StartCoroutine(instance.InitWhenOnline(myoptions));
      busy = true;
   }

   public IEnumerator InitWhenOnline(Options _options)
   {
      // Polls OnlineTester once per second and calls OpenIAB.init exactly once when it reports
      // online; the coroutine then ends.
      while(!OnlineTester.online){
         Debug.Log("OFFLINE");
         yield return new WaitForSeconds(1);
      }
      OpenIAB.init (_options);
   }


   // ------------------------------------------------
   // special functions
   // ------------------------------------------------
	   
   void MapSku(string _id, string _store, string _sku)
   {
      Debug.Log("IngameStore: MapSku(" + _id + ", " + _store + ", " + _sku + ")");
      OpenIAB.mapSku(_id, _store, _sku);
	}

   // ------------------------------------------------
   // update
   // ------------------------------------------------

   void Update ()
   {

   }




   // ------------------------------------------------
   // public functions
   // ------------------------------------------------



   public static bool OnBuy (string _id, bool _payWithCoins)
   {
      // Returns false without buying while a query or purchase is pending.
      if (busy)
      {
         Debug.LogError ("IngameStore: still busy on buy!");
         return false;
      }

      string sku = string.Empty;
      // Searches by id only, and the first match decides the outcome; an item already owned
      // (amount above 0) is refused.
      for (int i = 0; i < instance.items.Length; i++)
      {
         if (string.Equals (instance.items[i].id, _id))
         {

            sku = instance.items[i].skuWindows;
            if (instance.items[i].amount > 0)
            {
               Debug.LogError ("IngameStore: item \"_id\" allready bought!");
               return false;
            }
            if (_payWithCoins)
            {
              // The coin path completes synchronously in BuyPerCoins and never sets busy.
              return instance.BuyPerCoins (instance.items[i]);
            }
            // A money purchase passes the item id, which MapSku tied to the Google SKU in Start.
            // busy stays set until OnPurchaseSucceededEvent or OnPurchaseFailedEvent clears it.
            OpenIAB.purchaseProduct (_id, string.Empty);
            busy = true;
				return true;
					
         }
      }
      // An unknown id logs an error and returns false without touching busy.
      Debug.LogError ("IngameStore: item \"_id\" not found!");
      return false;
   }


		
   public static void Restore ()
   {

      Debug.Log ("IngameStore - Restore");
      if (busy)
      {
         Debug.LogError ("IngameStore: still busy, skipped Restore()");
         return;
      }
      // Queries all owned products without a SKU list. The result reaches
      // OnQueryInventorySucceededEvent, which clears busy and marks the owned items.
      busy = true;
      OpenIAB.queryInventory ();
   }

   public static List<string> GetPurchasedIAPs ()
   {
      // Lists the ids of items owned in local state, in items order.
      List<string> list = new List<string> ();
      for (int i = 0; i < instance.items.Length; i++)
      {
         if (instance.items[i].amount > 0)
         {
            list.Add (instance.items[i].id);
         }
      }
      return list;
   }

   public static bool IsPurchased (string _id)
   {
      for (int i = 0; i < instance.items.Length; i++)
      {
         // The first item with an equal id decides the result; an unknown id yields false.
         if (instance.items[i].id.CompareTo (_id) == 0)
         {
            return (instance.items[i].amount > 0);
         }
      }
      return false;
   }

   public static IapItem GetItem (string _id)
   {
      for (int i = 0; i < instance.items.Length; i++)
      {
         if (instance.items[i].id.CompareTo (_id) == 0)
         {
            return instance.items[i];
         }
      }
      // An unknown id logs an error and returns null, so callers must check the result.
      Debug.LogError ("IapItem " + _id + " not found!");
      return null;
   }


   // ------------------------------------------------
   // m o n o s   &   c a l l b a c k s
   // ------------------------------------------------


   public void OnBillingSupportedEvent ()
   {
      // Billing is available, so this asks for the inventory of every item id; the plugin resolves
      // the ids through the SKU mapping. busy is still set from Start and is cleared by the query
      // result.
      initialized = true;
      string[] skus = new string[items.Length];
      for (int i = 0; i < skus.Length; i++)
      {
         skus [i] = items [i].id;
      }

      OpenIAB.queryInventory (skus);

      Debug.Log ("IngameStore: billingSupportedEvent");

   }

   public void OnBillingNotSupportedEvent (string _error)
   {
      // Marks billing as unavailable; Show(string) only logs this state.
      initialized = false;
      Debug.Log ("IngameStore: billingNotSupportedEvent: " + _error);
   }

   public void OnQueryInventorySucceededEvent (OnePF.Inventory _inventory)
   {
      Debug.Log ("IngameStore: OnQueryInventorySucceededEvent");


      // Owned SKUs are compared with item ids only, and a matching item becomes owned (amount 1).
      // Items that are not reported keep the amount restored by Load, so this step never revokes
      // ownership.
      List<string> purchases = _inventory.GetAllOwnedSkus ();
      for (int i = 0; i < purchases.Count; i++)
      {

         // Entries shorter than two characters, such as an empty string, are skipped.
         if (purchases[i].Length < 2)
         {
            continue;
         }
         for (int j = 0; j < items.Length; j++)
         {
            if (items[j].id.CompareTo (purchases[i]) == 0)
            {
               items[j].amount = 1;
            }
         }
      }

      // Details are matched with HasIdOrSku. The first matching item takes the store title, the
      // display price string and a numeric priceValue, which UpdateBundles uses.
      List<SkuDetails> skuDetails = _inventory.GetAllAvailableSkus ();
      Debug.Log ("IngameStore: inventory contains " + skuDetails.Count.ToString () + " details");
      for (int i = 0; i < skuDetails.Count; i++)
      {
         Debug.Log ("IngameStore: inventory details for " + skuDetails[i].Title + " " + skuDetails[i].PriceValue + " " + skuDetails[i].Price);
         for (int j = 0; j < items.Length; j++)
         {

            if (items[j].HasIdOrSku (skuDetails[i].Sku))
            {
               items[j].title = skuDetails[i].Title;
					
               // priceValue is reset to 0 first, so it stays 0 when neither price string parses.
               items[j].priceValue = 0;

               double value;
               // Parsing uses the invariant culture, so a PriceValue of "0.99" gives 0.99. If it
               // fails, the Price string is tried with the same rules.
               if (Double.TryParse(skuDetails[i].PriceValue, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out value))
					{
                  items[j].priceValue = value;
					}
					else if (Double.TryParse(skuDetails[i].Price, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out value))
					{
						items[j].priceValue = value;
					}
					else
					{
						Debug.Log("IngameStore: can't parse 'priceValue' " + skuDetails[i].PriceValue);
					}

               items[j].price = skuDetails[i].Price;
               Debug.Log ("IngameStore: item found");
               break;
            }
            // Logged once for each item checked before the match, and for every item when none
            // matches.
            Debug.Log ("IngameStore: item not found");

         }
      }
      // Clears busy first, then updates the new-item count, rebuilds the store list with the fresh
      // prices, and saves the merged ownership.
      busy = false;
      CountNewItems (true);
      UpdateBundles (string.Empty);
      Save ();
   }

   public void OnQueryInventoryFailedEvent (string _error)
   {
      Debug.Log ("IngameStore: OnQueryInventoryFailedEvent " + _error);
      busy = false;
   }

   /// <summary>
   /// Clears busy and rebuilds the list; ownership does not change here.
   /// </summary>
   public void OnRestoreSucceededEvent ()
   {
      Debug.Log ("IngameStore: OnRestoreSucceededEvent()");
      busy = false;
      UpdateBundles (string.Empty);
   }

   public void OnRestoreFailedEvent (string _error)
   {
      Debug.Log ("IngameStore: OnRestoreFailedEvent " + _error);
      busy = false;
   }

   /// <summary>
   /// Marks the first item whose id equals the SKU as owned; it neither saves nor refreshes the UI.
   /// </summary>
   public void OnTransactionRestoredEvent (string _sku)
   {
      Debug.Log ("IngameStore: OnTransactionRestoredEvent " + _sku);
      for (int i = 0; i < items.Length; i++)
      {
         if (items[i].id.CompareTo (_sku) == 0)
         {

            items[i].amount = 1;

            break;
         }
      }
   }

   public void OnPurchaseSucceededEvent (Purchase _purchase) 
   {
      Debug.Log ("IngameStore: OnPurchaseSucceededEvent" + _purchase.Sku);

      // found is set for the first item whose id or skuGoogle equals the purchased SKU. The loop
      // stops there, so at most one item is granted per event.
      bool found = false;

      for (int i = 0; i < items.Length; i++) 
      {


         if (items[i].id.CompareTo (_purchase.Sku) == 0)
         {
            found = true;
         }
         else if (items[i].skuGoogle.CompareTo (_purchase.Sku) == 0)
         {
            found = true;
         }
         if (found)
         {
            items[i].amount = 1;
            TrackPurchaseAdjust (items[i]);
            // Bundle contents are granted through SetAmount, which matches each entry against both
            // ids and Google SKUs.
            if (items[i].bundleContent != null  && items[i].bundleContent.Length > 0)
            {
               for(int j = 0; j < items[i].bundleContent.Length; j++)
               {
                  SetAmount(items[i].bundleContent [j], 1);

               }


            }
            break;
         }
      }

      // These steps run even when no item matched, so busy is always cleared. NotifyIAPs(false)
      // reports only newly owned items to purchaseCallback.
      CountNewItems (true);
      UpdateBundles (string.Empty);
      NotifyIAPs (false);
      Save ();
      busy = false;
   }

   void TrackPurchaseAdjust (IapItem _item)
   {


      // Sends the item's trackingGoogle token as an analytics event.
      RenvefenAdjustIo.LogEvent (_item.trackingGoogle);
   }

   public void OnPurchaseFailedEvent (int errorCode, string _errorMessage)
   {
      Debug.Log ("IngameStore: purchaseFailedEvent: " + _errorMessage);
      // The item stays unowned; clearing busy lets the next buy or restore run.
      busy = false;
   }

   // ------------------------------------------------
   // accessors
   // ------------------------------------------------

   public static IngameStorePurchaseDelegate PurchaseCallback
   {
      get
      {
         return purchaseCallback;
      }
      set
      {
         purchaseCallback = value;
      }
   }

   public static IngameStorePurchaseDelegate BuyWithCoinsCallback
   {
      get
      {
         return buyWithCoinsCallback;
      }
      set
      {
         buyWithCoinsCallback = value;
      }
   }

   public static IngameStoreVisibilityDelegate StoreVisibilityCallback
   {
      get
      {
         return storeVisibilityCallback;
      }
      set
      {
         storeVisibilityCallback = value;
      }
   }

   public static IngameStoreLockFocusDelegate LockCallback
   {
      get
      {
         return lockCallback;
      }
      set
      {
         lockCallback = value;
      }
   }

   public static LocaDelegate LocaCallback
   {
      get
      {
         return locaCallback;
      }
      set
      {
         // The callback is always stored, but the fill below runs only once an instance exists. A
         // field is filled only when its loca id is set and the field is still empty, so a title
         // already set, for example from store details, is kept.
         locaCallback = value;
         if (instance == null)
         {
            return;
         }
         for (int i = 0; i < instance.items.Length; i++)
         {
            if (!string.IsNullOrEmpty (instance.items[i].locaIdTitle) && string.IsNullOrEmpty (instance.items[i].title))
            {
               instance.items[i].title = locaCallback (instance.items[i].locaIdTitle);
            }
            if (!string.IsNullOrEmpty (instance.items[i].locaIdDescription) && string.IsNullOrEmpty (instance.items[i].description))
            {
               instance.items[i].description = locaCallback (instance.items[i].locaIdDescription);
            }
         }

      }
   }

   // ------------------------------------------------
   // private functions
   // ------------------------------------------------


   public static void NotifyIAPs (bool _all)
   {
      // Without a purchase callback nothing is reported and no notified flag changes, so items
      // owned earlier are still reported once a callback is set.
      if (purchaseCallback == null || instance == null)
      {
         return;
      }
      for (int i = 0; i < instance.items.Length; i++)
      {
         // With _all false, items already reported are skipped; with _all true, every owned item
         // is reported again.
         if (instance.items[i].notified && !_all)
         {
            continue;
         }
         if (instance.items[i].amount < 1)
         {
            continue;
         }
         purchaseCallback (instance.items[i].id);
         // The flag is set only after the callback returns.
         instance.items[i].notified = true;

      }
   }



   private void Load ()
   {
      {

         for (int i = 0; i < items.Length; i++)
         {
            // All amounts start at 0, so only items listed in the save count as owned.
            items[i].amount = 0;

         }
      }

      string data = string.Empty;
      int offset = 0;
      // The new format starts with the coin balance, so the item pairs begin one field later
      // (offset 1).
      if (PlayerPrefs.HasKey (savekeyNew))
      {
         data = PlayerPrefs.GetString (savekeyNew);  
         Debug.Log ("IngameStore - Load new: " + data);
         offset = 1;
      }
      else if (PlayerPrefs.HasKey (savekey))
      {
         data = PlayerPrefs.GetString (savekey);  
         Debug.Log ("IngameStore - Load old: " + data);
      }
      else
      {
         Debug.Log ("IngameStore - no savedata found!");
         return;
      }
      if (string.IsNullOrEmpty (data))
      {
         Debug.Log ("IngameStore - savedata empty!"); 
         return;
      }
      // For example, the new-format string "25;a;1;" splits into ["25","a","1",""]. Pair 0 reads
      // id s[1] and amount s[2]; pair 1 would need index 4, so the loop stops. The trailing empty
      // field left by the final ';' is never read as an id.
      string[] s = data.Split (new char[] { ';' });
      for (int i = 0; i < 9999; i++)
      {
         if (s.Length <= i * 2 + offset + 1)
         {
            break;
         }
         string id = s[ (i * 2) + offset];
         // A non-numeric amount makes int.Parse throw, which ends Load before coins are read.
         int amount = int.Parse (s[ (i * 2) + offset+1]);

         // SetAmount matches the saved id against both item ids and Google SKUs.
         SetAmount (id, amount);
         Debug.Log ("IngameStore Saved Purchase: '" + id + "(" + amount + ")");

      }


      // The old format has no coin field, so coins start at 0.
      coins = (offset > 0) ? int.Parse (s[0]) : 0;

      // Counts without updating the UI notifier; CountNewItems(true) in the inventory and purchase
      // results refreshes it later.
      CountNewItems (false);
      IngameStoreUI.UpdateCoins ();
   }

   private void Save ()
   {
      // With 25 coins and item "a" owned, the saved string is "25;a;1;". Unowned items are left
      // out, and Load reads the string back from savekeyNew.
      string data = coins.ToString () + ";";
      int i;
      for (i = 0; i < items.Length; i++)
      {
         if (items[i].amount > 0)
         {
            data = data + items[i].id + ";" + items[i].amount + ";";
         }
      }
      PlayerPrefs.SetString (savekeyNew, data);
   }

   private int CountNewItems (bool _updateDisplay)
   {
      Debug.Log ("IngameStore: CountNewItems");
      // Counts every item that is not owned, including bundles and hidden items.
      numItemsAvailable = 0;
      for (int i = 0; i < items.Length; i++)
      {
         if (items[i].amount < 1 )
         {
            numItemsAvailable++;
         }
      }

      if (_updateDisplay)
      {
         IngameStoreUI.SetNumNewItems (numItemsAvailable);
      }

      return numItemsAvailable;
   }

   /// <summary>
   /// Recomputes which bundles are hidden and then rebuilds the UI list from scratch. When _sortID
   /// is given, that item and the bundles containing it move to the top.
   /// </summary>
   public static void UpdateBundles (string _sortID)
   {  Debug.Log("IngameStore: UpdateBundles");
       for (int i = 0; i < instance.items.Length; i++)
      {
         if (instance.items[i].type == IapType.bundle)
         {
            // For an unowned bundle, this sums the priceValue of every other item it contains,
            // owned or not. For example, a bundle priced 2.99 that contains two items at 1.99 sums
            // to 3.98, which is above 2.99, so hide becomes true. An owned bundle skips every
            // item, so its sum is 0 and it is hidden only if its priceValue is negative.
            double overallValue = 0;
            for (int j = 0; j < instance.items.Length; j++)
            {
               if (j == i)
               {
                  continue;
               }
               if (instance.items[i].amount > 0)
               {
                  continue;
               }
               if (instance.items[i].Contains (instance.items[j].id))
               {
                  overallValue += instance.items[j].priceValue;

               }
            }
            instance.items[i].hide = overallValue > instance.items[i].priceValue;
         }
         else
         {
            // Items that are not bundles are never hidden.
            instance.items[i].hide = false;
         }
      }


      // Old entries are destroyed first, so each call leaves one entry per visible item.
      IngameStoreUI.ClearList ();
      if (string.IsNullOrEmpty (_sortID))
      {
         // Without a sort id, unowned items come first, followed by owned ones, which are shown
         // with the bought check.
         for (int i = 0; i < instance.items.Length; i++)
         {
            if (instance.items[i].hide)
            {
               continue;
            }
            if (instance.items[i].amount > 0)
            {
               continue;
            }
            IngameStoreUI.AddEntry (instance.items[i].id, instance.items[i].icon, instance.items[i].price, instance.items[i].coins, instance.items[i].description, false);
         }
         for (int i = 0; i < instance.items.Length; i++)
         {
            if (instance.items[i].hide)
            {
               continue;
            }
            if (instance.items[i].amount < 1)
            {
               continue;
            }
            IngameStoreUI.AddEntry (instance.items[i].id, instance.items[i].icon, instance.items[i].price, instance.items[i].coins, instance.items[i].description, true);
         }

      }
      else
      {
         List<IapItem> sortItems = new List<IapItem>();
         List<IapItem> bundleItems = new List<IapItem>();
         List<IapItem> otherItems = new List<IapItem>();
         List<IapItem> boughtItems = new List<IapItem>();

         // Owned items are sent to the end before any id test, so a requested item that is already
         // owned still appears last.
         for (int i = 0; i < instance.items.Length; i++)
         {
            if (instance.items[i].hide)
            {
               continue;
            }
            if (instance.items[i].amount > 0)
            {
               boughtItems.Add(instance.items[i]);
            }
            else if (instance.items[i].id.CompareTo(_sortID) == 0)
            {
               sortItems.Add(instance.items[i]);
   
            }
            else if (instance.items[i].Contains(_sortID))
            {
               bundleItems.Add(instance.items[i]);
            }
            else
            {
               otherItems.Add(instance.items[i]);
            }
         }
         for (int i = 0; i < sortItems.Count; i++)
         {
            IngameStoreUI.AddEntry (sortItems[i].id, sortItems[i].icon, sortItems[i].price, sortItems[i].coins, sortItems[i].description, (sortItems[i].amount > 0));
         }
         for (int i = 0; i < bundleItems.Count; i++)
         {
            IngameStoreUI.AddEntry (bundleItems[i].id, bundleItems[i].icon, bundleItems[i].price, bundleItems[i].coins, bundleItems[i].description, (bundleItems[i].amount > 0));
         }
         for (int i = 0; i < otherItems.Count; i++)
         {
            IngameStoreUI.AddEntry (otherItems[i].id, otherItems[i].icon, otherItems[i].price, otherItems[i].coins, otherItems[i].description, (otherItems[i].amount > 0));
         }
         for (int i = 0; i < boughtItems.Count; i++)
         {
            IngameStoreUI.AddEntry (boughtItems[i].id, boughtItems[i].icon, boughtItems[i].price, boughtItems[i].coins, boughtItems[i].description, (boughtItems[i].amount > 0));
         }
      }

   }


   /// <summary>
   /// Refuses when the balance is below the cost, for example 40 coins for a 50-coin item. IapItem
   /// is a reference type (GetItem can return null for it), so setting amount here changes the
   /// entry in items.
   /// </summary>
   private bool BuyPerCoins (IapItem _item)
   {
      if (coins < _item.coins)
      {
         return false;
      }
      _item.amount = 1;

      if (buyWithCoinsCallback != null)
      {
         buyWithCoinsCallback (_item.id);
      }

      if (_item.bundleContent != null  && _item.bundleContent.Length > 0)
      {
         for(int j = 0; j < _item.bundleContent.Length; j++)
         {
            SetAmount(_item.bundleContent [j], 1);

         }


      }

      // AddCoins with the negated cost also updates the coin display and saves; Save runs again
      // after the list is rebuilt.
      AddCoins (-_item.coins);
      CountNewItems (true);
      UpdateBundles (string.Empty);
      NotifyIAPs (false);
      Save ();
      busy = false;
      return true;
   }

   /// <summary>
   /// Sets the amount on every item whose id or Google SKU equals _id. It does not stop at the
   /// first match, and an unknown id changes nothing.
   /// </summary>
   private void SetAmount (string _id, int _amount)
   {
      for (int i = 0; i < items.Length; i++)
      {
         bool found = false;
         if (_id.CompareTo (items[i].id) == 0)
         {
            found = true;
         }
         if (!found)
         {
            string  id = string.Empty;
               id = items[i].skuGoogle;

            if (_id.CompareTo(id) == 0)
            {
               found = true;
            }
         }

         if (found)
         {
            items[i].amount = _amount;
         }
      }
   }

   public void OnFadeOut ()
   {

   }

   public void OnFadeIn ()
   {
      IngameStoreUI.DeactivateAnimator ();
   }

   // ------------------------------------------------
   // public static functions
   // ------------------------------------------------

   public static bool AddCoins (int _value)
   {

      // Refuses a debit larger than the balance. With 5 coins, a value of -7 gives -5 > -7 and
      // returns false, while -3 passes and -5 is allowed, leaving 0.
      if (_value < 0 && -coins > _value)
      {
         return false;
      }


      coins += _value;
      if (coins < 0)
      {
         coins = 0;
      }
      IngameStoreUI.UpdateCoins ();
      // Saves through the instance, so an IngameStore must already have woken.
      instance.Save ();
      return true;
   }
}
}
