using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// a run of the host for a test: its own data folder, commands fed as the host reads them
public class Play
{
	public HostSession session;
	public string dataDir;
	public string log = "";
	static readonly string runRoot = NewRoot();

	static string NewRoot()
	{
		string root = Path.Combine(Path.GetTempPath(), "parktest");
		if (Directory.Exists(root))
			Directory.Delete(root, true);
		return root;
	}

	public Play(string _dataDir = null, int _scene = 0)
	{
		dataDir = _dataDir ?? Path.Combine(runRoot, Guid.NewGuid().ToString("N"));
		Call(() => session = new HostSession(dataDir, _scene));
		Engine.Seed(1);
	}

	// runs the lines and returns what they printed, the game's log included
	public string Run(params string[] _lines)
	{
		return Call(() => Console.Write(string.Concat(_lines.Select(l => session.Execute(l)))));
	}

	// runs a call of the game's code between frames; returns its log, which is kept with the run's
	public string Call(Action _a)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { _a(); }
		finally { Console.SetOut(old); }
		log += w.ToString();
		return w.ToString();
	}

	public void Tap(string _gui, float _wait = 1f)
	{
		Run("tap " + Gui(_gui), "wait " + _wait);
	}

	// the screen position of an object, or of the GUI entry with that text, as "X Y"
	public string Where(string _name)
	{
		string w = session.Execute("where " + _name);
		return string.Join(" ", w.Split(' ').Skip(w.Split(' ').Length - 2)).Trim();
	}

	public string Gui(string _text)
	{
		GuiEntry e = Engine.guiRecord.LastOrDefault(g => g.text == _text);
		Assert.True(e != null, "nothing drawn as " + _text);
		return ((int)(e.rect.x + e.rect.width / 2)) + " " + ((int)(e.rect.y + e.rect.height / 2));
	}

	// from the start to play: the intro runs, the start screen's play button is tapped
	public Play ToPlay()
	{
		Run("wait 8");
		Run("tap " + Gui("hud_start_play"), "wait 2");
		Assert.Equal(Game.GameState.ingame, Game.state);
		return this;
	}

	public static AnimalBox Box(int _i)
	{
		return ParkManager.instance.houses[0].boxes[_i];
	}

	// screen positions of box 1's <name>_0 and <name>_1: x0 y0 x1 y1
	public int[] Pair(string _name)
	{
		return (Where("box_squirrel_1/" + _name + "_0") + " " + Where("box_squirrel_1/" + _name + "_1")).Split(' ').Select(int.Parse).ToArray();
	}

	// box 0's animal gets water, litter and its bandage: it is healthy now
	public void Care()
	{
		Tap("hud_btn_back");
		Run("tap " + Where("box_squirrel_0"), "wait 3");
		Run("drag " + Gui("item_water") + " " + Where("box_squirrel_0/eq_water"), "wait 1");
		Run("drag " + Gui("item_litter") + " " + Where("box_squirrel_0/eq_litter"), "wait 1");
		Tap("tab_med");
		Run("drag " + Gui("item_bandage") + " " + Where("box_squirrel_0/animal_squirrel(Clone)"), "wait 1");
		Assert.True(ParkManager.AnimalReadyForAdoption(Box(0).animal));
	}

	// box 1, emptied by the tutorial's adoption, is entered, swept and hosed both ways
	public void Clean()
	{
		Tap("hud_btn_back");
		Run("tap " + Where("box_squirrel_1"), "wait 3");
		int[] l = Pair("litter"), d = Pair("dirt");
		Run($"drag {l[0] - 60} {l[1]} {l[2] + 50} {l[3]}", "wait 1", $"drag {d[0] - 60} {d[1]} {d[2] + 50} {d[3]}", "wait 1", $"drag {d[2] + 50} {d[3]} {d[0] - 60} {d[1]}", "wait 1");
	}

	// a new game's tutorial played through the screen up to the adoption's yes: the level-up popup is up
	public Play ToLevelup()
	{
		ToPlay();
		Tap("hud_tutor_close");
		Tap("hud_tutor_close");
		Run("drag " + Gui("item_food") + " " + Where("box_squirrel_0/eq_food"), "wait 2");
		Tap("hud_tutor_close");
		Run("tap " + Where("box_squirrel_0/clipboard"), "wait 2");
		Tap("hud_close", 2f);
		Tap("hud_tutor_close");
		Tap("hud_btn_transporter", 5f);
		Tap("hud_close", 4f);
		Tap("hud_tutor_close");
		Tap("hud_btn_zoo");
		Tap("hud_adoption_yes");
		return this;
	}

	// the tutorial to its end; box 1 is left empty and dirty
	public Play Tutored()
	{
		ToLevelup();
		Tap("hud_close");
		Tap("hud_tutor_close");
		Assert.False(Tutorial.isActive);
		return this;
	}
}
