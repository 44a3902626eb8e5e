/*
 * Handles the dolly stage mounted on a loader. While the loader is in use, it watches a trigger
 * area for a player-driven car and shows a connection when that car lines up with the matched
 * dolly. On space it locks the car to that dolly and snaps the dolly chain into place. The dolly
 * may be parked facing either way, which is recorded in IsFlip. Camera pose, limits and horizontal
 * angle come from the Minigame03 reached through m_ConnectedMachine03, which must be set before
 * the special camera is used.
 */
using UnityEngine;

public class CS_Minigame04 : MonoBehaviour {
	public CS_TriggerArea_Dolly	m_Area;
	public CS_MachineControl04	m_Machine;
	public CS_MachineControl03	m_ConnectedMachine03;
	public int					m_AllowOffsetAngle;
	public Transform			m_DollyPosition;
	public Transform			m_FixCam;
	public Transform			m_FixCamLook;
	public Transform			m_CuePos;				//轉盤啟動時，畫面中集中點 
	public bool					m_EnableFixCamRot;
	public bool					m_LimitedFixCamRot;
	public float				m_FixCamRotMax;
	public float				m_FixCamRotMin;
	public bool					IsMinigameFinished;
	public bool					IsFlip;
	public float				m_CameraAngleH;

	private CS_CarSystem 		m_CarSystem;

	private void Update () {
		if(CS_GameData.g_GamePause)
			return;

		// The stage is idle while the root vehicle is in NORMAL state, and any connection shown is
		// cleared then.
		if(transform.root.GetComponent<CS_CarBase>().m_CarState == CS_CarSystem.CAR_STATE.NORMAL){
			if(m_CarSystem != null){
				m_CarSystem.SetConnection(null);
				m_CarSystem = null;
			}
			return;
		}

		if(!IsMinigameFinished){
			if(m_Area.m_ControllingCar && CS_CarControl.g_CarControl.m_Car){
				// Tracks the car currently in the area so its connection can be cleared when it
				// leaves.
				if(m_CarSystem == null || m_CarSystem != m_Area.m_ControllingCar){
					m_CarSystem = m_Area.m_ControllingCar;
				}

				if(CS_CarControl.IsPlayerControlling(m_Area.m_ControllingCar.gameObject)){
					// In NORMAL state the car only previews the connection, and space tries to
					// lock it; in LOCKING state the per-frame minigame update runs instead.
					if(m_Area.m_ControllingCar.GetCarState() == CS_CarSystem.CAR_STATE.NORMAL){
						if(IsParkCorrectly()){
							if(CS_GameData.g_TutorialLv == 3){
								CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T3_DRIVE_DOLLY);
							}
							m_CarSystem.SetConnection(this.gameObject);
						}else{
							m_CarSystem.SetConnection(null);
						}

						if(Input.GetKeyUp("space")){
							StartMinigame();
						}
					}else if(m_Area.m_ControllingCar.GetCarState() == CS_CarSystem.CAR_STATE.LOCKING){
						OnMinigameUpdate();
						m_Area.m_ControllingCar.m_StatusType = CS_GuiSpeedBoard.StatusType.STABILIZE;
					}
				}
			}else{
				if(m_CarSystem != null){
					m_CarSystem.SetConnection(null);
					m_CarSystem = null;
				}
			}
		}else{
			OnMinigameFinished();
		}
		m_CameraAngleH = CS_CameraControl.g_CameraControl.m_FixCamAngleH;
	}

	private void SyanFixCamAngle(){
		if(m_Machine){
			// Copies the angle Minigame03 saved on its last update; does nothing unless a machine
			// is locked.
			CS_CameraControl.g_CameraControl.m_FixCamAngleH = m_ConnectedMachine03.m_ConnectedMinigame03.m_CameraAngleH;
		}
	}

	private void OnMinigameFinished(){
	}

	public bool IsParkCorrectly(){
		// Expects a matched dolly in the area.
		return IsParkCorrectly(m_Area.m_MatchedTarget);
	}

	public bool IsParkCorrectly(CS_DollyJoint Dolly){
		Vector3 carLook    = CS_STATIC.GetLook(transform.eulerAngles.y);
		Vector3 dollyLook  = CS_STATIC.GetLook(Dolly.transform.eulerAngles.y);
		

		// Angle between the two yaw look vectors, from 0 to 180. E.g. with m_AllowOffsetAngle 10:
		// 5 parks facing forward, 175 parks flipped, and 90 fails, leaving IsFlip as it was.
		float angle = Vector3.Angle(carLook, dollyLook);
		
		print(angle);
		if(angle < m_AllowOffsetAngle){
			IsFlip = false;
			return true;
		}else if(angle > 180-m_AllowOffsetAngle && angle < 180+m_AllowOffsetAngle){
			IsFlip = true;
			return true;
		}else{
			return false;
		}
	
	}

	public void SetFixedCamera(){
		if(CS_CameraControl.g_CameraControl.m_FixedCam != m_FixCam){
			CS_CameraControl.g_CameraControl.SetFixedCam(m_FixCam, null);
		}
	}

	public void SetSpecialCamera(){
		// The pose is copied only when switching to this camera, not every frame; rotation limits
		// are passed only when m_LimitedFixCamRot is set, otherwise 0 and 0.
		if(CS_CameraControl.g_CameraControl.m_FixedCam != m_FixCam){
			m_FixCam.position = m_ConnectedMachine03.m_ConnectedMinigame03.m_FixCam.position;
			m_FixCam.rotation = m_ConnectedMachine03.m_ConnectedMinigame03.m_FixCam.rotation;
			m_FixCamLook.position = m_ConnectedMachine03.m_ConnectedMinigame03.m_FixCamLook.position;
			m_FixCamLook.rotation = m_ConnectedMachine03.m_ConnectedMinigame03.m_FixCamLook.rotation;
			SyanFixCamAngle();
			
			if(m_LimitedFixCamRot)
				CS_CameraControl.g_CameraControl.SetSpecialCam(m_FixCam, m_FixCamLook, m_FixCamRotMax, m_FixCamRotMin, false);
			else
				CS_CameraControl.g_CameraControl.SetSpecialCam(m_FixCam, m_FixCamLook, 0, 0, false);
		}
	}

	public void StartMinigame(){
		if(IsParkCorrectly()){
			m_Area.m_ControllingCar.ChangeState(CS_CarState.DRIVING);
			m_Machine = m_Area.m_ControllingCar.transform.GetComponent<CS_MachineControl04>();
			// The machine records the dolly and the loader root; ReleaseMachine clears both.
			m_Machine.m_LockedDolly = m_Area.m_MatchedTarget.transform;
			m_Machine.m_TargetLoader = this.transform.root;
			SkinToPos();
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T3_SETUP_DOLLY);
		}
	}

	public void OnCargoMoveToDollyComplete(){
		ReleaseMachine();
		// Control passes to the car in the area after release.
		CS_CarControl.ChangeControl(m_Area.m_ControllingCar.gameObject);
	}

	public void ReleaseMachine(){
		m_Area.m_ControllingCar.ChangeState(CS_CarState.IDLING);
		m_Machine.m_LockedDolly = null;
		m_Machine.m_TargetLoader = null;
		if(CS_CarControl.IsPlayerControlling(m_Machine.gameObject)){
			CS_CameraControl.g_CameraControl.ReleaseFixedCam();
		}
		m_Machine = null;
	}

	public void OnMinigameUpdate(){
		if(Input.GetKeyUp("space")){
			ReleaseMachine();
		}else if(m_EnableFixCamRot){
			SetSpecialCamera();
		}else{
			SetFixedCamera();
		}
	}

	/// <summary>
	/// Walks the chain backward, translating each previous dolly in x and z by the offset from its
	/// anchor to the current dolly's front anchor, keeping its height and rotation. E.g. front
	/// anchor at z 5 and previous anchor at z 8 moves the previous dolly by -3 in z. Stops at the
	/// first missing link.
	/// </summary>
	private void AdjustPrevDollys(CS_DollyJoint curr){
		if(curr.m_PrevTransform == null)
			return;
		CS_DollyJoint prev = curr.m_PrevTransform.GetComponent<CS_DollyJoint>();
		float dis = Vector3.Distance(curr.m_FrontAnchor.position, prev.m_Anchor.position);
		Vector3 vecDir = Vector3.Normalize(curr.m_FrontAnchor.position - prev.m_Anchor.position);
		Vector3 pos = curr.m_PrevTransform.position + vecDir*dis;
		curr.m_PrevTransform.position = new Vector3(pos.x,
													curr.m_PrevTransform.position.y,
													pos.z);
		AdjustPrevDollys(prev);
	}

	/// <summary>
	/// Same walk forward, moving each next dolly by the offset from its front anchor to the current
	/// dolly's anchor.
	/// </summary>
	private void AdjustNextDollys(CS_DollyJoint curr){
		if(curr.m_NextTransform == null)
			return;
		CS_DollyJoint next = curr.m_NextTransform.GetComponent<CS_DollyJoint>();
		float dis = Vector3.Distance(curr.m_Anchor.position, next.m_FrontAnchor.position);
		Vector3 vecDir = Vector3.Normalize(curr.m_Anchor.position - next.m_FrontAnchor.position);
		Vector3 pos = curr.m_NextTransform.position + vecDir*dis;
		curr.m_NextTransform.position = new Vector3(pos.x,
													curr.m_NextTransform.position.y,
													pos.z);
		AdjustNextDollys(next);
	}

	private void SkinToPos(){
		// Acts only when the dolly is not already at the slot; a flipped dolly gets an extra
		// 180-degree yaw, then the chain is realigned in both directions.
		if(m_Area.m_MatchedTarget.transform.position != m_DollyPosition.position){
			m_Area.m_MatchedTarget.transform.position = m_DollyPosition.position;
			if(IsFlip){
				m_Area.m_MatchedTarget.transform.rotation = m_DollyPosition.rotation;
				m_Area.m_MatchedTarget.transform.Rotate(0, 180, 0);
			}else{
				m_Area.m_MatchedTarget.transform.rotation = m_DollyPosition.rotation;
			}
			
			AdjustPrevDollys(m_Area.m_MatchedTarget);
			AdjustNextDollys(m_Area.m_MatchedTarget);
		}
	}
}
