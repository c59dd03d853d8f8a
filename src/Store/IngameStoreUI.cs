/*
 * Drives the store canvas. An Animator switches between hidden, start-button and open-store
 * states, and IngameStore fills the scrolling list through the static AddEntry and ClearList.
 * Button clicks are routed back to IngameStore for buying and restoring, or handled here to open
 * and close the store. Most static methods rely on the single static instance set in Awake. The
 * class also animates the busy dots on store buttons and reports store visibility to the app
 * through IngameStore.StoreVisibilityCallback, delaying the hidden report by hideDelay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


namespace Store
{
/// <summary>
/// Canvas UI Class for the Store. It also handles invokes for Store Callbacks that needs
/// realtime interaction between Store and specific app.
/// </summary>
    public class IngameStoreUI : MonoBehaviour
    {
        public enum OnlineState
        {
            undef,
            offline,
            busy,
            online
        }
        /// <summary>
        /// off shows nothing, start shows only the start button, and store means the store is open;
        /// SetState maps these onto the animator's start and store bools.
        /// </summary>
        public enum StoreState
        {
            off,
            start,
            store
        }

        // Set in the Inspector view:
        public GameObject entryPrefab;
        public bool instantHideStartButton = false;
        public Text textCoins;
        public Canvas canvasSetOrder;
        public int canvasOrderBack = 0;

        public RectTransform panel;
        public GameObject btnStart, btnClose, btnRestore, header, background, scroll;
        public Text textNewItemsNotifier;
        public float sizeEntries = 190;
        /// <summary>
        /// Busy frames per second; at 1.2, each of the four frames lasts about 0.83 s.
        /// </summary>
        public float busySpeed = 1.2f;
        /// <summary>
        /// Seconds after the store leaves the store state before visibility false is reported.
        /// </summary>
        public float hideDelay = 1;
        public string offlineString = "---";
        public int canvasOrderFront = 2;



        public static StoreState state { get; protected set; }

        public static bool visible { get; protected set; }

        private float busyCounter = 0;
        /// <summary>
        /// Frames of the busy animation; their count sets the wrap point of busyCounter.
        /// </summary>
        static string[] busyStrings = new string[] { string.Empty, ".", "..", "..." };


        static IngameStoreUI instance;
        static int busyIndex;
        static GameObject actScroll;

        /// <summary>
        /// Rows created by AddEntry, kept so ClearList and RemoveEntry can destroy them.
        /// </summary>
        List<IngameStoreEntry> listEntries;

        // ------------------------------------------------
        // unity monos
        // ------------------------------------------------

        static Animator animator;

        void Awake ()
        {
            instance = this;
            listEntries = new List<IngameStoreEntry> ();
            SetNumNewItems (0);
            animator = GetComponent<Animator> ();

            // The prefab stays in the scene as a template; deactivating it keeps it hidden while
            // the copies made in AddEntry are activated.
            instance.entryPrefab.SetActive (false);
            instance.textCoins.text = IngameStore.coins.ToString ();
        }

        void Start ()
        {

        }

        void Update ()
        {
            if (IngameStore.busy)
            {
                // The counter advances by busySpeed per second and wraps at 4, the number of busy
                // strings. For example, a counter of 2.5 gives index 2 and the string "..". While
                // not busy, the index keeps its last value.
                instance.busyCounter += instance.busySpeed * Time.deltaTime;
                if (instance.busyCounter >= busyStrings.Length)
                {
                    instance.busyCounter = 0;
                }
                busyIndex = (int)instance.busyCounter;
            }

        }
        public void OnClick (GameObject _obj)
        {

            if (_obj == null)
            {
                Debug.LogError ("IngameStoreUI: OnClick(null)");
                return;
            }
            // While focus is locked, clicks are ignored unless the store itself is open.
            if (FocusManager.locked && state != IngameStoreUI.StoreState.store)
            {
                Debug.Log ("IngameStoreUI: OnClick, but FocusManager is locked!");
                return;
            }


            // Store buttons are recognised by their component before the fixed buttons are
            // compared; the coin flag chooses the payment path in OnBuy.
            IngameStoreButton button = _obj.GetComponent<IngameStoreButton> ();
            if (button != null)
            {
                IngameStore.OnBuy (button.id, button.coinButton);

            }
            else if (_obj == btnStart)
            {
                Show ();
            }
            else if (_obj == btnClose)
            {
                Close ();
            }
            else if (_obj == btnRestore)
            {
                IngameStore.Restore ();
            }
        }

        // ------------------------------------------------
        // static functions
        // ------------------------------------------------


        public static IngameStoreEntry AddEntry (string _id, Sprite _sprite, string _price, int _coins, string _description, bool _bought)
        {
            if (instance.entryPrefab == null)
            {
                Debug.LogError ("IngameStore AddEntry: prefab allready deleted");
                return null;
            }
            GameObject go = GameObject.Instantiate (instance.entryPrefab);
            go.SetActive (true);
            // Passing false keeps the prefab's local layout values under the panel.
            go.transform.SetParent (instance.panel, false);
            
            IngameStoreEntry e = go.GetComponent<IngameStoreEntry> ();
            
            e.Init (_id, _sprite, _price, _coins, _description, _bought);
            
            Debug.Log ("IngameStore AddEntry: " + _id + " " + _price);
            
            instance.listEntries.Add (e);
            return e;
        }

        public static void ClearList ()
        {
            Debug.Log ("IngameStore: ClearList");
            for (int i = 0; i < instance.listEntries.Count; i++)
            {
                Destroy (instance.listEntries[i].gameObject);
            }
            // A fresh list replaces the old one, whose objects are destroyed at the end of the
            // frame.
            instance.listEntries = new List<IngameStoreEntry> ();
        }

        public static void RemoveEntry (string _id)
        {
            for (int i = 0; i < instance.listEntries.Count; i++)
            {
                // Only the first entry with a matching id is removed.
                if (instance.listEntries[i].id.CompareTo (_id) == 0)
                {
                    Destroy (instance.listEntries[i].gameObject);
                    instance.listEntries.RemoveAt (i);
                    return;
                }
            }
        }

        public static string GetBusyString ()
        {
            return busyStrings[busyIndex];
        }

        public static string GetOfflineString ()
        {
            return instance.offlineString;
        }

        public static void SetNumNewItems (int _num)
        {
            if (instance.textNewItemsNotifier == null)
            {
                Debug.LogError ("IngameStore - SetNumNewItems: no textNewItemsNotifier found!");
                return;
            }
            // The notifier's parent is shown only for counts above 0.
            instance.textNewItemsNotifier.transform.parent.gameObject.SetActive (_num > 0);
            instance.textNewItemsNotifier.text = _num.ToString ();
        }

        // ------------------------------------------------
        // show/hide
        // ------------------------------------------------

        public static void Show ()
        {
            // The list is rebuilt before opening, so prices and owned states are current.
            IngameStore.UpdateBundles(string.Empty);
            SetState (StoreState.store);
            FlurryHandler.LogEvent("ShopButton");
        }

        public static void Show (string _item)
        {
            // Rebuilds the list with _item and the bundles containing it on top; the checks below
            // only log why buying may not work yet.
            IngameStore.UpdateBundles (_item);
            SetState (StoreState.store);

            if (IngameStore.busy)
            {
                Debug.Log ("IngameStore: Show (but busy)");
            }
            else if (!OnlineTester.online)
            {
                Debug.Log ("IngameStore: Show (but not online)");
            }
            else if (!IngameStore.initialized)
            {
                Debug.Log ("IngameStore: Show (but not initialized)");
            }



        }

        public static void ShowStartButton (bool _show)
        {
            SetState (_show ? StoreState.start : StoreState.off);
        }

        public static void Close ()
        {
            // If the start button was showing before the store opened, closing returns to it;
            // otherwise everything hides.
            if (animator.GetBool ("start"))
            {
                SetState (StoreState.start);
            }
            else
            {
                SetState (StoreState.off);
            }
            SetNumNewItems (0);
            
        }

        protected static void SetState (StoreState _state)
        {
            if (instance == null)
                { return; }

            // The sort order is applied even when the state does not change, and the open store is
            // brought to the front.
            if (instance.canvasSetOrder != null)
            {
                instance.canvasSetOrder.sortingOrder = (_state == StoreState.store) ? instance.canvasOrderFront : instance.canvasOrderBack;
            }

            Debug.Log ("IngameStore: state from " + state.ToString () + " to " + _state.ToString ());
            if (state == _state)
                { return; }
            if (_state == StoreState.start)
            {
                animator.SetBool ("start", true);
            }
            else if (_state == StoreState.off)
            {
                animator.SetBool ("start", false);
            }
            animator.SetBool ("store", _state == StoreState.store);

            // Opening reports visible at once and stops a pending hide timer, so a quick close and
            // reopen never reports hidden. Leaving the store state starts the timer instead.
            // StopAllCoroutines stops every coroutine on this object.
            if (_state == StoreState.store && IngameStore.StoreVisibilityCallback != null)
            {
                instance.StopAllCoroutines ();
                IngameStore.StoreVisibilityCallback (true);
                visible = true;
            }
        	else if (state == StoreState.store && IngameStore.StoreVisibilityCallback != null)
				{
					instance.StartCoroutine(instance.StartVisibilityCallbackTimer());
            }

            // state changes last, so the checks above compare against the previous state.
            state = _state;
        }

        public IEnumerator StartVisibilityCallbackTimer()
		  {
            yield return new WaitForSeconds(hideDelay);
            Debug.Log("StartVisibilityCallbackTimer done");
            IngameStore.StoreVisibilityCallback(false);
            visible = false;
        }

        public static void DeactivateAnimator ()
        {
        }

        public static void LockStartButton (bool _lock)
        {
            // Locking only changes the start button's interactable flag, and only if it has a
            // Button component.
            Button button = instance.btnStart.GetComponent<Button> ();
            if (button != null)
            {
                button.interactable = !_lock;
            }
        }

        public static void UpdateCoins ()
        {
            if (instance != null)
            {
                instance.textCoins.text = IngameStore.coins.ToString ();
            }
        }
    }
}
