/*
 * Decides whether the configured seasonal event is active for the current date. Start fixes
 * actDate from the inspector override or the system clock. UpdateDate replaces it with the system
 * date when the day field changes. IsSeasonActive compares it with seasonYear and the Easter
 * start.
 */
using UnityEngine;
using System;

[Serializable]
public class GameTime
{
	public int year;
	public int month;
	public int day;

	public GameTime()
	{	
	}

	public GameTime(DateTime _time)
	{
		year	= _time.Year;
		month	= _time.Month;
		day		= _time.Day;
	}

	public GameTime(GameTime _time)
	{
		year	= _time.year;
		month	= _time.month;
		day		= _time.day;		
	}
}


public class SeasonManager : MonoBehaviour 
{
	public GameTime	overrideDate;
	public bool		useOverrideDate;
	public Season	season;

	public int		seasonYear			= 2013;
	public int		monthStartEaster	= 4;
	public int		dayStartEaster		= 19;

	public static GameTime		actDate	{get; protected set;}

	private static SeasonManager	instance;

	private void Start()
	{
		instance = this;
		actDate = useOverrideDate ? new GameTime(overrideDate) : new GameTime(DateTime.Now);
	}
	
	private void Update()
	{
	}

	public static void UpdateDate()
	{
		GameTime newTime = new GameTime(DateTime.Now);

		if( actDate == null || newTime.day != actDate.day )
		{
			actDate = newTime;
		}
	}

	public static bool IsSeasonActive(Season _season)
	{
		if( instance.season != _season )
		{
			return false;
		}

		switch( _season )
		{
			case Season.christmas:
				// Active in any year after seasonYear, otherwise only in December.
				return actDate.year > instance.seasonYear || actDate.month >= 12;

			case Season.easter:
				// Compares year, then month, then day; with the defaults, 2013-04-18 is false and
				// 2013-04-19 is true.
				if( actDate.year > instance.seasonYear )
				{
					return true;
				}
				else if( actDate.year < instance.seasonYear )
				{
					return false;
				}

				if( actDate.month > instance.monthStartEaster )
				{
					return true;
				}
				else if( actDate.month < instance.monthStartEaster )
				{
					return false;
				}

				return actDate.day >= instance.dayStartEaster;

			default:
				// Any other selected season counts as active.
				return true;
		}
	}
}
