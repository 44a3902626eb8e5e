// Stand-in for UnityEngine's immediate-mode GUI (Unity engine, not available here): GUI, GUILayout, GUIUtility, GUIStyle, GUISkin, GUIContent and friends. Nothing is drawn: each control is recorded with its screen rect (Engine.Gui) and answers the host's click.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}

	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public enum TextClipping
	{
		Overflow = 0,
		Clip = 1
	}

	public class RectOffset
	{
		internal int left;
		internal int right;
		internal int top;
		internal int bottom;

		internal RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIContent
	{
		internal string m_Text = "";
		internal Texture m_Image;
		internal string m_Tooltip = "";

		internal GUIContent()
		{
		}

		public GUIContent(string text)
		{
			m_Text = text ?? "";
		}

		public GUIContent(string text, Texture image)
		{
			m_Text = text ?? "";
			m_Image = image;
		}

		public GUIContent(string text, string tooltip)
		{
			m_Text = text ?? "";
			m_Tooltip = tooltip ?? "";
		}

		public GUIContent(Texture image, string tooltip)
		{
			m_Image = image;
			m_Tooltip = tooltip ?? "";
		}
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState onHover = new GUIStyleState();
		public GUIStyleState onActive = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public TextClipping clipping;
		public RectOffset padding = new RectOffset();

		internal GUIStyle Copy()
		{
			GUIStyle s = (GUIStyle)MemberwiseClone();
			s.normal = CopyState(normal);
			s.hover = CopyState(hover);
			s.active = CopyState(active);
			s.onHover = CopyState(onHover);
			s.onActive = CopyState(onActive);
			s.padding = new RectOffset(padding.left, padding.right, padding.top, padding.bottom);
			return s;
		}

		static GUIStyleState CopyState(GUIStyleState state)
		{
			GUIStyleState s = new GUIStyleState();
			s.background = state.background;
			s.textColor = state.textColor;
			return s;
		}

		// a plain estimate: half the font size (8 px by default) per character, 20 px a line
		float CharWidth { get { return (fontSize != 0 ? fontSize : 16) / 2f; } }
		float LineHeight { get { return (fontSize != 0 ? fontSize : 16) + 4; } }

		public Vector2 CalcSize(GUIContent content)
		{
			float w = 0;
			float h = 0;
			if (content.m_Text.Length > 0)
			{
				string[] lines = content.m_Text.Split('\n');
				foreach (string line in lines)
					w = Math.Max(w, line.Length * CharWidth);
				h = lines.Length * LineHeight;
			}
			Texture image = content.m_Image ?? (content.m_Text.Length == 0 ? normal.background : null);
			if (image != null)
			{
				w += image.width;
				h = Math.Max(h, image.height);
			}
			return new Vector2(w + padding.left + padding.right, h + padding.top + padding.bottom);
		}

		public float CalcHeight(GUIContent content, float width)
		{
			if (!wordWrap)
				return CalcSize(content).y;
			float inner = Math.Max(width - padding.left - padding.right, CharWidth);
			int count = 0;
			foreach (string line in content.m_Text.Split('\n'))
				count += Math.Max(1, (int)Math.Ceiling(line.Length * CharWidth / inner));
			return count * LineHeight + padding.top + padding.bottom;
		}

		public void CalcMinMaxWidth(GUIContent content, out float minWidth, out float maxWidth)
		{
			minWidth = maxWidth = CalcSize(content).x;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle box = Named("box");
		public GUIStyle button = Named("button");
		public GUIStyle label = Named("label");

		internal static GUIStyle Named(string name)
		{
			GUIStyle style = new GUIStyle();
			style.name = name;
			return style;
		}
	}

	public class GUILayoutOption
	{
		internal bool m_IsWidth;
		internal float m_Value;
	}

	public static class GUI
	{
		internal static readonly List<GuiRecord> s_Records = new List<GuiRecord>();
		static readonly List<Vector2> s_Groups = new List<Vector2>();
		static GUISkin s_DefaultSkin = new GUISkin();
		static GUISkin s_Skin;
		static readonly GUIStyle s_Toggle = GUISkin.Named("toggle");
		static readonly GUIStyle s_Scrollbar = GUISkin.Named("horizontalscrollbar");

		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static Color color = Color.white;
		public static int depth;
		public static bool enabled = true;
		public static string tooltip = "";

		public static GUISkin skin
		{
			get { return s_Skin ?? s_DefaultSkin; }
			set { s_Skin = value; }
		}

		internal static void Reset()
		{
			s_Records.Clear();
			s_DefaultSkin = new GUISkin();
			depth = 0;
			tooltip = "";
			BeginOnGUI();
		}

		internal static void BeginFrame()
		{
			s_Records.Clear();
		}

		// each script's OnGUI starts from a clean state, as in Unity
		internal static void BeginOnGUI()
		{
			s_Groups.Clear();
			s_Groups.Add(new Vector2(0, 0));
			GUILayout.s_Layouts.Clear();
			matrix = Matrix4x4.identity;
			color = Color.white;
			enabled = true;
			s_Skin = null;
		}

		internal static Vector2 Offset { get { return s_Groups[s_Groups.Count - 1]; } }

		internal static void PushGroup(Rect r)
		{
			Vector2 o = Offset;
			s_Groups.Add(new Vector2(o.x + r.x, o.y + r.y));
		}

		internal static void PopGroup()
		{
			if (s_Groups.Count > 1)
				s_Groups.RemoveAt(s_Groups.Count - 1);
		}

		// the rect after groups/areas and GUI.matrix (bounding box of its transformed corners)
		internal static Rect ToScreen(Rect r)
		{
			Vector2 o = Offset;
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			for (int i = 0; i < 4; i++)
			{
				Vector3 p = matrix.MultiplyPoint3x4(new Vector3(o.x + r.x + (i % 2) * r.width, o.y + r.y + (i / 2) * r.height, 0));
				minX = Math.Min(minX, p.x);
				minY = Math.Min(minY, p.y);
				maxX = Math.Max(maxX, p.x);
				maxY = Math.Max(maxY, p.y);
			}
			return new Rect(minX, minY, maxX - minX, maxY - minY);
		}

		// records the control; true when the host's click of this frame falls in it and GUI is enabled
		internal static bool Control(string kind, Rect r, GUIContent content, GUIStyle style)
		{
			Rect screen = ToScreen(r);
			string name = content.m_Text;
			if (name.Length == 0 && style != null)
				name = style.name;
			if (string.IsNullOrEmpty(name) && content.m_Image != null)
				name = content.m_Image.name;
			if (string.IsNullOrEmpty(name) && style != null && style.normal.background != null)
				name = style.normal.background.name;
			GuiRecord record = new GuiRecord();
			record.Kind = kind;
			record.Name = name ?? "";
			record.Rect = screen;
			record.Enabled = enabled;
			s_Records.Add(record);
			if (content.m_Tooltip.Length > 0 && screen.Contains(Input.s_Mouse))
				tooltip = content.m_Tooltip;
			Vector2 click;
			return enabled && Input.GetClick(out click) && screen.Contains(click);
		}

		static GUIContent Text(string text)
		{
			return new GUIContent(text);
		}

		static GUIContent Image(Texture image)
		{
			GUIContent c = new GUIContent();
			c.m_Image = image;
			return c;
		}

		public static void Label(Rect position, string text) { Control("label", position, Text(text), skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Control("label", position, Text(text), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Control("label", position, content, style); }

		public static void Box(Rect position, string text) { Control("box", position, Text(text), skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Control("box", position, Text(text), style); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Control("box", position, Image(image), style); }

		public static bool Button(Rect position, string text) { return Control("button", position, Text(text), skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Control("button", position, Text(text), style); }
		public static bool Button(Rect position, GUIContent content) { return Control("button", position, content, skin.button); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style) { return Control("button", position, content, style); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Control("button", position, Image(image), style); }

		/// <summary>
		/// The result is true only in the single frame whose host click falls in the rect, because
		/// a click is held for just one frame. Unity's RepeatButton keeps returning true in every
		/// frame while the mouse stays pressed on it.
		/// </summary>
		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return Control("repeatbutton", position, Text(text), style); }

		/// <summary>
		/// Uses a fixed style named toggle that ignores GUI.skin, while Unity's overload without a
		/// style argument uses GUI.skin.toggle. The scrollbar below likewise uses its own fixed
		/// style.
		/// </summary>
		public static bool Toggle(Rect position, bool value, string text)
		{
			return Control("toggle", position, Text(text), s_Toggle) ? !value : value;
		}

		// cells of xCount columns, each recorded with its text; returns the clicked cell or selected
		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int rows = Math.Max(1, (texts.Length + xCount - 1) / xCount);
			float w = position.width / xCount;
			float h = position.height / rows;
			for (int i = 0; i < texts.Length; i++)
			{
				Rect cell = new Rect(position.x + (i % xCount) * w, position.y + (i / xCount) * h, w, h);
				if (Control("selectiongrid", cell, Text(texts[i]), skin.button))
					selected = i;
			}
			return selected;
		}

		// a click sets the value at the clicked point of the bar
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
		{
			if (Control("scrollbar", position, Text(""), s_Scrollbar))
			{
				Vector2 click;
				Input.GetClick(out click);
				Rect screen = ToScreen(position);
				float t = screen.width > 0 ? (click.x - screen.x) / screen.width : 0;
				value = Mathf.Clamp(leftValue + t * (rightValue - leftValue), Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue - size));
			}
			return value;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image != null)
				Control("texture", position, Image(image), null);
		}

		public static void BeginGroup(Rect position)
		{
			Control("group", position, Text(""), null);
			PushGroup(position);
		}

		public static void BeginGroup(Rect position, Texture image)
		{
			Control("group", position, Image(image), null);
			PushGroup(position);
		}

		/// <summary>
		/// An EndGroup with no matching BeginGroup is ignored here, since PopGroup never removes
		/// the base offset. Unity reports an error for the unbalanced call.
		/// </summary>
		public static void EndGroup()
		{
			PopGroup();
		}
	}

	public static class GUILayout
	{
		internal class Layout
		{
			public Vector2 Start;
			public Vector2 Cursor;
			public bool Horizontal;
			public float Thickness;
		}

		internal static readonly List<Layout> s_Layouts = new List<Layout>();

		static Layout Current
		{
			get
			{
				if (s_Layouts.Count == 0)
					s_Layouts.Add(new Layout());
				return s_Layouts[s_Layouts.Count - 1];
			}
		}

		static void Advance(Layout layout, float w, float h)
		{
			if (layout.Horizontal)
			{
				layout.Cursor.x += w;
				layout.Thickness = Math.Max(layout.Thickness, h);
			}
			else
			{
				layout.Cursor.y += h;
				layout.Thickness = Math.Max(layout.Thickness, w);
			}
		}

		public static GUILayoutOption Width(float width)
		{
			GUILayoutOption o = new GUILayoutOption();
			o.m_IsWidth = true;
			o.m_Value = width;
			return o;
		}

		public static GUILayoutOption Height(float height)
		{
			GUILayoutOption o = new GUILayoutOption();
			o.m_Value = height;
			return o;
		}

		// an area is a group with its own vertical layout
		public static void BeginArea(Rect screenRect)
		{
			GUI.Control("area", screenRect, new GUIContent(""), null);
			GUI.PushGroup(screenRect);
			s_Layouts.Add(new Layout());
		}

		public static void EndArea()
		{
			if (s_Layouts.Count > 0)
				s_Layouts.RemoveAt(s_Layouts.Count - 1);
			GUI.PopGroup();
		}

		/// <summary>
		/// The options are ignored, so a row has no width or height of its own beyond what its
		/// controls advance. Unity applies GUILayout.Width and Height options to the group.
		/// </summary>
		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
			Layout layout = new Layout();
			layout.Start = layout.Cursor = Current.Cursor;
			layout.Horizontal = true;
			s_Layouts.Add(layout);
		}

		public static void EndHorizontal()
		{
			Layout layout = Current;
			s_Layouts.Remove(layout);
			Advance(Current, layout.Cursor.x - layout.Start.x, layout.Thickness);
		}

		// placed at the layout's cursor, sized by Width/Height options or the style's CalcSize
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			// The size is fixed at the moment of the call. Unity measures controls in a separate
			// Layout event first and lets a stretching style such as the default button widen to
			// fill the layout.
			Vector2 size = style.CalcSize(content);
			foreach (GUILayoutOption o in options)
				if (o.m_IsWidth)
					size.x = o.m_Value;
				else
					size.y = o.m_Value;
			Layout layout = Current;
			bool clicked = GUI.Control("button", new Rect(layout.Cursor.x, layout.Cursor.y, size.x, size.y), content, style);
			Advance(layout, size.x, size.y);
			return clicked;
		}
	}

	public static class GUIUtility
	{
		// the pivot is in the current group's coordinates, as in Unity
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector2 o = GUI.Offset;
			Vector3 pivot = new Vector3(o.x + pivotPoint.x, o.y + pivotPoint.y, 0);
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.Euler(0, 0, angle), Vector3.one)
				* Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
		}
	}
}
