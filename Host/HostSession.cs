// The host's part (stands in for Unity's player): one run of the game, driven by text commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs one simulated player session. The constructor writes the statics of Engine, Input, Screen
/// and Application and then loads a scene. Each Execute call then turns one text command into a
/// number of fixed-length engine frames, or into a text report about what is on screen.
/// </summary>
public class HostSession
{
	/// <summary>
	/// Each simulated frame moves game time on by this amount, so time-based commands turn seconds
	/// into frames with it: wait 2 gives 60 frames.
	/// </summary>
	public const float frameTime = 1f / 30f;
	public static readonly string root = FindRoot();
	public bool quit { get; private set; }

	/// <summary>
	/// Last pointer position. It is kept across frames and commands, so frames without touches
	/// still report where the finger last was as the mouse position.
	/// </summary>
	Vector2 mouse;

	// a fresh start of the player: data folder, engine settings, scenes 0..3, scene _scene loaded
	public HostSession(string _dataDir, int _scene = 0)
	{
		Directory.CreateDirectory(_dataDir);
		// This runs after the folder exists. Taking the full path makes a relative data folder
		// independent of later changes to the working directory.
		Application.persistentDataPath = Path.GetFullPath(_dataDir);
		// This runs before the engine reset and the scene load, so the game's static fields are
		// restored before any game code of this session runs. The first session only records them.
		ResetStatics();
		Engine.Reset();
		Engine.resourcesRoot = root;
		// Layers 8 and 9 come from the constants in Scenes, so the clickable and item colliders
		// that the builders create resolve to these names.
		Engine.layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "clickable", Scenes.layerClick }, { "item_reciever", Scenes.layerItem }, { "shadow", 10 } };
		// The screen is fixed at 1024x768. The y-flip in Pos and in the where command depends on
		// this height.
		Screen.width = 1024;
		Screen.height = 768;
		QualitySettings.names = new[] { "low", "medium", "high" };
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Scenes.Register();
		// Scenes must be registered first, because this builds the requested scene through its
		// registered builder.
		Engine.LoadScene(_scene);
	}

	// runs one command line; returns what it prints (the game's log goes to standard output)
	public string Execute(string _line)
	{
		// This splits on any whitespace and drops empty pieces, so repeated spaces or tabs between
		// arguments do no harm. A missing argument throws from the array index or from float
		// parsing, and the exception leaves this method.
		string[] a = _line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0)
			return "";
		switch (a[0])
		{
		case "tap":
			Tap(Pos(a, 1));
			break;
		case "drag":
			Drag(Pos(a, 1), Pos(a, 3));
			break;
		case "pinch":
			Pinch(F(a[1]));
			break;
		case "key":
			// Key names are parsed case-insensitively, so "key escape" matches KeyCode.Escape. The
			// key is passed in both key arrays for exactly one frame, then cleared before one more
			// idle frame.
			KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), a[1], true);
			Input.SetKeys(new[] { k }, new[] { k });
			Frame(new Touch[0], false, false, false);
			Input.SetKeys(new KeyCode[0], new KeyCode[0]);
			Idle(1);
			break;
		case "click":
			// This takes the first matching object that has an enabled, interactable Button and
			// invokes its listeners directly, with no pointer input. Three idle frames then let
			// the game react.
			Button b = Find(a[1]).Select(g => g.GetComponent<Button>()).FirstOrDefault(x => x != null && x.enabled && x.interactable);
			if (b == null)
				return "no button " + a[1] + "\n";
			b.onClick.Invoke();
			Idle(3);
			break;
		case "wait":
			// Seconds become whole frames: wait 0.5 gives 15 frames, and anything under half a
			// frame gives none.
			Idle(Mathf.RoundToInt(F(a[1]) / frameTime));
			break;
		case "pause":
		case "resume":
			// The pause is delivered straight to the game without running a frame.
			Engine.SendApplicationPause(a[0] == "pause");
			break;
		case "screen":
			return Listing();
		case "where":
			GameObject o = Find(a[1]).FirstOrDefault();
			if (o == null || Camera.main == null)
				return "no object " + a[1] + "\n";
			Vector3 p = Camera.main.WorldToScreenPoint(o.transform.position);
			// The y value is flipped back to the top-left origin that the input commands use, so
			// the numbers printed here can be passed to tap unchanged.
			return string.Format(CultureInfo.InvariantCulture, "{0} {1:0} {2:0}\n", a[1], p.x, UnityEngine.Screen.height - p.y);
		case "network":
			// Any argument other than "off" turns the network back on.
			Application.internetReachability = a[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			Idle(1);
			break;
		case "quit":
			// a phone pauses an app before it ends
			Engine.SendApplicationPause(true);
			quit = true;
			break;
		default:
			return "unknown command " + a[0] + "\n";
		}
		return "";
	}

	// ---- input: positions in screen pixels, origin top left; Unity's input has its origin bottom left ----

	static float F(string _s) { return float.Parse(_s, CultureInfo.InvariantCulture); }
	/// <summary>
	/// This turns the top-left pixel coordinates at _a[_i] and _a[_i + 1] into Unity's bottom-left
	/// screen space: "tap 100 50" on the 768-pixel screen becomes (100, 718).
	/// </summary>
	static Vector2 Pos(string[] _a, int _i) { return new Vector2(F(_a[_i]), UnityEngine.Screen.height - F(_a[_i + 1])); }
	static Touch T(int _id, Vector2 _pos, Vector2 _delta, TouchPhase _phase) { return new Touch { fingerId = _id, position = _pos, deltaPosition = _delta, phase = _phase }; }

	/// <summary>
	/// Sets the whole input state for one frame, then steps the engine by frameTime. The mouse
	/// follows the first touch, and the button flags are passed through unchanged.
	/// </summary>
	void Frame(Touch[] _touches, bool _down, bool _held, bool _up)
	{
		if (_touches.Length > 0)
			mouse = _touches[0].position;
		Input.touches = _touches;
		Input.mousePosition = mouse;
		Input.SetMouseButton(_down, _held, _up);
		Engine.Frame(frameTime);
	}

	void Idle(int _frames)
	{
		for (int i = 0; i < _frames; i++)
			Frame(new Touch[0], false, false, false);
	}

	/// <summary>
	/// A tap is two frames with no movement between them: the finger touches down with the button
	/// pressed, then lifts with the button released.
	/// </summary>
	void Tap(Vector2 _p)
	{
		Frame(new[] { T(0, _p, Vector2.zero, TouchPhase.Began) }, true, true, false);
		Frame(new[] { T(0, _p, Vector2.zero, TouchPhase.Ended) }, false, false, true);
		Idle(3);
	}

	// one Moved frame per 8 pixels, as a finger moving 240 pixels a second
	void Drag(Vector2 _from, Vector2 _to)
	{
		// A distance of 100 gives 12 Moved frames of about 8.3 pixels each. Distances under 32
		// pixels still get 4 frames.
		int steps = Mathf.Max(4, (int)(Vector2.Distance(_from, _to) / 8f));
		Frame(new[] { T(0, _from, Vector2.zero, TouchPhase.Began) }, true, true, false);
		// Every Moved frame reports the same per-step delta, and the last one lands exactly on _to
		// before the Ended frame.
		for (int i = 1; i <= steps; i++)
			Frame(new[] { T(0, Vector2.Lerp(_from, _to, (float)i / steps), (_to - _from) / steps, TouchPhase.Moved) }, false, true, false);
		Frame(new[] { T(0, _to, Vector2.zero, TouchPhase.Ended) }, false, false, true);
		Idle(3);
	}

	// two fingers around the screen's centre moving apart by _d pixels (together when negative)
	void Pinch(float _d)
	{
		const int steps = 10;
		// The fingers start 100 pixels either side of the centre. With _d 40 the step is 2, so
		// after 10 frames each finger is 20 pixels further out and the gap has grown from 200 to
		// 240.
		Vector2 c = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height) * 0.5f, gap = new Vector2(100f, 0f), step = new Vector2(_d * 0.5f / steps, 0f);
		// The mouse button flags stay false throughout, so a pinch never counts as a mouse press,
		// but the mouse position still follows finger 0.
		Frame(new[] { T(0, c - gap, Vector2.zero, TouchPhase.Began), T(1, c + gap, Vector2.zero, TouchPhase.Began) }, false, false, false);
		for (int i = 1; i <= steps; i++)
			Frame(new[] { T(0, c - gap - step * i, Vector2.zero - step, TouchPhase.Moved), T(1, c + gap + step * i, step, TouchPhase.Moved) }, false, false, false);
		Frame(new[] { T(0, c - gap - step * steps, Vector2.zero, TouchPhase.Ended), T(1, c + gap + step * steps, Vector2.zero, TouchPhase.Ended) }, false, false, false);
		Idle(3);
	}

	// ---- output ----

	static IEnumerable<GameObject> Live() { return Engine.objects.Where(g => g.activeInHierarchy); }

	// active objects by name; "box_skunk_0/eq_food" names an ancestor first
	static IEnumerable<GameObject> Find(string _path)
	{
		string[] names = _path.Split('/');
		// The last name must match the object itself, and the earlier names must match its
		// ancestors, from the nearest upwards.
		return Live().Where(g => g.name == names[names.Length - 1] && Below(g.transform.parent, names, names.Length - 2));
	}

	static bool Below(Transform _t, string[] _names, int _i)
	{
		// Walks up from the parent and uses up one name each time an ancestor matches. Ancestors
		// between matches are skipped, so a/c also finds a/b/c. With a single name, _i starts at
		// -1 and every object with that name matches.
		for (; _i >= 0 && _t != null; _t = _t.parent)
			if (_t.name == _names[_i])
				_i--;
		return _i < 0;
	}

	// the last frame's IMGUI record, then the active Canvas texts and buttons
	static string Listing()
	{
		StringBuilder sb = new StringBuilder();
		// Each IMGUI line gives kind, x, y, width, height and text, with the numbers rounded, in
		// the order they were recorded during the last frame.
		foreach (GuiEntry e in Engine.guiRecord)
			sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1:0} {2:0} {3:0} {4:0} {5}\n", e.kind, e.rect.x, e.rect.y, e.rect.width, e.rect.height, Line(e.text));
		foreach (GameObject g in Live())
		{
			Text t = g.GetComponent<Text>();
			if (t != null && t.enabled)
				sb.Append("Text " + g.name + " " + Line(t.text) + "\n");
			Button b = g.GetComponent<Button>();
			if (b != null && b.enabled)
				sb.Append("Button " + g.name + (b.interactable ? "" : " (disabled)") + "\n");
		}
		return sb.ToString();
	}

	/// <summary>
	/// Null becomes an empty string and newlines are escaped, so every entry stays on one output
	/// line.
	/// </summary>
	static string Line(string _s) { return (_s ?? "").Replace("\n", "\\n"); }

	// ---- start-up ----

	static string FindRoot()
	{
		// Climbs from the executable's folder, then from the working directory, to the first
		// folder that holds Game.csproj. If neither path has one, the working directory is used.
		foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "Game.csproj")))
					return d.FullName;
		return Directory.GetCurrentDirectory();
	}

	// a new session in the same process starts as a new process would: the game's static fields get back the values they had before the first session
	static List<KeyValuePair<FieldInfo, object>> firstValues;

	static void ResetStatics()
	{
		// The first call only records values. It forces each class constructor to run so that
		// field initializers have set their values, then stores every static field that is neither
		// const nor readonly. Open generic types and compiler-generated types are skipped.
		if (firstValues == null)
		{
			firstValues = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in typeof(Game).Assembly.GetTypes())
				if (!t.ContainsGenericParameters && !t.IsDefined(typeof(CompilerGeneratedAttribute), false))
				{
					RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly)
							firstValues.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
				}
			return;
		}
		// Arrays are restored as shallow clones, and collections are rebuilt through their
		// collection-taking constructor, so a session's changes to them never reach the recorded
		// values. All other values are assigned back as they are, references included.
		foreach (KeyValuePair<FieldInfo, object> v in firstValues)
			v.Key.SetValue(null, v.Value is Array a ? a.Clone() : v.Value is ICollection c ? Activator.CreateInstance(v.Value.GetType(), c) : v.Value);
	}
}
