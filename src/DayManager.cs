using UnityEngine;
using System;

public class DayManager : ISavedata {
	public float secondsPerDay = 480f * 60f;
	public float clockoutSecondsMin = 60f;
	
	public float animalDelayMin;
	public float animalDelayMax;
	
	public float animalDelayMalusPerBox = 2.5f;
	
	public AudioClip sndClockout;
	
	
	private float dayTime;
	private float animalCounter;
	public static int numDays {get; protected set;}
	public static string labelDay {get; protected set;}
	
	public static float totalPlayTime {get; protected set;}
	
	private static DayManager instance;
	
	private bool readyToFinish;
	
	// Use this for initialization
	void Awake () {
		instance = this;
		Savegame.AddClass(this);
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(Game.state != Game.GameState.ingame)
			return;
		
		float deltaTime = Time.deltaTime;
		totalPlayTime += deltaTime;
		
		if(Tutorial.isActive)
			return;
		
		if(dayTime < secondsPerDay) {
			dayTime += deltaTime;
			
			if(animalCounter > 0 && numDays > 0 && !readyToFinish) {
				animalCounter -= deltaTime;
				if(animalCounter <= 0) {
					if(!Tutorial.isActive) {
						ParkManager.StartAnimalEvent();
					}
					else
						ExtendAnimalCounter();
				}
			}
		}
	}
	
	public static void StartNewDay() {
		if(numDays > 0)
			AdmobWrapper.ShowIntertitial();
		numDays++;
		labelDay = LocaManager.GetString("LABEL_DAY") + " " + numDays.ToString();
		instance.dayTime = 0;
		instance.readyToFinish = false;
		instance.animalCounter = UnityEngine.Random.Range(15f, 25f);
		ActionCounter.OnAction(ActionType.startNewDay);
		FocusManager.ReleaseFocus();
		FocusManager.Lock(false);
	}
	public static void FinishDay() {
		if(Tutorial.CheckFinishDay()) {
			Savegame.Save();
			ParkManager.OnDayFinished();
			CamControl.SetStartPosition();
			ActionCounter.OnAction(ActionType.finishedDay);
			instance.dayTime = 0;
			HUD.ShowPopup(PopupType.clockout);
			instance.GetComponent<AudioSource>().PlayOneShot(instance.sndClockout);
		}
		else {
			ParkManager.MarkUnfinishedBoxes();
			HUD.ShowPopup(PopupType.tutor);
		}
	}
	
	public static bool ReadyToFinish() {
		return instance.readyToFinish || instance.dayTime >= instance.secondsPerDay;
	}
	public static void StartAnimalCounter() {
		instance.animalCounter = ParkManager.GetNumAnimals() == 0 ? 0f : UnityEngine.Random.Range(instance.animalDelayMin, instance.animalDelayMax);
		instance.animalCounter -= instance.animalDelayMalusPerBox * ParkManager.GetNumPossibleAnimalEvents();
		if(instance.animalCounter < instance.animalDelayMin)
			instance.animalCounter = instance.animalDelayMin;
	}
	public static void ExtendAnimalCounter() {
		instance.animalCounter += 5f;
	}
	
	public override string GetSaveData() {
		string data = string.Empty;
		data += dayTime.ToString();
		data += "|";
		data += animalCounter.ToString();
		data += "|";
		data += numDays.ToString();
		data += "|";
		data += totalPlayTime.ToString();
		data += "|";
		data += readyToFinish ? "1" : "0";
		return data;
	}
	public override void SetSaveData(char _version, string _in) {
		if(_version == 0 || string.IsNullOrEmpty(_in)) {
			numDays = 0;
			DayManager.StartNewDay();
		}
		else {
			switch(_version) {
			case '1':
			default:
				break;
			}
			string[] tokens = _in.Split(new char[] {'|'});
			if(tokens.Length > 0) {
				dayTime = System.Convert.ToSingle(tokens[0]);
				animalCounter = System.Convert.ToSingle(tokens[1]);
				numDays = System.Convert.ToInt32(tokens[2]);
				totalPlayTime = System.Convert.ToSingle(tokens[3]);
				readyToFinish = tokens[4][0] == '1';
				labelDay = LocaManager.GetString("LABEL_DAY") + " " + DayManager.numDays.ToString();
			}
			else {
				#if DEBUG
				Debug.LogError("no tokens to parse for data \"" + _in + "\"");
				#endif
			}
		}
	}
	
	public static float GetRelDayTime() {
		return instance.dayTime / instance.secondsPerDay;
	}
	
	public static void SetEvening() {
		instance.dayTime = instance.secondsPerDay;
	}
	
	public static void OnRelevantAction() {
		if(!instance.readyToFinish && ParkManager.newAnimal == null && !ParkManager.IsRequestActive() && Tutorial.CheckFinishDay())
		{
			if(Tutorial.isActive || instance.dayTime >= instance.clockoutSecondsMin)
			{
				instance.readyToFinish = true;
				Tutorial.OnAction(ActionType.clockoutAllowed, AnimalType.none);
			}
		}
	}
}
