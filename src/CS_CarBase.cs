/*
 * Holds per-vehicle data read by the camera and vehicle scripts: a type code, first- and
 * second-driver view points, the current look-at point, attached accessories, the connected
 * airplane and the attach state. Two sets of type constants share the values 1 to 7, so either set
 * can be compared with m_Type. SetConnection stores a target and sets the status to CONNECT, or
 * clears both when given null. GetFirstPersion chooses the view point that the first-person camera
 * parents itself to.
 */
using UnityEngine;

public class CS_CarBase : MonoBehaviour
{
	public const int CAR_STATE_DETACH = 0, CAR_STATE_ATTACH = 1;
	public const int CAR_FREE = 0, CAR_ENGAGED = 1;
	public const int TYPE_PUSHBACK = 1, TYPE_BRIDGE = 2, TYPE_LOADER = 3, TYPE_TRANSPORTER = 4, TYPE_OILPUMPER = 5, TYPE_CATER = 6, TYPE_DEICER = 7;
	public const int Type_PUSHBACK = 1, Type_PASSAGER = 2, Type_CARGO = 3, Type_TRANSPORTER = 4, Type_FUEL = 5, Type_CATERING = 6, Type_DEICE = 7;
	/// <summary>
	/// An alias, so code comparing with CAR_STATUS_MOVEMENT matches the CONNECT status that
	/// SetConnection sets.
	/// </summary>
	public const CS_GuiSpeedBoard.StatusType CAR_STATUS_MOVEMENT = CS_GuiSpeedBoard.StatusType.CONNECT;

	public string m_TypeName;
	public int m_Type;
	public Transform m_FirstPersionView;
	public Transform m_DirverPoint;
	public Transform m_LookAtPoint;

	public Transform m_2ndFPView;
	public Transform m_2ndDirverPt;
	public Transform m_2ndLookAt;
	
	public GameObject m_DriverPrefab;
	public GameObject m_2ndDriverPrefab;
	public GameObject m_Driver;
	public GameObject m_2ndDriver;
	public Transform m_CurrLookAt;
	public Transform m_WheelHandler;
	public Transform m_2ndWheelHandler;

	public CS_CarLamp m_CarLamp;
	public CS_CarFlashLight m_FlashLight;
	public CS_Wiper m_Wiper;
	public CS_Airplane m_ConnectedAirplane;
	public CS_GuiSpeedBoard.StatusType m_StatusType;

	public GameObject m_ConnectTarget;
	/// <summary>
	/// Compared with CAR_STATE_DETACH and CAR_STATE_ATTACH. The camera uses it for the pushback
	/// orbit angle and the deicer pitch.
	/// </summary>
	public int m_CarState;

	public void SetConnection(GameObject go)
	{
		if(go)
		{
			m_ConnectTarget=go;
			m_StatusType=CS_GuiSpeedBoard.StatusType.CONNECT;
		}
		else
		{
			m_ConnectTarget=null;
			m_StatusType=CS_GuiSpeedBoard.StatusType.NONE;
		}
	}

	public int GetCarState()
	{
		return m_CarState;
	}

	public Transform GetFirstPersion()
	{
		// A vehicle without a second view always uses the first one, whatever its state.
		if(m_2ndFPView==null)
			return m_FirstPersionView;

		// Any state other than DETACH, including ATTACH, selects the second view.
		if(m_CarState==CAR_STATE_DETACH)
			return m_FirstPersionView;
		else
			return m_2ndFPView;
	}

	public float GetMinigameValue(int i)
	{
		float r=0;
		switch(m_Type)
		{
			case TYPE_PUSHBACK:
				CS_MachineControl01 mc=
					this.transform.GetComponent<CS_MachineControl01>();
				break;
			case TYPE_BRIDGE:
				break;
			case TYPE_LOADER:
				break;
			case TYPE_TRANSPORTER:
				break;
			case TYPE_OILPUMPER:
				break;
			case TYPE_CATER:

				break;
			case TYPE_DEICER:
				break;
		}
		return r;
	}
}
