/*
 * Provides scene-wide animal content through static methods that all read the single instance
 * assigned in Awake, so they depend on Awake having run. They cover afflictions and their
 * medication, prefab variations per animal type, weighted random adoption texts and in-app
 * purchase groupings of types. Awake also counts the localized animal names.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AfflictionInfo
{
	public string locaID = null;
	public Texture2D icon = null;
		
	public float	healthStartMin = 0f;
	public float	healthStartMax = 0f;
	public ItemType	medicationItem;

	/// <summary>
	/// By default an affliction applies to every animal type.
	/// </summary>
	public AnimalType[] animals = new AnimalType[]{ AnimalType.all };

	public float GetRandomHealth()
	{
		// The float overload of Random.Range can return either bound.
		return Random.Range(healthStartMin, healthStartMax);
	}
}

public class AnimalData : MonoBehaviour
{
	public AfflictionInfo[]	afflictions = null;
	public Texture2D IconNoAffliction = null;

	public GameObject[] squirrels = null;
	public GameObject[] skunks = null;
	public GameObject[] raccoons = null;
	public GameObject[] wolfs = null;
	public GameObject[] bears = null;
	public GameObject[] marmots = null;
	public GameObject[] owls = null;
	public GameObject[] deers = null;
	public GameObject[] beavers = null;
	public GameObject[] eagles = null;

	public AdoptionRequest[] adoptionTexts = null;
	public Texture2D[] adoptionPics = null;
	public Texture2D[] transporterPics = null;

	public AnimalInfo[] specialAnimals = null;

	public AnimalType[] freeAnimalTypes = null;
	public IapAnimal[] iapAnimalTypes = null;

	public static int	numNames
	{
		get; protected set;
	}

	public static AnimalData	instance = null;

	void Awake()
	{
		instance = this;
		enabled = false;

		numNames = 0;
		// Counts consecutive NAME_1, NAME_2 and so on until the first missing key, so a gap ends
		// the count; the count stops at 9999.
		for(int i=0; i<9999; i++)
		{
			if(LocaManager.Exists("NAME_"+(i+1)))
			{
				numNames += 1;
			}
			else
			{
				break;
			}
		}
	}

	public static bool IsRightMedication(int _affliction, ItemType _item)
	{
		// Indexes outside the table, including negative ones, are never the right medication.
		if(_affliction < instance.afflictions.Length && _affliction >= 0)
		{
			return instance.afflictions[_affliction].medicationItem == _item;
		}
		return false;
	}

	/// <summary>
	/// AnimalType.all and any type not listed return null, which AddAnimal reports as an error.
	/// </summary>
	public static GameObject[] GetVariations(AnimalType _animal)
	{
		switch(_animal)
		{
		case AnimalType.squirrel:
			return instance.squirrels;

		case AnimalType.skunk:
			return instance.skunks;

		case AnimalType.marmot:
			return instance.marmots;

		case AnimalType.wolf:
			return instance.wolfs;

		case AnimalType.raccoon:
			return instance.raccoons;

		case AnimalType.bear:
			return instance.bears;

		case AnimalType.owl:
			return instance.owls;

		case AnimalType.deer:
			return instance.deers;

		case AnimalType.beaver:
			return instance.beavers;

		case AnimalType.eagle:
			return instance.eagles;
		}

		return null;
	}

	/// <summary>
	/// In two passes it counts the texts matching the type or all, then picks a random rank among
	/// them. For example, with entries all, bear, wolf, all and type bear, ranks 0 to 2 map to
	/// indexes 0, 1 and 3. When nothing matches it returns 0.
	/// </summary>
	public static int GetAdoptionID(AnimalType _type)
	{
		int numTexts = 0;
		for(int i=0; i<instance.adoptionTexts.Length; i++)
		{
			if(instance.adoptionTexts[i].animalType == AnimalType.all ||
				instance.adoptionTexts[i].animalType == _type)
			{
				numTexts++;
			}
		}

		int rnd = Random.Range(0, numTexts);
		for(int i=0; i<instance.adoptionTexts.Length; i++)
		{
			if(instance.adoptionTexts[i].animalType == AnimalType.all ||
				instance.adoptionTexts[i].animalType == _type)
			{
				if(rnd == 0)
				{
					return i;
				}
				rnd--;
			}
		}

		return 0;
	}

	/// <summary>
	/// An affliction qualifies when its list holds the type or all, and every affliction with a
	/// non-empty list qualifies for all. The break adds each index once, so every qualifying
	/// affliction is equally likely.
	/// </summary>
	public static int GetAffliction(AnimalType _animal)
	{
		List<int> allowedIDs = new List<int>();
		for(int i = 0; i<instance.afflictions.Length; i++)
		{
			for(int k = 0; k<instance.afflictions[i].animals.Length; k++)
			{
				if(_animal == AnimalType.all ||
					instance.afflictions[i].animals[k] == _animal ||
					instance.afflictions[i].animals[k] == AnimalType.all)
				{
					allowedIDs.Add(i);
					break;
				}
			}
		}

		return allowedIDs[Random.Range(0, allowedIDs.Count)];
	}

	public static string GetAdoptionText(int _index)
	{
		return LocaManager.GetString(instance.adoptionTexts[_index].locaID);
	}

	public static AnimalType[] GetIapAnimals(string _id)
	{
		for(int i=0; i<instance.iapAnimalTypes.Length; i++)
		{
			if(string.Equals(instance.iapAnimalTypes[i].id, _id))
			{
				return instance.iapAnimalTypes[i].animalTypes;
			}
		}
		return null;
	}

	public static string GetIapId(AnimalType _animal)
	{
		for(int i=0; i<instance.iapAnimalTypes.Length; i++)
		{
			for(int k=0; k<instance.iapAnimalTypes[i].animalTypes.Length; k++)
			{
				if(instance.iapAnimalTypes[i].animalTypes[k] == _animal)
				{
					return instance.iapAnimalTypes[i].id;
				}
			}
		}
		return string.Empty;
	}
}
