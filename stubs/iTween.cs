// Stand-in for the third-party iTween script (Bob Berkebile's tweening library, not available here), written from how the game calls it: MoveTo, RotateTo, ValueTo tween over the frames as a component on the target; LookUpdate, RectUpdate, FloatUpdate step once.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInExpo,
		easeOutExpo,
		easeOutCirc,
		easeOutBack
	}

	string m_Type;
	Hashtable m_Args;
	EaseType m_Ease = EaseType.easeOutExpo;
	float m_Time = 1;
	float m_Delay;
	float m_Elapsed;
	bool m_Running;
	bool m_Done;
	bool m_IsLocal;
	object m_From;
	object m_To;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, "move", args);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, "rotate", args);
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		RotateTo(target, Hash("rotation", rotation, "time", time));
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, "value", args);
	}

	// turns the object a step toward looking at the point
	public static void LookUpdate(GameObject target, Vector3 looktarget, float speed)
	{
		Vector3 dir = looktarget - target.transform.position;
		if (Vector3.Dot(dir, dir) < 1e-10f)
			return;
		Quaternion look = Quaternion.LookRotation(dir);
		target.transform.rotation = Quaternion.Slerp(target.transform.rotation, look, speed * Time.deltaTime);
	}

	public static Rect RectUpdate(Rect currentValue, Rect targetValue, float speed)
	{
		return new Rect(FloatUpdate(currentValue.x, targetValue.x, speed), FloatUpdate(currentValue.y, targetValue.y, speed),
			FloatUpdate(currentValue.width, targetValue.width, speed), FloatUpdate(currentValue.height, targetValue.height, speed));
	}

	public static float FloatUpdate(float currentValue, float targetValue, float speed)
	{
		return currentValue + (targetValue - currentValue) * speed * Time.deltaTime;
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_Type = type;
		tween.m_Args = args;
		if (args.Contains("time"))
			tween.m_Time = ToFloat(args["time"]);
		if (args.Contains("delay"))
			tween.m_Delay = ToFloat(args["delay"]);
		if (args.Contains("islocal"))
			tween.m_IsLocal = (bool)args["islocal"];
		// A string naming an ease not in this five-value enum fails the parse and leaves the
		// default easeOutExpo, while iTween itself accepts many more ease types.
		object ease = args["easetype"];
		if (ease is EaseType)
			tween.m_Ease = (EaseType)ease;
		else if (ease is string)
			Enum.TryParse((string)ease, out tween.m_Ease);
	}

	static float ToFloat(object o)
	{
		return Convert.ToSingle(o, System.Globalization.CultureInfo.InvariantCulture);
	}

	void Update()
	{
		if (m_Done || m_Args == null)
			return;
		if (!m_Running)
		{
			m_Delay -= Time.deltaTime;
			if (m_Delay > 0)
				return;
			if (!TweenStart())
				return;
		}
		m_Elapsed += Time.deltaTime;
		float t = m_Time > 0 ? Mathf.Clamp01(m_Elapsed / m_Time) : 1;
		Apply(t);
		if (t >= 1)
		{
			m_Done = true;
			Destroy(this);
			Callback("oncomplete", m_Args["oncompleteparams"]);
		}
	}

	// after the delay: onstart, replaces a running tween of the same kind, takes the start and end values
	bool TweenStart()
	{
		m_Running = true;
		Callback("onstart", m_Args["onstartparams"]);
		if (m_Type != "value")
			foreach (iTween other in GetComponents<iTween>())
			{
				if (other == this || !other.m_Running || other.m_Done || other.m_Type != m_Type)
					continue;
				if (SameArgs(other.m_Args, m_Args))
				{
					m_Done = true;
					Destroy(this);
					return false;
				}
				other.m_Done = true;
				Destroy(other);
			}

		Transform trans = transform;
		if (m_Type == "value")
		{
			m_From = Number(m_Args["from"]);
			m_To = Number(m_Args["to"]);
		}
		else if (m_Type == "move")
		{
			Vector3 from = m_IsLocal ? trans.localPosition : trans.position;
			m_From = from;
			m_To = Target(from, m_Args["position"], true);
			if (m_Args.Contains("speed"))
				m_Time = Vector3.Distance(from, (Vector3)m_To) / ToFloat(m_Args["speed"]);
		}
		else
		{
			Vector3 from = m_IsLocal ? trans.localEulerAngles : trans.eulerAngles;
			Vector3 to = Target(from, m_Args["rotation"], false);
			m_From = from;
			m_To = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
		}
		return true;
	}

	static bool SameArgs(Hashtable a, Hashtable b)
	{
		if (a.Count != b.Count)
			return false;
		foreach (DictionaryEntry e in b)
			if (!a.Contains(e.Key) || (!Equals(a[e.Key], e.Value) && (string)e.Key != "id"))
				return false;
		return true;
	}

	static object Number(object o)
	{
		return o is int || o is double ? ToFloat(o) : o;
	}

	// the end point: a Vector3, a Transform's position or angles, or the current one with "x", "y", "z" replaced
	Vector3 Target(Vector3 current, object value, bool position)
	{
		if (value is Vector3)
			return (Vector3)value;
		Transform t = value as Transform;
		if (t != null)
			return position ? (m_IsLocal ? t.localPosition : t.position) : (m_IsLocal ? t.localEulerAngles : t.eulerAngles);
		if (m_Args.Contains("x"))
			current.x = ToFloat(m_Args["x"]);
		if (m_Args.Contains("y"))
			current.y = ToFloat(m_Args["y"]);
		if (m_Args.Contains("z"))
			current.z = ToFloat(m_Args["z"]);
		return current;
	}

	void Apply(float t)
	{
		if (m_Type == "value")
		{
			object value = Interpolate(m_From, m_To, t);
			Callback("onupdate", value);
			return;
		}
		Vector3 v = (Vector3)Interpolate(m_From, m_To, t);
		Transform trans = transform;
		if (m_Type == "move")
		{
			if (m_IsLocal)
				trans.localPosition = v;
			else
				trans.position = v;
			object look = m_Args["looktarget"];
			if (look is Transform)
				trans.LookAt((Transform)look);
			else if (look is Vector3)
				trans.LookAt((Vector3)look);
		}
		else if (m_IsLocal)
			trans.localEulerAngles = v;
		else
			trans.eulerAngles = v;
	}

	object Interpolate(object from, object to, float t)
	{
		if (t >= 1)
			return to;
		if (from is float)
			return Ease((float)from, (float)to, t);
		if (from is Vector3)
		{
			Vector3 a = (Vector3)from, b = (Vector3)to;
			return new Vector3(Ease(a.x, b.x, t), Ease(a.y, b.y, t), Ease(a.z, b.z, t));
		}
		if (from is Vector2)
		{
			Vector2 a = (Vector2)from, b = (Vector2)to;
			return new Vector2(Ease(a.x, b.x, t), Ease(a.y, b.y, t));
		}
		if (from is Rect)
		{
			Rect a = (Rect)from, b = (Rect)to;
			return new Rect(Ease(a.x, b.x, t), Ease(a.y, b.y, t), Ease(a.width, b.width, t), Ease(a.height, b.height, t));
		}
		if (from is Color)
		{
			Color a = (Color)from, b = (Color)to;
			return new Color(Ease(a.r, b.r, t), Ease(a.g, b.g, t), Ease(a.b, b.b, t), Ease(a.a, b.a, t));
		}
		return to;
	}

	// iTween's easing equations
	float Ease(float start, float end, float value)
	{
		end -= start;
		switch (m_Ease)
		{
			case EaseType.easeInExpo:
				return end * (float)Math.Pow(2, 10 * (value - 1)) + start;
			case EaseType.easeOutExpo:
				return end * (-(float)Math.Pow(2, -10 * value) + 1) + start;
			case EaseType.easeOutCirc:
				value--;
				return end * (float)Math.Sqrt(1 - value * value) + start;
			case EaseType.easeOutBack:
				value--;
				return end * (value * value * (2.70158f * value + 1.70158f) + 1) + start;
			default:
				return start + end * value;
		}
	}

	// SendMessage to "<name>target" or the tweened object; no receiver is fine
	void Callback(string name, object arg)
	{
		string method = m_Args[name] as string;
		if (method == null)
			return;
		GameObject target = m_Args[name + "target"] as GameObject;
		if (target == null)
			target = gameObject;
		Engine.SendMessage(target, method, arg, false);
	}
}
