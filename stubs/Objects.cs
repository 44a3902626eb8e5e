// Stand-in for UnityEngine's Object, GameObject, Component, Behaviour, MonoBehaviour and Transform (Unity engine, not available here): a real hierarchy, Unity's fake-null for destroyed objects, deferred Destroy, Instantiate and script messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public class Object
	{
		static int s_NextId;

		internal readonly int m_InstanceId = ++s_NextId;
		internal bool m_Destroyed;
		string m_Name = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_Name;
		}

		internal virtual void SetName(string value)
		{
			m_Name = value;
		}

		internal static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		// a destroyed object compares equal to null and is false, as in Unity
		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object o)
		{
			if (o == null)
				return IsNull(this);
			return o is Object && this == (Object)o;
		}

		public override int GetHashCode()
		{
			return m_InstanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Engine.ScheduleDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).gameObject;
			if (!IsNull(go))
				go.transform.root.gameObject.m_Keep = true;
		}

		internal Object CloneObject()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_Destroyed = false;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_Active = true;
		internal bool m_Keep;
		internal bool m_Prefab;
		Transform m_Transform;

		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			Engine.s_Objects.Add(this);
			m_Transform = (Transform)AddComponent(typeof(Transform));
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		public bool active
		{
			get { return m_Active; }
			set { Engine.SetActive(this, value); }
		}

		// own flag and every parent's
		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_Active)
						return false;
				return true;
			}
		}

		internal bool isPrefab
		{
			get { return m_Transform.root.m_GameObject.m_Prefab; }
		}

		// in the scene, not destroyed, active
		internal bool live
		{
			get { return !m_Destroyed && activeInHierarchy && !isPrefab; }
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour)
				Engine.ApplySerializerDefaults((MonoBehaviour)c);
			Engine.ComponentAdded(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.s_Components.Add(c);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in m_Components)
				if (c is T)
					return (T)c;
			return null;
		}

		// by class name; a class derived from the named one matches too
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type)
						return c;
			return null;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T)
					list.Add((T)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return (T)GetComponentInChildren(typeof(T));
		}

		// this object first, then its children, depth first; only active objects
		internal Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy)
				return null;
			Component c = GetComponent(type);
			if (c != null)
				return c;
			foreach (Transform child in m_Transform.m_Children)
			{
				c = child.m_GameObject.GetComponentInChildren(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			CollectInChildren(list);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list) where T : Component
		{
			if (!activeInHierarchy)
				return;
			foreach (Component c in m_Components)
				if (c is T)
					list.Add((T)c);
			foreach (Transform child in m_Transform.m_Children)
				child.m_GameObject.CollectInChildren(list);
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null, true);
		}

		// an active scene object by name, or by path "a/b/c" (a leading '/' means a root object)
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.s_Objects)
			{
				if (!go.live || go.name != parts[parts.Length - 1])
					continue;
				Transform t = go.m_Transform;
				int i = parts.Length - 1;
				while (i > 0 && t.m_Parent != null && t.m_Parent.name == parts[i - 1])
				{
					t = t.m_Parent;
					i--;
				}
				if (i == 0 && (!name.StartsWith("/") || t.m_Parent == null))
					return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_AwakeQueued;
		internal bool m_Started;
		internal bool m_DestroyPending;

		internal override string GetName()
		{
			return m_GameObject != null ? m_GameObject.name : base.GetName();
		}

		internal override void SetName(string value)
		{
			if (m_GameObject != null)
				m_GameObject.name = value;
			else
				base.SetName(value);
		}

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public T GetComponent<T>() where T : Component
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T[] GetComponents<T>() where T : Component
		{
			return m_GameObject.GetComponents<T>();
		}

		public Component GetComponentInChildren(Type type)
		{
			return m_GameObject.GetComponentInChildren(type);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(m_GameObject, methodName, null, true);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(m_GameObject, methodName, value, true);
		}

		// Instantiate: copies this component's values from the original, remapping references
		// to the original hierarchy. Engine components copy every field they declare.
		internal virtual void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(this, Engine.CopyValue(f.GetValue(original), map));
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { Engine.SetEnabled(this, value); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		// public and [SerializeField] fields, as Unity's serializer copies them
		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			m_Enabled = ((Behaviour)original).m_Enabled;
			useGUILayout = ((MonoBehaviour)original).useGUILayout;
			foreach (FieldInfo f in Engine.SerializedFields(GetType()))
				f.SetValue(this, Engine.CopyValue(f.GetValue(original), map));
		}
	}

	public class Transform : Component
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			Transform o = (Transform)original;
			m_LocalPosition = o.m_LocalPosition;
			m_LocalRotation = o.m_LocalRotation;
			m_LocalScale = o.m_LocalScale;
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		internal Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value.Normalized(); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		/// <summary>
		/// Scales are multiplied component by component up the parent chain, ignoring rotation.
		/// Under a rotated parent with non-uniform scale this differs from Unity's lossyScale,
		/// which is taken from the full world matrix.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		// setting the parent keeps the world position, rotation and (roughly) scale, as in Unity
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (value == m_Parent)
					return;
				for (Transform t = value; t != null; t = t.m_Parent)
					if (t == this)
						return;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				bool wasActive = m_GameObject.activeInHierarchy;
				if (m_Parent != null)
					m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (value != null)
					value.m_Children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.ActiveChanged(m_GameObject, wasActive);
			}
		}

		static float Div(float a, float b)
		{
			return b == 0 ? a : a / b;
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		// a direct child by name, or a path "a/b" of names
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.m_Children)
					if (child.name == part)
					{
						found = child;
						break;
					}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
			return m_Parent == null ? v : m_Parent.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			v = Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}

		public Vector3 TransformDirection(Vector3 d)
		{
			return rotation * d;
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (Vector3.Dot(dir, dir) > 1e-10f)
				rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		// angle in degrees, axis in world space
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		// Unity's obsolete RotateAroundLocal: axis in local space, angle in radians
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			localRotation = m_LocalRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position = position + translation;
			else
				position = position + TransformDirection(translation);
		}
	}
}
