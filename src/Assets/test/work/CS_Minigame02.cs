using UnityEngine;

/// <summary>
/// Jet bridge minigame. Docking within 1 unit and 1 degree of the airplane's "02JB_Front_pos" lets
/// the player start passenger loading with space.
/// </summary>
public class CS_Minigame02 : MonoBehaviour {

	// Airplane with minigame
	public CS_Airplane m_Airplane;
	// Bridge with minigame flow
	public CS_02JB m_JetBridge;
	// Target of detect
	public Transform m_Target;
	// Detect result
	public Transform m_Matched;
	// Camera point
	public Transform m_FixCam;
	public Transform m_FixCamLook;
	public float m_FixCamRotMax;
	public float m_FixCamRotMin;
	public bool m_AutoCamMoving = false;
	public bool m_EnableFixCamRot = false;
	public bool m_LimitedFixCamRot = false;
	// Result
	public bool m_ParkingCorrect = false;

	public void Init()
	{
		m_JetBridge = m_Airplane.m_ConnectedBridge.GetComponent<CS_02JB>();
		m_Target = m_JetBridge.m_Front.transform;
	}

	// Every frame
	void Update ()
	{
		// Order matters. DetectMatchedPos resets and recomputes m_ParkingCorrect before
		// InputDetect and SetInfoValue read it.
		DetectMatchedPos();
		InputDetect();
		CheckJetBridgeState();
		SetInfoValue();
	}

	void SetInfoValue()
	{
		if (m_JetBridge == null)
		{
			return;
		}

		if (CS_CarControl.IsPlayerControlling(m_JetBridge.gameObject))
		{
			Transform temp = m_Airplane.transform.FindChild("02JB_Front_pos");
			float dis = Vector3.Distance(m_JetBridge.m_Front.position, temp.position);
			// DeltaAngle returns the signed shortest difference, in the range -180 to 180. For
			// example, 359 against 1 gives 2, not -358.
			float ang = Mathf.DeltaAngle(m_JetBridge.m_Front.eulerAngles.y, temp.eulerAngles.y);
			CS_GuiInfoBoard.g_GuiInfoBoard.SetInfo(CS_CarBase.TYPE_BRIDGE, dis, ang);

			// Status board value
			if (m_JetBridge.m_CarState == CS_02JB.State.MOVING)
			{
				m_JetBridge.m_StatusType = CS_GuiSpeedBoard.StatusType.STABILIZE;
			}
			else if (m_ParkingCorrect)
			{
				m_JetBridge.m_StatusType = CS_GuiSpeedBoard.StatusType.CONNECT;
			}
			else
			{
				m_JetBridge.m_StatusType = CS_GuiSpeedBoard.StatusType.NONE;
			}
		}
	}

	// Detect jetbridge's current state
	void CheckJetBridgeState()
	{
		// No bridge here - return
		if (m_JetBridge == null)
		{
			return;
		}
		
		// Game finish detect
		if (m_JetBridge.m_CarState == CS_02JB.State.MOVING)
		{
			MinigameUpdate();
		}
	}

	// Detect input when player stops the vehicle aimming at correct area.
	void InputDetect()
	{
		// Bridge can't work
		if (m_ParkingCorrect == false)
		{
			return;
		}

		// You have already finish this task
		if (m_Airplane.m_TasksList.m_Completed[(int)CS_TasksList.TaskType.PASSRGR] == true)
		{
			return;
		}

		// Only activate when player switch to minigame
		if ((CS_GameData.g_TutorialLv == 2) && (CS_Tutorial.g_Tutorial.m_Step != CS_Tutorial.T2_SETUP_BRIDGE))
		{
			return;
		}

		if (CS_CarControl.IsPlayerControlling(m_JetBridge.gameObject))
		{
			if (Input.GetKey("space"))
			{
				StartMinigame();
			}
		}
	}

	void StartMinigame()
	{
		// Only normal play (level 0) or tutorial level 2 may start loading.
		if (CS_GameData.g_TutorialLv != 2 && CS_GameData.g_TutorialLv > 0)
		{
			return;
		}

		// GetKey stays true on every frame the key is held. Only the IDLE state starts loading.
		if (m_JetBridge.m_CarState == CS_02JB.State.IDLE)
		{
			// Start effect & sound
			m_JetBridge.StartLoadingPassessger();

			// Animate this airplane
			m_Airplane.OpenPessagerDoor();

			// Sound
			this.audio.Play();
		}
	}

	// Detect bridge is bind with a airplane
	void DetectMatchedPos()
	{
		m_ParkingCorrect = false;

		if (m_JetBridge == null)
		{
			return;
		}

		Transform temp = m_Airplane.transform.FindChild("02JB_Front_pos");
		float dis = Vector3.Distance(m_JetBridge.m_Front.position, temp.position);
		float angle = Mathf.DeltaAngle(m_JetBridge.m_Front.eulerAngles.y, temp.eulerAngles.y);
		// Both tests are strict. A distance of 0.9 with an angle of -0.5 passes, while a distance
		// of exactly 1 fails.
		if (dis < 1 && Mathf.Abs(angle) < 1)
		{
			m_ParkingCorrect = true;
			if (CS_GameData.g_TutorialLv == 2)
			{
				CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T2_ROTATE_FRONT);
			}
		}
	}

	// When another object triggered in
	void OnTriggerEnter(Collider collider)
	{
		// A match is a collider whose parent is m_Target. Exit clears the match only for that same
		// parent.
		if (collider.gameObject.transform.parent == m_Target) {
			this.m_Matched = this.m_Target;
		}
	}

	// When another object triggered out
	void OnTriggerExit(Collider collider)
	{
		// It had been triggered before, and now it isn't.
		if (collider.gameObject.transform.parent == this.m_Matched) {
			this.m_Matched = null;
		}
	}

	// Minigame playing
	public void MinigameUpdate()
	{
		// Update my progress bar
		CS_LoadingBar lb = m_JetBridge.m_LoadingBar.GetComponent<CS_LoadingBar>();
		// Progress is the bar's percent scaled to the task amount, e.g. 40 percent of 50 gives 20.
		float value = (lb.m_Persent / 100.0f) * m_Airplane.m_TasksList.m_Tasks[(int)CS_TasksList.TaskType.PASSRGR];
		m_Airplane.m_TasksList.m_Currs[(int)CS_TasksList.TaskType.PASSRGR] = value;

		// Update my minigame status
		if (lb.m_Done)
		{
			m_JetBridge.FinishLoadingPassessger();
			m_Airplane.ClosePessagerDoor();

			// Send your minigame score to game data class
			// Calculate your bonus
			// Mark your minigame is completed
			CS_GameData.FinishMinigame(CS_CarBase.TYPE_BRIDGE);

			if (CS_CarControl.IsPlayerControlling(m_JetBridge.gameObject))
			{
				CS_CameraControl.g_CameraControl.ReleaseFixedCam();
			}
		}
		// Set camera position
		else
		{
			if (m_EnableFixCamRot)
			{
				SetSpecialCamera();
			}
			else
			{
				SetFixedCamera();
			}
		}
	}

	// Set fixed camera point
	public void SetFixedCamera()
	{
		if (m_JetBridge.gameObject == CS_CarControl.g_CarControl.m_Car)
		{
			print("Set Fixed Camera");
			// This runs every frame while the bridge is moving, so the camera is set only when it
			// differs.
			if (CS_CameraControl.g_CameraControl.m_FixedCam != m_FixCam)
			{
				CS_CameraControl.g_CameraControl.SetFixedCam(m_FixCam, null);
			}
		}
	}

	// Set fixed camera point
	public void SetSpecialCamera()
	{
		if (m_JetBridge.gameObject == CS_CarControl.g_CarControl.m_Car)
		{
			if (CS_CameraControl.g_CameraControl.m_FixedCam != m_FixCam)
			{
				if (m_LimitedFixCamRot)
				{
					CS_CameraControl.g_CameraControl.SetSpecialCam(m_FixCam, m_FixCamLook, m_FixCamRotMax, m_FixCamRotMin, m_AutoCamMoving);
				}
				else
				{
					CS_CameraControl.g_CameraControl.SetSpecialCam(m_FixCam, m_FixCamLook, 0, 0, false);
				}
			}
		}
	}
}
