using UnityEngine;

public class CS_Minigame07 : CS_Minigame {

	public CS_MachineControl07 m_Machine;
	public CS_Airplane m_Airplane;

	void Start () {
		m_Type = 7;
		m_Airplane = transform.root.GetComponent<CS_Airplane>();
	}

	private void StartMinigame(){
		m_MatchedCar.ChangeState(CS_CarSystem.CAR_STATE.LOCKING);
		m_Machine = m_MatchedCar.GetComponent<CS_MachineControl07>();
		m_OnProgress = true;
		CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T7_SETUP_DEICE);
		SkinToPos();
	}

	// the arm aimed and sprayed by its keys; CS_Airplane counts the ice that melts
	private void OnMinigameUpdate(){
		if(CS_CarControl.IsPlayerControlling(m_Machine.gameObject)){
			CS_GuiInfoBoard.g_GuiInfoBoard.SetInfo(m_Type, m_Machine.GetMinigameValue(0), m_Machine.GetMinigameValue(1));
		}

		if(m_Machine.m_Emitter.Emit)
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T7_SHOOT_DEICE);

		if(!m_IsMinigameFinish && m_Airplane.m_TasksList.m_Completed[CS_Task.DEICE]){
			m_IsMinigameFinish = true;
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T7_DEICE_20);
			m_Machine.SetMachineAutoBack();	// the arm folds back and frees the car by itself
			m_OnProgress = false;
		}
	}
}
