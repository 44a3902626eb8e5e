/*
 * Keeps track of the one car the player drives and passes control between cars. Start publishes
 * the component as the static g_CarControl, which every static method reads, so Start must run
 * before they are called. Each unpaused frame, Update sends InputHandle to the current car.
 * ChangeControl takes the driver away from the old car and resets it, then gives the new car a
 * driver, the map focus, the camera view, and any tutorial progress.
 */
using UnityEngine;

public class CS_CarControl : MonoBehaviour {

	public static class CarState { public const int FREE = 0, MACHINE = 1; }
	public GameObject m_Car = null;
	public GameObject m_PrevCar = null;

	public static CS_CarControl g_CarControl;

	// Use this for initialization
	void Start () {
		g_CarControl = transform.GetComponent<CS_CarControl>();
		// m_Car is cleared first so that the car set in the inspector is not caught by the
		// same-car early return in ChangeControl. It is also not sent DestroyDriver.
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

		// The previous car is recorded before the same-car check. Reselecting the current car
		// therefore leaves m_PrevCar equal to m_Car.
		g_CarControl.m_PrevCar = g_CarControl.m_Car;

		// Selecting the car that is already controlled does nothing more. It also skips the camera
		// release and the radio sounds at the end.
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

			// This assumes every controllable car has CS_CarBase, and that a car of the bridge
			// type also carries CS_02JB.
			CS_CarBase carBase = g_CarControl.m_Car.GetComponent<CS_CarBase>();
			if(carBase.m_Type == CS_CarBase.TYPE_BRIDGE)
			{
				CS_02JB jb = carBase.gameObject.GetComponent<CS_02JB>();
				jb.TakeControl();
			}
		}
		else{
			// With null, no car is controlled and Update stops sending input.
			g_CarControl.m_Car = null;

		}

		CS_CameraControl.g_CameraControl.ReleaseFixedCam();
		CS_ControlCenter.g_ControlCenter.RandomRadioSounds();

	} //ChangeControl()


	private void TutorialChecking(){

		// The else-if chain advances at most one tutorial step per selection. Each branch pairs a
		// tutorial level with a car type, e.g. level 3 with a transporter gives T3_CHANGE_CONTROL.
		CS_CarBase carBase = (CS_CarBase)m_Car.GetComponent("CS_CarBase");

		if(IsCorrectTutorialStep(3, CS_CarBase.TYPE_LOADER, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T3_SELECT_LOADER);
		}//if
		else if(IsCorrectTutorialStep(3, CS_CarBase.TYPE_TRANSPORTER, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T3_CHANGE_CONTROL);
		}//else if		
		else if(IsCorrectTutorialStep(6, CS_CarBase.TYPE_CATER, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T6_SELECT_CAR);
		}//else if
		else if(IsCorrectTutorialStep(5, CS_CarBase.TYPE_OILPUMPER, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T5_SELECT_OILCAR);
		}//else if
		else if(IsCorrectTutorialStep(1, CS_CarBase.TYPE_PUSHBACK, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T1_SELECT_PUSHBACK);
		}//else if
		else if(IsCorrectTutorialStep(2, CS_CarBase.TYPE_BRIDGE, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T2_SELECT_BRIDGE);
		}//else if
		else if(IsCorrectTutorialStep(7, CS_CarBase.TYPE_DEICER, carBase.m_Type)){
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T7_SELECT_DEICE);
		}//else if

	} //TutorialChecking()

	private bool IsCorrectTutorialStep(int tutLv, int type, int carType){
		
		if(CS_GameData.g_TutorialLv == tutLv && carType == type){
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// This compares references. When no car is controlled, passing null returns true.
	/// </summary>
	public static bool IsPlayerControlling(GameObject go){
		if( g_CarControl.m_Car == go)
			return true;

		return false;
	}

}
