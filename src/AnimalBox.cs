/*
 * Runs one animal enclosure, which holds at most one Animal along with its equipment, dirt patches
 * and litter piles. AddAnimal builds or reuses an animal and binds it to the box. RemoveAnimal
 * destroys the animal, leaves the box dirty and empties its litter, food and water. Dragged items
 * go to the equipment and the animal, and a drop is resolved by a raycast on the item_reciever
 * layer. The shared state is animal, cleaned and the litter equipment found in Start, and
 * UpdateVisibilities runs after each change so that dirt, trash bucket and equipment match that
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class IapAnimal
{
	public string id;
	/// <summary>
	/// AnimalData.GetIapAnimals looks up by id and GetIapId looks up by type; a type listed under
	/// several ids resolves to the first entry that lists it.
	/// </summary>
	public AnimalType[] animalTypes = null;
}

[System.Serializable]
public class AdoptionRequest
{
	/// <summary>
	/// AnimalType.all makes this text eligible for every animal type in AnimalData.GetAdoptionID.
	/// </summary>
	public AnimalType animalType;
	public string locaID = null;
}

[System.Serializable]
public class AnimalInfo
{
	public AnimalType animalType;

	public int days = 0;
	/// <summary>
	/// Index into the prefab array from AnimalData.GetVariations, used only when prefab is null; it
	/// must be below that array's length, so 3 fails when there are 3 variations.
	/// </summary>
	public int variation = 0;

	public string	name = null;
	public float	weight = 0f;
	public float	wellness = 0f;
	public float	health = 0f;
	public int	affliction = 0;
	/// <summary>
	/// When set, this prefab is instantiated directly and variation is ignored.
	/// </summary>
	public GameObject	prefab = null;

	public int numSnacks;
	public int numMedication;

	public int deliveryVar = 0;

	[HideInInspector]
	public Animal instance = null;

	[HideInInspector]
	public bool ready = false;
}

public class AnimalBox : MonoBehaviour
{
	public CameraTarget camPosition;
	public CameraTarget camStrokePosition;
	public BoxPosition readyPosition;
	public AnimalType animalType;

	public BoxEquipment[] equipments;
	public BoxEquipment trashBucket;
	public BoxDirt[] dirt = null;
	public LitterPile[] litterPiles = null;
	public GameObject clipboard = null;
	public WaterHose waterHose;
	public float equipmentFadeSpeed = 1.5f;
	public CameraTarget camPositionLeave = null;
	public GameObject todoMarker = null;

	public List<BoxPosition> boxPositions = new List<BoxPosition>();

	public Animal animal
	{
		get; protected set;
	}
	public bool cleaned
	{
		get; protected set;
	}

	/// <summary>
	/// Mask with only the item_reciever layer bit, built in Start and used by the drop raycast.
	/// </summary>
	int	itemDropLayerMask = 0;
	
	/// <summary>
	/// The last equipment of type litter found in Start; GetLitterCharge, SetLitterAnimatorActive,
	/// OnLitterRemoved and IsActionDone dereference it, so every box needs litter equipment.
	/// </summary>
	BoxEquipment litter = null;

	void Start()
	{
		// With no equipment array the component removes itself, and the rest of Start never runs.
		if(equipments == null)
		{
			Destroy(this);
			return;
		}

		cleaned = true;
		for(int i=0; i<equipments.Length; i++)
		{
			equipments[i].SetBox(this);
			if(equipments[i].type == BoxEquipmentType.litter)
			{
				litter = equipments[i];
				litter.SetCharge(-1);	// a new box is swept, as OnLitterRemoved leaves it
			}
		}
		// The trash bucket starts hidden; UpdateVisibilities shows it only for an empty, dirty
		// box.
		trashBucket.SetBox(this);
		trashBucket.gameObject.SetActive(false);

		if(clipboard != null)
		{
			clipboard.SetActive(false);
		}

		itemDropLayerMask = 1 << LayerMask.NameToLayer("item_reciever");

		enabled = false;
		SetTodo(false);
	}

	/// <summary>
	/// Undoes OnEnter by turning the collider back on, hides the hose and clears any drag highlight
	/// through the parameterless OnItemDrop.
	/// </summary>
	public void OnLeave()
	{	
		BoxCollider bc = GetComponent<BoxCollider>();
		if(bc != null)
		{
			bc.enabled = true;
		}

		waterHose.Show(false, false);
		OnItemDrop();

		UpdateVisibilities();
	}

	public void OnEnter()
	{
		BoxCollider bc = GetComponent<BoxCollider>();
		if(bc != null)
		{
			bc.enabled = false;
		}

		CamControl.EnableScrolling(false);

		if(animal != null)
		{
			animal.OnEnter();
		}

		UpdateVisibilities();
		SetTodo(false);
	}

	public void OnCamAtBox()
	{
	}

	/// <summary>
	/// The animal comes from the first source found in this order: an existing instance, then
	/// prefab, then the variation prefab. It returns false when the type has no variations, when
	/// the index is out of range, or when the clone lacks an Animal component, in which case the
	/// clone is destroyed.
	/// </summary>
	public bool AddAnimal(AnimalInfo _data)
	{
		if(_data.instance)
		{
			AddAnimal(_data.instance);
			_data.instance.gameObject.SetActive(true);
			return true;
		}

		GameObject instanceObject = null;

		if(_data.prefab == null)
		{
			GameObject[] variations = AnimalData.GetVariations(_data.animalType);
			if(variations == null)
			{
				Debug.LogError("AddAnimal: no "+_data.animalType.ToString()+" variation found");
				return false;
			}
			if(_data.variation >= variations.Length)
			{
				Debug.LogError("AddAnimal: variation "+_data.variation.ToString()+" not found in "+_data.animalType.ToString()+"s");
				return false;
			}
			instanceObject = Instantiate(variations[_data.variation]);
		}
		else
		{
			instanceObject = Instantiate(_data.prefab);
		}

		if(instanceObject == null)
		{
			Debug.LogError("AddAnimal: create instance failed");
			return false;
		}

		animal = instanceObject.GetComponent<Animal>();	

		if(animal == null)
		{
			Debug.LogError("AddAnimal: component missing in "+instanceObject.ToString());
			Destroy(instanceObject);
			return false;
		}

		// The data is applied before the overload below binds the animal to the box.
		animal.SetData(_data);

		AddAnimal(animal);

		return true;
	}

	public void AddAnimal(Animal _animal)
	{
		animal = _animal;
		_animal.SetBox(this);
		// SetCleaned forces cleaned to true anyway while an animal is set.
		SetCleaned(true);
		UpdateVisibilities();

		if(clipboard != null)
		{
			clipboard.SetActive(true);
		}

		Debug.Log(animalType.ToString()+" added to box "+name);
	}

	/// <summary>
	/// Clearing animal before SetCleaned(false) matters, because SetCleaned keeps cleaned true
	/// while an animal exists. Litter, food and water are zeroed, and BoxInteraction is told only
	/// when this box is the active one.
	/// </summary>
	public void RemoveAnimal()
	{
		if(animal != null)
		{
			Destroy(animal.gameObject);
			animal = null;
			SetCleaned(false);

			for(int i=0; i<equipments.Length; i++)
			{
				if(equipments[i].type == BoxEquipmentType.litter ||
					equipments[i].type == BoxEquipmentType.food ||
					equipments[i].type == BoxEquipmentType.water)
				{
					equipments[i].SetCharge(0);
				}
			}

			if(ParkManager.actAnimalBox == this)
			{
				BoxInteraction.OnAnimalRemoved();
			}
		}

		if(clipboard != null)
		{
			clipboard.SetActive(false);
		}

		UpdateVisibilities();
	}

	/// <summary>
	/// Food and water are always emptied. Litter is zeroed only when an animal is present and the
	/// charge is positive, so the swept value -1 on an empty box survives. Bonuses come only from
	/// equipment that is active in the hierarchy.
	/// </summary>
	public void OnDayFinished()
	{
		if(animal != null)
		{
			animal.OnDayFinished();
		}

		for(int i=0; i<equipments.Length; i++)
		{
			switch(equipments[i].type)
			{
			case BoxEquipmentType.water:
			case BoxEquipmentType.food:
				equipments[i].SetCharge(0);
				break;
			case BoxEquipmentType.litter:
				if(animal != null && equipments[i].GetCharge() > 0)
				{
					equipments[i].SetCharge(0);
				}
				break;
			}

			if(equipments[i].gameObject.activeInHierarchy && animal != null)
			{
				if(equipments[i].healthBonus > 0f)
				{
					animal.AddHealth(equipments[i].healthBonus);
				}
				if(equipments[i].wellnessBonus > 0f)
				{
					animal.AddWellness(equipments[i].wellnessBonus);
				}
				// Weight is moved toward 0.5 without crossing it: with weight 0.7 and bonus 0.1
				// the new weight is 0.6, but with 0.55 the result 0.45 would fall below 0.5, so
				// nothing is applied.
				if(equipments[i].weightBonusOverweight > 0f && animal.weight-equipments[i].weightBonusOverweight > 0.5f)
				{
					animal.AddWeight(-equipments[i].weightBonusOverweight);
				}
				// Mirror case: with weight 0.3 and bonus 0.1 the sum 0.4 stays under 0.5, so the
				// weight is added.
				if(equipments[i].weightBonusUnderweight > 0f && animal.weight+equipments[i].weightBonusUnderweight < 0.5f)
				{
					animal.AddWeight(equipments[i].weightBonusUnderweight);
				}
			}
		}

		SetTodo(false);
	}

	public void AddPosition(BoxPosition _pos)
	{
		boxPositions.Add(_pos);
	}

	public void RemovePosition(BoxPosition _pos)
	{
		boxPositions.Remove(_pos);
	}

	public void Reset()
	{
		RemoveAnimal();

		for(int i=0; i<equipments.Length; i++)
		{
			equipments[i].Reset();
		}
	}
	
	public void OnItemDrag(ItemData _item)
	{
		for(int i=0; i<equipments.Length; i++)
		{
			equipments[i].OnItemDrag(_item);
		}

		if(animal != null)
		{
			animal.OnItemDrag(_item);
		}
	}

	public void OnItemDrop()
	{
		// Passing null to every receiver clears their drag state.
		for(int i=0; i<equipments.Length; i++)
		{
			equipments[i].OnItemDrag(null);
		}

		if(animal != null)
		{
			animal.OnItemDrag(null);
		}
	}

	/// <summary>
	/// Equipment is checked before an animal under the same hit object. The drag state is cleared
	/// on every path, and the result is false when nothing receiving is hit.
	/// </summary>
	public bool OnItemDrop(ItemData _item, Vector2 _position)
	{
		GameObject dropObject = ClickRayCast.GetObjectUnderPoint((int)_position.x, (int)_position.y, itemDropLayerMask);
		
		if(dropObject != null)
		{
			BoxEquipment eq = dropObject.GetComponentInParent<BoxEquipment>();
			
			if(eq != null)
			{
				bool result = eq.OnItem(_item, false);
				OnItemDrop();
				return result;
			}
			else
			{
				Animal a = dropObject.GetComponentInParent<Animal>();

				if(a != null)
				{
					bool result = a.OnItem(_item);
					OnItemDrop();
					return result;
				}
			}
		}
		OnItemDrop();
		return false;
	}

	/// <summary>
	/// Only the first food equipment counts, even if it is empty and another one is full.
	/// </summary>
	public bool IsFoodAvailable()
	{
		for(int i=0; i<equipments.Length; i++)
		{
			if(equipments[i].type == BoxEquipmentType.food)
			{
				return equipments[i].charge > 0;
			}
		}
		return false;
	}

	public bool IsWaterAvailable()
	{
		for(int i=0; i<equipments.Length; i++)
		{
			if(equipments[i].type == BoxEquipmentType.water)
			{
				return equipments[i].charge > 0;
			}
		}
		return false;
	}

	/// <summary>
	/// Dirt shows only for an empty box that isn't cleaned. The trash bucket also needs a litter
	/// charge of at least 0. Litter equipment is always shown, and other equipment only with an
	/// animal or a cleaned box. The inventory is shown for the active box once it is empty and
	/// clean.
	/// </summary>
	public void UpdateVisibilities()
	{
		int litterCharge = GetLitterCharge();

		for(int i=0; i<dirt.Length; i++)
		{
			dirt[i].gameObject.SetActive(animal == null && !cleaned);
		}

		if(animal != null || cleaned)
		{
			trashBucket.gameObject.SetActive(false);
		}
		else
		{
			trashBucket.gameObject.SetActive(litterCharge >= 0);
		}

		for(int i=0; i<equipments.Length; i++)
		{
			if(equipments[i].type == BoxEquipmentType.litter)
			{
				equipments[i].gameObject.SetActive(true);
			}
			else
			{
				equipments[i].gameObject.SetActive(animal != null || cleaned);
			}
		}

		if(ParkManager.actAnimalBox == this)
		{
			if(animal == null && cleaned)
			{
				Inventory.Show(true);
			}
		}
	}

	public void SetCleaned(bool _cleaned)
	{
		// A box holding an animal always counts as cleaned, whatever is passed.
		cleaned = _cleaned || animal != null;

		UpdateVisibilities();
	}

	public void SetLitterAnimatorActive(bool _active)
	{
		litter.EnableAnimator(_active);
	}

	public int GetLitterCharge()
	{
		return litter.charge;
	}

	/// <summary>
	/// Returns false while any dirt patch is still active. Otherwise it restores the litter piles,
	/// marks the box clean and records a cleanBox action.
	/// </summary>
	public bool OnCleaned()
	{
		for(int i = 0; i < dirt.Length; i++)
		{
			if(dirt[i].gameObject.activeInHierarchy)
			{
				return false;
			}
		}

		for(int i=0; i<litterPiles.Length; i++)
		{
			litterPiles[i].Restore(true);
		}

		SetCleaned(true);

		ActionCounter.OnAction(ActionType.cleanBox, animalType);

		return true;
	}

	/// <summary>
	/// Each call puts one more unit into the trash bucket. The box counts as swept only when every
	/// pile is fading out; then litter goes to -1, the piles are restored while the litter
	/// component is disabled, and a sweepBox action is recorded.
	/// </summary>
	public bool OnLitterRemoved()
	{
		trashBucket.SetCharge(trashBucket.GetCharge()+1);
		
		for(int i=0; i<litterPiles.Length; i++)
		{
			if(!litterPiles[i].fadeOut)
			{
				return false;
			}
		}

		litter.SetCharge(-1);
		litter.enabled = false;

		for(int i=0; i<litterPiles.Length; i++)
		{
			litterPiles[i].Restore(false);
		}

		litter.enabled = true;

		UpdateVisibilities();

		ActionCounter.OnAction(ActionType.sweepBox, animalType);

		return true;
	}

	public bool IsHoseVisible()
	{
		return waterHose.IsVisible();
	}

	/// <summary>
	/// String.CompareTo returns nonzero for a null decoID, so equipment without a decoID never
	/// matches.
	/// </summary>
	public bool IsDecoPresent(string _id)
	{
		for(int i=0; i<equipments.Length; i++)
		{
			if(_id.CompareTo(equipments[i].decoID) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True means nothing is left to do. For example, a box without an animal whose litter charge
	/// is 0 still needs sweeping, while -1 counts as swept. Action types not listed here are always
	/// done.
	/// </summary>
	public bool IsActionDone(ActionType _type)
	{
		switch(_type)
		{
		case ActionType.cleanBox:
			return animal != null || cleaned;
		case ActionType.sweepBox:
			return animal != null || litter.GetCharge() != 0;
		case ActionType.giveMedication:
			return animal == null || animal.affliction < 0 || animal.numMedication > 0;
		case ActionType.giveLitter:
			return animal == null || litter.GetCharge() > 0;
		case ActionType.giveFood:
			return animal == null || IsFoodAvailable();
		case ActionType.giveWater:
			return animal == null || IsWaterAvailable();
		}
		
		return true;
	}

	/// <summary>
	/// Hiding the marker always works, but showing it is skipped for the box that is currently
	/// active.
	/// </summary>
	public void SetTodo(bool _todo)
	{
		if(ParkManager.actAnimalBox != this || !_todo)
		{
			if(todoMarker != null)
			{
				todoMarker.SetActive(_todo);
			}
		}
	}
}
