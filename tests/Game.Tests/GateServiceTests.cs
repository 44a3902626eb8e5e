using System.Linq;
using UnityEngine;
using Xunit;

// The jet bridge and the pushback, which open and close an airplane's turn at a gate (mission 1).
public class GateServiceTests : GameTest
{

	// The tug from the carpark round to the nose of the gate's airplane, facing it.
	bool TugToTheNose(CS_Gate gate)
	{
		// The tug lines up on the gate's x at z + 22, then drives to z + 10, so it arrives facing
		// the nose.
		float x = gate.transform.position.x;
		float z = gate.transform.position.z;
		Run("key 1");
		return DriveTo(new Vector3(-6, 0, z + 18), new Vector3(x, 0, z + 22), new Vector3(x, 0, z + 10));
	}

	static void OtherTasksDone(CS_Airplane plane)
	{
		// Every task but the pushback is filled to its full count, which leaves the pushback as
		// the last task.
		for (int i = 0; i < CS_Task.MAX_TASK; i++)
			if (i != CS_Task.PUSHBACK)
				plane.m_TasksList.m_Currs[i] = plane.m_TasksList.m_Tasks[i];
	}

	[Fact]
	public void TheJetBridgeSwingsReachesTheDoorAndBoardsThePassengers()
	{
		AirplanesAtTheGates();
		Run("key 2", "wait 0.1");
		CS_02JB jb = Car.GetComponent<CS_02JB>();
		CS_Airplane plane = Gate(1).m_ConnectedAirplane;
		Assert.Equal(Gate(1), jb.m_Gate);
		Assert.True(Shows("Distance"));

		Run("hold a 1");
		// With no key held the bridge stands at 90; one second of a turns it 15 degrees, to 75.
		Assert.Equal(75f, jb.transform.eulerAngles.y, 0);	// swung 15 degrees about its anchor
		Run("hold d 1", "hold left 1");
		Assert.Equal(90f, jb.transform.eulerAngles.y, 0);
		Assert.Equal(75f, jb.m_Front.eulerAngles.y, 0);	// the cab turned
		Run("hold right 1");

		Run("hold w 8");	// out until the cab touches the airplane
		Vector3 door = plane.transform.FindChild("02JB_Front_pos").position;
		Assert.True(Vector3.Distance(door, jb.m_Front.position) < 1);
		// The cab touches one object, the airplane.
		Assert.Single(jb.m_Front.GetComponent<CS_Collision>().m_CollidedObjects);
		Assert.True(jb.m_Front.position.x < plane.transform.position.x - 2.4f);	// stopped at the fuselage, short of its full reach
		Run("key space", "wait 1");
		Assert.Equal(1, jb.m_CarState);
		Assert.NotNull(jb.m_LoadingBar);
		Assert.True(plane.m_TasksList.m_Currs[CS_Task.PASSAGER] > 0);

		Run("wait 15");
		Assert.True(plane.m_TasksList.m_Completed[CS_Task.PASSAGER]);
		Assert.True(Shows("100%"));
		Assert.Equal(100, CS_GameData.g_LevelMoney);
		Assert.Null(jb.m_LoadingBar);
		Run("key space", "wait 1");
		// A second Space does not start a second boarding.
		Assert.Equal(0, jb.m_CarState);	// done: no second boarding

		Run("hold s 8");
		Assert.False(jb.m_Open);

		// Gate 2's bridge is the last one chosen when its airplane leaves; key 2 must then give
		// the remaining bridge.
		Run("key 2", "key 1");	// gate 2's bridge chosen last, then its airplane leaves
		CS_GuiManager.g_GuiManager.m_GuiGateBoard.ReleaseGate(2);
		Run("key 2");
		Assert.Equal(jb.gameObject, Car);	// the one bridge left
	}

	[Fact]
	public void ThePushbackTowsTheAirplaneToTheEndAreaAndItLeaves()
	{
		AirplanesAtTheGates();
		CS_Gate gate = Gate(1);
		CS_Airplane plane = gate.m_ConnectedAirplane;
		OtherTasksDone(plane);
		GameObject tractor = new GameObject("Tractor"), dolly = new GameObject("Dolly");	// touch its body at once, as the service cars do
		// Both colliders start inside the airplane's body.
		tractor.AddComponent<BoxCollider>().transform.position = dolly.AddComponent<BoxCollider>().transform.position = plane.transform.position + Vector3.up * 2;
		Run("wait 0.1");
		dolly.GetComponent<BoxCollider>().enabled = false;	// gone while touching: no exit
		// The tractor is moved away and so leaves the body; the disabled dolly never leaves, and
		// the hook below must still go ahead.
		tractor.transform.position = Vector3.up * -50;
		Assert.True(TugToTheNose(gate));
		Assert.Equal(CS_GuiSpeedBoard.StatusType.CONNECT, Car.GetComponent<CS_CarBase>().m_StatusType);
		Run("key space", "wait 1.5");
		Assert.Equal(1, Car.GetComponent<CS_CarBase>().m_CarState);
		Assert.NotNull(Car.GetComponent<CS_MachineControl01>().m_Stick);
		Assert.True(Shows("Distance") && Shows("Angle"));

		float atGate = plane.transform.position.z;
		Run("hold w 4");	// pushes the airplane back
		// Four seconds of w push the airplane more than 1.5 back from the gate.
		Assert.True(plane.transform.position.z < atGate - 1.5f);
		float z = plane.transform.position.z;
		Run("hold s 2");	// pulls it
		Assert.True(plane.transform.position.z > z);
		Engine.KeyDown("w");
		Run("hold a 0.5");	// steers it while pushing
		float heading = CS_STATIC.ConvertDegTo180(plane.transform.eulerAngles.y);
		Assert.True(Mathf.Abs(heading) > 3);
		Run("hold d 0.5");
		// The change in heading has the opposite sign to the first turn, so d steers back.
		Assert.True((CS_STATIC.ConvertDegTo180(plane.transform.eulerAngles.y) - heading) * heading < 0);	// and back
		Engine.KeyUp("w");
		CS_TriggerArea_Pushback end = gate.m_PushBackEndArea.GetComponent<CS_TriggerArea_Pushback>();
		// The push goes on in 0.5 s steps, for 30 s at most.
		for (int i = 0; i < 60 && !end.m_ParkAlready; i++)
			Run("hold w 0.5");	// on until the info board's distance is small
		Assert.True(end.m_ParkAlready);

		Run("key space", "wait 0.5");
		// The pushback's pay of 1000 is the only money in this test.
		Assert.Equal(1000, CS_GameData.g_LevelMoney);
		Assert.Null(gate.m_ConnectedAirplane);
		Assert.False(gate.m_Reserved);
		Assert.DoesNotContain(gate, CS_GuiManager.g_GuiManager.m_GuiGateBoard.m_Gates);
		Assert.False(Shows("G1"));
		Assert.Equal(0, Car.GetComponent<CS_CarBase>().m_CarState);
		Assert.All(CS_GameMain.g_GameMain.GetComponent<CS_NPCCarManager>().m_Cars, c => Assert.True(c.m_IsRunning));	// the ground traffic goes

		Run("wait 200");	// along the taxiway (after the NPC airplane ahead), then the departure path
		Assert.Contains("Destroy Airplane " + plane.name, Output);
		Assert.DoesNotContain("Exception", Output);
	}

	[Fact]
	public void PushbackIsRefusedUntilItIsTheLastTaskTheBridgeIsBackAndTheAreaClear()
	{
		AirplanesAtTheGates();
		CS_Gate gate = Gate(1);
		CS_Airplane plane = gate.m_ConnectedAirplane;
		Assert.True(TugToTheNose(gate));
		Run("key space");
		Assert.True(Shows("Finish the other tasks of this airplane first."));
		Run("click OK");

		OtherTasksDone(plane);
		Run("key 2", "hold w 2", "key 1", "key space");
		Assert.True(Shows("Move the jet bridge away first."));
		Run("click OK", "key 2", "hold s 3", "key 1");

		Run("key 7");	// the de-icer into the area beside the airplane
		Assert.True(DriveTo(new Vector3(-6, 0, 0), new Vector3(-40, 0, 0), new Vector3(-58, 0, 2)));
		Run("key 1", "key space");
		Assert.True(Shows("The area behind the airplane is not clear."));
		CS_Minigame01 pushback = plane.GetComponentInChildren<CS_Minigame01>();
		// The tug at the nose stands in neither danger area, so only the de-icer causes the
		// refusal.
		Assert.DoesNotContain(Car, pushback.m_Danger1.m_EnterObject.Concat(pushback.m_Danger2.m_EnterObject));	// the tug at the nose is in neither area
		Assert.True(Shows("grow_yellow") || gate.m_PushBackDangerArea.GetComponent<CS_GrowAreaHandler>().m_Visible);
		Run("click OK", "key 7", "hold w 4", "key 1", "key space", "wait 1.5");
		Assert.Equal(1, Car.GetComponent<CS_CarBase>().m_CarState);	// hooked
	}

	[Fact]
	public void TheCuesShowWhereTheCarParksAndTurnGreenWhenItIsRight()
	{
		AirplanesAtTheGates();
		CS_Gate gate = Gate(2);
		CS_Minigame01 pushback = gate.m_ConnectedAirplane.m_MinigameTiggers[0].GetComponent<CS_Minigame01>();
		Run("key 1", "wait 0.1");
		// The cue is placed under the pushback minigame's cue position.
		Transform cue = pushback.m_CuePos.FindChild("Cue(Clone)");
		Assert.NotNull(cue);
		Assert.Equal(gate.m_CueSystem.m_GrowMat[0], cue.FindChild("GrowArea").renderer.material);
		Assert.NotNull(CS_Tips.g_Tips.m_TipsPos[CS_Tips.TIPS_GATE2_01PT].FindChild("Cue(Clone)"));	// mission 1's hint

		Assert.True(TugToTheNose(gate));
		// It goes from material 0 to material 1 once the tug is parked right.
		Assert.Equal(gate.m_CueSystem.m_GrowMat[1], cue.FindChild("GrowArea").renderer.material);

		OtherTasksDone(gate.m_ConnectedAirplane);
		Run("key space", "wait 1.5");
		Assert.NotNull(gate.m_CuePos_PushBack.FindChild("Cue(Clone)"));	// now: where the push ends
		Assert.NotNull(CS_Tips.g_Tips.m_TipsPos[CS_Tips.TIPS_GATE2_PUSHBACK].FindChild("Cue(Clone)"));
	}
}
