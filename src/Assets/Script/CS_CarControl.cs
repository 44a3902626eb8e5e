using UnityEngine;

public class CS_CarControl : MonoBehaviour {

	public static class CarState { public const int FREE = 0, MACHINE = 1; }
	public GameObject m_Car = null;
	public GameObject m_PrevCar = null;

	public static CS_CarControl g_CarControl;

	// Use this for initialization
	void Start () {
		g_CarControl = transform.GetComponent<CS_CarControl>();
		GameObject car = m_Car;
		m_Car = null;
		ChangeControl(car);
		
	}
	
	// Update is called once per frame
	void Update () {

		if(CS_GameData.g_GamePause) return;

		if(m_Car)
			m_Car.SendMessage("InputHandle");

	} //Update()


	public static void ChangeControl(GameObject car){

		g_CarControl.m_PrevCar = g_CarControl.m_Car;

		if(car == g_CarControl.m_Car) return;


		if(g_CarControl.m_Car){
			g_CarControl.m_Car.SendMessage("DestroyDriver");
			g_CarControl.m_Car.SendMessage("ResetMachine");
		}

		if(car){
			g_CarControl.m_Car = car;
			car.SendMessage("CreateDriver");
			CS_GUIMap.ChangeFoucs(car.transform);
			CS_CameraControl.g_CameraControl.SetCarControlView();
		
			if(CS_GameData.g_TutorialLv > 0){
				g_CarControl.TutorialChecking();
			} //if

			CS_CarBase carBase = g_CarControl.m_Car.GetComponent<CS_CarBase>();
			if(carBase.m_Type == 2)
			{
				CS_02JB jb = carBase.gameObject.GetComponent<CS_02JB>();
				jb.TakeControl();
			}
		}
		else{
			g_CarControl.m_Car = null;

		}

		CS_CameraControl.g_CameraControl.ReleaseFixedCam();
		CS_ControlCenter.g_ControlCenter.RandomRadioSounds();

	} //ChangeControl()


	private void TutorialChecking(){

		CS_CarBase carBase = (CS_CarBase)m_Car.GetComponent("CS_CarBase");

		if(IsCorrectTutorialStep(3, 3, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(0);
		}//if
		else if(IsCorrectTutorialStep(3, 4, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(3);
		}//else if		
		else if(IsCorrectTutorialStep(6, 6, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(0);
		}//else if
		else if(IsCorrectTutorialStep(5, 5, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(0);
		}//else if
		else if(IsCorrectTutorialStep(1, 1, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(0);
		}//else if
		else if(IsCorrectTutorialStep(2, 2, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(0);
		}//else if
		else if(IsCorrectTutorialStep(7, 7, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(0);
		}//else if

	} //TutorialChecking()

	private bool IsCorrectTutorialStep(int tutLv, int type, int carType){
		
		if(CS_GameData.g_TutorialLv == tutLv && carType == type){
			return true;
		}
		
		return false;
	}

	public static bool IsPlayerControlling(GameObject go){
		if( g_CarControl.m_Car == go)
			return true;

		return false;
	}

}
