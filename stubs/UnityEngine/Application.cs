// Stand-in for the Unity engine: Application, Screen, Time, Debug, PlayerPrefs, Resources, QualitySettings, SystemInfo, Handheld, Android bridge
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>
		/// Always false here, so callers take the player path, whereas Unity gives true when
		/// running in the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "persistent");
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void OpenURL(string _url) { Debug.Log("OpenURL: " + _url); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; internal set; }

		internal static void Advance(float _dt)
		{
			deltaTime = _dt;
			time += _dt;
			unscaledTime += _dt;
			frameCount++;
		}
		internal static void Reset()
		{
			deltaTime = time = unscaledTime = 0;
			frameCount = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object _message) { Console.Out.WriteLine(_message == null ? "Null" : _message.ToString()); }
		public static void LogWarning(object _message) { Console.Out.WriteLine("Warning: " + _message); }
		public static void LogError(object _message) { Console.Out.WriteLine("Error: " + _message); }
	}

	// kept as a JSON table of "i:", "f:" or "s:" prefixed values in <persistentDataPath>/playerprefs.json
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
		internal static void Load()
		{
			loadedFrom = Application.persistentDataPath;
			values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}
		static Dictionary<string, string> table
		{
			get
			{
				if (values == null || loadedFrom != Application.persistentDataPath)
					Load();
				return values;
			}
		}
		static string Get(string _key, string _type)
		{
			string v;
			return table.TryGetValue(_key, out v) && v.StartsWith(_type) ? v.Substring(2) : null;
		}
		/// <summary>
		/// Every set writes the whole file at once, whereas Unity keeps changes in memory until
		/// `Save` is called or the application quits.
		/// </summary>
		static void Set(string _key, string _value) { table[_key] = _value; Save(); }

		public static bool HasKey(string _key) { return table.ContainsKey(_key); }
		public static int GetInt(string _key, int _default = 0) { string v = Get(_key, "i:"); return v == null ? _default : int.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string _key, string _default = "") { return Get(_key, "s:") ?? _default; }
		public static void SetInt(string _key, int _value) { Set(_key, "i:" + _value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string _key, string _value) { Set(_key, "s:" + _value); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(table));
		}
	}

	public static class Resources
	{
		public static Object Load(string _path)
		{
			if (Engine.resourcesRoot == null)
				return null;
			foreach (string dir in Directory.GetDirectories(Engine.resourcesRoot, "Resources", SearchOption.AllDirectories))
				foreach (string ext in new[] { ".xml", ".txt" })
				{
					string f = Path.Combine(dir, _path + ext);
					if (File.Exists(f))
						return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(_path) };
				}
			return null;
		}
		public static T Load<T>(string _path) where T : Object { return Load(_path) as T; }
	}

	public static class QualitySettings
	{
		public static string[] names { get; set; } = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static void SetQualityLevel(int _index)
		{
			// Only logs and changes no setting, whereas Unity switches to that quality level.
			Debug.Log("QualitySettings.SetQualityLevel: " + _index + " (" + names[_index] + ")");
		}
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle _style) { Debug.Log("Handheld.SetActivityIndicatorStyle: " + _style); }
		public static void StartActivityIndicator() { Debug.Log("Handheld.StartActivityIndicator"); }
		public static void StopActivityIndicator() { Debug.Log("Handheld.StopActivityIndicator"); }
	}

	// Android bridge: only java.util.Locale.getDefault().toString() answers (this machine's culture as ll_CC)
	public class AndroidJavaObject : IDisposable
	{
		internal string className;
		public AndroidJavaObject(string _className, params object[] _args) { className = _className; }
		public void Dispose() { }
		public T Call<T>(string _method, params object[] _args)
		{
			if (className == "java.util.Locale" && _method == "toString" && typeof(T) == typeof(string))
				return (T)(object)CultureInfo.CurrentCulture.Name.Replace('-', '_');
			return default(T);
		}
		public void CallStatic(string _method, params object[] _args) { }
		public T CallStatic<T>(string _method, params object[] _args)
		{
			if (className == "java.util.Locale" && _method == "getDefault" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject("java.util.Locale");
			return default(T);
		}
		public T GetStatic<T>(string _field) { return default(T); }
		public IntPtr GetRawObject() { return IntPtr.Zero; }
		public IntPtr GetRawClass() { return IntPtr.Zero; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string _className) : base(_className) { }
	}

#pragma warning disable CS8981
	public struct jvalue { }
#pragma warning restore CS8981

	public static class AndroidJNI
	{
		public static IntPtr CallObjectMethod(IntPtr _obj, IntPtr _methodID, jvalue[] _args) { return IntPtr.Zero; }
	}

	public static class AndroidJNIHelper
	{
		public static IntPtr GetMethodID(IntPtr _class, string _name, string _signature) { return IntPtr.Zero; }
		public static jvalue[] CreateJNIArgArray(object[] _args) { return new jvalue[_args.Length]; }
	}
}
