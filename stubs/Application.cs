// Stand-in for UnityEngine's Application, Time, Screen, Debug, Resources, QualitySettings, RenderSettings and the asset types Texture, Texture2D, RenderTexture, Cubemap, Font, TextAsset (Unity engine, not available here): plain values, files read from the host's folders.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// done at the end of the frame (Engine.Frame)
		public static void LoadLevel(string name)
		{
			Engine.s_PendingLevel = name;
		}

		public static void Quit()
		{
			Engine.Quit();
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "ToyAirport");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public static class Time
	{
		/// <summary>
		/// Here the engine sets this to Engine.FrameTime every frame; Unity measures each frame's
		/// real duration.
		/// </summary>
		public static float deltaTime { get; internal set; } = Engine.FrameTime;
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	// a fixed 1024x768 window
	public static class Screen
	{
		static bool s_FullScreen;

		/// <summary>
		/// Always 1024x768 here, because SetResolution only records the request; Unity's values
		/// follow the resolution that was set.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }

		public static bool fullScreen
		{
			get { return s_FullScreen; }
			set { s_FullScreen = value; }
		}

		public static Resolution[] resolutions
		{
			get
			{
				return new Resolution[]
				{
					new Resolution { width = 800, height = 600 },
					new Resolution { width = 1024, height = 768 },
					new Resolution { width = 1280, height = 1024 }
				};
			}
		}

		internal static int s_RequestedWidth = 1024;
		internal static int s_RequestedHeight = 768;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_RequestedWidth = width;
			s_RequestedHeight = height;
			s_FullScreen = fullscreen;
		}

		internal static void Reset()
		{
			s_FullScreen = false;
			s_RequestedWidth = 1024;
			s_RequestedHeight = 768;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message == null ? "Null" : message.ToString());
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message == null ? "Null" : message.ToString());
		}

		internal static void LogException(Exception e)
		{
			Console.Error.WriteLine(e.ToString());
		}

		/// <summary>
		/// Draws nothing here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}

	public static class Resources
	{
		// a TextAsset for a file ResourcesFolder/path.*, else a blank placeholder texture named after the path
		public static Object Load(string path)
		{
			string dir = Path.Combine(Engine.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (Directory.Exists(dir))
				foreach (string found in Directory.GetFiles(dir, file + ".*"))
				{
					TextAsset asset = new TextAsset();
					asset.name = file;
					asset.m_Text = File.ReadAllText(found);
					return asset;
				}
			// A path without a matching file gives a blank texture here, where Unity's
			// Resources.Load returns null.
			Texture2D placeholder = new Texture2D(128, 64);
			placeholder.name = path;
			return placeholder;
		}
	}

	public class TextAsset : Object
	{
		internal string m_Text = "";

		public string text { get { return m_Text; } }
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}
	}

	public class RenderTexture : Texture
	{
	}

	public class Cubemap : Texture
	{
	}

	public class Font : Object
	{
	}

	public static class QualitySettings
	{
		internal static int s_Level;

		public static int GetQualityLevel()
		{
			return s_Level;
		}

		public static void SetQualityLevel(int index)
		{
			s_Level = index;
		}
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}
}
