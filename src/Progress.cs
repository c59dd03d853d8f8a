/*
 * Keeps the player's level and XP as statics, persisted through Savegame as "xp|level". AddXP adds
 * XP and handles a level-up with sound, analytics, popup and shop updates. It then refreshes the
 * visibleXp fraction and spawns a FlyingXP label. The static methods work through instance, so
 * Awake must have run before AddXP or SetSaveData.
 */
using UnityEngine;
using System;

public class Progress : ISavedata
{
	/// <summary>
	/// Fraction from 0 to 1 of progress toward the next level, recomputed after each XP change and
	/// after loading.
	/// </summary>
	public static float visibleXp = 0;

	public	float			barFillTime;
	public	float			barClearTime;

	public	GUIStyle		styleStar;
	public	GUIStyle		styleMoney;

	public	float			timeFlyingXP;
	public	float			offsetFlyingXP;
	public	float			wayFlyingXP;

	public	GUIStyle		styleLevel;
	public	Vector2			offsetLevel;
	public	GUIStyle		styleGiftCounter;
	public	Vector2			offsetGiftCounter;
	public	GUIStyle		styleProgressCounter;
	public	Vector2			offsetProgressCounter;

	public	AudioClip		soundLevelUp;
	public	AudioClip		soundXP;
	public	float			maxSizeFactor;

	private	float			bellCounter;

	private	float			barFillSpeed;

	/// <summary>
	/// XP gained since the last GetAndResetTrackXP call.
	/// </summary>
	private int				trackXP;


	public 	static int 		level						{get; protected set;}
	public 	static int 		xp							{get; protected set;}
	public 	static float 	progress					{get; protected set;}


	private	static Progress	instance;


	//constructors/destructors:

	private void Awake()
	{
		instance = this;

		Savegame.AddClass(this);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}


	public static void AddXP(int _xp)
	{
		if( _xp == 0 )
		{
			return;
		}
		
	// create flying xp
		GameObject objXp = new GameObject();
		FlyingXP flyingXp = (FlyingXP)objXp.AddComponent(typeof(FlyingXP));
		
		Vector2 pos = Game.WorldToScreenPoint(Vector3.zero);
		pos.y += instance.offsetFlyingXP;

	// add xp and check for level adv
		xp += _xp;
		instance.trackXP += _xp;

		// At most one level is gained per call; any XP left above the next threshold stays in xp.
		if( xp >= instance.GetXpForLevel(level + 1) )
		{
			xp -= instance.GetXpForLevel(level + 1);
			
			++level;

			// True when the coming level is below 20, a multiple of 10, or a multiple of 5 below
			// 50. Reaching 24 (next 25) qualifies; reaching 53 (next 54) does not.
			if( level + 1 < 20 || (level + 1) % 10 == 0 || ((level + 1) % 5 == 0 && level + 1 < 50) )
			{
				// Minutes to two decimals: a totalPlayTime of 150 gives round(250) * 0.01 = 2.5.
				float fPlayed = Mathf.Round(DayManager.totalPlayTime / 0.6f) * 0.01f;
				FlurryHandler.LogEvent("Level " + (level + 1), "playedMinutes", fPlayed.ToString());
				Tutorial.OnAction(ActionType.levelUp, AnimalType.none);
				DecoShop.UpdateNew ();
			}

			HUD.SetNewsItemIcons(DecoShop.GetNewItemsForLevel(level));
			HUD.ShowPopup(PopupType.levelup);
			
			instance.GetComponent<AudioSource>().PlayOneShot(instance.soundLevelUp);
		}
		else
		{
			instance.GetComponent<AudioSource>().PlayOneShot(instance.soundXP);
		}

	// setup steps
		visibleXp = Mathf.Clamp01((float)xp / instance.GetXpForLevel(level + 1));

		flyingXp.Setup(_xp, pos, instance.wayFlyingXP, instance.timeFlyingXP, instance.styleStar);
	}

	private int GetXpForLevel(int _level)
	{
		// Level 1 needs 60, level 2 needs 75, and level 10 needs 555.
		return 55 + 5 * _level * _level;
	}

	//savegame:

	public override string GetSaveData()
	{
		string strRes = string.Empty;
		strRes += xp.ToString();
		strRes += "|";
		strRes += level.ToString();
		return strRes;
	}

	public override void SetSaveData(char _version, string _in)
	{		
		// A new game ('\0') or an empty string leaves level, xp and visibleXp untouched.
		if( _version == 0 || string.IsNullOrEmpty(_in) )
		{
			return;
		}
		
		switch( _version )
		{
			case '1':
				string[] arValues = _in.Split('|');
		
				xp = Convert.ToInt32(arValues[0]);
				level = Convert.ToInt32(arValues[1]);

				if( arValues.Length > 2 )
				{
					// An optional third field is credited to the store as coins when it is
					// positive.
					int lastCoins = Convert.ToInt32(arValues[2]);
					if( lastCoins > 0 )
					{
						Store.IngameStore.AddCoins(lastCoins);
					}
				}

				break;
		}

		visibleXp = Mathf.Clamp01((float)xp / instance.GetXpForLevel(level + 1));
	}


	public int GetAndResetTrackXP()
	{
		int res = trackXP;
		trackXP = 0;
		return res;
	}
}
