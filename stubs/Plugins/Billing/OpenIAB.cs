// Stand-in for the in-app billing plugin: the store answers unpaid (billing supported, nothing owned, every purchase fails).
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_SKIP, VERIFY_ONLY_KNOWN }

	public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

	public class Options
	{
		public bool checkInventory = true;
		public string[] prefferedStoreNames = new string[0];
		public string[] availableStoreNames = new string[0];
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
		public OptionsVerifyMode verifyMode;
		public SearchStrategy storeSearchStrategy;
	}

	public class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "google";
	}

	public class SkuDetails
	{
		public string Sku { get; set; }
		public string Title { get; set; }
		public string Price { get; set; }
		public string PriceValue { get; set; }
	}

	public class Purchase
	{
		public string Sku { get; set; }
	}

	public class Inventory
	{
		public List<Purchase> purchases = new List<Purchase>();
		public List<SkuDetails> skuDetails = new List<SkuDetails>();

		public List<string> GetAllOwnedSkus()
		{
			return purchases.ConvertAll(_p => _p.Sku);
		}

		public List<SkuDetails> GetAllAvailableSkus()
		{
			return skuDetails;
		}
	}

	public static class OpenIAB
	{
		public static void init(Options _options)
		{
			Debug.Log("OpenIAB: init, stores " + string.Join(",", _options.availableStoreNames));
			// The options are only logged and no store is picked from them, whereas OpenIAB
			// connects to a store chosen through them.
			OpenIABEventManager.Send(() => OpenIABEventManager.billingSupportedEvent?.Invoke());
		}

		public static void mapSku(string _sku, string _storeName, string _storeSku)
		{
			// nothing is sold here, so the mapping is not kept
		}

		public static void queryInventory()
		{
			OpenIABEventManager.Send(() => OpenIABEventManager.queryInventorySucceededEvent?.Invoke(new Inventory()));
		}

		/// <summary>
		/// The SKU list is ignored and the answer is an empty inventory, whereas OpenIAB asks the
		/// store about these SKUs.
		/// </summary>
		public static void queryInventory(string[] _skus)
		{
			queryInventory();
		}

		public static void purchaseProduct(string _sku, string _developerPayload = "")
		{
			Debug.Log("OpenIAB: purchase of " + _sku + " not paid");
			OpenIABEventManager.Send(() => OpenIABEventManager.purchaseFailedEvent?.Invoke(-1005, "purchase not paid: " + _sku));
		}
	}

	// The events are public static delegates, so that a test can raise them (e.g. a paid purchase).
	// The stand-in's own answers come one frame later, as the store's callbacks do.
	public class OpenIABEventManager : MonoBehaviour
	{
		public static System.Action billingSupportedEvent;
		public static System.Action<string> billingNotSupportedEvent;
		public static System.Action<Inventory> queryInventorySucceededEvent;
		public static System.Action<string> queryInventoryFailedEvent;
		public static System.Action<Purchase> purchaseSucceededEvent;
		public static System.Action<int, string> purchaseFailedEvent;

		static List<System.Action> pending = new List<System.Action>();

		internal static void Send(System.Action _answer)
		{
			if (FindObjectOfType(typeof(OpenIABEventManager)) == null)
			{
				pending.Clear();
				GameObject obj = new GameObject("OpenIABEventManager");
				DontDestroyOnLoad(obj);
				obj.AddComponent<OpenIABEventManager>();
			}
			pending.Add(_answer);
		}

		void Update()
		{
			List<System.Action> answers = new List<System.Action>(pending);
			pending.Clear();
			foreach (System.Action answer in answers)
				answer();
		}
	}
}
