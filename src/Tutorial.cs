/*
 * Runs the tutorial as an ordered list of TutState steps, whose index is persisted through
 * Savegame. SetState leaves the old step and applies the new one's text popup, target marker,
 * inventory highlight, particles and special action. OnAction advances when the player performs
 * the required action, and steps with no required action advance at once. While the tutorial is
 * active, the static queries gate buttons, boxes, actions and finishing the day, and Update counts
 * down a step's popup delay.
 */
using UnityEngine;
using System;

[Serializable]
public class TutState
{
	/// <summary>
	/// undef makes SetState skip straight to the following step.
	/// </summary>
	public ActionType			requiredAction		= ActionType.undef;
	
	public string				loca;
	
	public string				highlightedItem;
	
	public TutorialAction		tutorialAction		= TutorialAction.none;

	public Inventory.ItemTab	inventoryTab		= Inventory.ItemTab.undef;

	public ParticleSystem		particles			= null;

	public TutorialTarget		target				= TutorialTarget.none;

	/// <summary>
	/// Lets every action through IsAllowedAction and clears the inventory highlight.
	/// </summary>
	public bool					pretendInactive		= false;

	public bool					btnBackActive		= false;
	public bool					btnShopActive		= false;
	public bool					btnAchievementsActive= false;
	public bool					btnClockoutActive	= false;
	public bool					btnMapActive		= false;

	public bool					inTutorialBox		= true;

	/// <summary>
	/// Above zero, the popup and target wait this many seconds in Update with focus locked;
	/// otherwise both show at once.
	/// </summary>
	public float				popupDelay			= 2.0f;
}


public class Tutorial : ISavedata
{
	public TutState[]				states;

	public TutorialTargetMarker		targetMarker;

	public static int				actState		{get; protected set;}
	public static bool				isActive		{get; protected set;}
	public static string			actText			{get; protected set;}

	private static Tutorial			instance		= null;

	private static float			popupCounter;
	

	void Awake()
	{
		instance = this;
		Savegame.AddClass(this);
	}
	

	private void Update()
	{
		// The countdown pauses whenever the game is not ingame.
		if( isActive && popupCounter > 0.0f && Game.state == Game.GameState.ingame )
		{
			popupCounter -= Time.deltaTime;

			// Runs once: the counter is now negative, so the outer test fails from the next frame
			// on.
			if( popupCounter < 0.0f )
			{
				HUD.ShowPopup(PopupType.tutor);

				FocusManager.Lock(false);
				instance.targetMarker.SetTarget(instance.states[actState].target);
			}
		}
	}


	//savegame:

	public override string GetSaveData()
	{
		return actState.ToString();
	}
	
	public override void SetSaveData(char _version, string _in)
	{
		// With actState at -1, loading an already finished tutorial passes the finish test in
		// SetState and reports tutorialDone again.
		actState = -1;
		isActive = false;

		if( _version == 0 || string.IsNullOrEmpty(_in) )
		{
			SetState(0);
		}
		else
		{
			switch( _version )
			{
				case '1':
					SetState(Convert.ToInt32(_in));
					break;
			}
		}
	}
	

	public static bool OnAction(ActionType _action, AnimalType _animal)
	{
		if( isActive && _action == instance.states[actState].requiredAction )
		{
			SetState(actState + 1);

			return true;
		}		
		else
		{
			return false;
		}
	}

	public static void SetState(int _state)
	{
		if( isActive && instance.states[actState].particles != null )
		{
			instance.states[actState].particles.Stop();
			
			Inventory.SetHighlight(string.Empty);
		}

		// Reports completion only on the step from a valid index to one past the end.
		if( actState < instance.states.Length && _state >= instance.states.Length )
		{
			ActionCounter.OnAction(ActionType.tutorialDone, AnimalType.none);
		}

		actState = _state;
		// With 10 states, SetState(10) ends the tutorial.
		isActive = actState < instance.states.Length;

		// Outside ingame the index is stored but the step's effects are not applied, and the
		// marker and highlight are cleared.
		if( isActive && Game.state == Game.GameState.ingame )
		{
			TutState state = instance.states[actState];

			// target

			if( state.popupDelay <= 0.0f )
			{
				instance.targetMarker.SetTarget(state.target);
			}

			// text
			
			if( !string.IsNullOrEmpty(state.loca) )
			{
				actText = LocaManager.GetString(state.loca);

				if( state.popupDelay > 0.0f )
				{
					popupCounter = state.popupDelay;
					FocusManager.Lock(true);
				}
				else
				{
					HUD.ShowPopup(PopupType.tutor);
				}
			}
			else
			{
				actText = string.Empty;
			}
			
			// inventory
			
			if( state.pretendInactive )
			{				
				Inventory.ResetHighlight();
			}
			else
			{				
				Inventory.SetHighlight(state.highlightedItem);
			}
			
			if( state.inventoryTab != Inventory.ItemTab.undef )
			{
				Inventory.Reload(state.inventoryTab);
			}
			
			// inTutorialBox
			
			if( state.inTutorialBox && ParkManager.actAnimalBox == null )
			{
				ParkManager.EnterTutorialBox();
			}
			
			// particles
			
			if( state.particles != null )
			{
				state.particles.Play();
			}
			
			// tutorialAction
			
			switch( state.tutorialAction )
			{
				case TutorialAction.startFirstTransporter:
				{
					ParkManager.StartSpecialTransporter(AnimalData.instance.specialAnimals[0]);
					break;
				}
				
				case TutorialAction.startSecondTransporter:
				{
					ParkManager.StartSpecialTransporter(AnimalData.instance.specialAnimals[1]);
					break;
				}
				case TutorialAction.forceRequestSquirrel:
				{
					
					ParkManager.ForceRequest(AnimalType.squirrel);
					break;
				}
				case TutorialAction.endTutorial:
				{
	
					// Jumping to Length ends the tutorial through the else branch, which clears
					// the marker.
					SetState(instance.states.Length);
					break;
				}
			}
				
			// requiredAction == undef
			
			if( isActive && instance.states[actState].requiredAction == ActionType.undef )
			{
				SetState(actState + 1);
			}
		}
		else
		{
			Inventory.ResetHighlight();
			instance.targetMarker.SetTarget(TutorialTarget.none);
		}
	}

	public static bool IsBoxAllowed(AnimalBox _box)
	{
		// While the tutorial is active, only boxes holding an animal are allowed.
		return !isActive || _box.animal != null;
	}

	public static bool IsAllowedAction(ActionType _action)
	{
		if( !isActive || instance.states[actState].pretendInactive )
		{
			return true;
		}

		return _action == instance.states[actState].requiredAction;
	}

	/// <summary>
	/// True only when every box of every house reports the action done, and also true when there
	/// are no houses.
	/// </summary>
	private bool IsActionCompleted(ActionType _type)
	{
		for( int h = 0; h < ParkManager.instance.houses.Length; ++h )
		{
			for( int b = 0; b < ParkManager.instance.houses[h].boxes.Length; ++b )
			{
				if( !ParkManager.instance.houses[h].boxes[b].IsActionDone(_type) )
				{
					return false;
				}
			}
		}

		return true;
	}

	public static bool CheckFinishDay()
	{
		// During the tutorial, finishing the day needs a step that enables clock-out; the chores
		// are checked either way.
		if( isActive && !instance.states[actState].btnClockoutActive )
		{
			return false;
		}

		// The first unfinished chore in this order sets the reason text; sweeping and cleaning
		// share one message.
		if( !instance.IsActionCompleted(ActionType.giveFood) )
		{
			actText = LocaManager.GetString("TODO_FOOD");
			return false;
		}

		if( !instance.IsActionCompleted(ActionType.giveWater) )
		{
			actText = LocaManager.GetString("TODO_WATER");
			return false;
		}

		if( !instance.IsActionCompleted(ActionType.giveMedication) )
		{
			actText = LocaManager.GetString("TODO_MED");
			return false;
		}

		if( !instance.IsActionCompleted(ActionType.giveLitter) )
		{
			actText = LocaManager.GetString("TODO_LITTER");
			return false;
		}

		if( !instance.IsActionCompleted(ActionType.sweepBox) )
		{
			actText = LocaManager.GetString("TODO_CLEAN");
			return false;
		}

		if( !instance.IsActionCompleted(ActionType.cleanBox) )
		{
			actText = LocaManager.GetString("TODO_CLEAN");
			return false;
		}

		return true;
	}

	
	/// <summary>
	/// Each button query allows the button outside the tutorial, and otherwise follows the current
	/// step's flag.
	/// </summary>
	public static bool IsBackButtonActive()
	{
		return !isActive || instance.states[actState].btnBackActive;
	}

	
	public static bool IsShopButtonActive()
	{
		return !isActive || instance.states[actState].btnShopActive;
	}
	

	public static bool IsAchievementsButtonActive()
	{
		return !isActive || instance.states[actState].btnAchievementsActive;
	}


	public static bool IsMapButtonActive()
	{
		return !isActive || instance.states[actState].btnMapActive;
	}
}
