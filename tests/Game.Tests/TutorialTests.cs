using System.IO;
using UnityEngine;
using Xunit;

// The tutorials, each played from the sub menu to its end screen (gate 2's airplane, x = -45).
public class TutorialTests : GameTest
{
	// Tutorial entries 0 to 3 on the sub menu's first page, 4 and 5 on the second.
	void PlayTutorial(int entry)
	{
		// Unlock 6 makes the sub menu open on page 2, and ALL_TROPHIES keeps trophy popups from
		// covering the buttons.
		WriteSave(("unlock", "6"), ("trophy", ALL_TROPHIES));
		Start("Submenu");
		Run("wait 0.5");
		if (entry < 4)
			Run("click 360 731", "wait 0.3");
		// Slot rows are 112 apart from y = 320: entry 5 sits in slot 1, at y = 432. The two OKs
		// close the intro.
		Run("click 962 " + (320 + 112 * (entry % 4)), "wait 0.1", "click OK", "click OK", "wait 2");
	}

	static int Step { get { return CS_Tutorial.g_Tutorial.m_Step; } }
	static CS_Gate Gate2 { get { return CS_GateManager.g_GateManager.GetGateByID(2); } }

	// The end: its popup, the result screen, back in the sub menu the entry cleared, in the save too.
	void FinishAndCheck(string popup, int tutorial, string assetLevels)
	{
		Assert.True(Shows(popup));
		Run("click OK", "wait 0.1");
		Assert.True(Shows("Result"));
		Run("click 500 500", "wait 0.5", "click 500 500", "wait 0.1");
		Assert.Equal("Submenu", Engine.LoadedLevel);
		// g_TutorialState is zero-based: tutorial 1 is at index 0.
		Assert.Equal(1, CS_GameData.g_TutorialState[tutorial - 1]);
		Run("quit");
		string save = File.ReadAllText(SavePath);
		Assert.Contains("<assetlv>" + assetLevels + "</assetlv>", save);
		// Dots match the earlier tutorials' digits, whatever they are.
		Assert.Matches("<tutorial>" + new string('.', tutorial - 1) + "1", save);
	}

	[Fact]
	public void Tutorial1Pushback()
	{
		PlayTutorial(0);
		Run("key 1");
		Assert.Equal(1, Step);
		Drive(-6, 32, -45, 36, -45, 24);	// the tug to the nose
		Assert.Equal(2, Step);
		Run("key space");	// hooking waits for the bridge
		Assert.Equal(3, Step);
		Run("key 2", "hold s 2.5");	// the bridge back
		Assert.Equal(4, Step);
		Run("key 5");
		Drive(-56, 20);	// the fuel truck out of the area behind the airplane
		Assert.Equal(5, Step);
		Run("key 1", "key space", "wait 1.5");
		Assert.Equal(6, Step);
		CS_TriggerArea_Pushback end = Gate2.m_PushBackEndArea.GetComponent<CS_TriggerArea_Pushback>();
		// At most 60 half-second holds, 30 s in all, stopping once the tug is parked in the end
		// area.
		for (int i = 0; i < 60 && !end.m_ParkAlready; i++)
			Run("hold w 0.5");
		Run("wait 0.1");
		Assert.Equal(7, Step);
		Run("key space", "wait 0.5");
		// Clearing a tutorial leaves its vehicle types at level 1 in the save.
		FinishAndCheck("Pushback tutorial finished!", 1, "01000000");
	}

	[Fact]
	public void Tutorial2JetBridge()
	{
		PlayTutorial(1);
		Run("key 2");
		Assert.Equal(1, Step);
		Run("hold w 7");	// out to the airplane, the cab at its door
		// Driving to the door skips step 2, going from 1 straight to 3.
		Assert.Equal(3, Step);
		Run("key space", "wait 0.5");
		Assert.Equal(4, Step);
		Run("wait 10.5");
		FinishAndCheck("Jet bridge tutorial finished!", 2, "00100000");
	}

	[Fact]
	public void Tutorial3CargoLoader()
	{
		PlayTutorial(2);
		Run("key 3");
		Assert.Equal(1, Step);
		Drive(-12, -6, -39, -6, -45, 2);	// the loader to the tail's cargo door
		Assert.Equal(2, Step);
		Run("key space", "wait 1.5");
		Assert.Equal(3, Step);
		Run("key 4");
		Assert.Equal(4, Step);
		Drive(-24, -3);	// the tractor into center A
		Assert.Equal(5, Step);
		Run("key space", "wait 0.5");
		Assert.Equal(6, Step);
		Run("click 174 177");
		Assert.Equal(7, Step);
		Run("click Ready", "wait 0.1");
		Assert.Equal(8, Step);
		Drive(-33, 1, -40, -4, -39.5f, -8, -47.5f, -3, -47.5f, 4.6f);	// the dolly beside the loader
		Assert.Equal(9, Step);
		Run("key space", "wait 0.2");
		Assert.Equal(10, Step);
		Run("key w", "wait 3.5");	// the cargo onto the loader
		Assert.Equal(11, Step);
		Run("hold w 1");
		Assert.Equal(12, Step);
		Run("hold up 2");
		Assert.Equal(13, Step);
		Run("hold w 2", "wait 6");	// into the airplane, then the loader folds up
		FinishAndCheck("Cargo loader tutorial finished!", 3, "00011000");
		Assert.Equal(1, CS_GameData.g_TutorialState[3]);	// tutorial 4 comes with it
	}

	[Fact]
	public void Tutorial5Fuel()
	{
		PlayTutorial(3);
		Run("key 5");
		Drive(-6, -4, -44, -5, -50, 1, -50, 14);	// under the left wing
		Assert.Equal(2, Step);
		Run("key space", "wait 1.5", "hold up 2");
		Assert.Equal(4, Step);
		Run("key space", "key space", "key space", "key space");
		// Each Space moves on one step, from 4 to 8.
		Assert.Equal(8, Step);
		Run("wait 30.5");
		FinishAndCheck("Fuel truck tutorial finished!", 5, "10000100");
	}

	[Fact]
	public void Tutorial6Catering()
	{
		PlayTutorial(4);
		Run("key 6");
		Drive(-6, -3, -36, 2, -41, 9);	// to the catering door
		Assert.Equal(2, Step);
		Run("key space", "wait 1.5", "hold up 2");
		Assert.Equal(4, Step);
		Run("key space", "wait 2");
		Assert.Equal(5, Step);
		Run("wait 30");
		FinishAndCheck("Catering truck tutorial finished!", 6, "00000010");
	}

	[Fact]
	public void Tutorial7DeIcing()
	{
		PlayTutorial(5);
		Run("key 7");
		Drive(-6, 0, -30, 8, -37, 14);	// by the right wing's tip
		Run("key space", "wait 1.5");
		Assert.Equal(3, Step);
		Run("hold w 2");
		Assert.Equal(4, Step);
		Run("hold up 2", "hold a 1");
		Assert.Equal(5, Step);
		Run("hold left ctrl 6", "wait 1");
		FinishAndCheck("De-icer tutorial finished!", 7, "00000001");
	}

	[Fact]
	public void AStepLocksTheCarsItDoesNotUseAndIgnoresAWrongMove()
	{
		PlayTutorial(0);
		Run("key 5", "key 2");
		// During step 1, the keys of cars the step does not use select nothing.
		Assert.Null(Car);
		Run("key 1", "key space", "wait 0.5");	// Space far from the airplane
		// Space away from the airplane does not move the step on.
		Assert.Equal(1, Step);
		Drive(-6, 32, -45, 36, -45, 24);
		Run("key 5");	// the fuel truck waits for its step
		// The tug is still the car in use after the second key 5 press.
		Assert.Equal("01PT(Clone)", Car.name);
		Assert.Equal(2, Step);
	}
}
