// Stand-in for UnityEngine's other components and assets (Unity engine, not available here): Renderer, MeshRenderer, Material, MeshFilter, Mesh, Camera, Light, AudioSource, AudioClip, Animation, AnimationState, WrapMode, ParticleEmitter, TextMesh, Terrain. They hold their values; Play() and the like only set state, and a playing animation or clip advances by the frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum LightRenderMode
	{
		Auto = 0,
		ForcePixel = 1,
		ForceVertex = 2
	}

	public class Material : Object
	{
		internal readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		internal readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public void SetColor(string propertyName, Color color)
		{
			m_Colors[propertyName] = color;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_Textures[propertyName] = texture;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;

		// as in Unity, a filter without a mesh gets a new empty one
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
					m_Mesh = new Mesh();
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}

	public class Camera : Behaviour
	{
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);

		// the first enabled camera of an active object named "Main Camera", else the first one
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Component c in Engine.s_Components)
				{
					Camera cam = c as Camera;
					if (cam == null || cam.m_Destroyed || !cam.m_Enabled || !cam.m_GameObject.live)
						continue;
					if (cam.name == "Main Camera")
						return cam;
					if (first == null)
						first = cam;
				}
				return first;
			}
		}
	}

	public class Light : Behaviour
	{
		public LightRenderMode renderMode;
	}

	public class AudioClip : Object
	{
		// the sounds are missing: a placeholder clip's fixed length, as a missing texture has a fixed size
		public float length { get { return 1f; } }
	}

	public class AudioSource : Behaviour
	{
		bool m_Playing;
		float m_Time;

		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;

		public bool isPlaying { get { return m_Playing; } }

		public void Play()
		{
			m_Playing = true;
			m_Time = 0;
		}

		public void Stop()
		{
			m_Playing = false;
		}

		public void Pause()
		{
			m_Playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		// a playing clip advances by the frame and stops at its end
		internal void Step(float dt)
		{
			if (!m_Playing || clip == null)
				return;
			m_Time += dt;
			if (m_Time >= clip.length)
				m_Playing = false;
		}
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	public class AnimationState
	{
		internal bool m_Playing;

		public float speed = 1;
		public float time;
		public WrapMode wrapMode;

		public float length { get { return 1f; } }
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
		{
			Animation o = (Animation)original;
			m_Enabled = o.m_Enabled;
			foreach (KeyValuePair<string, AnimationState> pair in o.m_States)
			{
				AnimationState s = this[pair.Key];
				s.speed = pair.Value.speed;
				s.time = pair.Value.time;
				s.wrapMode = pair.Value.wrapMode;
				s.m_Playing = pair.Value.m_Playing;
			}
		}

		// the state of that name, made on first use
		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!m_States.TryGetValue(name, out state))
				{
					state = new AnimationState();
					m_States[name] = state;
				}
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_States.Values)
					if (s.m_Playing)
						return true;
				return false;
			}
		}

		// the first state plays (the default clip)
		public bool Play()
		{
			foreach (string name in m_States.Keys)
				return Play(name);
			return false;
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			foreach (AnimationState s in m_States.Values)
				if (s != state)
					s.m_Playing = false;
			state.m_Playing = true;
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState s in m_States.Values)
			{
				s.m_Playing = false;
				s.time = 0;
			}
		}

		// a playing state advances by its speed and stops (rewound) past either end, as clips that play once;
		// a looping one starts again
		internal void Step(float dt)
		{
			foreach (AnimationState s in m_States.Values)
			{
				if (!s.m_Playing)
					continue;
				s.time += dt * s.speed;
				if (s.wrapMode == WrapMode.Loop)
					s.time = Mathf.Repeat(s.time, s.length);
				else if ((s.speed > 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0))
				{
					s.m_Playing = false;
					s.time = 0;
				}
			}
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float maxEmission;
		public float maxEnergy;
		public Vector3 localVelocity;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Terrain : Behaviour
	{
	}
}
