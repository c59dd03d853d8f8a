// Stand-in for the Unity engine: immediate-mode GUI (records what a frame draws, clicks by mouse release)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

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
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public RectOffset margin = new RectOffset();
		public RectOffset padding = new RectOffset();
		public RectOffset border = new RectOffset();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public float fixedWidth, fixedHeight;

		public GUIStyle() { }
		public GUIStyle(GUIStyle _other)
		{
			name = _other.name;
			normal = new GUIStyleState { background = _other.normal.background, textColor = _other.normal.textColor };
			hover = new GUIStyleState { background = _other.hover.background, textColor = _other.hover.textColor };
			active = new GUIStyleState { background = _other.active.background, textColor = _other.active.textColor };
			margin = new RectOffset(_other.margin.left, _other.margin.right, _other.margin.top, _other.margin.bottom);
			padding = new RectOffset(_other.padding.left, _other.padding.right, _other.padding.top, _other.padding.bottom);
			border = new RectOffset(_other.border.left, _other.border.right, _other.border.top, _other.border.bottom);
			font = _other.font;
			fontSize = _other.fontSize;
			fontStyle = _other.fontStyle;
			alignment = _other.alignment;
			wordWrap = _other.wordWrap;
			fixedWidth = _other.fixedWidth;
			fixedHeight = _other.fixedHeight;
		}
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string _text) { text = _text; }
		public GUIContent(Texture _image) { image = _image; }
		public GUIContent(string _text, Texture _image) { text = _text; image = _image; }
		public static GUIContent none { get { return new GUIContent(); } }
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static bool enabled = true;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth { get { return Engine.guiDepth; } set { Engine.guiDepth = value; } }

		// open groups: offset and clip rect in GUI coordinates before the matrix
		static Stack<Rect> groups = new Stack<Rect>();
		internal static bool clickUsed;

		// state that each OnGUI call starts with
		internal static void BeginCall()
		{
			color = Color.white;
			backgroundColor = Color.white;
			enabled = true;
			matrix = Matrix4x4.identity;
			groups.Clear();
		}

		static Rect ToScreen(Rect _rect)
		{
			Rect r = _rect;
			if (groups.Count > 0)
			{
				Rect g = groups.Peek();
				r.x += g.x;
				r.y += g.y;
			}
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0)), b = matrix.MultiplyPoint3x4(new Vector3(r.xMax, r.yMax, 0));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}
		static bool InsideGroups(Vector2 _p)
		{
			foreach (Rect g in groups)
				if (!ToScreenAbs(g).Contains(_p))
					return false;
			return true;
		}
		static Rect ToScreenAbs(Rect _r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(_r.x, _r.y, 0)), b = matrix.MultiplyPoint3x4(new Vector3(_r.xMax, _r.yMax, 0));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}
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
		public static void Label(Rect _rect, Texture _image) { Record("Label", _rect, Describe(null, _image, null)); }
		public static void Label(Rect _rect, GUIContent _content, GUIStyle _style) { Record("Label", _rect, Describe(_content.text, _content.image, _style)); }
		public static void Box(Rect _rect, string _text) { Record("Label", _rect, _text); }

		public static bool Button(Rect _rect, string _text) { return Click(Record("Button", _rect, _text)); }
		public static bool Button(Rect _rect, string _text, GUIStyle _style) { return Click(Record("Button", _rect, Describe(_text, null, _style))); }
		public static bool Button(Rect _rect, Texture _image) { return Click(Record("Button", _rect, Describe(null, _image, null))); }
		public static bool Button(Rect _rect, Texture _image, GUIStyle _style) { return Click(Record("Button", _rect, Describe(null, _image, _style))); }
		public static bool Button(Rect _rect, GUIContent _content, GUIStyle _style) { return Click(Record("Button", _rect, Describe(_content.text, _content.image, _style))); }

		// the first button (in call order) under the mouse release takes the click
		static bool Click(Rect _screenRect)
		{
			if (clickUsed || !enabled || !Input.GetMouseButtonUp(0))
				return false;
			Vector2 p = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (!_screenRect.Contains(p) || !InsideGroups(p))
				return false;
			clickUsed = true;
			return true;
		}

		public static void DrawTexture(Rect _rect, Texture _image) { Record("DrawTexture", _rect, _image == null ? "" : _image.name); }
		public static void DrawTexture(Rect _rect, Texture _image, ScaleMode _scaleMode) { DrawTexture(_rect, _image); }
		public static void DrawTexture(Rect _rect, Texture _image, ScaleMode _scaleMode, bool _alphaBlend) { DrawTexture(_rect, _image); }

		public static void BeginGroup(Rect _rect) { BeginGroup(_rect, (Texture)null); }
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
		public static void BeginGroup(Rect _rect, GUIStyle _style) { BeginGroup(_rect, _style.normal.background); }
		public static void EndGroup() { groups.Pop(); }
	}
}
