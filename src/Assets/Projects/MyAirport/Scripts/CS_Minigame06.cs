using UnityEngine;

public class CS_Minigame06 : CS_Minigame {

	public CS_MachineControl06	m_Machine;

	public CS_Airplane m_Airplane;
	public float m_LoadTime;

	// the airplane that this trigger serves, when it is placed at a gate; nothing to do without its task
	public void Init () {
		m_Airplane = transform.parent.GetComponent<CS_Airplane>();
		m_IsMinigameFinish = m_Airplane.m_TasksList.m_Tasks[CS_Task.FOOD] == 0;
	}

	void Start () {
		m_Type = 6;
	}

	private void StartMinigame(){
		m_MatchedCar.ChangeState(CS_CarSystem.CAR_STATE.LOCKING);
		m_Machine = m_MatchedCar.GetComponent<CS_MachineControl06>();
		m_LoadTime = 0;
		m_OnProgress = true;
		m_Airplane.OpenCaterDoor();
		CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T6_SETUP_CATER);
		SkinToPos();
	}

	// machine states: 0 box down, 1 lifting, 2 up at the door, 3 its door moving, 4 open, the food going across
	private void OnMinigameUpdate(){
		if(!m_IsMinigameFinish){
			if(m_Machine.m_Loading){
				CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T6_START_LOADING);
				if(m_Machine.m_MachineState == 4 && ServiceDone(m_Airplane.m_TasksList, CS_Task.FOOD, ref m_LoadTime)){
					CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T6_LOADING_COMPLETED);
					m_Airplane.CloseCaterDoor();
					m_Machine.m_Autoback = true;	// the box closes and goes back down by itself
				}
			}
		}
		else if(m_Machine.m_MachineState == 0 && !m_Machine.m_Autoback){
			ReleaseConnectedCar();
			m_Machine = null;
			return;
		}

		if(CS_CarControl.IsPlayerControlling(m_Machine.gameObject))
			SetFixedCamera();
	}
}
