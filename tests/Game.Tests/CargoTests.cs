using System.Linq;
using UnityEngine;
using Xunit;

// The cargo services in mission 1, where gate 1's airplane waits for its cargo (two pieces, small
// and large) and gate 2's airplane has two pieces to unload: the baggage tractor with its dollies,
// the cargo centers (A serves gates 1 and 2) and the cargo loader at the tail's door.
public class CargoTests : GameTest
{
	/// <summary>
	/// Center A is the first center in the gate board's list.
	/// </summary>
	static CS_CargoCenter CenterA { get { return CS_GuiManager.g_GuiManager.m_GuiGateBoard.m_CargoCenters[0]; } }
	/// <summary>
	/// The joint list's first entry is left out; the dollies start at index 1.
	/// </summary>
	static CS_DollyJoint[] Dollies(GameObject tractor) { return tractor.GetComponent<CS_DollyJoint>().m_ConnectedDollys.Skip(1).ToArray(); }

	// The tractor into center A's load area, Space, then Ready with the gate's cargo on its dollies.
	GameObject TractorLoadedAtCenterA()
	{
		Run("key 4");
		Drive(-24, -3);
		// Auto Fill puts gate 1's two pieces on the two dollies, and Ready sends the tractor off
		// with them.
		Run("key space", "wait 0.5", "click Auto Fill", "click Ready", "wait 0.5");
		return Car;
	}

	// The first cargo loader to the gate's cargo door, Space: set up.
	CS_MachineControl03 LoaderAtTheDoor(CS_Gate gate)
	{
		float x = gate.transform.position.x;
		Run("key 3");
		// The loader comes in from 6 east of the gate's x, then goes straight north to 12 short of
		// the gate.
		Drive(-12, -6, x + 6, -6, x, gate.transform.position.z - 12);
		Run("key space", "wait 1.5");
		return Car.GetComponent<CS_MachineControl03>();
	}

	static void AssertHitched(GameObject tractor)
	{
		CS_DollyJoint front = tractor.GetComponent<CS_DollyJoint>();
		foreach (CS_DollyJoint dolly in Dollies(tractor))
		{
			// Each dolly's front anchor must be within 5 cm of the anchor of the car ahead; the
			// walk goes down the train.
			Assert.True(Vector3.Distance(front.m_Anchor.position, dolly.m_FrontAnchor.position) < 0.05f);
			front = dolly;
		}
	}

	[Fact]
	public void TheDolliesFollowTheTractorInATrainTurningAndBacking()
	{
		AirplanesAtTheGates();
		Run("key 4");
		GameObject tractor = Car;
		Drive(-30, -5, -38, 2);	// north, then a left turn
		AssertHitched(tractor);
		CS_DollyJoint last = Dollies(tractor)[1];
		// The heading is read in the range of ±180, so a left turn reads negative.
		Assert.True(CS_STATIC.ConvertDegTo180(last.transform.eulerAngles.y) < -20);	// turned with it

		Vector3 at = tractor.transform.position;
		Run("hold s 2");
		// Half a metre in 2 s of reverse shows that the train backs and does not jam.
		Assert.True(Vector3.Distance(at, tractor.transform.position) > 0.5f);	// backed, the dollies first
		AssertHitched(tractor);
	}

	[Fact]
	public void TheCenterPutsTheChosenCargoOnTheDollies()
	{
		AirplanesAtTheGates();
		Run("key 4");
		GameObject tractor = Car;
		Drive(-24, -3);
		Assert.Equal(CS_GuiSpeedBoard.StatusType.CONNECT, tractor.GetComponent<CS_CarBase>().m_StatusType);
		Run("key space", "wait 0.5");
		Assert.True(Shows("Cargo Center A"));
		Assert.True(Shows("Gate 1"));	// the page of gate 1's airplane, the only one with cargo to take
		Run("click 174 177");	// its first piece
		Assert.Equal("A>G1", Dollies(tractor)[0].m_Cargo.GetComponent<CS_Cargo>().GetInfo());
		// Releasing the gate while the screen is open checks that the cancel still works after a
		// page is gone.
		CS_GuiManager.g_GuiManager.m_GuiGateBoard.ReleaseGate(2);	// gate 2's airplane leaves, its page goes
		Run("click cargo_cross");	// cancelled: the screen closes, the cargo goes
		Assert.False(Shows("Cargo Center A"));
		Assert.Null(Dollies(tractor)[0].m_Cargo);
		Assert.Equal(0, tractor.GetComponent<CS_CarBase>().m_CarState);

		Run("key space", "wait 0.5", "click Auto Fill");
		// No such message means Auto Fill stopped at the gate's two pieces and did not try a third
		// slot.
		Assert.False(Shows("The dollies are full."));	// the gate's two pieces, no empty slot tried
		Run("click Ready", "wait 0.1");
		Assert.False(Shows("Cargo Center A"));
		// Sizes 1 and 2 are the small piece and the large one, in dolly order.
		Assert.Equal(new[] { 1, 2 }, Dollies(tractor).Select(d => d.m_Cargo.GetComponent<CS_Cargo>().m_CargoSize));
		CS_Task tasks = Gate(1).m_ConnectedAirplane.m_TasksList;
		Assert.Equal(1f, tasks.m_Taken[CS_Task.CARGO_S]);
		Assert.Equal(1f, tasks.m_Taken[CS_Task.CARGO_L]);
		// Nothing is left at center A for any gate.
		Assert.False(CenterA.SomethingCanTake());
		Assert.DoesNotContain("Exception", Output);
		// center B, mirrored east, unloads between gates 3 and 4
		Assert.InRange(CS_GuiManager.g_GuiManager.m_GuiGateBoard.m_CargoCenters[1].m_UnloadArea.transform.position.x, Gate(3).transform.position.x, Gate(4).transform.position.x);
	}

	[Fact]
	public void TheLoaderLiftsTheDollysCargoIntoTheAirplane()
	{
		AirplanesAtTheGates();
		CS_Gate gate = Gate(1);
		CS_Airplane plane = gate.m_ConnectedAirplane;
		GameObject tractor = TractorLoadedAtCenterA();
		CS_MachineControl03 loader = LoaderAtTheDoor(gate);
		Assert.Equal(2, loader.m_MachineState);	// its front raised

		// The dolly's place is 2.5 west of the gate's x; the last drive point at z 4.6 stops the
		// dolly on it.
		float x = gate.transform.position.x - 2.5f;	// the dolly's place beside the loader
		Run("key 4");
		Drive(-33, 1, -40, -4, x + 8, -8, x, -3, x, 4.6f);
		Assert.Equal(Dollies(tractor)[0], loader.m_Minigame04.m_Area.m_MatchedTarget);
		Run("key space", "wait 0.2");
		Assert.Equal(1, tractor.GetComponent<CS_CarBase>().m_CarState);	// locked

		// Only the gate number is changed, and it is put back before the real load.
		Dollies(tractor)[0].m_Cargo.GetComponent<CS_Cargo>().m_To = 2;	// as if it were another gate's
		Run("key w");
		Assert.True(Shows("This cargo is not for this airplane."));
		Run("click OK");
		// The gate is restored, so the next key w loads the piece.
		Dollies(tractor)[0].m_Cargo.GetComponent<CS_Cargo>().m_To = 1;

		Run("key w", "wait 3.5");	// onto the loader, which takes the control
		Assert.Null(Dollies(tractor)[0].m_Cargo);
		Assert.Equal(loader.gameObject, Car);
		Run("hold w 1");
		// The precision is one decimal place. The piece waits at 0.4 until the rear is raised.
		Assert.Equal(0.4f, loader.m_Cargo[0].localPosition.y, 1);	// stops until the rear is up
		Run("hold up 2", "hold w 2", "wait 3");
		Assert.Equal(4, loader.m_MachineState);
		Assert.Equal(1f, plane.m_TasksList.m_Currs[CS_Task.CARGO_S]);
		// A single piece pays nothing; the 100 comes when both pieces are in.
		Assert.Equal(0, CS_GameData.g_LevelMoney);
		Run("key space");
		Assert.True(Shows("Move the dolly away first."));	// it can't be released with a dolly at it
		Run("click OK");

		// the large one from the second dolly
		Run("hold down 2", "key 4", "hold w 1.5", "wait 1");
		// Now the second dolly is at the loader's place.
		Assert.Equal(Dollies(tractor)[1], loader.m_Minigame04.m_Area.m_MatchedTarget);
		Run("key space", "wait 0.2", "key w", "wait 3.5", "hold up 2", "hold w 2.5", "wait 3");
		Assert.True(plane.m_TasksList.m_Completed[CS_Task.CARGO_L]);
		Assert.True(Shows("100%"));
		Assert.Equal(100, CS_GameData.g_LevelMoney);	// the loader's service
	}

	[Fact]
	public void UnloadingGoesFromTheAirplaneByLoaderAndDollyToTheCenter()
	{
		AirplanesAtTheGates();
		CS_Gate gate = Gate(2);
		CS_Task tasks = gate.m_ConnectedAirplane.m_TasksList;
		CS_MachineControl03 loader = LoaderAtTheDoor(gate);
		// 12 s is given for the airplane to put its piece onto the raised loader.
		Run("hold up 2", "wait 12");	// the airplane puts a piece onto the raised loader
		Assert.Equal("G2>A", loader.m_Cargo[0].GetComponent<CS_Cargo>().GetInfo());
		Run("key space");
		Assert.True(Shows("Unload the cargo first."));	// it can't be released with cargo on it
		Run("click OK");

		Run("key 4");
		GameObject tractor = Car;
		float x = gate.transform.position.x - 3;	// beside the fuselage, past the dolly's place
		Drive(-30, -6, x + 6, -8, x, -3, x, 8.5f);
		// Backing in puts the train's last dolly at the loader's place, not the first.
		Run("hold s 2", "key space", "wait 10");	// backed into it and locked: the last dolly stays there
		Assert.Equal(Dollies(tractor)[1], loader.m_Minigame04.m_Area.m_MatchedTarget);
		Run("key space");
		Assert.Equal(0, tractor.GetComponent<CS_CarBase>().m_CarState);	// Space frees it, and locks it again
		// Control passes to the loader. Lowering it sets the piece on the dolly and hands control
		// back to the tractor.
		Run("key space", "key 3", "hold s 2", "hold down 2", "wait 3.5");	// down, onto the dolly
		Assert.Equal("G2>A", Dollies(tractor)[1].m_Cargo.GetComponent<CS_Cargo>().GetInfo());
		Assert.Equal(tractor, Car);

		Run("hold s 3");	// out of the place, then to center A's unload area, between the gates
		Drive(-50, 6, -55, 9, -55, 15);
		Run("key space", "wait 0.5");
		Assert.True(Shows("Unloading..."));
		// 8 s is given for the center to take the piece off the dolly.
		Run("wait 8");
		Assert.Equal(1f, tasks.m_Currs[CS_Task.UNLOAD_S]);
		Assert.Null(Dollies(tractor)[1].m_Cargo);
		Assert.Equal(0, tractor.GetComponent<CS_CarBase>().m_CarState);
		Assert.False(Shows("Unloading..."));
	}
}
