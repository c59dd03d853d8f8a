// Stand-in for the Unity engine: Canvas UI (Text, Image, Button), UnityEvent, SceneManager
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public int sortingOrder;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[System.Serializable]
	public class UnityEvent
	{
		internal List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction _call) { calls.Add(_call); }
		public void Invoke()
		{
			foreach (UnityAction a in calls.ToArray())
				a();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Font font;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// Any index is stored here without a check, whereas Unity logs an error for an index that
		/// is not in the build settings.
		/// </summary>
		public static void LoadScene(int _index) { Engine.pendingScene = _index; }
	}
}
