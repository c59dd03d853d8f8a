/*
 * One row of the store list: an icon and description, plus either buy buttons or a bought check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Store
{
public class IngameStoreEntry : MonoBehaviour
{
   public Text description;
   public Image picture;
   public IngameStoreButton button;
   public IngameStoreButton btnCoins;
   public Image check;
   public Image bg;

   // property

   public string id
   {
      get
      {
         // Returns empty once the money button is gone, for example after Init destroyed it for a
         // bought item.
         return button != null ? button.id : string.Empty;
      }
      set
      {
         button.id = value;
      }
   }
   // ------------------------------------------------
   // unity
   // ------------------------------------------------

   void Start ()
   {
   }

   void Update ()
   {
   }

   // ------------------------------------------------
   // public
   // ------------------------------------------------

   public void Init (string _id, Sprite _icon, string _price, int _coins, string _description, bool _bought)
   {
      picture.sprite = _icon;
      description.text = _description;
      // Bought rows drop both buttons. Other rows drop the check, and the money button gets a coin
      // cost of 0.
      if (_bought)
      {
         Destroy (button.gameObject);
         Destroy(btnCoins.gameObject);
      }
      else
      {
         Destroy (check.gameObject);

         button.Init (_id, _price, 0);
         btnCoins.Init (_id, _price, _coins);

      }

   }


}
}
