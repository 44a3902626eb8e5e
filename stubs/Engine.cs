// Stand-in for the Unity engine's player loop (Unity engine, not available here): the host-facing API (Engine, GuiRecord) that the example and the tests drive and the stand-in's world: objects, script messages, frames, Destroy, Instantiate, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Host callback that builds a scene by name; false when the name is unknown.
		public static Func<string, bool> SceneBuilder;
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string ProjectSettingsFolder = Path.Combine(AppContext.BaseDirectory, "ProjectSettings");
		/// <summary>
		/// Every frame advances time by exactly this amount (about 0.033 s), so runs repeat
		/// exactly; in Unity, deltaTime is each frame's measured duration.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		public static float ScrollWheel;

		public static int FrameCount { get; private set; }
		public static string LoadedLevel { get; private set; }
		public static bool QuitRequested { get; internal set; }

		// controls drawn in the last frame, in draw order
		public static IReadOnlyList<GuiRecord> Gui { get { return GUI.s_Records; } }

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<Component> s_Components = new List<Component>();
		internal static double s_Time;
		internal static string s_PendingLevel;

		struct PendingDestroy
		{
			public Object Target;
			public double Due;
		}

		static readonly List<Component> s_AwakeQueue = new List<Component>();
		static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
		static bool s_Building;
		static bool s_Dirty;

		const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static readonly Dictionary<Type, FieldInfo[]> s_SerializedFields = new Dictionary<Type, FieldInfo[]>();

		public static void Reset()
		{
			foreach (GameObject go in s_Objects)
				go.m_Destroyed = true;
			foreach (Component c in s_Components)
				c.m_Destroyed = true;
			s_Objects.Clear();
			s_Components.Clear();
			s_AwakeQueue.Clear();
			s_Destroys.Clear();
			s_Building = false;
			s_Dirty = false;
			s_Time = 0;
			s_PendingLevel = null;
			FrameCount = 0;
			LoadedLevel = null;
			QuitRequested = false;
			ScrollWheel = 0;
			Time.deltaTime = FrameTime;
			// Reseeded with 0 on each Reset so that random choices repeat between runs, unlike
			// Unity, which does not start from a fixed seed.
			Random.s_Random = new System.Random(0);
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			Screen.Reset();
			QualitySettings.s_Level = 0;
			RenderSettings.skybox = null;
		}

		public static bool LoadScene(string name)
		{
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_Keep)	// a scene's prefabs go with it
					DestroyNow(go);
			Compact();
			bool built = false;
			BeginBuild();
			try
			{
				built = SceneBuilder != null && SceneBuilder(name);
			}
			finally
			{
				EndBuild();
			}
			if (built)
				LoadedLevel = name;
			return built;
		}

		public static void BeginBuild()
		{
			s_Building = true;
		}

		public static void EndBuild()
		{
			s_Building = false;
			Component[] queue = s_AwakeQueue.ToArray();
			s_AwakeQueue.Clear();
			foreach (Component c in queue)
			{
				c.m_AwakeQueued = false;
				if (!c.m_Destroyed && c.m_GameObject.live)
					Awaken(c);
			}
		}

		public static GameObject Prefab(GameObject go)
		{
			go.transform.root.gameObject.m_Prefab = true;
			return go;
		}

		public static void Frame()
		{
			Time.deltaTime = FrameTime;
			s_Time += FrameTime;
			FrameCount++;
			Input.BeginFrame();

			foreach (Component c in s_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Started && CanRun(mb))
				{
					mb.m_Started = true;
					Call(mb, "Start");
				}
			}
			// FixedUpdate runs exactly once per frame here, with the same 1/30 s step as Update;
			// Unity runs it on its own fixed timestep, zero or more times per frame.
			Run("FixedUpdate");
			Physics.Step(FrameTime);
			Run("Update");
			foreach (Component c in s_Components.ToArray())
				if (c is Animation && ((Animation)c).enabled && !c.m_Destroyed && c.m_GameObject.live)
					((Animation)c).Step(FrameTime);
				else if (c is AudioSource && ((AudioSource)c).enabled && !c.m_Destroyed && c.m_GameObject.live)
					((AudioSource)c).Step(FrameTime);
			Run("LateUpdate");

			// as in Unity, a click is an event pass of OnGUI before the repaint pass that the frame shows
			if (Input.GetMouseButtonDown(0))
			{
				OnGUIPass();
				Input.s_ClickUsed = true;
			}
			// Unity calls OnGUI once per event (layout, repaint and each input event), so several
			// times a frame; here a frame gets only this pass, plus the one above when there is a
			// click.
			OnGUIPass();

			ProcessDestroys();
			Input.EndFrame();
			if (s_PendingLevel != null)
			{
				string level = s_PendingLevel;
				s_PendingLevel = null;
				// An unknown name only prints a line here; Unity logs an error saying the level
				// could not be loaded.
				if (!LoadScene(level))
					Console.WriteLine(level + " is not part of this project");
			}
			Compact();
		}

		static void OnGUIPass()
		{
			GUI.BeginFrame();
			foreach (Component c in s_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Started && CanRun(mb) && FindMethods(mb.GetType(), "OnGUI").Length > 0)
				{
					GUI.BeginOnGUI();
					Call(mb, "OnGUI");
				}
			}
		}

		public static void RunFor(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001);
			for (int i = 0; i < frames; i++)
				Frame();
		}

		public static void MouseMove(float x, float y)
		{
			Input.s_Mouse = new Vector2(x, y);
		}

		public static void Click(float x, float y)
		{
			Input.s_Click = new Vector2(x, y);
			Input.s_ClickPending = true;
		}

		public static void KeyDown(string key)
		{
			Input.s_Events.Add(new KeyValuePair<string, bool>(key, true));
		}

		public static void KeyUp(string key)
		{
			Input.s_Events.Add(new KeyValuePair<string, bool>(key, false));
		}

		// ---- world ----

		static void Run(string message)
		{
			foreach (Component c in s_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Started && CanRun(mb))
					Call(mb, message);
			}
		}

		static bool CanRun(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && !mb.m_DestroyPending && mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.live;
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour && c.m_GameObject.activeInHierarchy && !c.m_GameObject.isPrefab)
				RequestAwake(c);
		}

		/// <summary>
		/// In Unity, AddComponent on an active object runs Awake before it returns. Here, a
		/// component added between BeginBuild and EndBuild has its Awake and OnEnable deferred to
		/// EndBuild, in the order the components were added.
		/// </summary>
		static void RequestAwake(Component c)
		{
			if (!s_Building)
				Awaken(c);
			else if (!c.m_AwakeQueued)
			{
				c.m_AwakeQueued = true;
				s_AwakeQueue.Add(c);
			}
		}

		static void Awaken(Component c)
		{
			if (c.m_Awoken)
				return;
			c.m_Awoken = true;
			Call(c, "Awake");
			if (((Behaviour)c).m_Enabled && !c.m_Destroyed && c.m_GameObject.live)
				Call(c, "OnEnable");
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.m_Active == value)
				return;
			bool was = go.activeInHierarchy;
			go.m_Active = value;
			ActiveChanged(go, was);
		}

		// sends Awake/OnEnable or OnDisable to what go's change of state turned on or off
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive || go.m_Destroyed || go.isPrefab)
				return;
			List<GameObject> changed = new List<GameObject>();
			CollectOwnActive(go, changed);
			foreach (GameObject g in changed)
				foreach (Component c in g.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_Destroyed)
						continue;
					if (now && !c.m_Awoken)
						RequestAwake(c);
					else if (c.m_Awoken && ((Behaviour)c).m_Enabled)
						Call(c, now ? "OnEnable" : "OnDisable");
				}
		}

		static void CollectOwnActive(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.m_Children)
				if (child.m_GameObject.m_Active)
					CollectOwnActive(child.m_GameObject, list);
		}

		static void CollectAll(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform.m_Children)
				CollectAll(child.m_GameObject, list);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.m_Enabled == value)
				return;
			b.m_Enabled = value;
			if (b is MonoBehaviour && b.m_Awoken && !b.m_Destroyed && b.m_GameObject.live)
				Call(b, value ? "OnEnable" : "OnDisable");
		}

		// ---- messages ----

		// methods of that name with at most one parameter, the most derived class first
		internal static MethodInfo[] FindMethods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_Methods[type] = byName;
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(AllInstance))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
							list.Add(m);
				found = list.ToArray();
				byName[name] = found;
			}
			return found;
		}

		static MethodInfo Pick(MethodInfo[] methods, object arg)
		{
			MethodInfo none = null;
			MethodInfo one = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (none == null)
						none = m;
				}
				else if (one == null && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg) || (ps[0].ParameterType.IsPrimitive && arg.GetType().IsPrimitive)))
					one = m;
			}
			return arg != null ? (one ?? none) : (none ?? one);
		}

		static void Invoke(Component c, MethodInfo m, object arg)
		{
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (arg == null)
					arg = ps[0].HasDefaultValue ? ps[0].DefaultValue : (pt.IsValueType ? Activator.CreateInstance(pt) : null);
				else if (!pt.IsInstanceOfType(arg))
					arg = Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture);
				args = new object[] { arg };
			}
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				// as in Unity, a script's exception is logged and the frame goes on
				Debug.LogException(e.InnerException ?? e);
			}
		}

		// an engine message (Awake, Update, OnGUI ...) to one script
		internal static void Call(Component c, string message)
		{
			MethodInfo m = Pick(FindMethods(c.GetType(), message), null);
			if (m != null)
				Invoke(c, m, null);
		}

		internal static bool SendMessage(GameObject go, string methodName, object value, bool requireReceiver)
		{
			bool found = false;
			if (!Object.IsNull(go) && go.live)
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.m_Destroyed)
						continue;
					MethodInfo m = Pick(FindMethods(c.GetType(), methodName), value);
					if (m != null)
					{
						found = true;
						Invoke(c, m, value);
					}
				}
			if (!found && requireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			return found;
		}

		// ---- serializer ----

		internal static void ApplySerializerDefaults(MonoBehaviour mb)
		{
			foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!f.DeclaringType.IsSubclassOf(typeof(MonoBehaviour)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.GetValue(mb) != null)
					continue;
				if (f.FieldType == typeof(GUIStyle))
				{
					GUIStyle style = new GUIStyle();
					style.name = f.Name;
					f.SetValue(mb, style);
				}
				else if (f.FieldType == typeof(string))
					f.SetValue(mb, "");
				else if (f.FieldType.IsArray)
					f.SetValue(mb, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(f.FieldType))
					f.SetValue(mb, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (!s_SerializedFields.TryGetValue(type, out fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(AllInstance))
						if (((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && IsSerializable(f.FieldType))
							list.Add(f);
				fields = list.ToArray();
				s_SerializedFields[type] = fields;
			}
			return fields;
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Namespace == "UnityEngine") || t == typeof(GUIStyle) || t == typeof(RectOffset);
		}

		// a value copied into an Instantiate'd component: references into the copied hierarchy are remapped
		internal static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					result.SetValue(CopyValue(array.GetValue(i), map), i);
				return result;
			}
			if (value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList result = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
					result.Add(CopyValue(item, map));
				return result;
			}
			if (value is GUIStyle)
				return ((GUIStyle)value).Copy();
			return value;
		}

		// ---- Instantiate / Destroy ----

		internal static Object Instantiate(Object original)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component)
				source = ((Component)original).gameObject;
			if (source == null)
			{
				Object clone = original.CloneObject();
				clone.name = original.name + "(Clone)";
				return clone;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> created = new List<Component>();
			GameObject root = CopyHierarchy(source, null, map, created);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component)
					((Component)pair.Value).CopyFrom((Component)pair.Key, map);
			root.transform.m_LocalPosition = source.transform.position;
			root.transform.m_LocalRotation = source.transform.rotation;
			root.name = source.name + "(Clone)";
			foreach (Component c in created)
				ComponentAdded(c);
			return map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> created)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.m_Active = source.m_Active;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null)
			{
				go.transform.m_Parent = parent;
				parent.m_Children.Add(go.transform);
			}
			foreach (Component c in source.m_Components)
			{
				if (c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
				created.Add(copy);
			}
			foreach (Transform child in source.transform.m_Children)
				CopyHierarchy(child.m_GameObject, go.transform, map, created);
			return go;
		}

		internal static void ScheduleDestroy(Object o, float t)
		{
			// With no delay, Destroy here stops the target's script messages at once, because
			// CanRun checks the pending flag. The target is then removed in ProcessDestroys after
			// the OnGUI passes. Unity destroys such objects after the current Update loop, before
			// rendering.
			if (t <= 0)
			{
				Component c = o as Component;
				if (c != null)
					c.m_DestroyPending = true;
				GameObject go = o as GameObject;
				if (go != null)
				{
					List<GameObject> all = new List<GameObject>();
					CollectAll(go, all);
					foreach (GameObject g in all)
						foreach (Component gc in g.m_Components)
							gc.m_DestroyPending = true;
				}
			}
			PendingDestroy p;
			p.Target = o;
			p.Due = s_Time + Math.Max(t, 0);
			s_Destroys.Add(p);
		}

		static void ProcessDestroys()
		{
			while (true)
			{
				List<Object> due = new List<Object>();
				for (int i = s_Destroys.Count - 1; i >= 0; i--)
					if (s_Destroys[i].Due <= s_Time + 0.0001f)
					{
						due.Insert(0, s_Destroys[i].Target);
						s_Destroys.RemoveAt(i);
					}
				if (due.Count == 0)
					return;
				foreach (Object o in due)
					DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o))
				return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				List<GameObject> all = new List<GameObject>();
				CollectAll(go, all);
				bool scene = !go.isPrefab;
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour && c.m_Awoken && scene && ((Behaviour)c).m_Enabled && g.activeInHierarchy)
							Call(c, "OnDisable");
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is MonoBehaviour && c.m_Awoken && scene)
							Call(c, "OnDestroy");
				if (go.transform.m_Parent != null)
					go.transform.m_Parent.m_Children.Remove(go.transform);
				foreach (GameObject g in all)
				{
					g.m_Destroyed = true;
					foreach (Component c in g.m_Components)
						c.m_Destroyed = true;
				}
			}
			else if (comp != null)
			{
				if (comp is Transform)
					return;
				if (comp is MonoBehaviour && comp.m_Awoken && comp.m_GameObject.live)
				{
					if (((Behaviour)comp).m_Enabled)
						Call(comp, "OnDisable");
					Call(comp, "OnDestroy");
				}
				comp.m_GameObject.m_Components.Remove(comp);
				comp.m_Destroyed = true;
			}
			else
				o.m_Destroyed = true;
			s_Dirty = true;
		}

		static void Compact()
		{
			if (!s_Dirty)
				return;
			s_Dirty = false;
			s_Objects.RemoveAll(go => go.m_Destroyed);
			s_Components.RemoveAll(c => c.m_Destroyed);
		}

		internal static void Quit()
		{
			// Only records the request after sending OnApplicationQuit; frames go on until the
			// host stops calling Frame, whereas a Unity player closes.
			foreach (Component c in s_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed && c.m_Awoken)
					Call(c, "OnApplicationQuit");
			QuitRequested = true;
		}
	}

	public class GuiRecord
	{
		public string Kind;
		public string Name;
		public Rect Rect;
		public bool Enabled;

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" {2},{3} {4}x{5}", Kind, Name,
				(int)Math.Round(Rect.x), (int)Math.Round(Rect.y), (int)Math.Round(Rect.width), (int)Math.Round(Rect.height));
		}
	}
}
