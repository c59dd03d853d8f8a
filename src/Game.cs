/*
 * Holds the global game object and the game state machine, and offers static helpers for sound,
 * particle effects, fonts, coins and screen conversion through the static instance. SetNextState
 * only records the wanted state. Update applies it on its next run: it saves first when leaving
 * ingame, starts a game when entering ingame, and tells HUD about the change. Start arranges for
 * the screen overlay to fade out after one second. The static helpers dereference instance, so
 * Awake must have run before any of them is used.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Links a sound type to the clips that PlaySound picks from at random.
/// </summary>
[System.Serializable]
public class SoundInfo
{
	public SoundType type;
	public AudioClip[] sounds;
}

[System.Serializable]
public class IAPInfo
{
	public string id;
	public AnimalType animal;
}

[System.Serializable]
public class LocaleInfo
{
	public string langID;
	public Texture2D title;
	public Texture2D news;
	public string newsLink;
}

/***
 * Global game object
 */
public class Game : MonoBehaviour
{
	public enum GameState {undef, intro, start, ingame};
	public bool showItemDropzones;
	public Texture2D texItemDropzone;
	private bool interactionAllowed;
	private bool clearOverlay;
	private float overlayCounter;
	private ScreenOverlay screenOverlay;
	private static bool waitForLoadLevel;

	public float timerAutosave; // every timer_autosave seconds the game will be saved in the highscore
	public CrossPromoWrapper crossPromoWrapper;
	public GameObject[] prefabsParticleEffect;
	public SoundInfo[] sounds;
	public float volumeInEditor = 0.1f;
	public Font fontToStd;
	public Font fontToBold;
	public Font fontToCounter;

	[HideInInspector]
	public static Game instance = null;

	/// <summary>
	/// state is the applied state and nextState the requested one; they differ only until the next
	/// Update.
	/// </summary>
	public static GameState	state { get; protected set; }
	public static GameState nextState { get; protected set; }

	
	// Awake
	public void Awake()
	{

		instance = this;

		screenOverlay = (ScreenOverlay)GetComponent(typeof(ScreenOverlay));

		// create savegames folder if not exist
		if( Application.isEditor && !Directory.Exists(Application.dataPath + "/../Savegames/") )
			Directory.CreateDirectory(Application.dataPath + "/../Savegames/");

		// destroy mainCameraScripts on awake
		Destroy(GameObject.Find("MainCamera").GetComponent(typeof(HUDFPS)));

		// Store texts are looked up through LocaManager.GetString.
		Store.IngameStore.LocaCallback = LocaManager.GetString;

		// Starting at undef with nextState start makes the first Update run the transition into
		// start, which places the camera and notifies HUD.
		state = GameState.undef;
		nextState = GameState.start;
	}

	// Start
	public void Start()
	{
		Handheld.StopActivityIndicator();

		// crosspromotion video - init wrapping class
		crossPromoWrapper.Init();
		clearOverlay = true;
		// Seconds for Update to count down before it tells the overlay to fade out.
		overlayCounter = 1f;
	}

	void OnApplicationPause(bool _pause)
	{
		Debug.Log("Game: _pause() " + _pause);
		// Progress is saved on pause only while in play.
		if(  _pause && state == GameState.ingame )
			Savegame.Save();
	}

	// OnDestroy
	void OnDestroy()
	{
	}


	// Update
	void Update()
	{
		// set next state
		if(  state != nextState )
		{
			// game state transition
			if(  state == GameState.ingame )
				Savegame.Save();

			if(  nextState == GameState.ingame )
			{
				// state is already ingame while Savegame.StartGame runs; if it returns false, the
				// tutorial state is applied again from Tutorial.actState.
				state = GameState.ingame;
				if(  !Savegame.StartGame() )
					Tutorial.SetState(Tutorial.actState);
			}
			else if(  nextState == GameState.start )
			{
				// state before - move camera to main position (GameState.start) (not needed when state = GameState.undef)
				CamControl.SetStartPosition();
			}

			state = nextState;
			HUD.OnGameStateChanged(state);
		}

		// game start
		if(  clearOverlay )
		{
			// After the countdown the overlay fades once and clearOverlay stops further checks.
			if(  overlayCounter > 0 )
				overlayCounter -= Time.deltaTime;
			else
			{
				ScreenOverlay fo = instance.GetComponent<ScreenOverlay>();
				if(  fo != null )
					fo.FadeOut(true);
				clearOverlay = false;
			}
		}

		// LoadLevel is waiting for the overlay to fade out
		if(  waitForLoadLevel && screenOverlay.GetAlpha() > 0.999f)
		{
			waitForLoadLevel = false;
		}

		if(  Input.GetKeyDown(KeyCode.Menu ) )
		{
		}
	}

	// change game state
	public static void SetNextState(GameState _state)
	{
		nextState = _state;
		if(  _state == GameState.ingame )
			Store.IngameStoreUI.ShowStartButton(false);
	}

	// allow user interaction (f.i. baby sounds)
	public static void SetInteractionAllowed(bool _allowed)
	{
		instance.interactionAllowed = _allowed;
	}
	// is user interaction allowed? (f.i. baby sounds)
	public static bool GetInteractionAllowed()
	{
		return instance.interactionAllowed;
	}

	// return the path to a binary file
	public static string GetPath(string fileName)
	{
		// Application.isEditor instead of Debug.isDebugBuild, seems to be more reliable
		// and it let this function work, when testing in Unity Editor
		if(  Application.isEditor )
			return Application.dataPath + "/../Savegames/" + fileName;
		// On a device, files go to the persistent data folder; in the editor they go to the
		// Savegames folder next to Assets that Awake creates.
		return Application.persistentDataPath + "/" + fileName;
	}


	// instantiate a new particle effect with _name given in parameter list
	public static GameObject InstantiateParticleEffect(string _name)
	{
		// Finds a prefab by exact name and returns a new instance of it; an empty or unknown name
		// returns null.
		if(  _name.Length <= 0 )
			return null;
		for( int i = 0; i < instance.prefabsParticleEffect.Length; ++i )
		{
			if( _name.CompareTo(instance.prefabsParticleEffect[i].name) == 0 )
				 return Instantiate(instance.prefabsParticleEffect[i]);
		}
		Debug.Log("ParticleEffect" + _name + " not found!: ");
		return null;
	}

	public static Vector2 WorldToScreenPoint(Vector3 _pos)
	{
		// Unity screen y grows upward; flipping it against realHeight gives GUI coordinates with y
		// growing downward.
		Vector2 point = Camera.main.WorldToScreenPoint(_pos);
		point.y = GuiScaling.realHeight - point.y;
		return point;
	}

	public static Vector2 WorldToScaledScreenPoint(Vector3 _pos)
	{
		Vector2 point = WorldToScreenPoint(_pos);
		point.x /= GuiScaling.factor;
		point.y /= GuiScaling.factor;
		return point;
	}

	public static Vector2 WorldToScaledScreenPoint(Vector3 _pos, Texture2D _tex)
	{
		Vector2 point = WorldToScreenPoint(_pos);
		point.x /= GuiScaling.factor;
		point.y /= GuiScaling.factor;
		// Subtracting half the texture size gives the top-left corner for drawing the texture
		// centred on the point; e.g. a 64x64 texture at (200,100) starts at (168,68).
		point.x -= _tex.width * 0.5f;
		point.y -= _tex.height * 0.5f;
		return point;
	}

	public static AudioSource GetAudio()
	{
		return instance.GetComponent<AudioSource>();
	}
	
	// play button sound
	public static void PlayButtonSound()
	{
		PlaySound(SoundType.btnStd);
	}
	// play a sound by type
	public static void PlaySound(SoundType _type)
	{
		// Every entry with a matching type plays one random clip, so duplicate entries play
		// several clips; an empty clip list logs an error and ends the search.
		for(int i = 0; i < instance.sounds.Length; ++i)
		{
			if( instance.sounds[i].type != _type )
				continue;

			if(  instance.sounds[i].sounds == null || instance.sounds[i].sounds.Length <= 0 )
			{
				Debug.LogError("PlayButtonSound - sound list error " + _type.ToString());
				return;
			}
			instance.GetComponent<AudioSource>().PlayOneShot(instance.sounds[i].sounds[UnityEngine.Random.Range(0, instance.sounds[i].sounds.Length)]);
		}
	}
	
	public void OnGetFocus()
	{
		FocusManager.ReleaseFocus(null);
	}


	public static void EnableParticleEmission(ParticleSystem _system, bool _enable)
	{
		var em = _system.emission;
		em.enabled = _enable;
	}
	public static void SetParticleEmissionRate(ParticleSystem _system, float _rate)
	{
		var em = _system.emission;
		// rate is a MinMaxCurve struct copy, so it is assigned back to make the change take
		// effect.
		var rate = em.rate;
		rate.constantMax = _rate;
		em.rate = rate;
	}

	public static void AddCoins(int _value)
	{
		// Adds to the store balance, reports the amount to ActionCounter and plays the coin sound.
		Store.IngameStore.AddCoins(_value);
		ActionCounter.OnMoney(_value);
		PlaySound(SoundType.coins);
	}

	public static Font GetFont(Font _font)
	{
		// Maps the inspector fonts to FontManager fonts; any other font yields the standard font.
		if (_font == instance.fontToCounter)
			return FontManager.fontCounter;
		if (_font == instance.fontToBold)
			return FontManager.fontBold;
		return FontManager.fontStd;
	}
}
