/*
 * Plays the level scene as the player reaches it from the sub menu. Each test writes a save or
 * uses PlayMission1, starts a scene and steps it with typed clicks, keys and clock waits. It then
 * checks the game's statics, its singletons and the GUI controls drawn last. Restart resets the
 * engine and every static but keeps the test's data folder, so a second run reads what the first
 * one saved. Clicks on the sub menu are screen points, kept in the constants below.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The level (GameMain), played from the sub menu as the player starts it.
public class LevelTests : GameTest
{
	/// <summary>
	/// The mission under a point depends on the page the sub menu opens on. With unlock 6 or 7,
	/// this point plays mission 1. With unlock 10, the same point plays mission 5
	/// (AFullCarparkLeavesEveryGatesTaxiwayFree).
	/// </summary>
	const string PLAY_ENTRY_6 = "click 962 545";	// mission 1, on page 2
	const string PLAY_ENTRY_7 = "click 962 657";	// mission 2
	const string PLAY_ENTRY_0 = "click 962 320";	// tutorial 1, on page 1
	/// <summary>
	/// Turns the sub menu back a page; PLAY_ENTRY_0 is only reachable after it.
	/// </summary>
	const string LEFT = "click 360 731";
	/// <summary>
	/// Any point on the result screen. The tests click it twice: once before reading the result's
	/// figures, and again to leave for the sub menu.
	/// </summary>
	const string RESULT_CLICK = "click 500 500";

	static CS_Gate[] Gates { get { return CS_GateManager.g_GateManager.m_Gates; } }

	[Fact]
	public void StartMakesTheStallsTheFleetAndABridgePerGate()
	{
		PlayMission1();
		CS_GameMain main = CS_GameMain.g_GameMain;
		// Mission 1 has 18 stalls even though it has only nine cars. With every asset at level 5,
		// all 18 fill, as AFullCarparkLeavesEveryGatesTaxiwayFree shows.
		Assert.Equal(18, main.m_Carpark.childCount);
		// a tug, four cargo loaders, a tractor, a fuel, a catering truck and a de-icer (no jet bridge)
		int[] types = main.m_PlayerCars.Select(c => c.GetComponent<CS_CarSystem>().m_Type).ToArray();
		// Types appear in creation order, and the indexes below rely on it: index 5 is the
		// tractor, and index 2 is the second cargo loader.
		Assert.Equal(new[] { 1, 3, 3, 3, 3, 4, 5, 6, 7 }, types);
		CS_DollyJoint tractor = main.m_PlayerCars[5].GetComponent<CS_DollyJoint>();
		Assert.Equal(3, tractor.m_ConnectedDollys.Count);	// itself and its two dollies
		CS_DollyJoint dolly = tractor.m_NextTransform.GetComponent<CS_DollyJoint>();
		Assert.True(Vector3.Distance(tractor.m_Anchor.position, dolly.m_FrontAnchor.position) < 0.01f);	// hitched
		// the second car of a type stands mirrored across x = 0
		Assert.Equal(-main.m_CarparkStalls[2].transform.position.x, main.m_PlayerCars[2].transform.position.x, 3);

		// Checked per gate, so a bridge wired to another gate's airplane fails here.
		Assert.All(Gates, g => Assert.Equal(g, g.m_Car02.GetComponent<CS_02JB>().m_Gate));
		CS_GuiChangeCar changeCar = CS_GuiManager.g_GuiManager.m_GuiChangeCar;
		// The four cargo loaders share one change-car group. The four GUI records named from
		// map_car_2 are counted below.
		Assert.Equal(4, changeCar.m_CarType3.Count);
		Assert.All(main.m_PlayerCars, c => Assert.Contains(c.transform, CS_GUIMap.g_GuiMap.m_Objects));
		Assert.True(Shows("3. Cargo Loader"));
		Assert.Equal(4, Engine.Gui.Count(r => r.Name.StartsWith("map_car_2")));
	}

	[Fact]
	public void ATutorialMakesOnlyItsOwnCars()
	{
		// Only the unlock is changed here; asset levels and trophies stay as shipped.
		WriteSave(("unlock", "6"));
		Start("Submenu");
		Run("wait 0.5", LEFT, "wait 0.3", PLAY_ENTRY_0, "wait 0.1");
		Assert.Equal(1, CS_GameData.g_TutorialLv);
		int[] types = CS_GameMain.g_GameMain.m_PlayerCars.Select(c => c.GetComponent<CS_CarSystem>().m_Type).ToArray();
		// Two cars, of types 1 and 5 only, where mission 1 makes nine.
		Assert.Equal(new[] { 1, 5 }, types);
		Assert.True(Shows("Welcome to the pushback tutorial."));
		Assert.True(Shows("Tutorial 1"));
	}

	[Fact]
	public void MissionOneShowsItsIntroPagesOneAfterAnother()
	{
		// Unlock 7 lets the restart below reach mission 2 from the same page.
		WriteSave(("unlock", "7"));
		Start("Submenu");
		Run("wait 0.5", PLAY_ENTRY_6, "wait 0.1");
		Assert.True(Shows("Airplanes wait at the gates. Serve them with your vehicles."));
		Run("wait 2");
		Assert.True(Shows("06:00"));	// the page holds the clock
		Run("click OK");
		Assert.True(Shows("Each gate board lists the tasks of its airplane."));
		Run("click OK");
		Assert.True(Shows("Earn the target money before the time is up."));
		Run("click OK", "wait 1");
		// After the third OK no page is left, and one second later the clock has started.
		Assert.False(Shows("OK"));
		Assert.True(Shows("05:59"));

		// Restart keeps the save, so the same unlock holds. Mission 2 opens with no intro page to
		// close.
		Restart("Submenu");
		Run("wait 0.5", PLAY_ENTRY_7, "wait 0.1");
		Assert.Equal(2, CS_GameData.g_Level);
		Assert.False(Shows("OK"));
		Assert.True(Shows("Mission 2"));
	}

	[Fact]
	public void AirplanesLandTaxiToTheGatesAndAskForTheirServices()
	{
		PlayMission1();
		CS_ControlCenter control = CS_ControlCenter.g_ControlCenter;
		// Both airplanes of mission 1 exist right after the intro, and the first arrival sound is
		// playing.
		Assert.Equal(2, control.m_Airplanes.Count);
		Assert.True(control.audio.isPlaying);	// the arrival sound
		Assert.Equal(control.m_ArrivalSounds[0], control.audio.clip);

		// Forty seconds are enough for both to land, taxi and park.
		Run("wait 40");
		CS_Gate[] used = Gates.Where(g => g.m_ConnectedAirplane != null).ToArray();
		Assert.Equal(2, used.Length);
		foreach (CS_Gate gate in used)
		{
			CS_Airplane plane = gate.m_ConnectedAirplane;
			Assert.Equal(2, plane.m_AirplaneState);
			// The stand is picked by airplane type minus 11, so a type 12 airplane stands at
			// m_PlanePos[1].
			Assert.Equal(gate.m_PlanePos[plane.m_Type - 11].position, plane.transform.position);
			Assert.True(plane.m_TasksList.m_Tasks[CS_Task.PUSHBACK] > 0);
			Assert.Equal(gate.m_Car02.transform, plane.m_ConnectedBridge);
			Assert.True(Shows("G" + gate.m_GateID));
			Assert.Contains(gate.m_Car02.transform, CS_GuiManager.g_GuiManager.m_GuiChangeCar.m_CarType2);
		}
		Assert.True(Shows("Pushback"));
		// The gate board shows no task progress yet.
		Assert.True(Shows("000%"));
		Assert.Equal(2, CS_GameData.g_PlayerAirplaneCount);

		// then an NPC airplane lands, goes to an NPC stand or straight on, and takes off
		Run("wait 200");
		Assert.Contains("Destroy Airplane", Output);
		// NPC airplanes come and go, but the two gate airplanes stay parked through all 200
		// seconds.
		Assert.True(control.m_Airplanes.Count >= 2);
		Assert.Equal(2, Gates.Count(g => g.m_ConnectedAirplane != null));
		Assert.DoesNotContain("Exception", Output);
		Assert.DoesNotContain("has no receiver", Output);

		// Init runs before NewBusiness, as for the control center's own airplanes. With gates 1
		// and 2 taken, Gates[2] receives it.
		GameObject another = (GameObject)Object.Instantiate(control.m_AirplanePrefabs[0]);
		another.GetComponent<CS_Airplane>().Init();
		CS_GateManager.g_GateManager.NewBusiness(another, 3);	// a gate's business of a type of the mission's choice
		Assert.Equal(another, Gates[2].m_Airplane);
	}

	[Fact]
	public void AFullCarparkLeavesEveryGatesTaxiwayFree()
	{
		// Unlock 10 puts mission 5 under the usual point. Asset levels 05555555 give a fleet of
		// 18, one per stall.
		WriteSave(("unlock", "10"), ("trophy", ALL_TROPHIES), ("assetlv", "05555555"));
		Start("Submenu");
		Run("wait 0.5", "click 962 545", "wait 0.1");	// mission 5: four airplanes, every asset at level 5
		Assert.Equal(18, CS_GameMain.g_GameMain.m_PlayerCars.Count);
		CS_ControlCenter control = CS_ControlCenter.g_ControlCenter;
		// RandomAirplane is reached by message name, so renaming that method silently breaks this
		// test.
		control.SendMessage("RandomAirplane");	// the next two land as the control center's interval brings them
		Assert.Equal(-20f, CS_STATIC.ConvertDegTo180(control.m_Airplanes.Last().transform.eulerAngles.x), 0);	// nose up on the approach
		Run("wait 40");
		control.SendMessage("RandomAirplane");
		Run("wait 50");
		// After 90 seconds every gate holds a parked airplane, even with the carpark full.
		Assert.All(Gates, g => Assert.Equal(2, g.m_ConnectedAirplane.m_AirplaneState));	// parked, gate 3's too
	}

	[Fact]
	public void TopBarCountsDownAndItsOptionsRestartOrLeave()
	{
		PlayMission1();
		Run("wait 10");
		// Ten seconds off the six minutes leaves 05:50; mission 1's target is 2000.
		Assert.True(Shows("05:50"));
		Assert.True(Shows("0 / 2000"));
		Assert.True(Shows("Mission 1"));
		// Index 5 pays 100, the same as one boarding in GateServiceTests.
		CS_GameData.FinishMinigame(5);	// a service's money
		Run("wait 0.1");
		Assert.True(Shows("100 / 2000"));

		Run("click m_Option");
		Assert.True(Shows("Restart"));
		Run("wait 5");
		Assert.True(Shows("05:50"));	// paused under the options
		Run("click Restart", "wait 0.1");
		// 360 seconds is the full 06:00.
		Assert.Equal(360f, CS_GameData.g_TimeRemind);
		Assert.Equal(0, CS_GameData.g_LevelMoney);
		Assert.True(Shows("Airplanes wait at the gates. Serve them with your vehicles."));
		// The engine's object list is read by reflection. Ten restarts must not grow it past the
		// count after the first restart.
		IList objects = (IList)typeof(Engine).GetField("s_Objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		int loaded = objects.Count;
		for (int i = 0; i < 10; i++)
			Run("click m_Option", "click Restart", "wait 0.1");
		Assert.True(objects.Count <= loaded);	// the level's prefabs went with it each time

		// The three OKs close the restarted intro, so escape reaches the options.
		Run("click OK", "click OK", "click OK", "key escape");
		Assert.True(Shows("Main Menu"));
		Run("click Main Menu", "click Yes", "wait 0.1");
		Assert.Equal("MainMenu", Engine.LoadedLevel);
	}

	[Fact]
	public void TheLevelEndsWhenTimeRunsOutOrTheTargetIsReached()
	{
		PlayMission1();
		// 361 seconds is one second past the 360-second limit.
		Run("wait 361");
		Assert.True(Shows("Time up !!"));
		Assert.False(Shows("Failed"));
		Run("click OK", "wait 0.1");
		// Failed shows only after the time-up notice is closed, and the game stays paused under
		// it.
		Assert.True(Shows("Failed"));
		Assert.True(CS_GameData.g_GamePause);

		Restart("Submenu");
		Run("wait 0.5", PLAY_ENTRY_6, "wait 0.1", "click OK", "click OK", "click OK");
		// One FinishMinigame(1) leaves the level short of 2000 and two reach it, so each pays
		// 1000, as the pushback does in GateServiceTests.
		CS_GameData.FinishMinigame(1);
		Run("wait 0.1");
		Assert.False(Shows("Result"));
		CS_GameData.FinishMinigame(1);
		Run("wait 0.1");
		Assert.True(Shows("Result"));
		Assert.False(Shows("Time up !!"));
	}

	[Fact]
	public void ResultPaysUnlocksTheNextMissionAndSavesTheRecord()
	{
		PlayMission1();
		Run("wait 20");
		CS_GameData.FinishMinigame(1);
		CS_GameData.FinishMinigame(1);
		Run("wait 0.1", RESULT_CLICK, "wait 0.5");
		float used = CS_GameData.g_TimeUsed;
		// The seconds left pay 5 each. For example, used = 20 gives 2000 + 340 × 5 = 3700, shown
		// as 0003700.
		int total = Mathf.CeilToInt(2000 + (360 - used) * 5);
		Assert.True(Shows(CS_STATIC.GetTimeString(Mathf.CeilToInt(used)) + " / 06:00"));
		Assert.True(Shows(CS_STATIC.GetTimeString(Mathf.CeilToInt(360 - used)) + " X 5"));
		Assert.True(Shows(total.ToString("0000000")));
		Assert.True(Shows("A"));
		Assert.True(Shows("New record!"));
		// Finishing mission 1 raises the unlock from 6 to 7.
		Assert.Equal(7, CS_GameData.g_UnlockStage);

		Run(RESULT_CLICK, "wait 0.1");
		Assert.Equal("Submenu", Engine.LoadedLevel);
		Assert.False(CS_GameData.g_GamePause);
		Assert.Equal(total, CS_GameData.g_PlayerMoney, 0);
		Run("quit");
		string save = File.ReadAllText(SavePath);
		// bestTime is the used time rounded up, with the total as the element's value.
		Assert.Contains("<mission bestTime=\"" + Mathf.CeilToInt(used) + "\">" + total + "</mission>", save);
		Assert.Contains("<unlock>7</unlock>", save);
		// With unlock 7 saved, the mission 2 entry is playable.
		Run(PLAY_ENTRY_7, "wait 0.1");	// the next mission plays
		Assert.Equal("GameMain", Engine.LoadedLevel);
		Assert.Equal(2, CS_GameData.g_Level);
	}

	[Fact]
	public void ATimeOutPaysNothingAndKeepsTheRecord()
	{
		PlayMission1();
		// A single payment misses the target, so the time runs out. The result then grades F, pays
		// nothing, keeps unlock 6 and records no high score.
		CS_GameData.FinishMinigame(1);
		Run("wait 361", "click OK", "wait 0.1", RESULT_CLICK, "wait 0.5");
		Assert.True(Shows("F"));
		Assert.False(Shows("New record!"));
		Run(RESULT_CLICK, "wait 0.1");
		Assert.Equal("Submenu", Engine.LoadedLevel);
		Assert.False(Shows("Time up !!"));
		Assert.False(CS_GameData.g_GamePause);
		Assert.Equal(0f, CS_GameData.g_PlayerMoney);
		Assert.Equal(6, CS_GameData.g_UnlockStage);
		Assert.Equal(0, CS_GameData.g_HighScoreMission[0]);
	}
}
