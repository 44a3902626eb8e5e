using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new game: the stand-in's world and the game's statics are reset, and the
// saved game lives in a persistent data folder of the test's own.
public abstract class GameTest : IDisposable
{
	protected readonly string m_DataPath;
	/// <summary>
	/// Output collects what the game prints; the real console writers are kept so Dispose can put
	/// them back.
	/// </summary>
	readonly StringWriter m_Output = new StringWriter();
	readonly TextWriter m_Console = Console.Out;
	readonly TextWriter m_Error = Console.Error;

	protected GameTest()
	{
		// Each test gets a fresh folder, so no save carries over from one test to another.
		m_DataPath = Path.Combine(Path.GetTempPath(), "toyairport-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_DataPath);
		Engine.Reset();
		ResetGameStatics();
		Console.SetOut(m_Output);
		// Errors go to the same writer, so a test's check for "Exception" in Output sees them.
		Console.SetError(m_Output);	// a script's exception, as the stand-in logs it
	}

	public void Dispose()
	{
		Console.SetOut(m_Console);
		Console.SetError(m_Error);
		Engine.Reset();
		if (Directory.Exists(m_DataPath))
			Directory.Delete(m_DataPath, true);
	}

	/// <summary>
	/// The statics are captured once, in the first test's constructor, before any scene has run, so
	/// they hold the initializers' values.
	/// </summary>
	static Dictionary<FieldInfo, object> s_InitialStatics;

	// Every static field of the game back to the value its initializer gave it.
	static void ResetGameStatics()
	{
		if (s_InitialStatics == null)
		{
			s_InitialStatics = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(CS_GameData).Assembly.GetTypes())
			{
				// Open generic types are skipped, since their statics cannot be read.
				if (type.ContainsGenericParameters)
					continue;
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Constants and readonly fields are left out; only writable statics are
					// captured and restored.
					if (!field.IsLiteral && !field.IsInitOnly)
						s_InitialStatics[field] = field.GetValue(null);
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> initial in s_InitialStatics)
			initial.Key.SetValue(null, initial.Value);
		// its initializer reads the persistent data path, which is the test's own
		CS_XML.DEFAULT_DATA_PATH = Application.persistentDataPath + "/Datas/";
	}

	// What the game printed so far.
	protected string Output { get { return m_Output.ToString(); } }

	// Quits the program and starts it again on the same persistent data.
	protected void Restart(string scene = "MainMenu")
	{
		Engine.Reset();
		ResetGameStatics();
		Start(scene);
	}

	// The shipped save with some values changed (an XPath under /save each), written as this
	// test's saved game before the program starts.
	protected void WriteSave(params (string path, string value)[] values)
	{
		XDocument doc = XDocument.Load(Path.Combine(Engine.ResourcesFolder, "save.xml"));
		foreach (var v in values)
			doc.Root.XPathSelectElement(v.path).Value = v.value;
		// The Datas folder does not exist yet in a fresh test folder.
		Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
		doc.Save(SavePath);
	}

	protected string SavePath { get { return Path.Combine(m_DataPath, "Datas", "save.xml"); } }

	// Starts the program at a scene, as `dotnet run --project example -- scene` does.
	protected void Start(string scene = "MainMenu")
	{
		Scenes.Start();
		Engine.LoadScene(scene);
		// One frame runs so the scene has started before any command.
		Engine.Frame();
	}

	// Runs typed commands, as the program reads them.
	protected void Run(params string[] commands)
	{
		foreach (string c in commands)
			Commands.Run(c);
	}

	// Every trophy already won: no award popup pauses the sub menu on entering.
	protected const string ALL_TROPHIES = "111111111111111111111111111111";

	// Mission 1 played from the sub menu, its three intro pages closed.
	protected void PlayMission1(string assetLevels = "00000000")
	{
		WriteSave(("unlock", "6"), ("trophy", ALL_TROPHIES), ("assetlv", assetLevels));
		Start("Submenu");
		// Each of the three OKs closes one intro page.
		Run("wait 0.5", "click 962 545", "wait 0.1", "click OK", "click OK", "click OK");
	}

	// Mission 1 until both airplanes stand at their gates (1 and 2).
	protected void AirplanesAtTheGates()
	{
		PlayMission1();
		// 40 s is enough for both airplanes to reach gates 1 and 2.
		Run("wait 40");
	}

	protected static GameObject Car { get { return CS_CarControl.g_CarControl.m_Car; } }

	protected static CS_Gate Gate(int id) { return CS_GateManager.g_GateManager.GetGateByID(id); }

	// DriveTo by x, z pairs.
	protected void Drive(params float[] xz)
	{
		// With an odd count of numbers, the last one is dropped.
		Vector3[] points = new Vector3[xz.Length / 2];
		for (int i = 0; i < points.Length; i++)
			points[i] = new Vector3(xz[2 * i], 0, xz[2 * i + 1]);
		DriveTo(points);
	}

	// Drives the car in control through the points by the keys, as a player steers: w held, and
	// a or d towards the next point; then lets it roll to a stop. False if it got lost.
	protected bool DriveTo(params Vector3[] points)
	{
		bool arrived = true;
		foreach (Vector3 point in points)
		{
			int frames = 0;
			float nearest = float.MaxValue;
			// After 1800 frames on one point, the car counts as lost and the drive goes on to the
			// next point.
			for (; frames < 1800; frames++)
			{
				Transform car = CS_CarControl.g_CarControl.m_Car.transform;
				Vector3 to = point - car.position;
				to.y = 0;
				// The point counts as reached within 1 of it, or once the car has come within 3
				// and is now 0.5 past its nearest.
				if (to.magnitude < 1 || (nearest < 3 && to.magnitude > nearest + 0.5f))	// there, or just past it
					break;
				nearest = Mathf.Min(nearest, to.magnitude);
				Vector3 look = CS_STATIC.GetLook(car.eulerAngles.y);
				// The angle is positive when the point lies to the right, which is what d steers
				// towards.
				float angle = Vector3.Angle(look, to) * (Vector3.Cross(look, to).y < 0 ? -1 : 1);
				// at a steady 2 m/s the turning circle is about 4.3 m across; a point inside it on the
				// turning side is reached by going on first
				Vector3 side = new Vector3(look.z, 0, -look.x) * (angle > 0 ? 1 : -1);
				bool tooTight = Vector3.Distance(car.position + side * 4.3f, point) < 4.3f;
				// w is held only below 2 m/s, which keeps the speed near 2 for the turning rule.
				Hold("w", car.GetComponent<CS_CarSystem>().m_CurrSpeed < 2);
				// There is a dead band of 3 degrees either side, so the car does not weave.
				Hold("d", angle > 3 && !tooTight);
				Hold("a", angle < -3 && !tooTight);
				Engine.Frame();
			}
			arrived &= frames < 1800;
		}
		Hold("w", false);
		Hold("d", false);
		Hold("a", false);
		// The car rolls to a stop before the next command.
		Run("wait 1.5");
		return arrived;
	}

	readonly HashSet<string> m_Held = new HashSet<string>();

	/// <summary>
	/// A KeyDown or KeyUp is sent only when the key's state changes.
	/// </summary>
	void Hold(string key, bool down)
	{
		if (down && m_Held.Add(key))
			Engine.KeyDown(key);
		else if (!down && m_Held.Remove(key))
			Engine.KeyUp(key);
	}

	protected GuiRecord Control(string name)
	{
		// The latest record drawn under that name is returned, or null if none is drawn.
		return Engine.Gui.LastOrDefault(r => r.Name == name);
	}

	protected bool Shows(string name)
	{
		return Control(name) != null;
	}
}
