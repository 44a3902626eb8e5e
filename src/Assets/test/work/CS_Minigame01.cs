using System;
using System.Xml;
using UnityEngine;

/// <summary>
/// Pushback minigame. The player drives the matched machine to push the airplane until the pushback
/// area reports m_ParkAlready, then presses space to hand the airplane over to NPC driving.
/// </summary>
public class CS_Minigame01 : CS_Minigame
{
	// Airplane with minigame
	public CS_Airplane m_Airplane;
	// Airplane Machine
	public CS_MachineControl01 m_Machine;
	// Airplane's pushback target
	public CS_TriggerArea_Pushback m_PushbackArea;
	// Danger area detect
	public CS_TriggerArea_Danger m_Danger1;
	public CS_TriggerArea_Danger m_Danger2;
	// Game state
	private bool m_GameStart = false;
	private bool m_GameFinish = false;
	/// <summary>
	/// Guards OnMinigameFinished so it runs only once, because m_GameFinish stays true on every
	/// later update.
	/// </summary>
	private bool m_GameFinishCalled = false;
	// Status
	private bool m_ShowGrowArea = false;
	// Popup messages
	private string[] m_PushbackFailed;

	void Start()
	{
        // m_Type selects the info board layout passed to SetInfo.
        m_Type = CS_CarBase.TYPE_PUSHBACK;

		// Find pushback failed messages
		System.Xml.XmlNodeList nodes = CS_GameData.FindLanuageNodeList("/gamemain/pushbackFailed");
		m_PushbackFailed = new string[nodes.Count];
		for (int i = 0; i < nodes.Count; i++)
		{
			// Each message is the first child value of a /gamemain/pushbackFailed node. Indexes 0
			// to 4 are read elsewhere, so the node order in the language data fixes which text
			// each failure shows.
			m_PushbackFailed[i] = nodes[i].FirstChild.Value;
		}
	}

	public void Init()
	{
		// Get airplane's gate
		CS_Gate gate = m_Airplane.m_ConnectedGate;

		// Get trigger area component in airplane. Used on detecting the state of pushing.
		m_PushbackArea = m_Airplane.m_PushBackEndArea.GetComponent<CS_TriggerArea_Pushback>();

		// Get trigger area in gate. Used on detecting airplane's position.
		m_Danger1 = gate.m_PushBackDangerArea.GetComponent<CS_TriggerArea_Danger>();
		m_Danger2 = gate.m_PushBackDangerArea2.GetComponent<CS_TriggerArea_Danger>();
	}

	public void PopupPushbackCallback(int i)
	{
		m_Airplane.SendMessage("RigibodyFreezeDriving");
		m_ConnectedCar.SendMessage("RigibodyFreezeDriving");
	}

	void OnMinigameUpdate()
	{
		// Game finished
		if (m_GameFinish)
		{
			// Avtivate OnMinigameFinished() function once.
			// Set minigame to completed / Calculate bonus / Add score to Game data.
			if (!m_GameFinishCalled)
			{
				OnMinigameFinished();
			}
		}
		else
		{
			// Area ID error - return!
			if (m_PushbackArea == null)
			{
				print("No pushback area attached !!");
				return;
			}

			// State changed
			if (m_PushbackArea.m_ParkAlready)
			{
				if (CS_GameData.g_TutorialLv == 1)
				{
					CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T1_PUSHBACK);
				}
			}

			// Detect input when player stops the vehicle aimming at correct area.
			if (Input.GetKey("space"))
			{
				if (m_PushbackArea.m_ParkAlready)
				{
					// Only raises the flag. The finish work runs on the next OnMinigameUpdate
					// call.
					m_GameFinish = true;
				}
				else
				{
					// Both bodies stay fully frozen while the popup is open. PopupPushbackCallback
					// restores the driving freeze when it is dismissed.
					m_Airplane.SendMessage("RigibodyFreezeAll");
					m_ConnectedCar.SendMessage("RigibodyFreezeAll");
					CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.POPUP_OK, m_PushbackFailed[3], this, "PopupPushbackCallback", "");
				}
			}
		}

		if (CS_CarControl.IsPlayerControlling(m_Machine.gameObject))
		{
			// Airplane belongs to nobody, readonly - return!
			if (m_Airplane.m_ConnectedGate == null)
			{
				return;
			}

			float angle = m_PushbackArea.m_CurrAngleOffset;
			float dis = m_PushbackArea.m_CurrDis;
			CS_GuiInfoBoard.g_GuiInfoBoard.SetInfo(m_Type, dis, angle);
			CS_GuiInfoBoard.g_GuiInfoBoard.SetRenderCam(m_Airplane.m_ConnectedGate.m_TopView01);
		}

	}

	private void TutorialUpdate()
	{
		CS_02JB jb = m_Airplane.m_ConnectedBridge.GetComponent<CS_02JB>();
		// Without a CS_02JB on the bridge, the tutorial step for this frame is skipped.
		if (jb == null)
		{
			return;
		}

		// Status changed happen here!
		if (!jb.m_Open)
		{
			// Area can't be pushed
			if (!AreaClear())
			{
				CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T1_RETUEN_BRIDGE);
				CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockCar(CS_CarBase.TYPE_OILPUMPER, false);
				CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockCar(CS_CarBase.TYPE_BRIDGE, true);
				
				SetGrowAreaVisible(true);
			}
			// Area can be pushed
			else
			{
				CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T1_RETURN_CARS);
				CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockCar(CS_CarBase.TYPE_PUSHBACK, false);
				CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockCar(CS_CarBase.TYPE_OILPUMPER, true);
			}
		}
	}

	private void GrowAreaUpdate()
	{
		// Green needs both conditions: no NPC inside and the area clear. Otherwise the area shows
		// yellow.
		if (NoneOfNPC() && AreaClear())
		{
			ChangeGrowAreaColor(true);
		}
		else
		{
			ChangeGrowAreaColor(false);
		}
	}

	void LateUpdate()
	{
		// Not visible - return!
		if (!m_ShowGrowArea && CS_GameData.g_TutorialLv != 1)
		{
			return;
		}

		if (m_Airplane == null)
		{
			return;
		}

		// No bridge - return!
		if (m_Airplane.m_ConnectedBridge == null)
		{
			return;
		}

		if (CS_GameData.g_TutorialLv == 1)
		{
			TutorialUpdate();
		}

		// Detect area clear
		GrowAreaUpdate();
	}

	// Minigame finished fuction
	private void OnMinigameFinished()
	{
		// Call once for this fuction
		m_GameFinishCalled = true;
		
		// Stop minigame update
		base.enabled = false;
		
		// Start run airplane to remote gate
		m_Airplane.GetComponent<CS_CarNPC>().enabled = true;

		// Not interact with machine
		m_Airplane.IgnoreCollision(m_Machine.m_Collider, false);

		// disable pushback wall
		m_Airplane.m_ConnectedGate.EnablePushbackWall(false);

		// Airplane leave the gate
		m_Airplane.DisConnectToGate();

		// Let airplane self drive
		m_PushbackArea.collider.enabled = false;
		// Detaches the airplane that StartMinigame assigned to this area.
		m_PushbackArea.m_Airplane = null;
		// Locked NPCs are released with true at the finish and with false when the game starts.
		m_Danger1.ReleaseLockedNPC(true);
		m_Danger2.ReleaseLockedNPC(true);

		// Let car can self drive
		m_ConnectedCar.ChangeState(CS_CarControl.CarState.FREE);
		// Clears the machine's link to the airplane that SkinPosFinish set.
		m_Machine.m_Airplane = null;
		m_Machine.DestroyStick();

		// Remove target
		if (m_MatchedCar)
		{
			m_MatchedCar.m_StatusType = CS_GuiSpeedBoard.StatusType.NONE;
			m_MatchedCar = null;
		}

		// Start drive away airplane
		int pathCode = m_PushbackArea.m_NPCStartPt;
		CS_CarNPC cnpc = m_Airplane.GetComponent<CS_CarNPC>();
		// The departure path starts at the pushback area's m_NPCStartPt.
		cnpc.SetupAirplanePath(pathCode, 0, 3.0f, true);
		m_Airplane.ChangeAirplaneState(2);

		// Send your minigame score to game data class
		// Calculate your bonus
		// Mark your minigame is completed
		CS_GameData.FinishMinigame(CS_CarBase.TYPE_PUSHBACK);

		// Minigame finished, next step
		if (CS_GameData.g_TutorialLv == 1)
		{
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T1_RELEASE_PLAINE);
		}

		// Start the flow of next gate normal state
		CS_NPCCarManager m = CS_GameMain.g_GameMain.gameObject.GetComponent<CS_NPCCarManager>();
		m.Run();
	}

	// Remove null objects
	private void ClearNullObjects()
	{	
		// Debug
		string n1 = "Some car inside area 1 : ";

		// Area 1
		GameObject[] objs = m_Danger1.m_EnterObject.ToArray();
		// Walks backwards so each RemoveAt leaves the lower snapshot indexes matching the live
		// list.
		for (int i = objs.Length - 1; i >= 0; i--)
		{
			if (objs[i] == null)
			{
				m_Danger1.m_EnterObject.RemoveAt(i);
			}
			else
			{
				n1 = n1 + objs[i].name + ", ";
			}
		}

		// Debug
		string n2 = "Some car inside area 2 : ";

		// Area 2
		objs = m_Danger2.m_EnterObject.ToArray();
		for (int i = objs.Length - 1; i >= 0; i--) {
			if (objs[i] == null)
			{
				m_Danger2.m_EnterObject.RemoveAt(i);
			}
			else
			{
				n2 = n2 + objs[i].name + ", ";
			}
		}

		print (n1 + "\n" + n2);
	}

	// Only airplane is inside detect area
	private bool NoneOfNPC()
	{
		// The airplane is dropped from area 1's NPC set so it does not count as an NPC there.
		m_Danger1.m_NPCObject.Remove(m_Airplane.gameObject);
		// Any element at all means an NPC is present, so the loop returns on the first one.
		foreach(GameObject v in m_Danger1.m_NPCObject)
		{
			return false;
		}
		foreach(GameObject v in m_Danger2.m_NPCObject)
		{
			return false;
		}

		return true;
	}

	// Non player vehicle are clear or only player's target car
	private bool AreaClear()
	{
		// Null entries are purged first because each remaining entry is passed to GetComponent
		// below.
		ClearNullObjects();

		// With no matched target, any non-player car in either area blocks the push. With a
		// target, only the target may be inside.
		if (m_Area.m_MatchedTarget == null)
		{
			int count = 0;

			foreach (GameObject v in m_Danger1.m_EnterObject)
			{
				// Object may be destory
				CS_CarBase car = v.GetComponent<CS_CarBase>();
				if (car == null)
				{
					continue;
				}

				if (car.m_Type != GameModeSystem.carType.PLAYER)
				{
					count++;
				}
			}

			foreach (GameObject v in m_Danger2.m_EnterObject)
			{
				// Object may be destory
				CS_CarBase car = v.GetComponent<CS_CarBase>();
				if (car == null)
				{
					continue;
				}

				if (car.m_Type != GameModeSystem.carType.PLAYER)
				{
					count++;
				}
			}

			if (count > 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		// Player selecting a target
		else
		{
			// Remove target
			bool inDanger1 = m_Danger1.m_EnterObject.Remove(m_Area.m_MatchedTarget.gameObject);
			bool inDanger2 = m_Danger2.m_EnterObject.Remove(m_Area.m_MatchedTarget.gameObject);
			
			// No object in area
			if (m_Danger1.m_EnterObject.Count == 0 && m_Danger2.m_EnterObject.Count == 0)
			{
				return true;
			}
			else
			{
				// Restores the lists when the result is false. On a true result the target stays
				// removed.
				if (inDanger1) m_Danger1.m_EnterObject.Add(m_Area.m_MatchedTarget.gameObject);
				if (inDanger2) m_Danger2.m_EnterObject.Add(m_Area.m_MatchedTarget.gameObject);
			}
		}

		return false;
	}

	private bool AllowPlayGame()
	{
		bool allowed = false;

		// Allowed only when exactly one task remains, e.g. 5 tasks with 4 completed.
		if (m_Airplane.m_TasksList.m_TaskCount - m_Airplane.m_TasksList.m_TaskCompletedCount == 1)
		{
			allowed = true;
		}

		return allowed;
	}

	private void popupCallback(int i)
	{

	}

	// Function called when player use machine.change to minigame
	private void StartMinigame()
	{
		// Safty detect
		if (m_PushbackArea == null)
		{
			return;
		}
		if (m_Airplane == null)
		{
			return;
		}
		if (m_Area == null)
		{
			return;
		}
		if (m_Area.m_MatchedTarget == null)
		{
			return;
		}

		// Tutorial
		if (CS_GameData.g_TutorialLv == 1)
		{
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T1_SETUP_PUSHBACK);

			// Lock switch, force player using pushback plane
			CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockCar(CS_CarBase.TYPE_BRIDGE, false);
			CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockCar(CS_CarBase.TYPE_PUSHBACK, true);
		}

		// Task is not front task - deny.
		if (!AllowPlayGame())
		{
			CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.POPUP_OK, m_PushbackFailed[0], this, "");
			return;
		}

		// airplane has been parked
		if (IsParkCorrently())
		{
			// Get bridge script
			CS_02JB jb = m_Airplane.m_ConnectedBridge.GetComponent<CS_02JB>();

			// If jb is not closed - show popup message
			if (jb.m_Open)
			{
				// In any tutorial level an open bridge blocks the start without showing a popup.
				if (CS_GameData.g_TutorialLv > 0)
				{
					return;
				}

				CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.POPUP_OK, m_PushbackFailed[1], this, "");
			}
			// If jb closed, check target is able to push.
			else
			{
				// Area not clear - show popup message
				if (!AreaClear())
				{
					CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.POPUP_OK, m_PushbackFailed[2], this, "");
					SetGrowAreaVisible(true);
				}
				// Area is clear.
				else
				{
					// Make sure there is no brace area movement
					if (!NoneOfNPC())
					{
						CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.POPUP_OK, m_PushbackFailed[4], this, "");
						SetGrowAreaVisible(true);
						return;
					}

					// Set target as machine mode
					m_Area.m_MatchedTarget.ChangeState(CS_CarControl.CarState.MACHINE);
					// m_Machine is replaced by the matched target's machine here. SkinPosFinish
					// and OnMinigameUpdate then use that machine.
					m_Machine = m_Area.m_MatchedTarget.transform.GetComponent<CS_MachineControl01>();
					m_Machine.gameObject.SendMessage("StopReversSound");

					// Bond machine with airplane's pushback pole
					m_Airplane.ConnectObject(m_Area.m_MatchedTarget.gameObject);

					// Close cargo door
					m_Airplane.CloseCargoDoor();

					// Stop airplane auto drive
					m_Airplane.GetComponent<CS_CarNPC>().enabled = false;

					// enable pushback wall
					m_Airplane.m_ConnectedGate.EnablePushbackWall(true);

					// For skin position, rigibody must be freezed
					m_Airplane.transform.rigidbody.isKinematic = false;

					// Hide cone
					m_Airplane.DestoryCones();

					// This trigger area track airplane object. 
					m_PushbackArea.m_Airplane = m_Airplane.gameObject;

					// Release npc car inside detect area
					m_Danger1.ReleaseLockedNPC(false);
					m_Danger2.ReleaseLockedNPC(false);

					// Let airplane appear at machine
					SkinToPos();

					// Minigame switch on
					m_GameStart = true;

					SetGrowAreaVisible(false);

					// Tutorial
					if (CS_GameData.g_TutorialLv == 1)
					{
						CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T1_SETUP_AGAIN);

						// Lock switch, force player finish the pushback
						CS_GuiManager.g_GuiManager.m_GuiChangeCar.LockCar(CS_CarBase.TYPE_BRIDGE, true);
					}

					// The camera turns to 180 degrees and zooms out to its maximum distance once
					// pushing starts.
					CS_CameraControl.g_CameraControl.m_HorizontalAngle = 180.0f;
					CS_CameraControl.g_CameraControl.m_NormalDistance = CS_CameraControl.g_CameraControl.m_MaxDistance;
				}
			}
		}
	}

	private void ChangeGrowAreaColor(bool b)
	{
		CS_GrowAreaHandler gah = m_Danger1.transform.GetComponent<CS_GrowAreaHandler>();
		CS_GrowAreaHandler gah2 = m_Danger2.transform.GetComponent<CS_GrowAreaHandler>();
		if (b)
		{
			gah.ChangeColor(GrowAreaColorType.GREEN);
			gah2.ChangeColor(GrowAreaColorType.GREEN);
		}
		else
		{
			gah.ChangeColor(GrowAreaColorType.YELLOW);
			gah2.ChangeColor(GrowAreaColorType.YELLOW);
		}
	}

	private void SetGrowAreaVisible(bool b)
	{
		CS_GrowAreaHandler gah = m_Danger1.transform.GetComponent<CS_GrowAreaHandler>();
		gah.SetVisible(b);

		CS_GrowAreaHandler gah2 = m_Danger2.transform.GetComponent<CS_GrowAreaHandler>();
		gah2.SetVisible(b);

		m_ShowGrowArea = b;
	}

	private void SkinPosFinish()
	{
		// Set machine's pole direction
		m_Machine.m_Airplane = m_Airplane.transform;
		// Spawn pole and stick
		m_Machine.Init();
		m_Machine.CreateStick();
		
		// Setting area
		m_Airplane.GetComponent<CS_CarSystem>().RigibodyFreezeNormal();
		// The area collider is turned on only after positioning and turned off again in
		// OnMinigameFinished.
		m_PushbackArea.collider.enabled = true;
	}

}
