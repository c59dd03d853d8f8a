/*
 * Drives one animal inside its box: wandering between box positions, walking to the ready position
 * when its box is the active one, reacting to items, taps and stroking, and keeping care stats
 * combined into a condition value. SetTarget starts a timed move that Update interpolates in
 * position and yaw. When the idle countdown runs out or an animator state ends, as reported
 * through AnimalAnimatorEvents, OnActionFinished picks the next target. SetBusy marks the animal
 * busy and hides the inventory only for the box equal to ParkManager.actAnimalBox. Stat changes
 * report to ActionCounter and rerun CalculateCondition, which also swaps the clean and dirty
 * material.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
[RequireComponent (typeof(Animator))]
public class Animal : MonoBehaviour
{
	public AnimalType type;
	public GameObject bandages;
	public Material matClean;
	public Material matDirty;
	public Texture2D picAnimalType;
	public Texture2D portrait;
	public float moveSpeed = 1.0f;
	public float rotationDuration = 0.2f;
	public BoxCollider itemBox;
	public ParticleSystem particleOnItemDrag;
	public Renderer renderer;
	public ParticleSystem particlesOnStroke;
	public ParticleSystem particlesOnHappy;
	public ParticleSystem particlesOnHeal;

	private Animator animator;
	[HideInInspector]
	public AnimalBox box;
	private Vector3 startPos;
	private float startRot;
	private BoxPosition target;
	private Vector3 targetPos;
	private float targetRot;
	private AnimalActionType targetAction;
	private float moveRot;
	private Transform trans;
	private float moveDuration;
	private float idleCounter;
	private float moveCounter;
	/// <summary>
	/// Angle from the OnRotate animation event, added to the starting yaw by the next SetTarget and
	/// then cleared.
	/// </summary>
	private float delayedRotation;
	private bool initialized = false;
	private int counterAniCheck = -10;

	public string animalName { get; protected set; }

	public int days { get; protected set; }

	public int variation { get; protected set; }

	/// <summary>
	/// -1 after AddHealth reaches full health; 4 shows the dirty material.
	/// </summary>
	public int affliction{ get; protected set; }

	public float weight { get; protected set; }

	public float health { get; protected set; }

	public float wellness { get; protected set; }

	public float condition { get; protected set; }

	public int numSnacks { get; protected set; }

	public int numMedication { get; protected set; }
	
	public bool busy { get; protected set; }

	
	public void Awake()
	{
		Init();
	}

	/// <summary>
	/// When it is reactivated inside a box, the animal snaps back to the ready position and,
	/// through OnActionFinished(false), chooses its next target at once.
	/// </summary>
	void OnEnable()
	{
		if (box != null)
		{
			startPos = box.readyPosition.transform.localPosition;
			startRot = box.readyPosition.transform.eulerAngles.y;

			targetPos = startPos;
			targetRot = startRot;
			
			trans.localPosition = startPos;
			trans.eulerAngles = new Vector3(0, startRot);

			busy = false;
			OnActionFinished(false);
		}
	}

	/// <summary>
	/// Guarded so that both Awake and SetBox can call it. OnItemDrag(null) starts the animal with
	/// drag particles and the item collider off.
	/// </summary>
	void Init()
	{
		if (initialized)
		{
			return;
		}

		animator = GetComponent<Animator>();
		trans = transform;
		busy = false;
		moveDuration = -1;
		targetAction = AnimalActionType.idle;
		OnItemDrag(null);
		initialized = true;
	}
	
	public void Start()
	{

	}


	/// <summary>
	/// Calls Init itself because an inactive object has not run Awake yet. SetActive(true) at the
	/// end triggers OnEnable, which places it at the ready position again and starts the first
	/// move.
	/// </summary>
	public void SetBox(AnimalBox _box)
	{
		Init();
		box = _box;
		transform.parent = box.transform;
		startPos = box.readyPosition.transform.localPosition;
		startRot = box.readyPosition.transform.eulerAngles.y;

		targetPos = startPos;
		targetRot = startRot;

		trans.localPosition = startPos;
		trans.eulerAngles = new Vector3(0, startRot);
		
		gameObject.SetActive(true);
	}
	
	public void StartParticleEffect(AnimationEvent _event)
	{
		if (_event.stringParameter.Length > 0)
		{
			Game.InstantiateParticleEffect(_event.stringParameter);
		}
	}
	
	public void OnPlaySound(AnimationEvent _event)
	{
		if (_event.objectReferenceParameter != null && _event.objectReferenceParameter is AudioClip)
		{
			GetComponent<AudioSource>().PlayOneShot(_event.objectReferenceParameter as AudioClip, _event.floatParameter);
		}
	}
	
	public void CalculateCondition()
	{
		// Mean of a weight score, health and wellness. The weight score is 1 at weight 0.5 and
		// falls to 0 at 0 or 1. Example: weight 0.75, health 1 and wellness 0.5 give (0.5 + 1 +
		// 0.5) / 3 ≈ 0.67.
		condition = Mathf.Clamp01((1f - Mathf.Abs((weight - 0.5f) * 2f) + health + wellness) / 3f);
		SetDirty(affliction == 4);
	}

	/// <summary>
	/// The item only applies if its animals list holds this type or all. Returns true when the item
	/// took effect.
	/// </summary>
	public bool OnItem(ItemData _item)
	{
		bool match = false;
		for (int j = 0; j < _item.animals.Length; j++)
		{
			if (_item.animals[j] == AnimalType.all || _item.animals[j] == type)
			{
				match = true;
				break;
			}
		}
		if (!match)
		{
			return false;
		}
		switch (_item.type)
		{
			case ItemType.snack:
				// The post-increment uses the old count, so the first snack of a day has factor 1,
				// the second 0.5 and the third 0.25. The factor scales both wellness and the
				// experience reported. numSnacks is reset by OnDayFinished.
				float factor = Mathf.Pow(0.5f, numSnacks++);
				AddWeight(_item.weightBonus);
				AddWellness(_item.wellnessBonus * factor);
				animator.SetTrigger("feed");
				ActionCounter.OnAction(ActionType.giveSnack, type, factor);
				SetBusy();
				return true;
			case ItemType.sponge:
			case ItemType.injection:
			case ItemType.ointment:
			case ItemType.pill:
			case ItemType.bandage:
				// One medication per day, and only the kind AnimalData accepts for the affliction.
				// Anything else leaves the switch and plays wrong_item.
				if (numMedication == 0 && AnimalData.IsRightMedication(affliction, _item.type))
				{
					numMedication++;
					// The heal action is counted only when AddHealth reports the animal cured.
					if (AddHealth(_item.healthBonus))
					{
						ActionCounter.OnAction(ActionType.heal, type);
					}
					ActionCounter.OnAction(ActionType.giveMedication, type);
					if (particlesOnHeal != null)
					{
						particlesOnHeal.Play();
					}
					return true;
				}
			break;
		}
		animator.SetTrigger("wrong_item");
		SetBusy();
		return false;
	}
	
	public void Update()
	{
		// A positive moveDuration means a move is running; -1 means the animal is standing.
		if (moveDuration > 0)
		{
			moveCounter += Time.deltaTime;
			Quaternion rotation = new Quaternion();
			if (moveCounter >= moveDuration)
			{
				moveDuration = -1;
				trans.position = targetPos;
				rotation.eulerAngles = new Vector3(0, targetRot, 0);
				animator.SetBool("moving", false);
				// After arriving, the animal waits 4 to 7 seconds before the idle branch below
				// ends the action.
				idleCounter = Random.Range(4f, 7f);

				if (targetAction == AnimalActionType.ready)
				{
					busy = false;
					if (box == ParkManager.actAnimalBox)
					{
						Inventory.Show(true);
					}
				}
			}
			else
			{
				// Short moves, under two rotation durations, turn straight from start to target
				// yaw. Longer moves turn to the walking heading, hold it, then turn to the target
				// yaw. Example: rotationDuration 0.2 and moveDuration 2 turn during 0 to 0.2 s,
				// hold until 1.8 s and turn again until 2 s.
				if (moveDuration < 2f * rotationDuration)
				{
					rotation.eulerAngles = new Vector3(0, Mathf.Lerp(startRot, targetRot, moveCounter / moveDuration));
				}
				else if (moveCounter < rotationDuration)
				{
					rotation.eulerAngles = new Vector3(0, Mathf.Lerp(startRot, moveRot, moveCounter / rotationDuration));
				}
				else if (moveCounter > moveDuration - rotationDuration)
				{
					rotation.eulerAngles = new Vector3(0, Mathf.Lerp(moveRot, targetRot, (moveCounter - moveDuration + rotationDuration) / rotationDuration));
				}
				else
				{
					rotation.eulerAngles = new Vector3(0, moveRot);
				}
				trans.position = Vector3.Lerp(startPos, targetPos, moveCounter / moveDuration);
			}
			trans.rotation = rotation;
		}
		else if (targetAction == AnimalActionType.idle || (targetAction == AnimalActionType.ready && !busy))
		{
			idleCounter -= Time.deltaTime;
			if (idleCounter < 0)
			{
				OnActionFinished(true);
			}
		}
	}

	/// <summary>
	/// Ready is honoured only for the active box; other boxes treat it as idle. Animator action
	/// values: 0 ready, 1 to 3 a random idle, 4 sleep, 5 or 6 eat or drink when the box has food or
	/// water (else a random idle), 7 to 9 specials.
	/// </summary>
	public void SetTarget(BoxPosition _target)
	{
		target = _target;
		targetAction = _target.action;
		if (targetAction == AnimalActionType.ready && ParkManager.actAnimalBox != box)
		{
			targetAction = AnimalActionType.idle;
		}
		int targetAnimation = 0;
		switch (targetAction)
		{
			case AnimalActionType.sleep:
				targetAnimation = 4;
				break;
			case AnimalActionType.eat:
				targetAnimation = box.IsFoodAvailable() ? 5 : Random.Range(1, 4);
				break;
			case AnimalActionType.drink:
				targetAnimation = box.IsWaterAvailable() ? 6 : Random.Range(1, 4);
				break;
			case AnimalActionType.special1:
				targetAnimation = 7;
				break;
			case AnimalActionType.special2:
				targetAnimation = 8;
				break;
			case AnimalActionType.special3:
				targetAnimation = 9;
				break;
			case AnimalActionType.idle:
				targetAnimation = Random.Range(1, 4);
				break;
			case AnimalActionType.ready:
			default:
				targetAnimation = 0;
				break;
		}
		animator.SetInteger("action", targetAnimation);
		startPos = transform.position;
		startRot = LimitAngle(transform.eulerAngles.y + delayedRotation);
		delayedRotation = 0;
		targetPos = _target.target.position;
		targetRot = LimitAngle(_target.target.eulerAngles.y);
		Vector2 direction = new Vector2(targetPos.x - startPos.x, targetPos.z - startPos.z);
		direction.Normalize();
		// Converts the flat direction to a Unity yaw, where 0 faces +z. 57.29578 is degrees per
		// radian. Example: direction (0,1) gives 90 − 90 = 0, and (1,0) gives 90.
		moveRot = LimitAngle(90f - Mathf.Atan2(direction.y, direction.x) * 57.29578f);
		moveDuration = Vector3.Distance(startPos, targetPos) / moveSpeed;
		// Must run before the move starts so that Update's Lerp takes the short way round.
		OptimizeMoveAngles(moveDuration);
		SetBusy();
		// A very short move is clamped to 0.1 s with the counter already full, so the next Update
		// snaps straight to the target.
		if (moveDuration < 0.1f)
		{
			moveDuration = 0.1f;
			moveCounter = moveDuration;
		}
		else
		{
			moveCounter = 0;
		}
		switch (_target.moveStyle)
		{
			case MoveStyle.short1:
				animator.SetInteger("moveStyle", 1);
				break;
			default:
				animator.SetInteger("moveStyle", 0);
				break;
		}
		animator.SetBool("moving", true);
	}

	public void AddWeight(float _value)
	{
		weight = Mathf.Clamp01(weight + _value);
		CalculateCondition();
	}

	public void AddWellness(float _value)
	{
		wellness = Mathf.Clamp01(wellness + _value);
		CalculateCondition();
	}

	/// <summary>
	/// Not clamped. Reaching 0.99 sets health to 1 and affliction to -1. The return value is true
	/// whenever affliction is -1, even if it was cured earlier.
	/// </summary>
	public bool AddHealth(float _value)
	{
		health += _value;
		if (health >= 0.99f)
		{
			health = 1f;
			affliction = -1;
		}
		CalculateCondition();
		return affliction == -1;
	}

	/// <summary>
	/// Applies the nightly losses set on ParkManager and resets the daily snack and medication
	/// limits.
	/// </summary>
	public void OnDayFinished()
	{
		days++;
		AddWeight(-ParkManager.instance.animalWeightLossPerNight);
		AddWellness(-ParkManager.instance.animalWellnessLossPerNight);
		numSnacks = 0;
		numMedication = 0;
		CalculateCondition();
	}

	public void SetData(AnimalInfo _data)
	{
		variation = _data.variation;
		animalName = _data.name;
		days = _data.days;
		affliction = _data.affliction;
		weight = _data.weight;
		health = _data.health;
		numSnacks = _data.numSnacks;
		numMedication = _data.numMedication;
		wellness = _data.wellness;
		CalculateCondition();
	}

	public void OnTap()
	{
		// Random.Range with integers excludes the maximum, so the variation is 0 or 1.
		animator.SetInteger("variation", Random.Range(0, 2));
		animator.SetTrigger("touch");
		SetBusy();
	}
	
	/// <summary>
	/// Only stores the event's angle in delayedRotation; the next SetTarget adds it to the starting
	/// yaw.
	/// </summary>
	public void OnRotate(AnimationEvent _event)
	{
		Quaternion rotation = new Quaternion();
		rotation.eulerAngles = new Vector3(0, targetRot + _event.floatParameter);
		delayedRotation = _event.floatParameter;
		Debug.Log("OnRotate " + Time.time.ToString());
	}
	
	/// <summary>
	/// Entering an idle animator state restarts the idle countdown with 3 to 10 seconds.
	/// </summary>
	public void OnActionStarted(AnimalState _state)
	{
		switch (_state)
		{
			case AnimalState.idle1:
			case AnimalState.idle2:
			case AnimalState.idle3:
				idleCounter = Random.Range(3f, 10f);
			break;
		}
	}
	
	/// <summary>
	/// Move states are ignored because Update handles arrival. Idle and ready states end as idle,
	/// and every other state ends as a finished action.
	/// </summary>
	public void OnActionFinished(AnimalState _state)
	{
		switch (_state)
		{
			case AnimalState.undef:
			case AnimalState.move:
			case AnimalState.moveIn:
			break;
			
			case AnimalState.idle1:
			case AnimalState.idle2:
			case AnimalState.idle3:
			case AnimalState.ready:
				OnActionFinished(true);
			break;
			
			default:
				OnActionFinished(false);
			break;
		}
	}

	public void OnActionFinished(AnimationEvent _event)
	{
	}

	public void OnIdleFinished(AnimationEvent _event)
	{
	}

	public void OnHappy(AnimationEvent _event)
	{
		if (particlesOnHappy != null && box == ParkManager.actAnimalBox)
		{
			particlesOnHappy.Play();
		}
	}

	public void OnActionFinished(bool _idle)
	{
		// Nothing happens while stroking, or when an idle end reaches a busy animal that was
		// heading to its ready position.
		if (animator.GetBool("stroke") || (busy && _idle && target == box.readyPosition))
		{
			return;
		}
		if (ParkManager.actAnimalBox == box)
		{
			if (targetAction == AnimalActionType.ready)
			{
				Inventory.Show(true);
				busy = false;
			}
			else if (box != null)
			{
				SetTarget(box.readyPosition);
			}
		}
		else
		{
			Vector3 prevPos = targetPos;
			BoxPosition nextTarget;
			do
			{
				// Count + 1 choices, so the ready position can also be picked. The loop retries
				// until the new target is at least about 0.32 units away, the square root of 0.1.
				int i = Random.Range(0, box.boxPositions.Count + 1);
				nextTarget = i >= box.boxPositions.Count ? box.readyPosition : box.boxPositions[i];
			}
			while ((prevPos - nextTarget.target.position).sqrMagnitude < 0.1f);
			busy = false;
			SetTarget(nextTarget);
		}
	}

	/// <summary>
	/// Care items enable the collider and particles so the animal can take the drop; null or any
	/// other item turns both off.
	/// </summary>
	public void OnItemDrag(ItemData _item)
	{
		if (_item == null)
		{
			Game.EnableParticleEmission(particleOnItemDrag, false);
			itemBox.enabled = false;
			return;
		}
		switch (_item.type)
		{
			case ItemType.snack:
			case ItemType.sponge:
			case ItemType.injection:
			case ItemType.ointment:
			case ItemType.pill:
			case ItemType.bandage:
				if (particleOnItemDrag != null)
				{
					Game.EnableParticleEmission(particleOnItemDrag, true);
					particleOnItemDrag.Play();
				}
				itemBox.enabled = true;
				break;
			default:
				Game.EnableParticleEmission(particleOnItemDrag, false);
				itemBox.enabled = false;
				break;
		}
	}

	public void SetBusy()
	{
		if (ParkManager.actAnimalBox == box)
		{
			busy = true;
			Inventory.Show(false);
		}
	}

	/// <summary>
	/// Wraps into −180 to 180, for example 270 becomes −90.
	/// </summary>
	public float LimitAngle(float _angle)
	{
		while (_angle > 180)
		{
			_angle -= 360;
		}
		while (_angle < -180)
		{
			_angle += 360;
		}
		return _angle;
	}

	/// <summary>
	/// When two yaws lie on opposite sides of ±180, one is shifted by 360 so the Lerp turns the
	/// short way. Example: start 170 and target −170 make start −190, a 20 degree turn instead of
	/// 340.
	/// </summary>
	public void OptimizeMoveAngles(float _moveDuration)
	{
		if (_moveDuration < 2f * rotationDuration)
		{
			if (targetRot > 90 && startRot < -90)
			{
				startRot += 360;
			}
			else if (targetRot < -90 && startRot > 90)
			{
				startRot -= 360;
			}
		}
		else
		{
			if (moveRot > 90 && startRot < -90)
			{
				startRot += 360;
			}
			else if (moveRot < -90 && startRot > 90)
			{
				startRot -= 360;
			}
			if (moveRot > 90 && targetRot < -90)
			{
				targetRot += 360f;
			}
			else if (moveRot < -90 && targetRot > 90)
			{
				targetRot -= 360f;
			}
		}
	}
	
	/// <summary>
	/// Returns true only when the animal already stands at ready and can be used at once. A moving
	/// animal is redirected to the ready position and false is returned.
	/// </summary>
	public bool OnEnter()
	{
		if (box != ParkManager.actAnimalBox)
		{
			Debug.LogError("box != ParkManager.actAnimalBox");
		}
		if (!gameObject.activeInHierarchy)
		{
			Debug.LogError("!gameObject.activeInHierarchy");
		}
		if (moveDuration > 0)
		{
			SetTarget(box.readyPosition);
			SetBusy();
		}
		else if(targetAction == AnimalActionType.ready)
		{
			targetAction = AnimalActionType.ready;
			busy = false;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Stroke mode hides the inventory and moves the camera to the stroke position. Leaving it
	/// restores the box camera and clears busy. The stroke bool also blocks OnActionFinished.
	/// </summary>
	public void OnStroke(bool _strokeMode, bool _stroking)
	{
		animator.SetBool("stroke", _stroking);
		Inventory.Show(!_strokeMode);
		if (particlesOnStroke != null)
		{
			if (_strokeMode && _stroking)
			{
				particlesOnStroke.Play();
			}
			else
			{
				particlesOnStroke.Stop();
			}
		}
		if (_strokeMode)
		{
			SetBusy();
			CamControl.SetState(CamState.stroke, box.camStrokePosition);
		}
		else
		{
			busy = false;
			CamControl.SetState(CamState.box, box.camPosition);
		}
	}
	
	private void SetDirty(bool _dirty)
	{
		renderer.material = _dirty ? matDirty : matClean;
	}
}
