/*
 * Counts player actions per action type and animal type, awards experience for them, and turns the
 * counts into achievement tiers that the player collects for coins. Static entry points raise a
 * shared counter table through the single instance stored in Awake, so Awake must run before any
 * of them. Each then calls CheckAchievements, which marks tiers done, counts uncollected ones and
 * rebuilds the display order. OnShow lays out one row per sorted entry and Draw renders those
 * rows. Pressing a done row requests focus, and OnGetFocus pays the reward. Collected flags and
 * all counters go through GetSaveData and SetSaveData.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ActionInfo
{
	public ActionType type;
	public int xp;
}

[System.Serializable]
public class AchievementInfo
{
	public string loca;
	public ActionType action;
	public AnimalType animal;
	public AchievementCount[] counts;

	[HideInInspector]
	public string title;
}

[System.Serializable]
public class AchievementCount
{
	public int count;
	public int reward;

	[HideInInspector]
	public string text;
	[HideInInspector]
	public bool done;
	[HideInInspector]
	public bool collected;
}

[System.Serializable]
public class AdoptionGold
{
	public AnimalType animal;
	public int gold;
}

[System.Serializable]
public class SortedEntry
{
	public int achievementIndex;
	public int countIndex;

	public SortedEntry(int _achievementIndex, int _countIndex)
	{
		achievementIndex = _achievementIndex;
		countIndex = _countIndex;
	}
}

public class ActionCounter : IScrollableWindow
{
	public ActionInfo[] actions;
	public AchievementInfo[] achievements;
	public AdoptionGold[] adoptionGold;
	public GUIStyle[] stylesBG;
	public GUIStyle styleMoney;
	public GUIStyle styleTitle;
	public AudioClip soundAchievement;

	/// <summary>
	/// Number of tiers that are done but not collected, recounted from zero by every
	/// CheckAchievements call; a rise plays soundAchievement.
	/// </summary>
	public static int numNew { get; protected set; }
	
	private static ActionCounter instance;
	/// <summary>
	/// Indexed [action][animal] and sized numActions by numTypes in Awake. An event for a specific
	/// animal also raises the AnimalType.all column, so an achievement set to all counts across
	/// every type.
	/// </summary>
	private static int[][] count;
	private static int selectedAchievement, selectedIndex;
	private static Rect[] rectsAchievement, rectsTitle, rectsMoney;
	/// <summary>
	/// Display order built by CheckAchievements: done-but-uncollected tiers first, then the highest
	/// collected tier of each achievement, then the first undone tier of each. The rect arrays
	/// built in OnShow share these indices.
	/// </summary>
	private static List<SortedEntry> sortedAchievements;

	void Start()
	{
		// Provisional height, one row per achievement; OnShow recomputes it from the sorted entry
		// count. Example: margin.top 10, fixedHeight 80, margin.bottom 5 and 4 achievements give
		// 10 + 85 * 4 = 350.
		rectGroup = new Rect(0, 0, GuiScaling.scaledWidth, stylesBG[0].margin.top + (stylesBG[0].fixedHeight + stylesBG[0].margin.bottom) * achievements.Length);
		scrolling = 0;

		for (int i = 0; i < achievements.Length; i++)
		{
			achievements[i].title = LocaManager.GetString(achievements[i].loca);
			for (int j = 0; j < achievements[i].counts.Length; j++)
			{
				// Every tier shares one description text and gets its own target inserted, so a
				// tier with count 10 shows "10" in place of %s.
				achievements[i].counts[j].text = LocaManager.GetString(achievements[i].loca + "_DESC").Replace("%s", achievements[i].counts[j].count.ToString());
			}
		}

		Savegame.AddClass(this);

		Store.IngameStore.BuyWithCoinsCallback = OnBuyStoreWithCoins;

		for (int i = 0; i < stylesBG.Length; i++)
		{
			stylesBG[i].font = Game.GetFont(stylesBG[i].font);
		}
		styleMoney.font = Game.GetFont(styleMoney.font);
		styleTitle.font = Game.GetFont(styleTitle.font);
	}

	void Awake()
	{
		instance = this;
		// Allocated here rather than in Start because static callers and SetSaveData index this
		// table.
		count = new int[(int)ActionType.numActions][];
		for (int i = 0; i < (int)ActionType.numActions; i++)
		{
			count[i] = new int[(int)AnimalType.numTypes];
		}
	}

	/// <summary>
	/// Relies on OnShow having sized the rect arrays to the current sorted list. Background style 0
	/// marks pending tiers, 1 done tiers (a button plus a reward label) and 2 collected tiers. The
	/// local count shadows the static table.
	/// </summary>
	public static void Draw(float _fade)
	{
		GUI.color = new Color(1, 1, 1, _fade);
		Rect group = new Rect(instance.rectGroup);
		group.y += instance.scrolling;
		GUI.BeginGroup(group);
		for (int i = 0; i < sortedAchievements.Count; i++)
		{
			AchievementInfo data = instance.achievements[sortedAchievements[i].achievementIndex];
			AchievementCount count = data.counts[sortedAchievements[i].countIndex];

			if (count.collected)
			{
				GUI.Label(rectsAchievement[i], count.text, instance.stylesBG[2]);
			}
			else if (count.done)
			{
				// A click only records which tier was chosen and asks for focus; the coins are
				// paid in OnGetFocus.
				if (GUI.Button(rectsAchievement[i], count.text, instance.stylesBG[1]) && !instance.buttonLocked)
				{
					selectedAchievement = sortedAchievements[i].achievementIndex;
					selectedIndex = sortedAchievements[i].countIndex;
					FocusManager.RequestFocus(instance.gameObject, FocusPriority.aboveScreen);
				}
				GUI.Label(rectsMoney[i], count.reward.ToString(), instance.styleMoney);
			}
			else
			{
				GUI.Label(rectsAchievement[i], count.text, instance.stylesBG[0]);
			}
			GUI.Label(rectsTitle[i], data.title, instance.styleTitle);
		}
		GUI.EndGroup();
		GUI.color = Color.white;
	}

	/// <summary>
	/// The collected check keeps a second focus on the same tier from paying twice. Focus is
	/// released either way.
	/// </summary>
	public void OnGetFocus()
	{
		if (!achievements[selectedAchievement].counts[selectedIndex].collected)
		{
			achievements[selectedAchievement].counts[selectedIndex].collected = true;
			Tutorial.OnAction(ActionType.collectAchievement, AnimalType.none);
			Game.AddCoins(achievements[selectedAchievement].counts[selectedIndex].reward);
			Game.PlaySound(SoundType.diamonds);
		}
		FocusManager.ReleaseFocus(gameObject);
	}

	public static void OnAction(ActionType _action, AnimalType _type)
	{
		OnAction(_action, _type, 1);
	}

	public static void OnAction(ActionType _action)
	{
		OnAction(_action, AnimalType.none, 1);
	}

	/// <summary>
	/// _factor scales only the experience; every counter still rises by exactly one.
	/// </summary>
	public static void OnAction(ActionType _action, AnimalType _type, float _factor)
	{
		Debug.Log("Action: " + _action.ToString());
		FlurryHandler.LogEvent(_action.ToString(), "animal", _type.ToString());

		count[(int)_action][(int)_type]++;

		Tutorial.OnAction(_action, _type);

		// With AnimalType.none only the none column rises; with a specific type, both that column
		// and the all column rise.
		if (_type != AnimalType.none)
		{
			count[(int)_action][(int)AnimalType.all]++;
		}

		instance.SetXP(_action, _factor);
		CheckAchievements(true);

		// Care actions are also reported to DayManager.
		switch (_action)
		{
			case ActionType.giveFood:
			case ActionType.giveWater:
			case ActionType.giveLitter:
			case ActionType.giveMedication:
			case ActionType.cleanBox:
				DayManager.OnRelevantAction();
				break;
		}
	}

	/// <summary>
	/// Uses the first ActionInfo whose type matches; with no match no experience is given. Example:
	/// xp 10 and factor 0.25 give 2.5, which Mathf.Round turns into 2 because halves round to the
	/// even number.
	/// </summary>
	private void SetXP(ActionType _action, float _factor)
	{
		for (int i = 0; i < actions.Length; i++)
		{
			if (actions[i].type == _action)
			{
				Progress.AddXP((int)Mathf.Round(actions[i].xp * _factor));
				break;
			}
		}
	}

	/// <summary>
	/// Adds the amount itself, not one, to the none column of earnMoney.
	/// </summary>
	public static void OnMoney(int _value)
	{
		count[(int)ActionType.earnMoney][(int)AnimalType.none] += _value;
		CheckAchievements(true);
	}

	/// <summary>
	/// When _silent is set, the counters still rise, but nothing is logged, no experience is given
	/// and no achievement check runs.
	/// </summary>
	public static void OnAnimalAccommodation(AnimalInfo _data, bool _silent)
	{
		count[(int)ActionType.animalAccepted][(int)_data.animalType]++;
		count[(int)ActionType.animalAccepted][(int)AnimalType.all]++;

		if (!_silent)
		{
			FlurryHandler.LogEvent("AnimalAccommodation", "animal", _data.animalType.ToString());
			instance.SetXP(ActionType.animalAccepted, 1);

			CheckAchievements(true);
		}
	}

	public static void OnAnimalAdoption(Animal _animal)
	{
		FlurryHandler.LogEvent("AnimalAdoption", "animal", _animal.type.ToString());
		count[(int)ActionType.animalAdopted][(int)_animal.type]++;
		count[(int)ActionType.animalAdopted][(int)AnimalType.all]++;
		// Only the first adoptionGold entry for the animal's type pays; a type with no entry gives
		// no coins.
		for (int i = 0; i < instance.adoptionGold.Length; i++)
		{
			if (instance.adoptionGold[i].animal == _animal.type)
			{
				Game.AddCoins(instance.adoptionGold[i].gold);
				break;
			}
		}
		Tutorial.OnAction(ActionType.animalAdopted, _animal.type);

		instance.SetXP(ActionType.animalAdopted, 1);

		CheckAchievements(true);
	}

	/// <summary>
	/// Layout: per achievement one "1-" or "0-" per tier, achievements joined by '|'; then '&amp;'
	/// and, per action, the per-animal counts joined by '|', actions joined by '&amp;'. Example:
	/// tiers (collected, not) and (not) give "1-0-|0-&amp;" followed by the counts. Done flags are
	/// not stored; CheckAchievements rebuilds them from the counts.
	/// </summary>
	public override string GetSaveData()
	{
		string savestring = string.Empty;
		for (int i = 0; i < achievements.Length; i++)
		{
			for (int j = 0; j < achievements[i].counts.Length; j++)
			{
				savestring += achievements[i].counts[j].collected ? "1-" : "0-";
			}
			if (i + 1 < achievements.Length)
			{
				savestring += '|';
			}
		}
		savestring += '&';
		for (int i = 0; i < (int)ActionType.numActions; i++)
		{
			for (int j = 0; j < (int)AnimalType.numTypes; j++)
			{
				savestring += count[i][j];
				if (j + 1 < (int)AnimalType.numTypes)
				{
					savestring += '|';
				}
			}
			if (i + 1 < (int)ActionType.numActions)
			{
				savestring += '&';
			}
		}
		return savestring;
	}

	public override void SetSaveData(char _version, string _in)
	{
		// A version of 0 or an empty string keeps the defaults and only rebuilds done flags and
		// the sort order.
		if (_version == 0 || string.IsNullOrEmpty(_in))
		{
			CheckAchievements(true);
			return;
		}

		string[] entries = _in.Split('&');
		if (entries.Length > 0)
		{
			string[] achievementEntries = entries[0].Split('|');
			for (int i = 0; i < achievementEntries.Length; i++)
			{
				// Entries beyond the configured achievements or tiers are ignored. The empty piece
				// after each trailing '-' is skipped by the empty check.
				if (i < achievements.Length && !string.IsNullOrEmpty(achievementEntries[i]))
				{
					string[] achievementData = achievementEntries[i].Split('-');
					for (int j = 0; j < achievementData.Length; j++)
					{
						if (j < achievements[i].counts.Length && !string.IsNullOrEmpty(achievementData[j]))
						{
							achievements[i].counts[j].collected = achievementData[j][0] == '1';
						}
					}
				}
			}

			// Section i + 1 fills counter row i, in the same order GetSaveData wrote it.
			// Convert.ToInt32 throws FormatException on a non-numeric entry.
			for (int i = 0; i < entries.Length - 1; i++)
			{
				string[] actionEntries = entries[i + 1].Split('|');
				for (int j = 0; j < actionEntries.Length; j++)
				{
					count[i][j] = System.Convert.ToInt32(actionEntries[j]);
				}
			}
		}
		CheckAchievements(true);
	}

	/// <summary>
	/// A tier becomes done once the counter for its action and animal reaches its count, and this
	/// method never clears done again. Example: tiers 5, 10 and 25 with a counter of 12 mark the
	/// first two done. With _sort false, only flags and numNew change.
	/// </summary>
	public static void CheckAchievements(bool _sort)
	{
		int prevNew = numNew;
		numNew = 0;
		if (_sort)
		{
			sortedAchievements = new List<SortedEntry>();
		}
		for (int i = 0; i < instance.achievements.Length; i++)
		{
			for (int j = 0; j < instance.achievements[i].counts.Length; j++)
			{
				if (!instance.achievements[i].counts[j].done && count[(int)instance.achievements[i].action][(int)instance.achievements[i].animal] >= instance.achievements[i].counts[j].count)
				{
					instance.achievements[i].counts[j].done = true;
				}

				if (instance.achievements[i].counts[j].done && !instance.achievements[i].counts[j].collected)
				{
					numNew++;
				}
			}
		}
		// Collecting lowers numNew, so it plays no sound; only a newly reached tier does.
		if (numNew > prevNew)
		{
			instance.GetComponent<AudioSource>().PlayOneShot(instance.soundAchievement);
		}
		if (!_sort)
		{
			return;
		}
		for (int i = 0; i < instance.achievements.Length; i++)
		{
			for (int j = 0; j < instance.achievements[i].counts.Length; j++)
			{
				if (instance.achievements[i].counts[j].done && !instance.achievements[i].counts[j].collected)
				{
					sortedAchievements.Add(new SortedEntry(i, j));
				}
			}
		}
		// Scans from the highest tier down, so only the latest collected tier of each achievement
		// is listed.
		for (int i = 0; i < instance.achievements.Length; i++)
		{
			for (int j = instance.achievements[i].counts.Length - 1; j >= 0; j--)
			{
				if (instance.achievements[i].counts[j].collected)
				{
					sortedAchievements.Add(new SortedEntry(i, j));
					break;
				}
			}
		}
		// Adds the next unreached tier as the goal. Example: tiers 5, 10 and 25 with the first
		// collected, the second done and the third open yield (i,1) in the first group, (i,0) here
		// above, and (i,2) here.
		for (int i = 0; i < instance.achievements.Length; i++)
		{
			for (int j = 0; j < instance.achievements[i].counts.Length; j++)
			{
				if (!instance.achievements[i].counts[j].done)
				{
					sortedAchievements.Add(new SortedEntry(i, j));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Showing rebuilds the sort order before sizing the rect arrays, so Draw's indices match. Rows
	/// are centred horizontally and stacked by fixedHeight plus margin.bottom. The money and title
	/// rects sit inside each row, offset by their own style margins.
	/// </summary>
	public static void OnShow(bool _show)
	{
		instance.delta = 0;
		instance.enabled = _show;
		if (_show)
		{
			instance.scrolling = 0;
			CheckAchievements(true);
			float yPos = instance.stylesBG[0].margin.top;
			float xPos = (GuiScaling.scaledWidth - instance.stylesBG[0].fixedWidth) * 0.5f;
			instance.rectGroup = new Rect(0, 0, GuiScaling.scaledWidth, instance.stylesBG[0].margin.top + (instance.stylesBG[0].fixedHeight + instance.stylesBG[0].margin.bottom) * sortedAchievements.Count);
			rectsAchievement = new Rect[sortedAchievements.Count];
			rectsMoney = new Rect[sortedAchievements.Count];
			rectsTitle = new Rect[sortedAchievements.Count];
			for (int i = 0; i < sortedAchievements.Count; i++)
			{
				rectsAchievement[i].Set(xPos, yPos, instance.stylesBG[0].fixedWidth, instance.stylesBG[0].fixedHeight);
				yPos += instance.stylesBG[0].fixedHeight + instance.stylesBG[0].margin.bottom;

				rectsMoney[i].Set(rectsAchievement[i].x + instance.styleMoney.margin.left, rectsAchievement[i].y + instance.styleMoney.margin.top, instance.styleMoney.fixedWidth, instance.styleMoney.fixedHeight);
				rectsTitle[i].Set(rectsAchievement[i].x + instance.styleTitle.margin.left, rectsAchievement[i].y + instance.styleTitle.margin.top, instance.styleTitle.fixedWidth, instance.styleTitle.fixedHeight);
			}
		}
	}

	/// <summary>
	/// Reads the animalAccepted counter; AnimalType.all gives the total over all types.
	/// </summary>
	public static int GetNumAnimalsOverall(AnimalType _type)
	{
		return count[(int)ActionType.animalAccepted][(int)_type];
	}

	#region Store callbacks

	/// <summary>
	/// Set as the store's coin-purchase callback in Start. It counts one buyStoreWithCoins action
	/// for each animal type returned, and nothing when the lookup returns null.
	/// </summary>
	public void OnBuyStoreWithCoins(string _animal)
	{
		AnimalType[] types = AnimalData.GetIapAnimals(_animal);
		if (types == null)
			return;

		for (int i = 0; i < types.Length; i++)
		{
			OnAction(ActionType.buyStoreWithCoins, types[i]);
		}
	}

	#endregion
}
