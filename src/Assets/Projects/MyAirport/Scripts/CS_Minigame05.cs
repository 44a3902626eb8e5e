using UnityEngine;

public class CS_Minigame05 : CS_Minigame {

	public CS_MachineControl05	m_Machine;

	public CS_Airplane m_Airplane;
	public int m_PipeStep;		// the pipes: 1 first connected, 2 locked, 3 second connected, 4 locked
	public float m_FuelTime;

	// the airplane that this trigger serves, when it is placed at a gate; nothing to do without its task
	public void Init () {
		m_Airplane = transform.parent.GetComponent<CS_Airplane>();
		m_IsMinigameFinish = m_Airplane.m_TasksList.m_Tasks[CS_Task.OIL] == 0;
	}

	void Start () {
		m_Type = 5;
	}

	private void StartMinigame(){
		m_MatchedCar.ChangeState(CS_CarSystem.CAR_STATE.LOCKING);
		m_Machine = m_MatchedCar.GetComponent<CS_MachineControl05>();
		m_PipeStep = 0;
		m_FuelTime = 0;
		m_OnProgress = true;
		CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T5_SETUP_OILCAR);
		SkinToPos();
	}

	// machine states: 0 boom down, 1 moving, 2 up at the wing, 3 the pipes, 4 fuelling
	private void OnMinigameUpdate(){
		if(m_Machine.m_MachineState == 2 && !m_IsMinigameFinish){
			m_Machine.m_MachineState = 3;
		}
		else if(m_Machine.m_MachineState == 3){
			if(Input.GetKeyUp("space") && CS_CarControl.IsPlayerControlling(m_Machine.gameObject)){
				CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T5_FRIST_OILPIPE + m_PipeStep);
				m_PipeStep++;
				if(m_PipeStep == 4)
					m_Machine.m_MachineState = 4;
			}
		}
		else if(m_Machine.m_MachineState == 4){
			if(ServiceDone(m_Airplane.m_TasksList, CS_Task.OIL, ref m_FuelTime)){
				CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T5_FINISHED);
				m_Machine.m_MachineState = 2;
				m_Machine.ResetMachine();	// the boom goes back down by itself
			}
		}
		else if(m_IsMinigameFinish && m_Machine.m_MachineState == 0 && !m_Machine.m_Autoback){
			ReleaseConnectedCar();
			m_Machine = null;
			return;
		}

		if(CS_CarControl.IsPlayerControlling(m_Machine.gameObject))
			SetFixedCamera();
	}
}
