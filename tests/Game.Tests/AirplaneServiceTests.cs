using UnityEngine;
using Xunit;

// Fuel and catering for gate 2's airplane in mission 1; de-icing in tutorial 7, whose airplane
// has ice on both wings.
public class AirplaneServiceTests : GameTest
{
	/// <summary>
	/// The airplane standing at that gate, read from the gate manager each time it is called.
	/// </summary>
	static CS_Airplane Plane(int gate) { return CS_GateManager.g_GateManager.GetGateByID(gate).m_ConnectedAirplane; }

	[Fact]
	public void FuelFlowsThroughTheConnectedBoomThenItGoesDown()
	{
		AirplanesAtTheGates();
		CS_Task tasks = Plane(2).m_TasksList;
		Run("key 5");
		GameObject truck = Car;
		CS_MachineControl05 boom = truck.GetComponent<CS_MachineControl05>();
		// Each pair is an x, z point that Drive steers through in turn.
		Drive(-21, -4, -44, -5, -50, 1, -50, 14);	// under gate 2's left wing
		Run("key space", "wait 1.5");
		// A state of 1 means the truck is hooked to its service; it goes back to 0 once the
		// service ends.
		Assert.Equal(1, truck.GetComponent<CS_CarBase>().m_CarState);
		Run("hold up 2");	// the boom up to the wing
		Assert.Equal(3, boom.m_MachineState);
		Assert.True(Shows("Tutorial/English/ui_ControlTips_05Oil_2"));
		Run("key space", "key space", "key space", "key space");	// the two pipes, connected and locked
		Assert.Equal(4, boom.m_MachineState);
		Run("wait 15");
		// 15 s into the 30 s minigame is 50%; the range of two either side allows for the frames
		// spent locking.
		Assert.InRange(tasks.GetTaskPersent(CS_Task.OIL), 48, 52);	// half of the minigame time, 30 s
		// Nothing is paid for a part done; the 100 comes only when the task is completed.
		Assert.Equal(0, CS_GameData.g_LevelMoney);
		// 15 + 15.5 s is half a second past the 30 s, so the frame that completes the task has
		// run.
		Run("wait 15.5");
		Assert.True(tasks.m_Completed[CS_Task.OIL]);
		Assert.Equal(100, CS_GameData.g_LevelMoney);
		Run("wait 3");
		Assert.Equal(0, boom.m_MachineState);	// down by itself, the truck free again
		Assert.Equal(0, truck.GetComponent<CS_CarBase>().m_CarState);
	}

	[Fact]
	public void CateringLiftsTheBoxAndTheFoodGoesAcross()
	{
		AirplanesAtTheGates();
		CS_Airplane plane = Plane(2);
		Run("key 6");
		GameObject truck = Car;
		CS_MachineControl06 box = truck.GetComponent<CS_MachineControl06>();
		Drive(-24, -3, -36, 2, -41, 9);	// to gate 2's catering door
		Run("key space", "wait 1.5");
		Run("hold up 2");
		Assert.Equal(2, box.m_MachineState);
		Run("key space", "wait 2");	// the box opens, the food goes across
		Assert.True(box.m_Loading);
		Assert.NotNull(box.m_FoodCargo);
		Run("wait 30");
		Assert.True(plane.m_TasksList.m_Completed[CS_Task.FOOD]);
		Assert.Equal(100, CS_GameData.g_LevelMoney);
		Run("wait 4");
		Assert.Equal(0, box.m_MachineState);
		Assert.Equal(0, truck.GetComponent<CS_CarBase>().m_CarState);
	}

	[Fact]
	public void TheSprayMeltsTheWingsIceAndTheAirplaneCountsIt()
	{
		WriteSave(("unlock", "6"));
		Start("Submenu");
		// These are the same clicks that open tutorial 7 in AirportLifeTests.
		Run("wait 0.5", "click 962 432", "wait 0.1", "click OK", "click OK", "wait 2");	// tutorial 7
		CS_Airplane plane = Plane(2);
		Assert.Equal(4, plane.CountIceQty());
		Run("key 7");
		CS_MachineControl07 arm = Car.GetComponent<CS_MachineControl07>();
		Drive(-6, 0, -30, 8, -37, 14);	// the area by the right wing's tip
		Run("key space", "wait 1.5", "hold w 2", "hold up 2", "hold a 1");	// up, out, turned to the wing
		// The key is held across frames so that the info board can be read while the spray pumps.
		Engine.KeyDown("left ctrl");
		Run("wait 1.5");
		Assert.True(Shows("094"));	// the spray's pumping on the info board
		Engine.KeyUp("left ctrl");
		// One frame after the key is released, so the last spray has been counted.
		Engine.Frame();
		Assert.True(plane.CountIceQty() < 4);
		Assert.True(plane.m_TasksList.m_Currs[CS_Task.DEICE] > 0);
		// Partly melted ice pays nothing yet.
		Assert.Equal(0, CS_GameData.g_LevelMoney);
		Run("hold left ctrl 4", "wait 1");
		Assert.Equal(0, plane.CountIceQty());
		Assert.True(plane.m_TasksList.m_Completed[CS_Task.DEICE]);
		Assert.Equal(100, CS_GameData.g_LevelMoney);
		// The spray stops once the key is up.
		Assert.False(arm.m_Emitter.Emit);
	}
}
