/*
 * A buy button on a store entry that shows either the real-money price or the coin cost. Every
 * frame it refreshes its text and interactable state from the store's busy, online and coin state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Store
{
public class IngameStoreButton : MonoBehaviour
{
   [HideInInspector] public string id;
   public bool coinButton;
   public Text text;
   public Button button;


   private string price;
   private int coins;
   // ------------------------------------------------
   // unity
   // ------------------------------------------------

   void Awake ()
   {

   }

   void OnDestroy ()
   {

   }

   void Update ()
   {
      // Busy takes precedence, then being offline disables only money buttons; a coin button is
      // enabled once the balance covers its cost.
      if (IngameStore.busy)
      {
         button.interactable = false;
         text.text = IngameStoreUI.GetBusyString ();
      }
      else if (!OnlineTester.online && !coinButton)
      {
         
         button.interactable = false;
         text.text = IngameStoreUI.GetOfflineString();
      }
      else if (coinButton)
      {
         button.interactable = IngameStore.coins >= coins;
         text.text = price;
      }
      else
      {
         button.interactable = true;
         text.text = price;
      }
   }

   // ------------------------------------------------
   // public
   // ------------------------------------------------

   public void Init (string _id, string _price, int _coins)
   {

      id = _id;
      coins = _coins;
      // A coin button shows its coin cost and is hidden when that cost is 0.
      price = (coinButton) ? _coins.ToString () : _price;

      text.text = price;
      gameObject.SetActive (!coinButton || coins > 0);
   }
}
}
