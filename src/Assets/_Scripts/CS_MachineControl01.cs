/*
 * Couples a towing vehicle to an airplane. Init makes the airplane ignore this vehicle's collider,
 * caps its maximum speed, records the anchor-to-front-wheel distance and narrows this vehicle's
 * steering to 20 degrees. With W held, the airplane reverses and this vehicle follows it. With S
 * held, this vehicle drives and drags the airplane. With neither key held, the last motion coasts
 * until its speed reaches zero. The stick links the two visually, and the towing value, read
 * through GetMinigameValue, tracks the moving vehicle's speed ratio.
 */
using UnityEngine;

public class CS_MachineControl01 : MonoBehaviour {

	
	/// <summary>
	/// 1 means the airplane was last pushed with W, 2 means this vehicle last drove with S, and 0
	/// means idle.
	/// </summary>
	public int m_MachineState;
	public GameObject m_StickPrefab;
	public Transform m_StickPos;
	public Transform m_Anchor;
	public GameObject m_Stick;
	
	public Transform m_Airplane;
	public Transform m_FrontPoint;
	public float m_WheelDis;
	float m_OriganWheelAngle;
	public Collider m_Collider;
	
	public bool m_Rev;
	public float m_TowingCapacity;
	public AudioSource m_ConnnectAudio;
	
	// Use this for initialization
	void Start () {
		Init();
	}
	
	public void Init()
	{
		if( m_Airplane == null )
			return;
		CS_Airplane airplane = m_Airplane.GetComponent<CS_Airplane>();
		airplane.IgnoreCollision( m_Collider, true );
		CS_CarNPC npc =	airplane.GetComponent<CS_CarNPC>();
		npc.UpdateMaxSpeed(1, "MachineControl01 Init()");
		
		// Without a child named wheelFrontPt, Init stops here, leaving m_WheelDis unset and the
		// steering angle unchanged.
		m_FrontPoint = m_Airplane.FindChild("wheelFrontPt");
	
		if( m_FrontPoint == null )
			return;
		
		m_WheelDis = Vector3.Distance( m_Anchor.position, m_FrontPoint.position );
		CS_CarSystem csCar = transform.GetComponent<CS_CarSystem>();
		// The original angle is saved so that DestroyStick can restore it, which DestroyStick does
		// only when a stick exists.
		m_OriganWheelAngle = csCar.m_MaxWheelAngle;
		csCar.m_MaxWheelAngle = 20;
	}
	
	public void CreateStick()
	{
		if( m_StickPos == null || m_StickPrefab == null )
			return;
		// create stick
		m_Stick = (GameObject)Instantiate( m_StickPrefab );
		m_Stick.transform.position = m_StickPos.position;
		m_Stick.transform.rotation = m_StickPos.rotation;
		
		m_Stick.transform.parent = transform;
		m_ConnnectAudio.Play();
	}
	
	public void DestroyStick()
	{
		if( m_Stick == null )
			return;
		Destroy( m_Stick );
		m_Stick = null;
		//reset airplace wheel angle
		CS_CarSystem carSystem = transform.GetComponent<CS_CarSystem>();
		carSystem.m_MaxWheelAngle = m_OriganWheelAngle;
	}
	
	void MachineControl()
	{
		if( m_Airplane == null )
			return;
		
		// Sent on every call, before any input is read.
		transform.SendMessage("RigibodyFreezeDriving");
		float h = Input.GetAxis( CS_KeyCodeSetting.GetHorizontal() );
		if( Input.GetKey( CS_KeyCodeSetting.FORWARD ) ){
			PushBack( h );
			m_MachineState = 1;
		}else if( Input.GetKey( CS_KeyCodeSetting.BACKWARD ) ){
			PushBackRev( h );
			m_MachineState = 2;
		}else{
			CS_CarSystem csAir = m_Airplane.GetComponent<CS_CarSystem>();
			CS_CarSystem csCar = transform.GetComponent<CS_CarSystem>();
			
			if( m_MachineState == 1){ // state change to follow
				// Coasting: the airplane keeps its speed with no throttle while this vehicle
				// follows, and the state returns to idle once the speed is zero.
				if( Mathf.Abs(csAir.m_CurrSpeed) > 0 ){
					csAir.CarDriving(0, h, true);
					FollowAirplane();
				}else{
					m_MachineState = 0;
				}
				SetTowingCapacity(csAir);
			}else if( m_MachineState == 2){
				if( Mathf.Abs(csCar.m_CurrSpeed) > 0 ){
					csCar.CarDriving(0, h, false);
					// Speed is read again after CarDriving. Only while this vehicle is still
					// moving is the airplane's velocity cleared and the airplane pulled along.
					if( Mathf.Abs(csCar.m_CurrSpeed) > 0 ){
						csAir.rigidbody.velocity = Vector3.zero;
						FollowMe();
					}
				}else{
					m_MachineState = 0;
				}
				SetTowingCapacity(csCar);
			}else{
				SetTowingCapacity(null);
			}
		}
		UpdateStick();
		UpdateAirplaceFrontWheel();
		
		if( m_Airplane != null ){
			CS_CarSystem carCS = m_Airplane.GetComponent<CS_CarSystem>();
			carCS.WheelsRolling();
		}
	}
	
	void FollowAirplane()
	{
		Vector3 dir = Vector3.Normalize( m_FrontPoint.position - m_Anchor.position );
		dir.y = 0;
		// currDis is how far the points are beyond the recorded gap. For example, 5.5 apart with
		// m_WheelDis 5 moves this vehicle 0.5 toward the front point, and a negative value moves
		// it away. Movement is horizontal because dir.y is zeroed.
		float currDis = Vector3.Distance(m_FrontPoint.position, m_Anchor.position) - m_WheelDis;
		if( currDis > 0 ){
			Vector3 posToLook = m_FrontPoint.position + dir*currDis;
			transform.LookAt( posToLook );
			// After LookAt faces the point ahead of the front point, the 180-degree turn leaves
			// this vehicle facing away from it.
			transform.Rotate(0,180,0);
		}
		
		transform.position = transform.position + dir * currDis;	
		
		m_Airplane.SendMessage("RigibodyFreezeDriving");
	}
	
	void FollowMe()
	{
		// Mirrors FollowAirplane, moving and turning the airplane instead of this vehicle by the
		// extra distance.
		Vector3 dir = Vector3.Normalize( m_Anchor.position - m_FrontPoint.position );
		dir.y = 0;
		float currDis = Vector3.Distance(m_FrontPoint.position, m_Anchor.position) - m_WheelDis;
		if( currDis > 0 ){
			Vector3 posToLook = m_FrontPoint.position + dir*currDis;
			m_Airplane.LookAt( posToLook );
		}
		m_Airplane.position = m_Airplane.position + dir * currDis;
		
		m_Airplane.SendMessage("RigibodyFreezeDriving");
	}
	
	/// <summary>
	/// With v at -1, the airplane drives in reverse while this vehicle only turns its wheels and
	/// has its speed zeroed.
	/// </summary>
	void PushBack( float h, int v = -1)
	{
		CS_CarSystem csAir = m_Airplane.GetComponent<CS_CarSystem>();
		csAir.CarDriving(v, h, false);
		CS_CarSystem csCar = transform.GetComponent<CS_CarSystem>();
		csCar.WheelTurning(h, true);
		csCar.m_CurrSpeed = 0;
		SetTowingCapacity(csAir);
		FollowAirplane();
		m_Rev = false;
	}
	
	void UpdateStick()
	{
		if( m_Stick == null )
			return;
		
		if( m_Anchor == null )
			return;
		
		if( m_FrontPoint == null )
			return;
		
		// Turns the stick around the anchor by the angle between its heading and the
		// anchor-to-front-point direction, scaled by the y of their cross product, which also sets
		// the turn direction.
		Vector3 a = CS_STATIC.GetLook(m_Stick.transform.eulerAngles.y);
		Vector3 b = Vector3.Normalize(m_Anchor.position - m_FrontPoint.position);
		Vector3 c = Vector3.Cross(a,b);
		float angle = Vector3.Angle(a,b);
		m_Stick.transform.RotateAround(m_Anchor.position, 
			m_Stick.transform.TransformDirection(Vector3.up),
			angle * c.y);		
	}
	
	void UpdateAirplaceFrontWheel()
	{
		if( m_Airplane == null )
			return;
		if( m_Stick == null )
			return;
		CS_CarSystem cs = m_Airplane.GetComponent<CS_CarSystem>();
		if( cs == null )
			return;
		// Same method as UpdateStick, turning the airplane's first front wheel toward the stick's
		// heading.
		Vector3 a = CS_STATIC.GetLook( cs.m_FrontWheels[0].eulerAngles.y);
		Vector3 b = CS_STATIC.GetLook( m_Stick.transform.eulerAngles.y );
		Vector3 c = Vector3.Cross(a,b);
		float angle = Vector3.Angle(a,b);
		
		cs.m_FrontWheels[0].RotateAround(cs.m_FrontWheels[0].position, 
			cs.m_FrontWheels[0].TransformDirection(Vector3.up),
			angle * c.y);			
	}
	
	void PushBackRev( float h, int v = 1)
	{
		CS_CarSystem csCar = transform.GetComponent<CS_CarSystem>();
		csCar.CarDriving(v, h, true);
		CS_CarSystem csAir = m_Airplane.GetComponent<CS_CarSystem>();
		csAir.m_CurrSpeed = 0;
		SetTowingCapacity(csCar);
		FollowMe();
		m_Rev = true;
	}
	
	
	
	void SetTowingCapacity( CS_CarSystem cs )
	{
		if( cs == null ){
			m_TowingCapacity = 0;
			return;
		}
		// The ratio is capped at 1 and scaled by 279, so 0.5 gives 139.5. A null system, used when
		// idle, gives 0. Negative ratios pass through, and GetMinigameValue reports the absolute
		// value.
		float ratio = cs.GetCurrSpeedRatio();
		if( ratio > 1 )
			ratio = 1;
		m_TowingCapacity = ratio * 279.0f;
		if( m_TowingCapacity > 279.0f )
			m_TowingCapacity = 279.0f;
	}
	
	// return mini game value by given index
	public float GetMinigameValue( int i )
	{
		// Index 1 is the only one with a value; any other index returns 0.
		if( i == 1)
			return Mathf.Abs(m_TowingCapacity);
		
		return 0;
	}
	
	public void ResetMachine()
	{
	}
}
