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

	public Play(string _dataDir = null)
	{
		dataDir = _dataDir ?? Path.Combine(runRoot, Guid.NewGuid().ToString("N"));
		Capture(() => { session = new HostSession(dataDir); return ""; });
		Engine.Seed(1);
	}

	// runs the lines and returns what they printed, the game's log included
	public string Run(params string[] _lines)
	{
		return Capture(() => string.Concat(_lines.Select(l => session.Execute(l))));
	}

	string Capture(Func<string> _f)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try { w.Write(_f()); }
		finally { Console.SetOut(old); }
		log += w.ToString();
		return w.ToString();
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
}
