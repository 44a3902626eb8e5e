// Stand-in for UnityEngine's Input and KeyCode (Unity engine, not available here): keys, mouse and clicks fed by the host through Engine, axes read from the project's InputManager.asset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		B = 98,
		C = 99,
		N = 110,
		V = 118,
		X = 120,
		Z = 122,
		KeypadMinus = 269,
		KeypadPlus = 270
	}

	public static class Input
	{
		class Axis
		{
			public string Name = "";
			public string Negative = "";
			public string Positive = "";
			public string AltNegative = "";
			public string AltPositive = "";
			public int Type;
			public int Number;
		}

		internal static readonly List<KeyValuePair<string, bool>> s_Events = new List<KeyValuePair<string, bool>>();
		static readonly HashSet<string> s_Held = new HashSet<string>();
		static readonly HashSet<string> s_Up = new HashSet<string>();
		internal static Vector2 s_Mouse;
		internal static Vector2 s_Click;
		internal static bool s_ClickPending;
		internal static bool s_ClickUsed;
		static bool s_MouseDown;
		static List<Axis> s_Axes;

		internal static void Reset()
		{
			s_Events.Clear();
			s_Held.Clear();
			s_Up.Clear();
			s_Mouse = new Vector2(0, 0);
			s_ClickPending = false;
			s_MouseDown = false;
			s_Axes = null;
		}

		// the host's key events and click become this frame's state
		internal static void BeginFrame()
		{
			foreach (KeyValuePair<string, bool> e in s_Events)
			{
				if (e.Value)
					s_Held.Add(e.Key);
				else if (s_Held.Remove(e.Key))
					s_Up.Add(e.Key);
			}
			s_Events.Clear();
			s_MouseDown = s_ClickPending;
			s_ClickUsed = false;
			if (s_ClickPending)
				s_Mouse = s_Click;
			s_ClickPending = false;
		}

		internal static void EndFrame()
		{
			s_Up.Clear();
			s_MouseDown = false;
		}

		// the click point of this frame, in GUI coordinates
		internal static bool GetClick(out Vector2 point)
		{
			point = s_Mouse;
			return s_MouseDown && !s_ClickUsed;
		}

		static string KeyName(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.KeypadPlus: return "[+]";
				case KeyCode.KeypadMinus: return "[-]";
				default: return key.ToString().ToLowerInvariant();
			}
		}

		public static bool GetKey(string name)
		{
			return s_Held.Contains(name);
		}

		public static bool GetKey(KeyCode key)
		{
			return GetKey(KeyName(key));
		}

		public static bool GetKeyUp(string name)
		{
			return s_Up.Contains(name);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return GetKeyUp(KeyName(key));
		}

		/// <summary>
		/// Only button 0 can ever report a press, since the host feeds one click per frame. Unity
		/// also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_MouseDown;
		}

		// Unity's screen coordinates: origin bottom-left
		public static Vector3 mousePosition
		{
			get { return new Vector3(s_Mouse.x, Screen.height - s_Mouse.y, 0); }
		}

		/// <summary>
		/// Key axes jump straight to -1, 0 or 1, without the sensitivity and gravity smoothing that
		/// Unity's GetAxis applies. Mouse axes other than number 2 stay 0 here instead of giving
		/// mouse movement.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (s_Axes == null)
				s_Axes = LoadAxes();
			bool known = false;
			float value = 0;
			foreach (Axis axis in s_Axes)
			{
				if (axis.Name != axisName)
					continue;
				known = true;
				float v = 0;
				if (axis.Type == 0)
				{
					if (GetKey(axis.Positive) || GetKey(axis.AltPositive))
						v += 1;
					if (GetKey(axis.Negative) || GetKey(axis.AltNegative))
						v -= 1;
				}
				else if (axis.Type == 1 && axis.Number == 2)
					v = Engine.ScrollWheel;
				if (Math.Abs(v) > Math.Abs(value))
					value = v;
			}
			if (!known)
				Debug.LogError("Input Axis " + axisName + " is not setup.");
			return value;
		}

		static List<Axis> LoadAxes()
		{
			List<Axis> axes = new List<Axis>();
			string path = Path.Combine(Engine.ProjectSettingsFolder, "InputManager.asset");
			if (!File.Exists(path))
				return axes;
			Axis current = null;
			foreach (string raw in File.ReadAllLines(path))
			{
				string line = raw.Trim();
				if (line.StartsWith("- "))
				{
					current = new Axis();
					axes.Add(current);
					line = line.Substring(2).Trim();
				}
				int colon = line.IndexOf(':');
				if (current == null || colon < 0)
					continue;
				string key = line.Substring(0, colon).Trim();
				string value = line.Substring(colon + 1).Trim();
				switch (key)
				{
					case "m_Name": current.Name = value; break;
					case "negativeButton": current.Negative = value; break;
					case "positiveButton": current.Positive = value; break;
					case "altNegativeButton": current.AltNegative = value; break;
					case "altPositiveButton": current.AltPositive = value; break;
					case "type": int.TryParse(value, out current.Type); break;
					case "axis": int.TryParse(value, out current.Number); break;
				}
			}
			return axes;
		}
	}
}
