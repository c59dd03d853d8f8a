// Stand-in for the Unity engine: immediate-mode GUI (records what a frame draws, clicks by mouse release)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GuiEntry
	{
		public string kind;
		public Rect rect;
		public string text;
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset margin = new RectOffset();
		public Font font;
		public float fixedWidth, fixedHeight;
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public static GUIContent none { get { return new GUIContent(); } }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth { get { return Engine.guiDepth; } set { Engine.guiDepth = value; } }

		// open groups: offset and clip rect in GUI coordinates before the matrix
		static Stack<Rect> groups = new Stack<Rect>();
		internal static bool clickUsed;

		// state that each OnGUI call starts with
		internal static void BeginCall()
		{
			color = Color.white;
			matrix = Matrix4x4.identity;
			groups.Clear();
		}

		static Rect ToScreen(Rect _rect)
		{
			if (groups.Count > 0)
			{
				_rect.x += groups.Peek().x;
				_rect.y += groups.Peek().y;
			}
			return Transformed(_rect);
		}
		static Rect Transformed(Rect _r)
		{
			Vector3 a = matrix.MultiplyPoint(new Vector3(_r.x, _r.y, 0)), b = matrix.MultiplyPoint(new Vector3(_r.xMax, _r.yMax, 0));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}
		static bool InsideGroups(Vector2 _p)
		{
			foreach (Rect g in groups)
				if (!Transformed(g).Contains(_p))
					return false;
			return true;
		}
		/// <summary>
		/// Each control is recorded as a GuiEntry with its screen rect instead of being drawn, and
		/// a style only supplies the recorded text.
		/// </summary>
		static Rect Record(string _kind, Rect _rect, string _text)
		{
			Rect r = ToScreen(_rect);
			if (Engine.guiRecord != null)
				Engine.guiRecord.Add(new GuiEntry { kind = _kind, rect = r, text = _text ?? "" });
			return r;
		}
		static string Describe(string _text, Texture _image, GUIStyle _style)
		{
			if (!string.IsNullOrEmpty(_text))
				return _text;
			if (_image != null)
				return _image.name;
			return _style != null && _style.normal.background != null ? _style.normal.background.name : "";
		}

		public static void Label(Rect _rect, string _text) { Record("Label", _rect, _text); }
		public static void Label(Rect _rect, string _text, GUIStyle _style) { Record("Label", _rect, Describe(_text, null, _style)); }

		public static bool Button(Rect _rect, string _text) { return Click(Record("Button", _rect, _text)); }
		public static bool Button(Rect _rect, string _text, GUIStyle _style) { return Click(Record("Button", _rect, Describe(_text, null, _style))); }
		public static bool Button(Rect _rect, GUIContent _content, GUIStyle _style) { return Click(Record("Button", _rect, Describe(_content.text, _content.image, _style))); }

		// the first button (in call order) under the mouse release takes the click
		static bool Click(Rect _screenRect)
		{
			if (clickUsed || !Input.GetMouseButtonUp(0))
				return false;
			Vector2 p = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (!_screenRect.Contains(p) || !InsideGroups(p))
				return false;
			clickUsed = true;
			return true;
		}

		public static void DrawTexture(Rect _rect, Texture _image) { Record("DrawTexture", _rect, _image == null ? "" : _image.name); }

		public static void BeginGroup(Rect _rect) { BeginGroup(_rect, (Texture)null); }
		/// <summary>
		/// A group here only offsets later rects and limits clicks. Recorded rects are not clipped
		/// to it, unlike Unity, which clips whatever a group draws.
		/// </summary>
		public static void BeginGroup(Rect _rect, Texture _image)
		{
			if (_image != null)
				DrawTexture(_rect, _image);
			Rect g = _rect;
			if (groups.Count > 0)
			{
				g.x += groups.Peek().x;
				g.y += groups.Peek().y;
			}
			groups.Push(g);
		}
		public static void EndGroup() { groups.Pop(); }
	}
}
