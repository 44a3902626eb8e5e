using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The ground traffic, the weather and the level's small behaviours.
public class AirportLifeTests : GameTest
{
	/// <summary>
	/// The manager's cars are kept in a fixed order, so an index names the same car all through a
	/// test.
	/// </summary>
	static CS_CarNPC[] GroundCars { get { return CS_GameMain.g_GameMain.GetComponent<CS_NPCCarManager>().m_Cars; } }

	[Fact]
	public void TheGroundCarsDriveTheirRoadStopForWhatIsInTheWayAndGoOn()
	{
		PlayMission1();
		// These are the positions before any pushback, to show that the cars stay home until one
		// happens.
		Vector3[] home = GroundCars.Select(c => c.transform.position).ToArray();
		Transform dollyAtHome = GroundCars[2].m_DollyJoint.m_NextTransform;
		Vector3 dollyHome = dollyAtHome.position;
		Run("wait 3");
		Assert.Equal(home, GroundCars.Select(c => c.transform.position).ToArray());	// at home until a pushback
		Run("key 7");	// the de-icer onto the road, ahead of the second car
		DriveTo(new Vector3(-6, 0, -22), new Vector3(24, 0, -28), new Vector3(31, 0, -32));
		// The manager is started by hand, the way a finished pushback starts it.
		CS_GameMain.g_GameMain.GetComponent<CS_NPCCarManager>().Run();	// as a finished pushback does
		Run("wait 6");
		CS_CarNPC blocked = GroundCars[1];
		Assert.True(blocked.m_IsCrashing);
		Vector3 stopped = blocked.transform.position;
		Run("wait 12");
		// 12 s on, it is still where it stopped: it waits for the de-icer and does not push
		// through it.
		Assert.Equal(stopped, blocked.transform.position);
		Assert.True(GroundCars[0].m_IsWaiting);	// behind it, at the point it holds

		Run("hold w 3");	// out of its way, then off the road: after a pause it goes on, not sliding on through it
		// While the de-icer is still near, the car stays within 0.01 of where it stopped.
		Assert.True(Vector3.Distance(stopped, blocked.transform.position) < 0.01f);
		Drive(40, -20);
		Assert.True(Vector3.Distance(stopped, blocked.transform.position) > 3);
		Run("wait 10");
		Assert.False(GroundCars[0].m_IsWaiting);

		CS_DollyJoint tractor = GroundCars[2].m_DollyJoint;	// the third pulls its dolly round
		CS_DollyJoint dolly = tractor.m_NextTransform.GetComponent<CS_DollyJoint>();
		Assert.True(Vector3.Distance(tractor.m_Anchor.position, dolly.m_FrontAnchor.position) < 0.2f);
		Assert.True(Vector3.Distance(dollyHome, dolly.transform.position) > 10);

		Vector3[] at = GroundCars.Select(c => c.transform.position).ToArray();	// lap after lap, never put back
		// That is 4500 frames, and no car may move 0.5 or more in one frame, so none is ever put
		// back to its start.
		for (int frame = 0; frame < 150 * 30; frame++)
		{
			Engine.Frame();
			for (int i = 0; i < at.Length; i++)
			{
				Assert.True(Vector3.Distance(at[i], GroundCars[i].transform.position) < 0.5f);
				at[i] = GroundCars[i].transform.position;
			}
		}
		// Each car logs this line when its path starts again; three or more lines per car means it
		// drove at least three laps.
		Assert.All(GroundCars, c => Assert.True(Output.Split('\n').Count(l => l.StartsWith(c.name + " set point to 0 at ResetPath")) >= 3));
	}

	[Fact]
	public void AGroundCarArrivesAtPointsAboveTheGround()
	{
		PlayMission1();
		CS_GameMain.g_GameMain.GetComponent<CS_NPCCarManager>().Run();
		foreach (Transform point in GroundCars[0].m_Points)
			point.position += Vector3.up * 2;	// a road laid higher than the ground
		Run("wait 15");
		Assert.True(GroundCars[0].m_CurrPoint >= 2);
	}

	[Fact]
	public void WinterDarkensTheSkySnowsAndLightsTheLampsTheCarsAndTheirWipers()
	{
		PlayMission1();
		CS_Weather weather = CS_Weather.g_WeatherManager;
		Assert.Equal(weather.m_SkyBoxs[0], RenderSettings.skybox);
		Assert.Equal(0, weather.m_ParticlePos[1].childCount);
		Assert.All(weather.m_Lamps, l => Assert.False(l.m_Top.enabled));

		// The same save is used in a new run; the statics are reset, so every singleton is read
		// again.
		Restart("Submenu");
		Run("wait 0.5", "click 962 432", "wait 0.1", "click OK", "click OK", "wait 0.5");	// tutorial 7, in winter
		weather = CS_Weather.g_WeatherManager;
		Assert.Equal(weather.m_SkyBoxs[1], RenderSettings.skybox);
		Assert.Equal("Snow(Clone)", weather.m_ParticlePos[1].GetChild(0).name);
		Assert.All(weather.m_Lamps, l => Assert.True(l.m_Top.enabled && l.m_LightOn[0]));

		CS_GameMain.g_GameMain.GetComponent<CS_NPCCarManager>().Run();
		Run("wait 0.2");
		Assert.All(GroundCars, c => Assert.True(c.m_IsLightOn && c.m_IsWiperOn && c.m_CarLamp.m_HeadOn));
		CS_Wiper wiper = GroundCars[0].m_Wiper;
		float sweep = wiper.m_Wipers[0].localEulerAngles.z;
		Run("wait 0.3");
		// The last argument is the precision: the two angles must differ at one decimal place.
		Assert.NotEqual(sweep, wiper.m_Wipers[0].localEulerAngles.z, 1);

		Run("key 7", "key b", "wait 0.3");	// the player's wiper sweeps with its sound
		CS_Wiper own = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarSystem>().m_Wiper;
		Assert.True(own.m_WiperAudio.isPlaying);
		Assert.True(own.m_Moving);
	}

	[Fact]
	public void LiveriesTheRadarTheBeaconAndTheMusic()
	{
		PlayMission1();
		foreach (GameObject plane in CS_ControlCenter.g_ControlCenter.m_Airplanes)
		{
			CS_747RanTex livery = plane.GetComponent<CS_747RanTex>();
			if (livery)
				Assert.Contains(livery.m_Body.renderer.material, livery.m_Mat1);
		}

		// "Rader" is the clip's name as it stands in the scene.
		AnimationState radar = CS_GameMain.g_GameMain.m_Radio[0].animation["Rader"];
		float turned = radar.time;
		Run("wait 1.5");
		Assert.True(CS_GameMain.g_GameMain.m_Radio[0].animation.isPlaying);	// it turns round from the start
		Assert.NotEqual(turned, radar.time);
		Run("key escape", "wait 0.1");
		Assert.Equal(0f, radar.speed);	// paused with the game
		turned = radar.time;
		Run("wait 0.5");
		Assert.Equal(turned, radar.time);
		Run("click cross", "wait 0.5");
		Assert.Equal(1f, radar.speed);
		Assert.NotEqual(turned, radar.time);

		Run("key 1", "key x", "wait 0.1");
		CS_CarFlashLight beacon = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarSystem>().m_FlashLight;
		Assert.True(beacon.m_PointLight.enabled && beacon.animation.isPlaying);
		Assert.Equal(beacon.m_LightMat[1], beacon.m_Light.renderer.material);

		CS_BGM music = GameObject.Find("GUI").GetComponent<CS_BGM>();
		// The repeat counter is private, so it is read by reflection.
		FieldInfo repeats = typeof(CS_BGM).GetField("m_BGMCount", BindingFlags.NonPublic | BindingFlags.Instance);
		int repeated = (int)repeats.GetValue(music);
		Run("wait " + music.m_BGMAudio.clip.length);	// the track ends and plays again
		Assert.True(music.m_BGMAudio.isPlaying);
		Assert.Equal(repeated + 1, (int)repeats.GetValue(music));
		// This waits out the rest of the ten plays, which is ten minus the count read before the
		// first wait.
		Run("wait " + music.m_BGMAudio.clip.length * (10 - repeated));	// after ten repeats, a track drawn anew
		Assert.Equal(0, (int)repeats.GetValue(music));
		Assert.True(music.m_BGMAudio.isPlaying);
	}
}
