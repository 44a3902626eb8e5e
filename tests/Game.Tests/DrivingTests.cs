/*
 * Tests choosing and driving the player's cars in mission 1 through the GameTest harness. Each
 * test starts the level with PlayMission1, or starts a tutorial from the submenu after writing a
 * save. It sends input as Run script strings or as raw Engine key and scroll calls, then checks
 * the game's singletons and the drawn GUI, which it finds by name through Shows and Control. Cars
 * and DriveUntil let the assertions name a car by its place in a list and wait for on-screen text
 * without a fixed delay.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Choosing a car and driving it in the level (mission 1), by keys, clicks and the mouse.
public class DrivingTests : GameTest
{

	/// <summary>
	/// The result keeps the order of m_PlayerCars, because Where does not reorder, and the tests
	/// index into it: Cars(3)[2] is the third car of type 3 in that list.
	/// </summary>
	static GameObject[] Cars(int type)
	{
		return CS_GameMain.g_GameMain.m_PlayerCars.Where(c => c.GetComponent<CS_CarSystem>().m_Type == type).ToArray();
	}

	[Fact]
	public void KeysButtonsAndTheSubListGiveControlOfACar()
	{
		PlayMission1();
		Assert.Null(Car);
		Run("key 1");
		GameObject tug = Cars(1)[0];
		Assert.Equal(tug, Car);
		Assert.NotNull(tug.GetComponent<CS_CarSystem>().m_Driver);
		Assert.Equal(tug.transform, CS_GUIMap.g_GuiMap.m_FocusObject);

		// The first press takes Cars(3)[0] and the second moves on to Cars(3)[1]. The tug's driver
		// is then null, so only the controlled car has one.
		Run("key 3", "key 3");	// again: the next car of that type
		Assert.Equal(Cars(3)[1], Car);
		Assert.Null(tug.GetComponent<CS_CarSystem>().m_Driver);
		Run("click 36 188");	// the tug's button
		Assert.Equal(tug, Car);
		Run("mouse 36 310", "wait 3", "click 164 315");	// the cargo loaders' sub list, the third one
		Assert.Equal(Cars(3)[2], Car);
	}

	[Fact]
	public void ATutorialStepLocksTheCarsItDoesNotUse()
	{
		// The save is written before Start, so the submenu is launched with that save in place.
		WriteSave(("unlock", "6"));
		Start("Submenu");
		Run("wait 0.5", "click 360 731", "wait 0.3", "click 962 320", "wait 0.1");
		Run("key 1", "click 36 188");
		Assert.Null(Car);	// every car locked while the first pages show
		Run("click OK", "click OK");
		Run("key 5");
		Assert.Null(Car);
		Run("key 1");
		Assert.Equal(Cars(1)[0], Car);
		// Key 5 left Car null, and only key 1 moved the tutorial to step 1.
		Assert.Equal(1, CS_Tutorial.g_Tutorial.m_Step);	// T1_SELECT_PUSHBACK done
	}

	[Fact]
	public void TheAxesDriveTurnAndStopTheCarWithinItsSpeed()
	{
		PlayMission1();
		Run("key 1");
		CS_CarSystem tug = Car.GetComponent<CS_CarSystem>();
		Vector3 start = tug.transform.position;
		GuiRecord pointer = Control("speed_pointer");
		Engine.KeyDown("w");
		Run("wait 5");
		// The precision argument rounds both values to two decimals, so five seconds of throttle
		// must settle on exactly 3.
		Assert.Equal(3f, tug.m_CurrSpeed, 2);	// the tug's speed at asset level 0
		Engine.KeyUp("w");
		Run("wait 0.1");
		Assert.True(tug.transform.position.z - start.z > 8);
		// pointer holds the needle's rect from before the drive, so a change shows that the speed
		// board was redrawn.
		Assert.NotEqual(pointer.Rect, Control("speed_pointer").Rect);

		float heading = tug.transform.eulerAngles.y;
		Run("hold d 1");
		// The heading difference goes through ConvertDegTo180 before the check, and a value above
		// 10 counts as a right turn.
		Assert.True(CS_STATIC.ConvertDegTo180(tug.transform.eulerAngles.y - heading) > 10);	// turned right
		Run("hold s 4");
		Assert.True(tug.m_CurrSpeed < 0);	// braked, then reversing
		Run("wait 5");
		Assert.Equal(0f, tug.m_CurrSpeed);
		Vector3 stopped = tug.transform.position;
		Run("wait 1");
		Assert.Equal(stopped, tug.transform.position);
	}

	[Fact]
	public void AnUpgradeRaisesTheCarsSpeed()
	{
		// With this argument the top speed is 4, where the default run in the previous test gives
		// 3.
		PlayMission1("02000000");
		Run("key 1");
		Engine.KeyDown("w");
		Run("wait 6");
		Assert.Equal(4f, Car.GetComponent<CS_CarSystem>().m_CurrSpeed, 2);
	}

	[Fact]
	public void KeysAndSpeedBoardButtonsWorkTheSwitches()
	{
		PlayMission1();
		Run("key 1", "key z", "key x", "key c", "key v", "key b");
		CS_CarSystem tug = Car.GetComponent<CS_CarSystem>();
		Assert.True(tug.m_CarLamp.m_HeadOn);
		Assert.True(tug.m_FlashLight.m_IsLightOn);
		Assert.True(tug.m_CarLamp.m_LeftFlashOn && tug.m_CarLamp.m_RightFlashOn);
		Assert.True(tug.m_Wiper.m_WiperOn);
		Assert.True(Shows("switch_on_0") && Shows("switch_on_4"));

		// Each click lands on one switch and turns off what z, x, c, v and b turned on.
		Run("click 893 686", "click 926 686", "click 878 711", "click 934 711", "click 885 735");	// the five switches
		Assert.False(tug.m_CarLamp.m_HeadOn);
		Assert.False(tug.m_FlashLight.m_IsLightOn);
		Assert.False(tug.m_CarLamp.m_LeftFlashOn || tug.m_CarLamp.m_RightFlashOn);
		Assert.False(tug.m_Wiper.m_WiperOn);
		Assert.True(Shows("switch_off_0") && Shows("switch_off_4"));

		Engine.KeyDown("n");
		Run("wait 0.2");
		Assert.True(CS_SoundManager.g_SoundManager.m_Horn.isPlaying);
		Engine.KeyUp("n");
		Run("wait 0.2");
		Assert.False(CS_SoundManager.g_SoundManager.m_Horn.isPlaying);
	}

	[Fact]
	public void WarningsForAWallTheFieldsEdgeAndAnAirplane()
	{
		PlayMission1();
		Run("key 1");
		Assert.True(DriveUntil("w", "Crash!"));	// north into the terminal
		Run("hold w 2", "wait 4");	// through it: the warning closes
		Assert.False(Shows("Crash!"));
		Assert.True(DriveUntil("w", "Outside the area!"));	// on to the field's edge

		// the de-icer waits by the taxiway until an airplane passes it
		Run("key 7", "hold w 2");
		bool tooClose = false;
		// The loop gives up to 150 one-second waits for an airplane to taxi past. It stops at the
		// first frame that shows the warning.
		for (int i = 0; i < 150 && !tooClose; i++)
		{
			Run("wait 1");
			tooClose = Shows("Too close!");
		}
		Assert.True(tooClose);
	}

	bool DriveUntil(string key, string shown)
	{
		// The loop allows at most 60 holds of 0.5 s, 30 s of driving. On a timeout it returns
		// false, so the caller's Assert.True fails instead of the test hanging.
		for (int i = 0; i < 60; i++)
		{
			Run("hold " + key + " 0.5");
			if (Shows(shown))
				return true;
		}
		return false;
	}

	[Fact]
	public void TheCameraTurnsZoomsToFirstPersonAndShowsAGate()
	{
		PlayMission1();
		Run("key 1", "wait 1.5");
		CS_CameraControl cam = CS_CameraControl.g_CameraControl;
		Vector3 behind = cam.transform.position;
		Run("hold q 1");
		Assert.True(cam.m_HorizontalAngle > 30);
		Assert.NotEqual(behind, cam.transform.position);

		Run("hold = 2");	// zoom in past the nearest distance
		Assert.Equal(CS_CameraControl.CAMERA_FP, cam.m_CameraMode);
		Assert.Equal(Car.GetComponent<CS_CarBase>().m_FirstPersionView, cam.transform.parent);
		// Holding e for 4 s reaches the 90° limit, and 1 s of q then brings the view to 60°, a
		// turn of 30° per second.
		Run("hold e 4");	// the view turns right, up to its maximum
		Assert.Equal(90f, cam.transform.localEulerAngles.y, 0);
		Run("hold q 1");
		Assert.Equal(60f, cam.transform.localEulerAngles.y, 0);
		Run("key -");
		Assert.Equal(CS_CameraControl.CAMERA_NORMAL, cam.m_CameraMode);
		Engine.ScrollWheel = -1;	// the mouse wheel zooms out
		Run("wait 0.1");
		Engine.ScrollWheel = 0;
		Assert.Equal(cam.m_MaxDistance, cam.m_NormalDistance);

		// The 40 s wait lets an airplane reach a gate; First throws if no gate has one yet.
		Run("wait 40");
		CS_Gate gate = CS_GateManager.g_GateManager.m_Gates.First(g => g.m_ConnectedAirplane != null);
		Run("click G" + gate.m_GateID, "wait 3.5");
		Assert.Equal(CS_CameraControl.CAMERA_GATE, cam.m_CameraMode);
		Assert.Null(Car);
		Assert.True(Vector3.Distance(gate.m_GateView.position, cam.transform.position) < 0.01f);
	}

	[Fact]
	public void TheMinimapFollowsTheCarAndZooms()
	{
		PlayMission1();
		Run("key 1", "wait 0.1");
		Assert.True(Shows("map_control"));
		Assert.Equal(2, Engine.Gui.Count(r => r.Name == "map_airplane"));
		// The map draws eight car markers, one for each car other than the controlled one.
		Assert.Equal(8, Engine.Gui.Count(r => r.Name.StartsWith("map_car_")));	// the other cars
		Vector2 map = CS_GUIMap.g_GuiMap.m_MapPos;
		Run("hold w 3");
		Assert.NotEqual(map, CS_GUIMap.g_GuiMap.m_MapPos);	// the map moves under the car
		Assert.Equal(90, Control("map_control").Rect.x, 0);	// which stays in its middle

		Run("click +");
		Assert.False(CS_GUIMap.g_GuiMap.m_IsZoom);
		Assert.True(Shows("-"));
		Assert.Equal(CS_GUIMap.g_GuiMap.m_MinScale, CS_GUIMap.g_GuiMap.m_Scale);
	}

	[Fact]
	public void TheInfoBoardAndTipsFollowTheCarTheTractorsDolliesToo()
	{
		PlayMission1();
		Run("key 4", "wait 0.1");
		Assert.True(Shows("Tutorial/English/ui_ControlTips_04CPT"));
		Assert.True(Shows("Cargo"));
		Assert.Equal(5, Engine.Gui.Count(r => r.Name == "info_cargo_item"));
		GameObject dolly = Car.GetComponent<CS_DollyJoint>().m_ConnectedDollys[1].gameObject;
		// A bare object carrying CS_Cargo goes onto entry 1 of the tractor's dolly list. The info
		// board must list it without logging an exception.
		dolly.GetComponent<CS_DollyJoint>().m_Cargo = (GameObject)Object.Instantiate(new GameObject("cargo", typeof(CS_Cargo)));
		Run("wait 0.1");
		Assert.DoesNotContain("Exception", Output);

		Run("wait 40");
		CS_Gate gate = CS_GateManager.g_GateManager.m_Gates.First(g => g.m_ConnectedAirplane != null);
		Run("click G" + gate.m_GateID, "wait 1");
		Assert.Null(Car);
		Assert.False(Shows("Tutorial/English/ui_ControlTips_04CPT"));
		Assert.DoesNotContain("Exception", Output);

		Run("key 2", "wait 0.1");
		Assert.True(Shows("Distance"));
		Assert.True(Shows("Tutorial/English/ui_ControlTips_02JB"));
	}
}
