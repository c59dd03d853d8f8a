/*
 * Runs the park's animal houses through one instance that Awake stores in a static field. It
 * tracks which animal types are unlocked, which box the player has open, an animal waiting in a
 * transporter and an open adoption request. A timer calls StartAnimalEvent, which counts free
 * boxes and adoption-ready animals, then starts either a transporter delivery or an adoption
 * request. The player's answers return through OnAccommodationAccepted and OnRequestAccepted, and
 * OnDayFinished clears whatever is still pending. GetSaveData and SetSaveData write and read all
 * of this as one delimited string, in which each box is identified by its position in
 * house-then-box order.
 */
using UnityEngine;

public class ParkManager : ISavedata
{
    public int xpPerDay;
    public int moneyPerDay;
    public float animalWeightLossPerNight = 0.2f;
    public float animalWellnessLossPerNight = 0.2f;
    public float weightOnFood = 0.1f;
    public float wellnessOnWater = 0.1f;
    public float wellnessOnFood = 0.1f;
    public float wellnessOnLitter = 0.1f;
    public float minAnimalConditionForOK = 0.9f; // above this value, there will be no animal event
    public int maxBucketCharge = 10; // num of times to use before refill
    /// <summary>
    /// The order of this array and of each house's boxes sets the flattened box index used by
    /// GetBox and the save data; requestedHouse indexes into it.
    /// </summary>
    public AnimalHouse[] houses;
    public GameObject prefabTransporter;
    public AudioClip soundZoo;
    public AudioClip soundTransporter;
    /// <summary>
    /// The box the player has open, or null when none is open. EnterBox sets it only for unlocked
    /// types, and OnLeaveBox clears it.
    /// </summary>
    public static AnimalBox actAnimalBox { get; protected set; }
    public static AnimalHouse actAnimalHouse { get; protected set; }
    /// <summary>
    /// The current delivery object. While it is non-null, StartAnimalEvent starts nothing new;
    /// OnTransporterLeft destroys and clears it, as does OnTransporterArrived when no animal is
    /// waiting.
    /// </summary>
    public static AnimalDelivery transporter;
    /// <summary>
    /// The animal waiting in the transporter. Its ready flag is set at creation when the
    /// transporter is instant, otherwise by OnTransporterArrived.
    /// </summary>
    public static AnimalInfo newAnimal { get; protected set; }
    /// <summary>
    /// The adoption text with %NAME% replaced by the requested animal's name; SetSaveData rebuilds
    /// it from requestedTextID.
    /// </summary>
    public static string requestedText { get; protected set; }
    /// <summary>
    /// A random index into AnimalData's adoptionPics, saved with the request.
    /// </summary>
    public static int requestPic { get; protected set; }
    private int requestedHouse; //animal house object index in "houses"
    private int requestedBox; //animalbox object index in "houses[requestedHouse]"
    /// <summary>
    /// The adoption text id for the requested animal's type, saved so the text can be rebuilt on
    /// load.
    /// </summary>
    private int requestedTextID;

    public static ParkManager instance;
    /// <summary>
    /// One unlock flag per AnimalType, indexed by the enum value and sized to AnimalType.numTypes
    /// in Awake. Flags are set by AddAvailableAnimalType, ActivateIAP and SetSaveData.
    /// </summary>
    private static bool[] animalAvailable;
    /// <summary>
    /// Streak counters. Each transporter increments the first and zeroes the second, and each
    /// request does the opposite, so at most one is nonzero and it favours the action that ran
    /// last.
    /// </summary>
    private static int numTransportersSinceLastRequest;
    private static int numRequestsSinceLastTransporter;
    /// <summary>
    /// The box that AddAnimal last filled successfully; OnAccommodationAccepted zooms to it.
    /// </summary>
    private AnimalBox newAnimalBox;

    /// <summary>
    /// Set in EnterBox before the unlock check, so it holds the type even when the box opened the
    /// store instead.
    /// </summary>
    public static AnimalType lastSelectedAnimalType { get; protected set; }


	void Awake ()
    {
        instance = this;
        // The unlock array is created before registering with Savegame because SetSaveData writes
        // into it.
        animalAvailable = new bool[(int)AnimalType.numTypes];
        // -1 means no adoption request is open; IsRequestActive tests requestedBox >= 0.
        requestedHouse = requestedBox = -1;
        Savegame.AddClass(this);
	}

    void Start()
    {
        // Static fields outlive this object, so the open box and house are reset when the instance
        // starts.
        actAnimalBox = null;
        actAnimalHouse = null;
    }
	
	

    void Update()
    {
        
    }

    public void OnEnterHouse(AnimalHouse _house)
    {

    }

    public static void EnterBox(AnimalBox _box)
    {
        if(actAnimalBox != null) //closing a box that was already open at previous enter
        {
            OnLeaveBox();
        }
        lastSelectedAnimalType = _box.animalType;

        // A locked type does not open; the in-game store is shown for the purchase tied to that
        // type instead.
        if(IsAnimalAvailable(_box.animalType))
        {
            // CamStarts and CamAtTarget read actAnimalBox.animalType, so the box is assigned
            // before the camera state changes.
            actAnimalBox = _box;
            CamControl.SetState(CamState.box, _box.camPosition);
            actAnimalBox.OnEnter();
            ActionCounter.OnAction(ActionType.enterBox, actAnimalBox.animalType);
            BoxInteraction.OnEnterBox(_box);

        } else
        {
            Store.IngameStoreUI.Show(AnimalData.GetIapId(_box.animalType));
            FlurryHandler.LogEvent("BuyAtBox", lastSelectedAnimalType.ToString(), "Click");
        }

    }

    /// <summary>
    /// Opens the first box of the first squirrel house. If no house has that type, nothing happens;
    /// if the type is locked, EnterBox shows the store.
    /// </summary>
    public static void EnterTutorialBox()
    {
        for (int n = 0; n < instance.houses.Length; n++)
        {
            if (instance.houses[n].animalType == AnimalType.squirrel)
            {
                EnterBox(instance.houses[n].boxes[0]);
                return;
            }
        }
        
    }

    public static void OnLeaveBox()
    {
        // Returns early when no box is open, so EnterBox and OnDayFinished can call it without
        // checking first.
        if (actAnimalBox == null) return;
        ActionCounter.OnAction(ActionType.leaveBox, actAnimalBox.animalType);
        actAnimalBox.OnLeave();
        actAnimalBox = null;
        Inventory.Show(false);
        // Passing null tells BoxInteraction that no box is open.
        BoxInteraction.OnEnterBox(null);
    }

    public static bool IsAnimalAvailable(AnimalType _type)
    {
        return animalAvailable[(int)_type];
    }



    public static void OnDayFinished()
    {
        ParkManager.OnLeaveBox(); //script should be notified even if player doesn't close box manually
        // Every box in every house gets its day-end call, whether or not its type is unlocked.
        for (int n = 0; n < instance.houses.Length; n++)
        {
            for(int  i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                instance.houses[n].boxes[i].OnDayFinished();
            }
        }
        if (newAnimal != null && newAnimal.instance != null)
        {
            Destroy(newAnimal.instance.gameObject); //remove orphaned 3d animal with no delivery
        }
        // The waiting animal and any open request are dropped at day end rather than carried into
        // the next day, and the transporter, if any, is sent away.
        newAnimal = null;
        instance.requestedBox = instance.requestedHouse = -1;

        if (transporter != null) transporter.Leave();
        

    }

    public static void StartAnimalEvent() //called by DayManager looptimer
    {
        if (newAnimal != null || instance.requestedHouse >= 0 || transporter != null) //can't order new animals when one is pending
        {
            // Both early exits call ExtendAnimalCounter; only an event that actually starts calls
            // StartAnimalCounter.
            DayManager.ExtendAnimalCounter();
            return;
        }

        // Only unlocked houses are counted. Within them, a box counts as free if IsBoxFree accepts
        // it; otherwise its animal counts if it is ready for adoption.
        int numAnimalsReady = 0;
        int numFreeBoxes = 0;

        //count available actions
        for (int n = 0; n < instance.houses.Length; n++)
        {
            if (!IsAnimalAvailable(instance.houses[n].animalType)) //not parked yet
            {
                continue;
            }

            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if (IsBoxFree(instance.houses[n].boxes[i]))
                {
                    numFreeBoxes++;
                    continue;
                }

                if (AnimalReadyForAdoption(instance.houses[n].boxes[i].animal))
                {
                    numAnimalsReady++;
                }
            }
        }

        
        if (numFreeBoxes == 0 && numAnimalsReady == 0) //nothing todo
        {
            DayManager.ExtendAnimalCounter();
            return;
        }
        DayManager.StartAnimalCounter();
        

        
        // When only one kind of action is possible, it is picked directly without drawing a random
        // number.
        if (numFreeBoxes == 0)
        {
            instance.StartRequest(numAnimalsReady);
        }
        else if (numAnimalsReady == 0)
        {
            instance.StartTransporter(numFreeBoxes);
        }
        else
        {
            //choose action randomly, weighted by ready animals and free boxes, last action is more probable
            int rnd = Random.Range(0, numFreeBoxes + numAnimalsReady + numTransportersSinceLastRequest + numRequestsSinceLastTransporter);
            // Example: 2 free boxes, 3 ready animals, 1 request since the last transporter and 0
            // transporters. rnd falls in 0..5; values 0..3 (4 of 6) start a request and 4..5 start
            // a transporter.
            if (rnd < numAnimalsReady + numRequestsSinceLastTransporter)
                instance.StartRequest(numAnimalsReady);
            else
                instance.StartTransporter(numFreeBoxes);
        }

        
    }

    /// <summary>
    /// Uses the same per-box test as StartAnimalEvent but does not skip locked houses. IsBoxFree
    /// still rejects boxes of locked types, while ready animals in locked houses are counted.
    /// </summary>
    public static int GetNumPossibleAnimalEvents()
    {
        //count available actions
        int numEvents = 0;
        for (int n = 0; n < instance.houses.Length; n++)
        {
            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if (IsBoxFree(instance.houses[n].boxes[i]))
                {
                    numEvents++;
                    continue;
                }

                if (AnimalReadyForAdoption(instance.houses[n].boxes[i].animal))
                {
                    numEvents++;
                }
            }
        }
        return numEvents;
    }

    /// <summary>
    /// Counts occupied boxes across all houses and skips null box entries.
    /// </summary>
    public static int GetNumAnimals()
    {
        int numAnimals = 0;
        for (int n = 0; n < instance.houses.Length; n++)
        {
            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if (instance.houses[n].boxes[i] != null && instance.houses[n].boxes[i].animal != null)
                {
                    numAnimals++;
                    continue;
                }
            }
        }
        return numAnimals;
    }

    //only wallows, or tutorial event
    public static void StartSpecialTransporter(AnimalInfo _animalInfo)
    {
        if (newAnimal != null) return; //already in progress
        // Counts as a transporter for the streak weighting in StartAnimalEvent.
        numTransportersSinceLastRequest++;
        numRequestsSinceLastTransporter = 0;

        // The caller's AnimalInfo object itself becomes newAnimal, and its name field is
        // overwritten with the localized string, so it must hold a localization key when passed
        // in.
        newAnimal = _animalInfo;
        newAnimal.name = LocaManager.GetString(newAnimal.name);

        newAnimal.ready = false;
        //create 3d animal instance
        instance.CreateTransporter(newAnimal.prefab, true);
    }

    /// <summary>
    /// Returns an unlocked type that has a free box and for which ActionCounter reports no animals
    /// overall, so the first animal of each new type comes before random picks. Returns none when
    /// no such type exists.
    /// </summary>
    private AnimalType FindFirstAnimalOfAKind()
    {
        for (int n = instance.houses.Length - 1; n >=0; n--) //reverse check for forest squirrels first
        {
            if (!IsAnimalAvailable(instance.houses[n].animalType)) //not parked yet
            {
                continue;
            }

            if(ActionCounter.GetNumAnimalsOverall(instance.houses[n].animalType) > 0)
            {
                continue;
            }

            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if (IsBoxFree(instance.houses[n].boxes[i])) //found empty box
                {
                    return instance.houses[n].animalType;
                }
            }
        }
        return AnimalType.none; //nothing found
    }

    private void StartTransporter(int numFreeBoxes)
    {
        numTransportersSinceLastRequest++;
        numRequestsSinceLastTransporter = 0;
        
        //create new animal
        newAnimal = new AnimalInfo();
        newAnimal.animalType = FindFirstAnimalOfAKind();
        if(newAnimal.animalType == AnimalType.none) //use random animal
        {
            // rnd selects the k-th free box in house/box order, using the same test that
            // StartAnimalEvent counted. Example: with numFreeBoxes 3 and rnd 1, the first free box
            // is skipped and the second box's type is taken.
            int rnd = Random.Range(0, numFreeBoxes); //random empty index
            bool picked = false;
            //find correct animal class
            for (int n = 0; n < instance.houses.Length; n++)
            {
                if (!IsAnimalAvailable(instance.houses[n].animalType)) //not parked yet
                {
                    continue;
                }

                for (int i = 0; i < instance.houses[n].boxes.Length; i++)
                {
                    if (IsBoxFree(instance.houses[n].boxes[i]))
                    {
                        if (rnd == 0)
                        {
                            newAnimal.animalType = instance.houses[n].animalType;
                            picked = true;
                            break;
                        }
                        else
                        {
                            rnd--;
                        }
                    }
                }
                // break only leaves the inner loop, so picked is needed to stop the outer one too.
                if (picked) break;
            }
        }

        // The affliction is chosen by animal type, and health is drawn by that affliction's
        // GetRandomHealth.
        newAnimal.affliction = AnimalData.GetAffliction(newAnimal.animalType);

        newAnimal.health = AnimalData.instance.afflictions[newAnimal.affliction].GetRandomHealth();
        


        newAnimal.weight = Random.Range(0.0f, 0.5f); //between "too slim" and "lucky" weight category
        newAnimal.wellness = Random.Range(0.0f, 0.5f); //between "needing care" and "fine"
        // A random index into transporterPics, saved with the waiting animal.
        newAnimal.deliveryVar = Random.Range(0, AnimalData.instance.transporterPics.Length);


        //new name
        bool found = true;
        // Draws the keys NAME_1 to NAME_numNames, since Random.Range excludes its int maximum,
        // until the localized name matches no animal in any unlocked house. Animals in locked
        // houses are not compared.
        do
        {
            newAnimal.name = LocaManager.GetString("NAME_" + Random.Range(1, AnimalData.numNames + 1));

            found = false;
            for (int n = 0; n < instance.houses.Length; n++)
            {
                if (!IsAnimalAvailable(instance.houses[n].animalType)) //not parked yet
                {
                    continue;
                }

                for (int i = 0; i < instance.houses[n].boxes.Length; i++)
                {
                    if (instance.houses[n].boxes[i].animal == null) continue;
                    
                    if (string.Equals(instance.houses[n].boxes[i].animal.animalName, newAnimal.name)) //found an animal with the same name
                    {
                        found = true;
                        break;
                    }
                    
                }
                if (found) break;
                
            }

        } while (found);



        newAnimal.ready = false;
        //create 3d animal instance
        GameObject[] variations = AnimalData.GetVariations(newAnimal.animalType);
        // With no prefab for the type, newAnimal is cleared so StartAnimalEvent is not blocked,
        // and no transporter is created.
        if(variations == null || variations.Length < 1)
        {
            Debug.LogWarning("no animal prefabs of type " + newAnimal.animalType.ToString() + " found!");
            newAnimal = null;
            return;
        }
        newAnimal.variation = Random.Range(0, variations.Length);
        // A non-instant transporter drives in; the animal becomes ready when OnTransporterArrived
        // runs.
        CreateTransporter(variations[newAnimal.variation], false);
    }

    private void StartRequest(int numAnimals)
    {
        numRequestsSinceLastTransporter++;
        numTransportersSinceLastRequest = 0;

        //pick random animal
        int rnd = Random.Range(0, numAnimals);
        for (int n = 0; n < instance.houses.Length; n++)
        {
            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if (AnimalReadyForAdoption(instance.houses[n].boxes[i].animal)) //found ready animal
                {
                    if (rnd == 0)
                    {
                        // House and box indices are stored rather than the box reference, because
                        // they go into the save data.
                        requestedHouse = n;
                        requestedBox = i;
                            
                        requestedTextID = AnimalData.GetAdoptionID(instance.houses[n].boxes[i].animal.type);
                        requestedText = GenerateRequestText(requestedTextID, instance.houses[requestedHouse].boxes[requestedBox].animal.animalName);

                        requestPic = Random.Range(0, AnimalData.instance.adoptionPics.Length);

                        // Requires an AudioSource on this object.
                        instance.GetComponent<AudioSource>().PlayOneShot(instance.soundZoo);

                        return;
                    }
                    rnd--;
                }
            }
        }
    }

    public static void ForceRequest(AnimalType _type) //show special requests (with special animal type) regardless of goals
    {
        numRequestsSinceLastTransporter++;
        numTransportersSinceLastRequest = 0;

        //choose random animal of type
        int numAnimals = 0;
        // With _type all, every house is counted. Any occupied box counts here, without the
        // adoption-readiness test.
        for (int n = 0; n < instance.houses.Length; n++)
        {
            if (_type != AnimalType.all && instance.houses[n].animalType != _type) continue;
            
            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if (instance.houses[n].boxes[i].animal != null)
                {
                    numAnimals++;
                }
            }
        }

        // When no animal matches, numAnimals is 0, Random.Range(0, 0) returns 0 and the loop finds
        // nothing, so no request is set; the streak counters have still changed.
        int rnd = Random.Range(0, numAnimals);
        for (int n = 0; n < instance.houses.Length; n++)
        {
            if (_type != AnimalType.all && instance.houses[n].animalType != _type) continue;
            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if (instance.houses[n].boxes[i].animal != null) //found ready animal
                {
                    if (rnd == 0)
                    {
                        instance.requestedHouse = n;
                        instance.requestedBox = i;

                        instance.requestedTextID = AnimalData.GetAdoptionID(instance.houses[n].boxes[i].animal.type);
                        requestedText = instance.GenerateRequestText(instance.requestedTextID, instance.houses[instance.requestedHouse].boxes[instance.requestedBox].animal.animalName);

                        requestPic = Random.Range(0, AnimalData.instance.adoptionPics.Length);

                        instance.GetComponent<AudioSource>().PlayOneShot(instance.soundZoo);

                        return;
                    }
                    rnd--;
                }

            }
        }
    }

    /// <summary>
    /// Uses the first free box in the first house of the matching type and returns that box's own
    /// AddAnimal result. Only on success does it remember the box and report the accommodation. The
    /// search stops at the first free box even if its AddAnimal fails.
    /// </summary>
    public static bool AddAnimal(AnimalInfo _data, bool _silent)
    {
        for (int n = 0; n < instance.houses.Length; n++)
        {

            if(instance.houses[n].animalType != _data.animalType) //wrong animal type
                continue;

            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if (IsBoxFree(instance.houses[n].boxes[i])) //found empty box
                {
                    bool res = instance.houses[n].boxes[i].AddAnimal(_data);
                    if (res)
                    {
                        instance.newAnimalBox = instance.houses[n].boxes[i];
                        ActionCounter.OnAnimalAccommodation(_data, _silent);
                    }
                    return res;
                }
                
            }
        }
        // Reached when every matching box is occupied, locked or not cleaned.
        Debug.LogError("ParkManager- AddAnimal: no free box found for " + _data.animalType.ToString());
        return false;
    }

    /// <summary>
    /// Null counts as not ready, so callers can pass an empty box's animal directly. Example: with
    /// minAnimalConditionForOK 0.9, condition 0.95 and health 1.0 is ready, but health 0.99 is not.
    /// </summary>
    public static bool AnimalReadyForAdoption(Animal _animal)
    {
        return _animal != null && _animal.condition >= instance.minAnimalConditionForOK && _animal.health > 0.99f; //condition has decimal changes -> relax requirement to enable adoption
    }

    public static bool OnAccommodationAccepted(bool _zoomToBox)
    {
        // The transporter is sent away whether or not an animal is waiting. The result is true
        // whenever an animal was waiting, even if AddAnimal returned false.
        if (transporter != null) transporter.Leave();
        if (newAnimal != null)
        {
            AddAnimal(newAnimal, false);
            if(_zoomToBox)
                EnterBox(instance.newAnimalBox);
            newAnimal = null;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Call only while IsRequestActive is true, because the stored indices are used directly. The
    /// requested box is opened unless it is already open.
    /// </summary>
    public static void ShowRequest()
    {
		if(actAnimalBox != instance.houses[instance.requestedHouse].boxes[instance.requestedBox])
        	EnterBox(instance.houses[instance.requestedHouse].boxes[instance.requestedBox]);
        HUD.ShowPopup(PopupType.adoption);
    }

    public static void OnRequestAccepted(bool _accepted)
    {
        if(_accepted)
        {
            // The inventory is hidden only when the player is in the adopted animal's box.
            if (actAnimalBox == instance.houses[instance.requestedHouse].boxes[instance.requestedBox])
            {
                Inventory.Show(false);
            }
            // The adoption is reported before RemoveAnimal, so ActionCounter still receives the
            // animal.
            ActionCounter.OnAnimalAdoption(instance.houses[instance.requestedHouse].boxes[instance.requestedBox].animal);
            instance.houses[instance.requestedHouse].boxes[instance.requestedBox].RemoveAnimal();
        } else
        {
            ActionCounter.OnAction(ActionType.adoptionDenied, instance.houses[instance.requestedHouse].animalType);
        }
        
        // The request is closed whether it was accepted or declined.
        instance.requestedHouse = -1; //mark as finished
        instance.requestedBox = -1;
        if (!_accepted) DayManager.OnRelevantAction(); //a declined request leaves every box done
    }

    /// <summary>
    /// A box is free when it is empty, its type is unlocked and it is cleaned. This test is used
    /// for counting events, for random picks and by AddAnimal.
    /// </summary>
    private static bool IsBoxFree(AnimalBox _box)
    {
        if (_box.animal  != null) return false; //occupied
        if (!IsAnimalAvailable(_box.animalType)) return false; //animal not parked yet
        if (!_box.cleaned) return false; //not cleaned - can only adopt clean boxes
        return true;
    }

    

    /// <summary>
    /// Builds four '|' sections. The first holds unlock flags as 1 or 0 joined by '&amp;'. The
    /// second holds every box in flattened order. The third holds the waiting animal's eight
    /// '&amp;'-joined fields. The fourth holds the request's box, house, text id and picture, each
    /// followed by '&amp;'.
    /// </summary>
    public override string GetSaveData()
    {
        string s = string.Empty;
        for (int i = 0; i < animalAvailable.Length; i++)
        {
            s += (animalAvailable[i] ? "1" : "0");
            if (i + 1 < animalAvailable.Length) s += "&";
        }
        s += "|";
        

        for (int n = 0; n < instance.houses.Length; n++)
        {
            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                for (int item = 0; item < instance.houses[n].boxes[i].equipments.Length; item++)
                {
                    // Each equipment is written as decoID§charge and ends with '&', so the cleaned
                    // flag becomes the last '&' piece of the box's first '$' part.
                    s += instance.houses[n].boxes[i].equipments[item].decoID + "§" + instance.houses[n].boxes[i].equipments[item].charge + "&";
                }
                s += (instance.houses[n].boxes[i].cleaned ? "1" : "0") + "$";

                // An occupied box adds nine '&'-terminated fields after '$': name, variation,
                // days, weight, wellness, health, affliction, snacks and medication.
                if (instance.houses[n].boxes[i].animal != null)
                {
                    Animal a = instance.houses[n].boxes[i].animal;
                    s += a.animalName + "&";
                    s += a.variation + "&";
                    s += a.days + "&";
                    s += a.weight + "&";
                    s += a.wellness + "&";
                    s += a.health + "&";
                    s += a.affliction + "&";
                    s += a.numSnacks + "&";
                    s += a.numMedication + "&";
                }
                // Every box ends with '!', so splitting yields a trailing empty entry, which
                // SetSaveData skips.
                s += "!";
            }
        }



        s += "|";

        if (newAnimal != null)
        {
            // The type is written by its enum name, which SetSaveData reads back with Enum.Parse.
            s += newAnimal.animalType + "&";
            s += newAnimal.name + "&";
            s += newAnimal.variation + "&";
            s += newAnimal.weight + "&";
            s += newAnimal.wellness + "&";
            s += newAnimal.health + "&";
            s += newAnimal.affliction + "&";
            s += newAnimal.deliveryVar;
        }
        s += "|";
        s += requestedBox + "&";
        s += requestedHouse + "&";
        s += requestedTextID + "&";
        s += requestPic + "&";


        Debug.Log("ParkManager (S): " + s);
        return s;
    }

    public override void SetSaveData(char _version, string _in)
    {
        // Free types and the purchase callback are set up on every load, including a new game,
        // before any saved flags are applied. Saved flags can only add unlocks, never remove them.
        for (int n = 0; n < AnimalData.instance.freeAnimalTypes.Length; n++)
        {
            AddAvailableAnimalType(AnimalData.instance.freeAnimalTypes[n]);
        }
        Store.IngameStore.PurchaseCallback = new Store.IngameStorePurchaseDelegate(ActivateIAP);
        Store.IngameStore.NotifyIAPs(false);
        
        // _version 0 is the character with code 0, not the digit '0'.
        if(_version == 0 || string.IsNullOrEmpty(_in)) //new savegame. automatically add wild boar
        {
            AnimalData.instance.specialAnimals[1].name = LocaManager.GetString(AnimalData.instance.specialAnimals[1].name);
            AddAnimal(AnimalData.instance.specialAnimals[1], true);

            // After the starting animal is placed, every box refreshes its visibility.
            for (int n = 0; n < instance.houses.Length; n++)
            {
                for (int i = 0; i < instance.houses[n].boxes.Length; i++)
                {
                    if (instance.houses[n].boxes[i] != null) instance.houses[n].boxes[i].UpdateVisibilities();
                }
            }
        }
        else
        {
            Debug.Log("ParkManager (L): " + _in);

            switch(_version)
            {
                case '1':
                default: //for now all versions new version should more or less use the same procedure
                    {
                        string[] data = _in.Split('|'); //0 = unlocked animals, 1 = boxes, 2 = animal in transporter, 3 requested animal
                        if (data.Length > 0 && data[0].Length > 0)
                        {
                            string[] animals = data[0].Split('&');
                            for (int i = 0; i < animals.Length; i++)
                            {
                                if (animals[i].Length < 1) continue;
                                // Index i is the AnimalType value, in the order GetSaveData wrote
                                // it; a '0' leaves an already-set flag unchanged.
                                if (animals[i][0] == '1') animalAvailable[i] = true;
                            }
                        }


                        if (data.Length > 1)
                        {
                            string[] animalBoxStrings = data[1].Split('!');
                            for (int n = 0; n < animalBoxStrings.Length; n++)
                            {
                                AnimalBox b = GetBox(n); //flattened list of boxes
                                // Saved box n maps to the n-th box in flattened order, so changing
                                // the houses array or its box counts moves saved contents onto
                                // other boxes.
                                if (b == null || animalBoxStrings[n].Length <= 0) continue;
                                // The box is reset before its saved equipment, cleaned flag and
                                // animal are applied.
                                b.Reset();
                                
                                string[] boxParts = animalBoxStrings[n].Split('$');

                                if (boxParts.Length > 0 )
                                {
                                    if (string.IsNullOrEmpty(boxParts[0])) continue;

                                    string[] equip = boxParts[0].Split('&');
                                    
                                    // The last '&' piece is the cleaned flag, not equipment.
                                    // Example: "a§3&b§0&1" splits into ["a§3", "b§0", "1"]; i
                                    // covers the first two, and the loop stops early if the box
                                    // has fewer equipment slots.
                                    for (int i = 0; i < equip.Length - 1; i++)
                                    {
                                        if (i >= b.equipments.Length)
                                        {
                                            break;
                                        }
                                        string[] item = equip[i].Split('§');
                                        b.equipments[i].OnItem(Inventory.GetItemData(item[0]), true);
                                        b.equipments[i].SetCharge(System.Convert.ToInt32(item[1]));

                                    }



                                    // The first character of the last piece gives the cleaned
                                    // flag.
                                    b.SetCleaned(equip[equip.Length - 1][0] == '1');
                                    
                                }

                                if (boxParts.Length > 1)
                                {
                                    string[] animalFields = boxParts[1].Split('&');

                                    // Only occupied boxes have a non-empty second part; the type
                                    // comes from the box, not from the string.
                                    if (!string.IsNullOrEmpty(boxParts[1]))
                                    {
                                        AnimalInfo animal = new AnimalInfo();
                                        animal.animalType = b.animalType;
                                        animal.name = animalFields[0];
                                        animal.variation = System.Convert.ToInt32(animalFields[1]);
                                        animal.days = System.Convert.ToInt32(animalFields[2]);
                                        animal.weight = System.Convert.ToSingle(animalFields[3]);
                                        animal.wellness = System.Convert.ToSingle(animalFields[4]);
                                        animal.health = System.Convert.ToSingle(animalFields[5]);
                                        animal.affliction = System.Convert.ToInt32(animalFields[6]);

                                        // Snack and medication counts are read only when at least
                                        // nine fields are present.
                                        if (animalFields.Length > 8)
                                        {
                                            animal.numSnacks = System.Convert.ToInt32(animalFields[7]);
                                            animal.numMedication = System.Convert.ToInt32(animalFields[8]);
                                        }
                                        b.AddAnimal(animal);
                                    }
                                }  
                            }
                        }
                        // An empty third section means no animal was waiting.
                        if (data.Length > 2 && data[2].Length > 1)
                        {
                            string[] newAnimalFields = data[2].Split('&');
                            newAnimal = new AnimalInfo();

                            try
                            {
                                // A name that is not a member makes Enum.Parse throw
                                // ArgumentException, which is caught below. Numeric strings parse
                                // without throwing, which is why IsDefined is checked as well.
                                newAnimal.animalType = (AnimalType)System.Enum.Parse(typeof(AnimalType), newAnimalFields[0]);
                                if (System.Enum.IsDefined(typeof(AnimalType), newAnimal.animalType))
                                {
                                    newAnimal.name = newAnimalFields[1];
                                    newAnimal.variation = System.Convert.ToInt32(newAnimalFields[2]);
                                    newAnimal.weight = System.Convert.ToSingle(newAnimalFields[3]);
                                    newAnimal.wellness = System.Convert.ToSingle(newAnimalFields[4]);
                                    newAnimal.health = System.Convert.ToSingle(newAnimalFields[5]);
                                    newAnimal.affliction = System.Convert.ToInt32(newAnimalFields[6]);
                                    newAnimal.deliveryVar = System.Convert.ToInt32(newAnimalFields[7]);
                                    newAnimal.ready = false;
                                    GameObject[] variations = AnimalData.GetVariations(newAnimal.animalType);
                                    // A restored transporter is created instant, so it is ready at
                                    // once.
                                    CreateTransporter(variations[newAnimal.variation], true);
                                }
                                else
                                {
                                    Debug.LogError(newAnimalFields[0] + " is not an underlying value of AnimalType");
                                    newAnimal = null;
                                }
                            }
                            catch (System.ArgumentException)
                            {
                                Debug.LogError(newAnimalFields[0] + " is not a member of AnimalType");
                                newAnimal = null;
                            }
                        }

                        if(data.Length > 3)
                        {
                            string[] request = data[3].Split('&');
                            // The box index comes first, matching the order GetSaveData writes.
                            requestedBox = System.Convert.ToInt32(request[0]);
                            requestedHouse = System.Convert.ToInt32(request[1]);

                            requestedTextID = System.Convert.ToInt32(request[2]);
                            requestPic = System.Convert.ToInt32(request[3]);

                            // The text is rebuilt only for a real request; -1 means none was open.
                            if (requestedBox >= 0)
                            {
                                requestedText = GenerateRequestText(requestedTextID, instance.houses[requestedHouse].boxes[requestedBox].animal.animalName);
                            }
                            
                        }
                        break;
                    }
                
            }

        }
    }


    /// <summary>
    /// Example: with two houses of 3 boxes each, index 4 returns houses[1].boxes[1], and index 6 or
    /// above returns null.
    /// </summary>
    private AnimalBox GetBox(int _index) //index over all boxes of all housees
    {
        for (int n = 0; n < instance.houses.Length; n++)
        {
            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if (_index == 0) return instance.houses[n].boxes[i];
                _index--;
            }
        }
        return null;
    }

    /// <summary>
    /// With _left, returns the next box in the array (i+1); otherwise returns the previous one
    /// (i-1). Returns null at either end of the array or when _box is not found in a house of its
    /// type.
    /// </summary>
    public static AnimalBox GetNeightbour(AnimalBox _box, bool _left)
    {
        for (int n = 0; n < instance.houses.Length; n++)
        {
            if (instance.houses[n].animalType == _box.animalType)
            {
                for (int i = 0; i < instance.houses[n].boxes.Length; i++)
                {
                    if (instance.houses[n].boxes[i] == _box)
                    {
                        return _left ? (i == instance.houses[n].boxes.Length - 1 ? null : instance.houses[n].boxes[i + 1]) : (i == 0 ? null : instance.houses[n].boxes[i - 1]);
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by reference, searching only houses of the animal's type; returns null if there is
    /// no match.
    /// </summary>
    public static AnimalBox FindBox(Animal _animal)
    {
        for (int n = 0; n < instance.houses.Length; n++)
        {
            if (instance.houses[n].animalType != _animal.type) continue; //wrong animaltype
            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if (instance.houses[n].boxes[i].animal == _animal)
                {
                    return instance.houses[n].boxes[i];
                }
            }
        }
        return null;
    }

    public static void OnTransporterArrived()
    {
        // With an animal waiting, the transporter becomes ready and plays its sound; with none
        // waiting, it is destroyed here instead.
        if (newAnimal != null)
        {
            instance.GetComponent<AudioSource>().PlayOneShot(instance.soundTransporter);
            newAnimal.ready = true;
        }
        else //the transporter is left without new animal - delete it manually
        {
            Destroy(transporter.gameObject);
            transporter = null;
        }
    }


    //switch on/off cameras
    public static void CamStarts(CamState _stateOld, CamState _stateNew)
    {
        if (instance == null) return;
        // Before a camera move, house content is switched on: for a box zoom, only the houses
        // matching the open box's type; for any other target, every house.
        if (_stateNew == CamState.box) //zoom zu bestimmter Box
        {
            for (int n = 0; n < instance.houses.Length; n++)
            {
                if (instance.houses[n].animalType == actAnimalBox.animalType)
                {
                    instance.houses[n].contentObject.SetActive(true); //cam on
                    
                }
            }
        }
        else //zurück in den Körper
        {
            for (int n = 0; n < instance.houses.Length; n++)
            {
                instance.houses[n].contentObject.SetActive(true); //cam on
            }
        }
    }


    public static void CamAtTarget(CamState _state)
    {
        if (instance == null) return;
        // Once the camera reaches the transporter, it opens and all house content is hidden; at a
        // box, houses of other types are hidden; any other state shows all houses.
        if (_state == CamState.transporter)
        {
            transporter.Open();
            for (int n = 0; n < instance.houses.Length; n++)
            {
                instance.houses[n].contentObject.SetActive(false); //cam off
            }
        }
        else if (_state == CamState.box)
        {
            for (int n = 0; n < instance.houses.Length; n++)
            {
                if (instance.houses[n].animalType != actAnimalBox.animalType)
                {
                    instance.houses[n].contentObject.SetActive(false); //cam off
                    
                }
            }
        }
        else
        {
            for (int n = 0; n < instance.houses.Length; n++)
            {
                instance.houses[n].contentObject.SetActive(true); //cam on
            }
        }
    }

    public static void OnTransporterOpened()
    {
        // Outside the ingame state, the tutorial is told and the animal is accepted without
        // zooming to its box.
        if (Game.state == Game.GameState.ingame)
        {
            HUD.ShowPopup(PopupType.animalStats);
        }
        else
        {
            Tutorial.OnAction(ActionType.closeAnimalStats, newAnimal.animalType);
            OnAccommodationAccepted(false);
        }
    }

    public static void OnTransporterLeft()
    {
        // Clearing transporter lifts the block in StartAnimalEvent.
        Destroy(transporter.gameObject);
        transporter = null;
    }

    /// <summary>
    /// newAnimal must be set before calling. The animal prefab is spawned hidden, its Animal
    /// component is stored in newAnimal.instance and given the data, and then the transporter is
    /// spawned and started with the same instant flag.
    /// </summary>
    private void CreateTransporter(GameObject _prefab, bool _instant) //create 3d transporter with animal
    {

        GameObject go = Instantiate(_prefab);
        newAnimal.instance = go.GetComponent<Animal>();
        newAnimal.instance.SetData(newAnimal);
        newAnimal.instance.gameObject.SetActive(false);
        newAnimal.ready = _instant;

        if(_instant)
        {
            instance.GetComponent<AudioSource>().PlayOneShot(instance.soundTransporter);
        }

        go = Instantiate(prefabTransporter);
        if (go != null)
        {
            transporter = go.GetComponent<AnimalDelivery>();
            transporter.Start(_instant);
        }

		
    }

    private string GenerateRequestText(int _id, string _animalName)
    {
        string text = AnimalData.GetAdoptionText(_id);
        // Every %NAME% is replaced; for example, "Adopt %NAME%!" with the name Rex gives "Adopt
        // Rex!".
        return text.Replace("%NAME%", _animalName);
    }

    public static void AddAvailableAnimalType(AnimalType _type)
    {
        animalAvailable[(int)_type] = true;
    }

    /// <summary>
    /// Set as the store's purchase callback in SetSaveData. It unlocks every type mapped to the
    /// purchase id and ignores ids with no mapping.
    /// </summary>
    public static void ActivateIAP(string _id)
    {
        AnimalType[] animals = AnimalData.GetIapAnimals(_id);
        if (animals == null) return;
        for (int n = 0; n < animals.Length; n++)
        {
            AddAvailableAnimalType(animals[n]);
        }
    }

    public static void RemoveAvailableAnimalType(AnimalType _type)
    {
        animalAvailable[(int)_type] = false;
    }

    /// <summary>
    /// Only the box target is handled: it returns the collider of the first box in the first skunk
    /// house. Any other target logs an error and returns null.
    /// </summary>
    public static BoxCollider GetTutorialTarget(TutorialTarget _target)
    {
        for (int n = 0; n < instance.houses.Length; n++)
        {
            if(_target == TutorialTarget.box && instance.houses[n].animalType==AnimalType.skunk)
            {
                return instance.houses[n].boxes[0].GetComponent<BoxCollider>();
            }
        }

        Debug.LogError("ParkManager: GetTutorialTarget(" + _target + " not found!");
        return null;
    }

    public static bool IsRequestActive()
    {
        return instance.requestedBox >= 0;
    }

    /// <summary>
    /// Checks actions in a fixed order, food first, and stops at the first action some box has not
    /// done, so only the boxes missing that action are flagged.
    /// </summary>
    public static void MarkUnfinishedBoxes()
    {
        if (instance.MarkUnfinishedBoxes(ActionType.giveFood)) return;
        if (instance.MarkUnfinishedBoxes(ActionType.giveWater)) return;
        if (instance.MarkUnfinishedBoxes(ActionType.giveMedication)) return;
        if (instance.MarkUnfinishedBoxes(ActionType.giveLitter)) return;
        if (instance.MarkUnfinishedBoxes(ActionType.sweepBox)) return;
        if (instance.MarkUnfinishedBoxes(ActionType.cleanBox)) return;
    }

    /// <summary>
    /// Flags every box that has not done the action and reports whether any was found; existing
    /// flags are never cleared here.
    /// </summary>
    private bool MarkUnfinishedBoxes(ActionType _type)
    {
        bool res = false;
        for (int n = 0; n < instance.houses.Length; n++)
        {
            for (int i = 0; i < instance.houses[n].boxes.Length; i++)
            {
                if(!instance.houses[n].boxes[i].IsActionDone(_type))
                {
                    instance.houses[n].boxes[i].SetTodo(true);
                    res = true;
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Returns the first house of the given type, or null if none has it.
    /// </summary>
    public static AnimalHouse GetHouse(AnimalType _type)
    {
        for (int n = 0; n < instance.houses.Length; n++)
        {
            if(instance.houses[n].animalType == _type)
            {
                return instance.houses[n];
            }
        }
        return null;
    }

}
