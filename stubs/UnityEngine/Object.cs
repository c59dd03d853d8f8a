// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, attributes
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string objName;

		public virtual string name { get { return objName; } set { objName = value; } }

		public static bool operator ==(Object _a, Object _b)
		{
			bool aNull = ReferenceEquals(_a, null) || _a.destroyed;
			bool bNull = ReferenceEquals(_b, null) || _b.destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(_a, _b);
		}
		public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }
		public static implicit operator bool(Object _o) { return _o != null; }
		public override bool Equals(object _o) { return _o is Object o ? this == o : (_o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object _obj) { Engine.DestroyLater(_obj); }
		public static void DontDestroyOnLoad(Object _obj)
		{
			GameObject go = _obj as GameObject ?? (_obj as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object _original) { return Engine.Clone(_original); }
		public static T Instantiate<T>(T _original) where T : Object { return (T)Engine.Clone(_original); }

		public static Object FindObjectOfType(Type _type)
		{
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (_type.IsInstanceOfType(c) && !c.destroyed)
							return c;
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool template, keep, pending, wasActive;
		[NonSerialized] internal bool active = true;
		Transform trans;
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string _name)
		{
			name = _name;
			trans = new Transform();
			trans.gameObject = this;
			components.Add(trans);
			Engine.Register(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool _value)
		{
			if (active == _value)
				return;
			active = _value;
			if (!pending && !template)
				Engine.RefreshHierarchy(this);
		}

		internal bool IsTemplate() { return template || trans.parent != null && trans.parent.gameObject.IsTemplate(); }

		public Component AddComponent(Type _type)
		{
			foreach (RequireComponent r in _type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null)
					AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(_type, true);
			c.gameObject = this;
			if (c is Transform t)
			{
				// a RectTransform takes the Transform's place
				t.localPosition = trans.localPosition;
				t.localRotation = trans.localRotation;
				t.localScale = trans.localScale;
				t.parentT = trans.parentT;
				if (t.parentT != null)
					t.parentT.children[t.parentT.children.IndexOf(trans)] = t;
				t.children = trans.children;
				foreach (Transform ch in t.children)
					ch.parentT = t;
				components[0] = trans = t;
				return t;
			}
			components.Add(c);
			if (!pending && !template)
				Engine.Activate(this, c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type _type)
		{
			foreach (Component c in components)
				if (_type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = trans; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy || t == trans)
				{
					Component c = t.gameObject.GetComponent(typeof(T));
					if (c != null)
						return (T)(object)c;
				}
			return default(T);
		}

		public void SendMessage(string _method, object _value) { SendMessage(_method, _value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string _method, SendMessageOptions _options) { SendMessage(_method, null, _options); }
		public void SendMessage(string _method, object _value, SendMessageOptions _options)
		{
			if (!activeInHierarchy)
				return;
			bool found = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed)
					found |= Engine.Call(mb, _method, _value);
			if (!found && _options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + _method + " has no receiver!");
		}

		public static GameObject Find(string _name)
		{
			foreach (GameObject go in Engine.objects)
				if (go.name == _name && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public Component GetComponent(Type _type) { return go.GetComponent(_type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		internal virtual void Advance(float _dt) { }
		internal virtual void Activated() { }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (this is MonoBehaviour mb)
					Engine.Refresh(mb);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, live;
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator _routine) { return Engine.StartCoroutine(this, _routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
		public static void print(object _message) { Debug.Log(_message); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float _seconds) { seconds = _seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal float waitUntil;
		internal int lastStep = -1;
		internal Coroutine waitFor;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type _type) { m_Type0 = _type; }
	}
	public class HideInInspector : Attribute { }
	public class TextAreaAttribute : Attribute
	{
		public TextAreaAttribute() { }
		/// <summary>
		/// The line counts are ignored here; Unity keeps them in minLines and maxLines.
		/// </summary>
		public TextAreaAttribute(int _minLines, int _maxLines) { }
	}
}
