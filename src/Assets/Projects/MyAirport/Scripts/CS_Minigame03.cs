/*
 * Runs the cargo-loader stage at a parked airplane in one of two modes, chosen by the airplane's
 * task list. In unload mode it spawns suitcase and box cargo at the airplane and moves each one
 * through a chain of iTween moves into the connected loader machine. In load mode it takes cargo
 * that rises above the machine and moves it into the airplane. Progress is kept in the public
 * counters and flags, which the tween callbacks and the per-frame update advance in turn.
 * StartMinigame binds the parked machine and copies camera settings into its Minigame04 stage, and
 * ReleaseMachine unbinds it.
 */
using UnityEngine;
using System.Xml;

public class CS_Minigame03 : CS_Minigame {

	public CS_Airplane			m_Airplane;
	public CS_MachineControl03	m_Machine;
	public GameObject []		m_CargoPrefabs;
	public Transform			m_UnloadPoint;		//出貨點
	public Transform			m_UnloadTurnPoint;	//準備出貨pos
	public Transform			m_UnloadMoveTo;
	public GameObject			m_UnloadCargo;

	public  int[]				m_CargoCount;
	public  int[]				m_BornCount;
	public 	bool				m_PassToMachine;
	public 	bool				m_MovingOut;
	public 	bool				m_ReadyMoveOut;
	public  bool				m_AwardApplied;
	public float				m_CameraAngleH;
	public float				m_ReleaseTimer;
	public string[]				m_popupString;
	
	private Transform			m_ReceivingCargo;

	// Use this for initialization
	void Start () {
		m_Type = 3;
	}

	public void Init(){
		// Slot 0 is suitcase cargo and slot 1 is box cargo, matching the UNLOAD_S and UNLOAD_L
		// tasks; m_CargoCount counts cargo handed to the machine, m_BornCount counts cargo
		// spawned.
		m_CargoCount 	= new int[2];
		m_BornCount 	= new int[2];
		XmlNodeList nodeList = CS_GameData.FindLanuageNodeList("/gamemain/cargoloadererror");
		m_popupString = new string[nodeList.Count];
		// Expects the node list to hold at least two entries; entry 1 is shown when cargo is still
		// held and entry 0 when a dolly is attached.
		m_popupString[0] = nodeList[0].FirstChild.Value;
		m_popupString[1] = nodeList[1].FirstChild.Value;
	}

	private void LoadCargoMinigameUpdate(){
		// Any machine cargo lifted above local y 2 is offered to ReceiveCargo every frame; while
		// one is still travelling the others are skipped and retried on later frames.
		for(int i = 0; i < m_Machine.m_Cargo.Length; i++){
			if(m_Machine.m_Cargo[i]){
				if(m_Machine.m_Cargo[i].localPosition.y > 2f){
					ReceiveCargo(m_Machine.m_Cargo[i]);
				}
			}
		}
		
		// Loading ends only once all three tasks are complete and the airplane has no cargo still
		// arriving.
		if( m_Airplane.m_TasksList.m_Completed[CS_Task.RECOVER] &&
			m_Airplane.m_TasksList.m_Completed[CS_Task.CARGO_S] && 
			m_Airplane.m_TasksList.m_Completed[CS_Task.CARGO_L] &&
			m_Airplane.m_ReceivingCargos.Count == 0){
			m_IsMinigameFinish = true;
			m_OnProgress = true;
		}
	}

	private void ReceiveCargo(Transform trm){
		// m_ReceivingCargo allows one transfer at a time; it is set here and cleared when the
		// first leg reaches the turn point.
		if(m_ReceivingCargo == null){
			m_Airplane.ReceiveCargo(trm);
			// iTween calls LoadTurnCargo by name on this object when the move completes, so
			// renaming the method breaks the chain.
			iTween.MoveTo(trm.gameObject,
						  iTween.Hash("position", m_UnloadTurnPoint,
						  			  "time", 1,
									  "easetype", iTween.EaseType.linear,
						  			  "oncomplete", "LoadTurnCargo",
									  "oncompletetarget", this.gameObject,
									  "oncompleteparams", trm.gameObject));
			m_OnProgress = true;
			m_ReceivingCargo = trm;
		}
	}

	private void LoadTurnCargo(GameObject go){
		m_ReceivingCargo = null;
		// Second one-second leg, from the turn point to the unload point, after which the
		// airplane's StoredCargo runs with the cargo object.
		iTween.MoveTo(go,
					  iTween.Hash("position", m_UnloadPoint,
					  			  "time", 1,
								  "easetype", iTween.EaseType.linear,
					  			  "oncomplete", "StoredCargo",
								  "oncompletetarget", m_Airplane.gameObject,
								  "oncompleteparams", go));
	}

	private void UnloadCargoMinigameUpdate(){
		// Finish is judged on cargo actually passed to the machine, not on cargo spawned.
		if(	m_Airplane.m_TasksList.m_Tasks[CS_Task.UNLOAD_S] <= m_CargoCount[0] &&
			m_Airplane.m_TasksList.m_Tasks[CS_Task.UNLOAD_L] <= m_CargoCount[1]){
			m_IsMinigameFinish = true;
			m_OnProgress = true;
		}else if(m_UnloadCargo == null){
			CreateUnloadCargo();
		}else if(m_PassToMachine){
			// Retried every frame until the machine accepts the cargo; for example m_CargoType 22
			// minus 21 counts into slot 1.
			if(m_Machine.PassCargoFromAirplane(m_UnloadCargo.transform)){
				CS_Cargo cs = m_UnloadCargo.GetComponent<CS_Cargo>();
				m_CargoCount[cs.m_CargoType-21]++;
				m_UnloadCargo = null;
				m_PassToMachine = false;
			}
		}else if(!m_MovingOut && m_ReadyMoveOut){
			// Once the cargo has reached the turn point, it moves out only when the machine's
			// first slot is empty or its cargo has sunk below local y 0.4.
			if(m_Machine.m_Cargo[0] != null){
				if(m_Machine.m_Cargo[0].localPosition.y < 0.4f){
					MoveOutCargo();
				}
			}else{
				MoveOutCargo();
			}
		}
	}

	private void CreateUnloadCargo(){
		// Nothing spawns while the machine is full; the update retries next frame.
		if(m_Machine.IsFull())
			return;

		// Remaining cargo to spawn per type, suitcases first. E.g. UNLOAD_S 3, UNLOAD_L 2, born
		// {3,0}: suitcase 0, box 2, so a box spawns.
		int suitcase = (int)m_Airplane.m_TasksList.m_Tasks[CS_Task.UNLOAD_S] - m_BornCount[0];
		int box 	 = (int)m_Airplane.m_TasksList.m_Tasks[CS_Task.UNLOAD_L] - m_BornCount[1];
		int typeIndex = 0;

		if(suitcase > 0){
			typeIndex = 0;
		}else if(box > 0){
			typeIndex = 1;
		}else{
			return;
		}
		m_UnloadCargo = (GameObject)Instantiate(m_CargoPrefabs[typeIndex]);
		m_UnloadCargo.transform.parent = m_Airplane.transform;
		m_UnloadCargo.transform.position = m_UnloadPoint.position;
		m_UnloadCargo.transform.rotation = m_UnloadPoint.rotation;
		CS_Cargo cs = m_UnloadCargo.GetComponent<CS_Cargo>();
		cs.m_From = m_Airplane.m_ConnectedGate.m_GateID;
		cs.m_To	= GetCargoCenterIDByGate(cs.m_From);
		cs.m_LogistcType = CS_Cargo.LogistcType.TO_CENTER;
		m_BornCount[typeIndex]++;
		// Five-second ride to the turn point; ReadyMoveOut then lets the update start the
		// move-out.
		iTween.MoveTo(m_UnloadCargo,
					  iTween.Hash("position", m_UnloadTurnPoint,
						  		  "time", 5,
							  	  "easetype", iTween.EaseType.linear,
						  		  "oncompletetarget", this.gameObject,
								  "oncomplete", "ReadyMoveOut"));
	}

	/// <summary>
	/// Gate IDs 1 to 5 map to center 1, 6 to 9 to center 2; any other ID, such as 0 or 10, gives 0.
	/// </summary>
	private int GetCargoCenterIDByGate(int gateID){
		if(gateID >= 1 && gateID <= 5){
			return 1;
		}else if(gateID >= 6 && gateID <= 9){
			return 2;
		}else
		 	return 0;
	}

	private void ReadyMoveOut(){
		m_ReadyMoveOut = true;
	}

	private void MoveOutCargo(){
		iTween.MoveTo(m_UnloadCargo,
					  iTween.Hash("position", m_UnloadMoveTo,
						  		  "time", 5,
							  	  "easetype", iTween.EaseType.linear,
						  		  "oncompletetarget", this.gameObject,
								  "oncomplete", "BornCargoComplete"));
		// m_MovingOut blocks a second move-out while this tween runs; BornCargoComplete then hands
		// over to the pass-to-machine step.
		m_MovingOut = true;
		m_ReadyMoveOut = false;
	}

	private void BornCargoComplete(){
		m_PassToMachine = true;
		m_MovingOut = false;
	}

	private void OnMinigameUpdate(){
		if(!m_IsMinigameFinish){
			if(m_Airplane){
				// The mode is chosen every frame from the airplane's logistic type: TO_CENTER
				// unloads, anything else loads.
				if(m_Airplane.m_TasksList.m_LogisticType == CS_Cargo.LogistcType.TO_CENTER){
					UnloadCargoMinigameUpdate();
				}else{
					LoadCargoMinigameUpdate();
				}
			}

			if(CS_CarControl.IsPlayerControlling(m_Machine.gameObject)){
				CS_GuiInfoBoard.g_GuiInfoBoard.SetInfo(m_Type, m_Machine.GetMinigameValue(0), 0f);
			}

			if(m_EnableFixCamRot){
				SetSpecialCamera();
				SyanFixCamAngle();
			}else{
				SetFixedCamera();
			}

			CS_CarBase cb = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarBase>();
			// Space releases the loader only when it holds nothing, no dolly is matched at
			// Minigame04's area or the dolly trigger, and no unload cargo is in flight; otherwise
			// a popup explains why, the cargo message taking precedence over the dolly one.
			if(Input.GetKeyUp("space") && cb && cb.m_Type == CS_CarBase.TYPE_LOADER){
				if( m_Machine.m_CargoSizeUsed == 0 &&
					m_Machine.m_Minigame04.m_Area.m_MatchedTarget == null &&
					m_Machine.m_DollyTrigger.m_MatchedTarget == null &&
					m_UnloadCargo == null){
					m_Machine.m_Autoback = true;
					ReleaseMachine();
				}else if(m_Machine.m_CargoSizeUsed > 0 || m_UnloadCargo){
					CS_PopupSystem.g_PopupSystem.ShowPopup(
						CS_PopupSystem.PopupType.ALARM,
						m_popupString[1],
						this, "popupCallback", "");
				}else if(m_Machine.m_DollyTrigger.m_MatchedTarget){
					CS_PopupSystem.g_PopupSystem.ShowPopup(
						CS_PopupSystem.PopupType.ALARM,
						m_popupString[0],
						this, "popupCallback", "");
				}
			}
		}else{
			OnMinigameFinished();
		}
		// Saved every frame so Minigame04's SyanFixCamAngle can copy this horizontal angle through
		// the connected machine.
		m_CameraAngleH = CS_CameraControl.g_CameraControl.m_FixCamAngleH;
	}

	public void popupCallback(int i){

	}

	private void SyanFixCamAngle(){
	}

	private void OnMinigameFinished(){
		if(m_Machine != null){
			// The award is applied once, when the machine is empty after finishing. After that the
			// machine is released at once in the tutorial, or otherwise after the dolly trigger
			// has been empty for more than 3 accumulated seconds; a matched dolly resets the
			// timer. Once released, m_Machine is null and this does nothing more.
			if(m_Machine.m_CargoSizeUsed == 0 && !m_AwardApplied){
				m_AwardApplied = true;
				CS_GameData.FinishMinigame(3);
			}else if(m_AwardApplied){
				if(CS_GameData.g_TutorialLv > 0){
					m_Machine.m_Autoback = true;
					ReleaseMachine();
				}else if(m_Machine.m_DollyTrigger.m_MatchedTarget == null){
					m_ReleaseTimer += Time.deltaTime;
					if(m_ReleaseTimer > 3f){
						m_Machine.m_Autoback = true;
						ReleaseMachine();
					}
				}else{
					m_ReleaseTimer = 0;
				}
			}
		}
	}

	private void ReleaseMachine(){
		// Collisions are restored before m_Machine is cleared, because IgnoreCollisionWithAirplane
		// reads it.
		IgnoreCollisionWithAirplane(false);
		if(CS_CarControl.IsPlayerControlling(m_Machine.gameObject)){
			CS_CameraControl.g_CameraControl.ReleaseFixedCam();
		}
		m_Machine = null;
		m_ConnectedCar = null;
	}

	private void IgnoreCollisionWithAirplane(bool flag){
		// Toggles each collider under the machine against the airplane: true while the minigame
		// runs, false on release.
		Collider[] childC = m_Machine.transform.GetComponentsInChildren<Collider>();
		foreach(Collider cd in childC){
			m_Airplane.IgnoreCollision(cd, flag);
		}
	}

	private void StartMinigame(){
		if(IsParkCorrently()){
			m_Airplane.ConnectObject(m_Area.m_MatchedTarget.gameObject);
			m_Area.m_MatchedTarget.ChangeState(CS_CarState.DRIVING);
			m_Machine = m_Area.m_MatchedTarget.transform.GetComponent<CS_MachineControl03>();
			m_Machine.FrontRaiseup();
			// These back-links let the dolly stage reach this stage's camera pose and angle
			// through the machine.
			m_Machine.m_ConnectedMinigame03 = this;
			m_Machine.m_Minigame04.m_ConnectedMachine03 = this.m_Machine;
			m_Machine.m_Minigame04.m_FixCam.position = this.m_FixCam.position;
			m_Machine.m_Minigame04.m_FixCam.rotation = this.m_FixCam.rotation;

			// A look target is created under Minigame04 when none is assigned, so the pose copy
			// below has a transform to write to.
			if(m_Machine.m_Minigame04.m_FixCamLook == null){
				GameObject go = new GameObject("FixCamLook04");
				go.transform.parent = m_Machine.m_Minigame04.transform;
				m_Machine.m_Minigame04.m_FixCamLook = go.transform;
			}

			m_Machine.m_Minigame04.m_FixCamLook.position = m_FixCamLook.position;
			m_Machine.m_Minigame04.m_FixCamLook.rotation = m_FixCamLook.rotation;
			m_Machine.m_Minigame04.m_FixCamRotMin		 = m_FixCamRotMin;
			m_Machine.m_Minigame04.m_FixCamRotMax		 = m_FixCamRotMax;
			m_Machine.m_Minigame04.m_EnableFixCamRot	 = m_EnableFixCamRot;	
			m_Machine.m_Minigame04.m_LimitedFixCamRot	 = m_LimitedFixCamRot;

			if(CS_GameData.g_TutorialLv > 0)
				CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T3_SETUP_LOADER);

			SkinToPos();
			IgnoreCollisionWithAirplane(true);
		}
	}
}
