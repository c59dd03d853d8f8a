/*
 * Defines the purchasable store items and the delegate signatures used around an in-game store.
 * Each `IapItem` joins data set in the inspector with runtime fields hidden from the inspector.
 * The inspector data is the id, store SKUs, text ids, icon, coin amount and bundle contents. The
 * runtime fields hold the title, description, price, amount and flags. Items are matched by their
 * id or Google SKU, and bundles by the ids they list.
 */
using UnityEngine;

namespace Store
{
public enum IapType
{
   single,
   bundle
}

public enum IapEditorPlatform
{
   google
}

public delegate void IngameStorePurchaseDelegate (string _id);
public delegate string LocaDelegate (string _id);
public delegate void IngameStoreVisibilityDelegate (bool _visible);
public delegate void IngameStoreLockFocusDelegate (bool _lock);

[System.Serializable]
public class IapItem
{
   public string id;
   public IapType type;
   public string skuGoogle = string.Empty;
   public string skuWindows = string.Empty;
   public string trackingGoogle = string.Empty;
   public string locaIdTitle;
   public string locaIdDescription;
   public Sprite icon;
   public int coins;
   public string[] bundleContent;

   // runtime
   [HideInInspector] public int amount;
   [HideInInspector] public bool notified;
   [HideInInspector] public bool hide;
   [HideInInspector] public string title;
   [HideInInspector] public string description;
   [HideInInspector] public string price = string.Empty;
   [HideInInspector] public double priceValue;

   public bool HasIdOrSku (string _sku)
   {
      // `skuWindows` is not compared, so only the id or the Google SKU matches.
      return string.Equals (id, _sku) || string.Equals (skuGoogle, _sku);
   }

   public bool Contains (string _id)
   {
      // False when `bundleContent` is null; matching is exact and case-sensitive.
      return bundleContent != null && System.Array.IndexOf (bundleContent, _id) >= 0;
   }
}
}
