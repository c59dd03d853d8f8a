/*
 * Makes one equipment spot of an animal box accept dragged items. SetBox links the spot to its
 * box, and OnItemDrag turns the item collider on only while a fitting item is dragged. OnItem
 * checks the item with Takes. A decoration replaces the spawned decoration object. Any other item
 * fills the single charge and adds weight or wellness to the box's animal, using ParkManager
 * values. Unless silent, OnItem then reports an action.
 */
using UnityEngine;

public class BoxEquipment : MonoBehaviour
{
	public BoxEquipmentType type;
	public string decoID = string.Empty;
	public float healthBonus = 0f;
	public float wellnessBonus = 0f;
	public float weightBonusOverweight = 0f;
	public float weightBonusUnderweight = 0f;
	public BoxCollider itemBox;

	public AnimalBox box
	{
		get; protected set;
	}
	public int charge
	{
		get; protected set;
	}

	GameObject decoObject = null;

	public void SetBox(AnimalBox _box)
	{
		box = _box;
		// Takes(null) is false, so this turns itemBox off until a fitting item is dragged; a null
		// item also returns before box is read.
		OnItemDrag(null);
	}

	public void SetCharge(int _charge)
	{
		charge = _charge;
	}

	public int GetCharge()
	{
		return charge;
	}

	public void Reset()
	{
		charge = 0;
		decoID = string.Empty;
		if(decoObject != null)
		{
			Destroy(decoObject);
			decoObject = null;
		}
	}

	public void EnableAnimator(bool _enable)
	{
		GetComponent<Animator>().enabled = _enable;
	}

	public void OnItemDrag(ItemData _item)
	{
		if(itemBox != null)
		{
			itemBox.enabled = Takes(_item);
		}
	}

	public bool OnItem(ItemData _item, bool _silent)
	{
		if(!Takes(_item))
		{
			return false;
		}

		if(Inventory.IsItemTypeDeco(_item.type))
		{
			// the decoration already on the spot changes nothing
			if(decoID == _item.id)
			{
				return false;
			}
			decoID = _item.id;
			// The old decoration object is destroyed before the new prefab is spawned; an item
			// without a prefab still records its id.
			if(decoObject != null)
			{
				Destroy(decoObject);
			}
			if(_item.prefab != null)
			{
				decoObject = Instantiate(_item.prefab);
				decoObject.transform.SetParent(transform, false);
			}
			if(!_silent)
			{
				ActionCounter.OnAction(ActionType.giveDeco, box.animalType);
			}
			return true;
		}

		// A second non-decoration item is refused until charge returns to 0 through Reset or
		// SetCharge.
		if(charge > 0)
		{
			return false;
		}
		charge = 1;

		// giveLitter is kept by the default branch.
		ActionType action = ActionType.giveLitter;
		ParkManager pm = ParkManager.instance;
		switch(type)
		{
		case BoxEquipmentType.food:
			action = ActionType.giveFood;
			if(box.animal != null)
			{
				box.animal.AddWeight(pm.weightOnFood);
				box.animal.AddWellness(pm.wellnessOnFood);
			}
			break;
		case BoxEquipmentType.water:
			action = ActionType.giveWater;
			if(box.animal != null)
			{
				box.animal.AddWellness(pm.wellnessOnWater);
			}
			break;
		default:
			if(box.animal != null)
			{
				box.animal.AddWellness(pm.wellnessOnLitter);
			}
			break;
		}

		if(!_silent)
		{
			ActionCounter.OnAction(action, box.animalType);
		}
		return true;
	}

	// item fits this spot and the box's animal type
	bool Takes(ItemData _item)
	{
		// The item fits if its animals list holds the box's animal type or AnimalType.all; for
		// example, a list of just all fits every box.
		if(_item == null || (System.Array.IndexOf(_item.animals, box.animalType) < 0 && System.Array.IndexOf(_item.animals, AnimalType.all) < 0))
		{
			return false;
		}

		switch(_item.type)
		{
		case ItemType.water:
		case ItemType.deco_water:
			return type == BoxEquipmentType.water;
		case ItemType.food:
		case ItemType.deco_food:
			return type == BoxEquipmentType.food;
		case ItemType.litter:
			return type == BoxEquipmentType.litter;
		case ItemType.deco_sleep:
			return type == BoxEquipmentType.sleep;
		case ItemType.deco_std:
			return type == BoxEquipmentType.deco;
		}
		return false;
	}
}
