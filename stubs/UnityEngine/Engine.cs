// Stand-in for the Unity engine: the player loop (scenes, lifecycle, frames, coroutines, destroy, instantiate) and the host-side API
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static List<GameObject> all = new List<GameObject>();
		static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static List<GameObject> built;
		static bool cloning;
		static List<Object> toDestroy = new List<Object>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<MonoBehaviour, int> depths = new Dictionary<MonoBehaviour, int>();
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static float fixedTime;
		internal static int pendingScene = -1;
		internal static int guiDepth;

		public static List<GuiEntry> guiRecord = new List<GuiEntry>();
		public static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
		public static string resourcesRoot;
		public static IEnumerable<GameObject> objects
		{
			get { return all.Where(g => !g.destroyed && !g.IsTemplate()).ToArray(); }
		}

		public static void RegisterScene(int _index, Action _builder) { scenes[_index] = _builder; }
		public static void MakeTemplate(GameObject _obj) { _obj.template = true; }
		/// <summary>
		/// This seeds System.Random, so a given seed produces a different sequence from the one
		/// Unity's own generator would give.
		/// </summary>
		public static void Seed(int _seed) { Random.rnd = new System.Random(_seed); }

		public static void Reset()
		{
			all.Clear();
			scenes.Clear();
			built = null;
			toDestroy.Clear();
			coroutines.Clear();
			depths.Clear();
			guiRecord = new List<GuiEntry>();
			pendingScene = -1;
			fixedTime = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Load();
		}

		public static void LoadScene(int _index)
		{
			DestroyObjects(all.Where(g => g.transform.parent == null && !g.keep && !g.destroyed).ToArray());
			built = new List<GameObject>();
			scenes[_index]();
			List<GameObject> list = built;
			built = null;
			foreach (GameObject go in list)
				go.pending = false;
			WakeUp(list);
		}

		public static void SendApplicationPause(bool _paused)
		{
			foreach (MonoBehaviour mb in Live())
				Call(mb, "OnApplicationPause", _paused);
		}

		public static void Frame(float _dt)
		{
			Time.Advance(_dt);
			CallStarts();
			while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				CallAll("FixedUpdate");
				Time.deltaTime = _dt;
			}
			CallAll("Update");
			StepCoroutines();
			foreach (GameObject go in all.ToArray())
				if (!go.destroyed && !go.IsTemplate() && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed && (!(c is Behaviour b) || b.enabled))
							c.Advance(_dt);
			CallAll("LateUpdate");
			guiRecord = new List<GuiEntry>();
			GUI.clickUsed = false;
			int d;
			// OnGUI runs once per frame here, after LateUpdate, with behaviours ordered by the
			// depth each one set on its previous call. Unity instead calls OnGUI once per GUI
			// event, which is usually several times a frame (at least layout and repaint).
			foreach (MonoBehaviour mb in Live().Where(m => FindMethod(m.GetType(), "OnGUI") != null).OrderBy(m => depths.TryGetValue(m, out d) ? d : 0).ToArray())
				if (mb.live)
				{
					guiDepth = depths.TryGetValue(mb, out d) ? d : 0;
					GUI.BeginCall();
					Call(mb, "OnGUI");
					depths[mb] = guiDepth;
				}
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list)
					DestroyNow(o);
			}
			if (pendingScene >= 0)
			{
				int s = pendingScene;
				pendingScene = -1;
				LoadScene(s);
			}
		}

		// ---- object model ----

		internal static void Register(GameObject _go)
		{
			_go.pending = built != null || cloning;
			all.Add(_go);
			if (built != null)
				built.Add(_go);
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject _go)
		{
			return _go.components.OfType<MonoBehaviour>().ToArray();
		}

		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> l = new List<MonoBehaviour>();
			foreach (GameObject go in all.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && mb.live && !mb.destroyed)
							l.Add(mb);
			return l;
		}

		// a per-frame call to every started behaviour that is still live when its turn comes
		static void CallAll(string _name)
		{
			foreach (MonoBehaviour mb in Live())
				if (mb.started && mb.live)
					Call(mb, _name);
		}

		static void CallStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in Live())
					if (!mb.started && mb.live)
					{
						mb.started = true;
						any = true;
						Call(mb, "Start");
					}
			}
		}

		// Awake and OnEnable for objects that come alive, in the order given
		static void WakeUp(List<GameObject> _list)
		{
			foreach (GameObject go in _list)
				if (!go.destroyed && !go.IsTemplate() && go.activeInHierarchy && !go.wasActive)
				{
					go.wasActive = true;
					foreach (Component c in go.components.ToArray())
						Wake(c);
				}
		}

		static void Wake(Component _c)
		{
			if (_c.destroyed)
				return;
			if (_c is MonoBehaviour mb)
			{
				if (!mb.awoken)
				{
					mb.awoken = true;
					Call(mb, "Awake");
				}
				Refresh(mb);
			}
			else
				_c.Activated();
		}

		internal static void Activate(GameObject _go, Component _c)
		{
			if (_go.IsTemplate() || !_go.activeInHierarchy)
				return;
			_go.wasActive = true;
			Wake(_c);
		}

		internal static void RefreshHierarchy(GameObject _go)
		{
			if (_go.IsTemplate() || _go.destroyed)
				return;
			bool now = _go.activeInHierarchy;
			if (now && !_go.wasActive)
				WakeUp(new List<GameObject> { _go });
			else if (!now && _go.wasActive)
			{
				_go.wasActive = false;
				foreach (MonoBehaviour mb in Behaviours(_go))
					Refresh(mb);
			}
			foreach (Transform t in _go.transform.children.ToArray())
				RefreshHierarchy(t.gameObject);
		}

		internal static void Refresh(MonoBehaviour _mb)
		{
			bool should = !_mb.destroyed && _mb.awoken && _mb.enabled && _mb.gameObject.activeInHierarchy && !_mb.gameObject.IsTemplate();
			if (should == _mb.live)
				return;
			_mb.live = should;
			Call(_mb, should ? "OnEnable" : "OnDisable");
		}

		internal static void DestroyLater(Object _obj)
		{
			if (!ReferenceEquals(_obj, null) && !_obj.destroyed && !toDestroy.Contains(_obj))
				toDestroy.Add(_obj);
		}

		internal static void DestroyNow(Object _obj)
		{
			if (ReferenceEquals(_obj, null) || _obj.destroyed)
				return;
			if (_obj is GameObject go)
				DestroyObjects(new[] { go });
			else if (_obj is Component c)
			{
				if (c is Transform)
					Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
				else
				{
					DestroyComponents(new[] { c });
					c.gameObject.components.Remove(c);
				}
			}
			else
				_obj.destroyed = true;
		}

		// as in Unity: every OnDisable, then every OnDestroy, while the objects can still be reached; then they are gone
		static void DestroyObjects(IEnumerable<GameObject> _roots)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in _roots)
				Collect(root, list);
			DestroyComponents(list.SelectMany(g => g.components).ToArray());
			foreach (GameObject go in list)
			{
				go.destroyed = true;
				all.Remove(go);
			}
			foreach (GameObject go in list)
				if (go.transform.parent != null)
					go.transform.parent.children.Remove(go.transform);
		}

		static void Collect(GameObject _go, List<GameObject> _list)
		{
			if (_go.destroyed || _list.Contains(_go))
				return;
			_list.Add(_go);
			foreach (Transform t in _go.transform.children.ToArray())
				Collect(t.gameObject, _list);
		}

		static void DestroyComponents(Component[] _list)
		{
			foreach (Component c in _list)
				if (c is MonoBehaviour mb && mb.live)
				{
					mb.live = false;
					Call(mb, "OnDisable");
				}
			foreach (Component c in _list)
				if (c is MonoBehaviour mb && mb.awoken)
				{
					mb.awoken = false;
					Call(mb, "OnDestroy");
					depths.Remove(mb);
				}
			foreach (Component c in _list)
				c.destroyed = true;
		}

		// ---- reflection ----

		internal static MethodInfo FindMethod(Type _type, string _name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!methods.TryGetValue(_type, out cache))
				methods[_type] = cache = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (cache.TryGetValue(_name, out m))
				return m;
			for (Type t = _type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == _name && x.GetParameters().Length <= 1);
			return cache[_name] = m;
		}

		internal static bool Call(MonoBehaviour _mb, string _name, object _arg = null)
		{
			MethodInfo m = FindMethod(_mb.GetType(), _name);
			if (m == null)
				return false;
			ParameterInfo[] p = m.GetParameters();
			if (p.Length == 1 && _arg != null && !p[0].ParameterType.IsInstanceOfType(_arg))
				return false;
			try
			{
				object r = m.Invoke(_mb, p.Length == 0 ? null : new object[] { _arg });
				if (r is IEnumerator e)
					StartCoroutine(_mb, e);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogError(ex.InnerException.ToString());
			}
			return true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour _mb, IEnumerator _routine)
		{
			if (!_mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + _mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = _mb };
			c.stack.Push(_routine);
			Step(c);
			if (!c.done)
				coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour _mb)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == _mb)
					c.done = true;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.done && (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy))
					c.done = true;
				if (!c.done && c.lastStep != Time.frameCount && c.waitUntil <= Time.time && (c.waitFor == null || c.waitFor.done))
					Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Step(Coroutine _c)
		{
			_c.lastStep = Time.frameCount;
			_c.waitFor = null;
			while (_c.stack.Count > 0 && !_c.done)
			{
				IEnumerator e = _c.stack.Peek();
				bool more;
				try
				{
					more = e.MoveNext();
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.ToString());
					break;
				}
				if (!more)
				{
					_c.stack.Pop();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested)
					_c.stack.Push(nested);
				else if (y is WaitForSeconds w)
				{
					_c.waitUntil = Time.time + w.seconds;
					return;
				}
				else if (y is Coroutine other)
				{
					if (!other.done)
					{
						_c.waitFor = other;
						return;
					}
				}
				else
					return;
			}
			_c.done = true;
		}

		// ---- instantiate ----

		internal static Object Clone(Object _original)
		{
			GameObject src = _original as GameObject ?? ((Component)_original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component[]> pairs = new List<Component[]>();
			List<GameObject> created = new List<GameObject>();
			bool wasCloning = cloning;
			cloning = true;
			GameObject dst = CloneObject(src, map, pairs, created);
			cloning = wasCloning;
			foreach (Component[] p in pairs)
				CopyFields(p[0], p[1], map);
			dst.name = src.name + "(Clone)";
			dst.transform.localPosition = src.transform.position;
			dst.transform.localRotation = src.transform.rotation;
			if (built == null && !cloning)
			{
				foreach (GameObject go in created)
					go.pending = false;
				WakeUp(created);
			}
			return map[_original];
		}

		static GameObject CloneObject(GameObject _src, Dictionary<Object, Object> _map, List<Component[]> _pairs, List<GameObject> _created)
		{
			GameObject dst = new GameObject(_src.name);
			_created.Add(dst);
			dst.layer = _src.layer;
			dst.active = _src.active;
			_map[_src] = dst;
			foreach (Component c in _src.components)
			{
				if (c.destroyed)
					continue;
				Component n;
				if (c is Transform)
					n = c.GetType() == typeof(Transform) ? dst.transform : dst.AddComponent(c.GetType());
				else
				{
					n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.gameObject = dst;
					dst.components.Add(n);
				}
				_map[c] = n;
				_pairs.Add(new[] { c, n });
			}
			foreach (Transform t in _src.transform.children)
				CloneObject(t.gameObject, _map, _pairs, _created).transform.SetParent(dst.transform, false);
			return dst;
		}

		static void CopyFields(object _src, object _dst, Dictionary<Object, Object> _map)
		{
			for (Type t = _src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && Copied(f.FieldType))
						f.SetValue(_dst, Remap(f.GetValue(_src), _map));
		}

		// what Unity's serialization would carry over; other references keep the new object's own value
		static bool Copied(Type _t)
		{
			// Unity serializes only public fields and fields marked SerializeField, and never
			// serializes delegates or plain object fields. This stub copies every instance field
			// of these types, private ones included, unless the field is marked NonSerialized.
			return _t.IsValueType || _t == typeof(string) || _t == typeof(object) || typeof(Object).IsAssignableFrom(_t) || _t.IsArray || typeof(Delegate).IsAssignableFrom(_t)
				|| _t.IsGenericType && _t.GetGenericTypeDefinition() == typeof(List<>) || SerializableClass(_t);
		}
		static bool SerializableClass(Type _t)
		{
			return _t.IsClass && _t.IsDefined(typeof(SerializableAttribute), false) && _t.Assembly != typeof(object).Assembly;
		}

		static object Remap(object _v, Dictionary<Object, Object> _map)
		{
			Object mapped;
			if (_v == null || _v is string || _v.GetType().IsValueType)
				return _v;
			if (_v is Object o)
			{
				if (_map.TryGetValue(o, out mapped))
					return mapped;
				if (!(o is StateMachineBehaviour))
					return o;
				// each animator has its own state machine behaviours
				Object n = (Object)Activator.CreateInstance(o.GetType(), true);
				_map[o] = n;
				CopyFields(o, n, _map);
				return n;
			}
			if (_v is Delegate d)
				return d.Target is Object target && _map.TryGetValue(target, out mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d;
			if (_v is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(Remap(a.GetValue(i), _map), i);
				return n;
			}
			if (_v is IList l)
			{
				IList n = (IList)Activator.CreateInstance(_v.GetType());
				foreach (object e in l)
					n.Add(Remap(e, _map));
				return n;
			}
			if (SerializableClass(_v.GetType()))
			{
				object n = _v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(_v.GetType(), true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(_v.GetType());
				CopyFields(_v, n, _map);
				return n;
			}
			return _v;
		}
	}
}
