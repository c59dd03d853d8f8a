/*
 * Handles taps and drags inside the open box. Each gesture records its position and asks for
 * medium focus, and OnGetFocus then decides what the input means: a tap on the animal or the
 * clipboard, a stroke of the animal, or a sweep. While sweeping, Update fades litter piles under
 * the finger and, once the litter charge is below 0, washes dirt with the hose. The static methods
 * work through the instance set in Awake, and no input is handled until OnEnterBox has set a box.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxInteraction : MonoBehaviour
{
	public float cleanSpeed = 1f;

	private static BoxInteraction instance;

	private AnimalBox box;
	private DragRecognizer dragRecognizer;
	private TapRecognizer tapRecognizer;
	private Vector2 inputPos;
	private bool inputDrag;
	private Animal strokedAnimal;
	private bool sweeping;
	private List<LitterPile> sweptPiles = new List<LitterPile>();

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		dragRecognizer = GetComponent<DragRecognizer>();
		dragRecognizer.OnGesture += OnDrag;
		tapRecognizer = GetComponent<TapRecognizer>();
		tapRecognizer.OnGesture += OnTap;
	}

	void OnDisable()
	{
		dragRecognizer.OnGesture -= OnDrag;
		tapRecognizer.OnGesture -= OnTap;
	}

	// sweeping and washing follow the finger every frame
	void Update()
	{
		// swept piles are reported once all of them have faded out
		if(sweptPiles.Count > 0 && sweptPiles.TrueForAll(p => !p.GetComponent<Renderer>().enabled))
		{
			for(int i = 0; i < sweptPiles.Count; i++)
			{
				sweptPiles[i].GetComponentInParent<AnimalBox>().OnLitterRemoved();
			}
			sweptPiles.Clear();
		}

		if(!sweeping || box.cleaned)
		{
			return;
		}

		GameObject obj = GetObject(inputPos);
		LitterPile pile = obj != null ? obj.GetComponentInParent<LitterPile>() : null;
		BoxDirt dirt = obj != null ? obj.GetComponentInParent<BoxDirt>() : null;

		if(pile != null && !pile.fadeOut)
		{
			pile.FadeOut();
			// FadeOut can leave fadeOut false, and then the pile is not tracked.
			if(pile.fadeOut)
			{
				sweptPiles.Add(pile);
			}
		}

		// the dirt is washed once the litter is swept: a clean box can't be swept any more
		if(dirt != null && box.GetLitterCharge() < 0)
		{
			box.waterHose.Show(true, true);
			// The amount for this frame is cleanSpeed times frame time, so 1 at a 0.02 s frame
			// gives 0.02; a true result marks the box cleaned.
			if(dirt.OnClean(cleanSpeed * Time.deltaTime))
			{
				box.OnCleaned();
			}
		}
		else if(box.IsHoseVisible())
		{
			box.waterHose.Show(true, false);
		}
	}

	public static void OnEnterBox(AnimalBox _box)
	{
		// Switching boxes drops any stroke or sweep without calling OnStroke.
		instance.box = _box;
		instance.strokedAnimal = null;
		instance.sweeping = false;
		FocusManager.ReleaseFocus(instance.gameObject);
	}

	public static void OnAnimalRemoved()
	{
		if(instance.strokedAnimal != null)
		{
			instance.strokedAnimal.OnStroke(false, false);
			instance.strokedAnimal = null;
			FocusManager.ReleaseFocus(instance.gameObject);
		}
	}

	bool IsActive()
	{
		return box != null && Game.state == Game.GameState.ingame && !HUD.IsPopupActive();
	}

	public void OnTap(TapGesture _gesture)
	{
		if(!IsActive())
		{
			return;
		}

		inputPos = _gesture.Position;
		inputDrag = false;
		FocusManager.RequestFocus(gameObject, FocusPriority.medium);
	}

	public void OnDrag(DragGesture _gesture)
	{
		// Only Started checks IsActive.
		if(_gesture.Phase == ContinuousGesturePhase.Started)
		{
			if(IsActive())
			{
				inputPos = _gesture.Position;
				inputDrag = true;
				FocusManager.RequestFocus(gameObject, FocusPriority.medium);
			}
		}
		else if(_gesture.Phase == ContinuousGesturePhase.Updated)
		{
			inputPos = _gesture.Position;
		}
		else if(_gesture.Phase == ContinuousGesturePhase.Ended)
		{
			// A stroke is counted as an action only when the drag ends.
			if(strokedAnimal != null)
			{
				strokedAnimal.OnStroke(false, false);
				ActionCounter.OnAction(ActionType.strokeAnimal, box.animalType);
				strokedAnimal = null;
				FocusManager.ReleaseFocus(gameObject);
			}
			else if(sweeping)
			{
				sweeping = false;
				box.waterHose.Show(false, false);
				FocusManager.ReleaseFocus(gameObject);
			}
		}
	}

	/// <summary>
	/// Stroking and sweeping keep focus until the drag ends; every other outcome releases focus at
	/// the end.
	/// </summary>
	public void OnGetFocus()
	{
		GameObject obj = GetObject(inputPos);
		Animal animal = obj != null ? obj.GetComponentInParent<Animal>() : null;
		// Only the current box's animal counts.
		bool onAnimal = animal != null && animal == box.animal;

		if(!inputDrag)
		{
			if(onAnimal)
			{
				animal.OnTap();
				ActionCounter.OnAction(ActionType.tapAnimal, box.animalType);
			}
			else if(obj != null && obj == box.clipboard)
			{
				Game.PlaySound(SoundType.btnClipboard);
				HUD.ShowPopup(PopupType.animalStats);
			}
		}
		else if(onAnimal)
		{
			strokedAnimal = animal;
			animal.OnStroke(true, true);
			return;
		}
		else if(box.animal == null && !box.cleaned)
		{
			sweeping = true;
			return;
		}

		FocusManager.ReleaseFocus(gameObject);
	}

	GameObject GetObject(Vector2 _pos)
	{
		// ~0 sets every layer bit, and the position is truncated to whole pixels.
		return ClickRayCast.GetObjectUnderPoint((int)_pos.x, (int)_pos.y, ~0);
	}
}
