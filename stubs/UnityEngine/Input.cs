// Stand-in for the Unity engine: Input as the host sets it for a frame, Touch, KeyCode
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Touch[] touchList = new Touch[0];
		static bool mouseDown, mouseUp;
		static List<KeyCode> keysDown = new List<KeyCode>(), keysHeld = new List<KeyCode>();

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } set { touchList = value ?? new Touch[0]; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Vector3 mousePosition { get; set; }
		public static Vector3 acceleration { get; set; }

		/// <summary>
		/// _held is ignored and there is no GetMouseButton, so a held button cannot be queried,
		/// unlike in Unity.
		/// </summary>
		public static void SetMouseButton(bool _down, bool _held, bool _up) { mouseDown = _down; mouseUp = _up; }
		public static void SetKeys(KeyCode[] _down, KeyCode[] _held)
		{
			keysDown = new List<KeyCode>(_down ?? new KeyCode[0]);
			keysHeld = new List<KeyCode>(_held ?? new KeyCode[0]);
		}
		internal static void Reset()
		{
			touchList = new Touch[0];
			mouseDown = mouseUp = false;
			keysDown.Clear();
			keysHeld.Clear();
			mousePosition = Vector3.zero;
			acceleration = Vector3.zero;
		}

		/// <summary>
		/// Only button 0 is tracked here, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int _button) { return _button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int _button) { return _button == 0 && mouseUp; }
		public static bool GetKeyDown(KeyCode _key) { return keysDown.Contains(_key); }
		public static bool GetKey(KeyCode _key) { return keysHeld.Contains(_key) || keysDown.Contains(_key); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Menu = 319, Mouse0 = 323
	}
}
