/*
 * Runs a service station's trigger area. Update first keeps a connected car while it is LOCKING,
 * sending OnMinigameUpdate; otherwise, for a car matched by m_Area in NORMAL state, it offers a
 * connection when the heading fits and sends StartMinigame on space; when the area loses its
 * target it resets that car. ServiceDone and ReleaseConnectedCar help derived services time and
 * end a minigame.
 */
using UnityEngine;

public class CS_Minigame : MonoBehaviour {
	public CS_TriggerArea m_Area;
	
	public Transform m_FixCam;
	public Transform m_FixPos;
	public Transform m_FixCamLook;
	public float m_FixCamRotMax;
	public float m_FixCamRotMin;
	
	public Transform m_CuePos;
	public bool m_IsMinigameFinish = false;
	/// <summary>
	/// Keeps Update running for a car the player isn't controlling.
	/// </summary>
	public bool m_OnProgress = false;
	public bool m_EnableFixCamRot = false;
	public bool m_LimitedFixCamRot = false;
	public float m_MeetAngle = 0;
	public float m_AllowOffsetAngle = 0;
	public int m_Type;	//matched machine type index
	
	public CS_CarSystem m_ConnectedCar;
	public CS_CarSystem m_MatchedCar;

	/// <summary>
	/// During a tutorial only the station whose m_Type equals the tutorial level runs.
	/// </summary>
	void Update () {
		if(CS_GameData.g_GamePause)
			return;
		
		//tutotial hanlde
		if(CS_GameData.g_TutorialLv > 0 && CS_GameData.g_TutorialLv != m_Type)
			return;
		
		if(m_ConnectedCar)
		{
			if(!CS_CarControl.IsPlayerControlling(m_ConnectedCar.gameObject) && !m_OnProgress)
				return;
			
			if(m_ConnectedCar.GetCarState() == CS_CarSystem.CAR_STATE.LOCKING)
			{
				m_ConnectedCar.m_StatusType = CS_GuiSpeedBoard.StatusType.STABILIZE;
				SendMessage("OnMinigameUpdate");
			}
			else
			{
				m_ConnectedCar.m_StatusType = CS_GuiSpeedBoard.StatusType.NONE;
		
				m_ConnectedCar = null;
			}
		}
		else if (m_Area.m_MatchedTarget)
		{
			m_MatchedCar = m_Area.m_MatchedTarget;
			
			if(!CS_CarControl.IsPlayerControlling(m_MatchedCar.gameObject) && !m_OnProgress)
				return;
			
			//if it is not on progress, mount a machine, and park corrently
			if(m_MatchedCar.GetCarState() == CS_CarSystem.CAR_STATE.NORMAL)
			{
				// The connection is offered only while the heading fits and the station hasn't
				// finished.
				if(IsParkCorrently() && !m_IsMinigameFinish)
				{
					if(CS_GameData.g_TutorialLv > 0)
						CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.g_Tutorial.GetDriveStep());
		
					m_MatchedCar.SetConnection(gameObject);
				}
				else
					m_MatchedCar.SetConnection(null);
				
				//if press space, start machine minigane
				if(Input.GetKeyUp("space") && !m_IsMinigameFinish)
				{
					SendMessage("StartMinigame");
					m_ConnectedCar = m_MatchedCar;
				}
			}
		}
		else if(m_MatchedCar)
		{
			//reset car's connection & matched status
			m_MatchedCar.SetConnection(null);
			// Reached once the area no longer reports a target.
			m_MatchedCar.m_StatusType = CS_GuiSpeedBoard.StatusType.NONE;
			m_MatchedCar = null;
		}
	}
	
	public void SetFixedCamera()
	{
		if(m_Area.m_MatchedTarget.gameObject == CS_CarControl.g_CarControl.m_Car )
		{
			print ("Set Fixed Camera");
			if(CS_CameraControl.g_CameraControl.m_FixedCam != m_FixCam)
				CS_CameraControl.g_CameraControl.SetFixedCam(m_FixCam, null);
		}
	}
	
	public void SetSpecialCamera()
	{
		if(m_ConnectedCar == null)
			return;
		
		
		if(m_ConnectedCar.gameObject == CS_CarControl.g_CarControl.m_Car && CS_CameraControl.g_CameraControl.m_FixedCam != m_FixCam)
		{
			if(m_LimitedFixCamRot)
				CS_CameraControl.g_CameraControl.SetSpecialCam(m_FixCam, m_FixCamLook, m_FixCamRotMax, m_FixCamRotMin, false);
			else
				CS_CameraControl.g_CameraControl.SetSpecialCam(m_FixCam, m_FixCamLook, 0, 0, false);
		}
	}
	
	public bool IsParkCorrently(GameObject go)
	{
		CS_CarSystem Car = go.GetComponent< CS_CarSystem >();
		if(Car)
			return IsParkCorrently(Car);
		return false;
	}
	
	public bool IsParkCorrently()
	{
		if(m_Area.m_MatchedTarget == null)
			return false;
		
		return IsParkCorrently(m_Area.m_MatchedTarget);
	}
	
	/// <summary>
	/// Compares the two headings as an angle from 0 to 180; the window is open. Example: meet 90,
	/// offset 10 accepts 80 &lt; angle &lt; 100, and meet 0 accepts any heading.
	/// </summary>
	public bool IsParkCorrently(CS_CarSystem Car)
	{
		Vector3 areaLook = CS_STATIC.GetLook(transform.eulerAngles.y);
		Vector3 carLook = CS_STATIC.GetLook(Car.transform.eulerAngles.y);
		float angle = Vector3.Angle(areaLook, carLook);
		
		float minAng = m_MeetAngle - m_AllowOffsetAngle;
		float maxAng = m_MeetAngle + m_AllowOffsetAngle;
		
		if(m_MeetAngle == 0)
			return true;
		
		if(angle > minAng && angle < maxAng)
			return true;
		else
			return false;
	}
	
	// a service that runs for its minigame time: the task's share done so far; when it is all done,
	// the minigame finished and paid, and true
	protected bool ServiceDone(CS_Task tasks, int task, ref float elapsed)
	{
		float total = CS_GameData.g_MinigameTime[m_Type];
		elapsed += Time.deltaTime;
		// Example: a 5 s minigame with task target 100 shows 50 at 2.5 s; the Min caps the share
		// at 1.
		tasks.m_Currs[task] = tasks.m_Tasks[task] * Mathf.Min(elapsed / total, 1);
		if(elapsed < total)
			return false;
		m_IsMinigameFinish = true;
		CS_GameData.FinishMinigame(m_Type);
		return true;
	}

	// the set-up car free again, when a service that ends by itself has put its machine back
	protected void ReleaseConnectedCar()
	{
		// The camera is released only for the player's car; clearing m_OnProgress stops Update
		// holding a car the player doesn't control.
		if(CS_CarControl.IsPlayerControlling(m_ConnectedCar.gameObject))
			CS_CameraControl.g_CameraControl.ReleaseFixedCam();
		m_ConnectedCar.ChangeState(CS_CarSystem.CAR_STATE.NORMAL);
		m_OnProgress = false;
	}

	public void SkinToPos()
	{
		// Moves and turns the matched car onto m_FixPos over 1 s, then calls SkinPosFinish on this
		// object.
		if(m_FixPos)
		{
			iTween.MoveTo(m_Area.m_MatchedTarget.gameObject, iTween.Hash(
				"position", m_FixPos.position,
				"time", 1.0f,
				"oncomplete", "SkinPosFinish",
				"oncompletetarget", gameObject
				));
			
			iTween.RotateTo(m_Area.m_MatchedTarget.gameObject, iTween.Hash(
				"rotation", m_FixPos.eulerAngles,
				"time", 1.0f
				));
		}
	}
}
