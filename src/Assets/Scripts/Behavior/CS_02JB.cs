/*
 * Runs a player-driven movable bridge machine: it reads keys each frame, extends or retracts a
 * sliding section, swings the whole body around an anchor, and turns a front piece around its own
 * pivot. InputHandle routes input to NomalHandle or TutorialHandle, and both reduce it to one
 * action code for SoundUpdate. SoundUpdate performs the motion and starts or stops the move and
 * rotate sounds from the flags set during that call. EnableForward and EnableRotate block motion
 * using contacts recorded by the front piece's CS_Collision and yaw limits around the starting
 * angle. StartLoadingPassessger and FinishLoadingPassessger switch m_CarState, which freezes input
 * while a loading bar is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class CS_02JB : CS_CarBase 
{
	/// <summary>
	/// Values for the inherited m_CarState; while it is MOVING, InputHandle returns before reading
	/// any input.
	/// </summary>
	public static class State { public const int IDLE = 0, MOVING = 1; }
	public CS_Gate m_Gate;
	public Transform m_Joystick;
	public Transform m_JoystickRotPoint;
	public Transform m_RotAnchor;
	public Transform m_RotFront;
	public Transform m_SecondBridge;
	public Transform m_Front;
	public Transform m_Banner;

	public Transform m_LoadingBarPos;
	public GameObject m_LoadingBar;
	public GameObject m_LoadingBarPrefab;

	public int m_MachineState;

	public List<GameObject> m_CollidedObject;
	public List<Vector3> m_CollidedPoint;

	public Transform m_RayPoint;
	public float m_RayDis;
	
	public float m_MaxFrontAngle;
	public float m_MaxAngle;
	
	public float m_SecondBrigdeMaxDis;
	public bool m_Open;
	/// <summary>
	/// Starting yaw floored to a whole degree, used as the centre of the rotation limits; the exact
	/// 180 and 90 checks depend on this flooring, so a yaw of 179.6 becomes 179 and takes the
	/// general branch.
	/// </summary>
	float m_OrigianAngle;
	float m_LimitAngle;
	float m_SecondBrigdePrevDis;
	/// <summary>
	/// World position of the sliding section at Start; its extension is always measured as the
	/// distance from this point.
	/// </summary>
	Vector3 m_SecondBrigdeDefaultPos;

	public AudioSource m_MachineMoveAudio;
	public AudioSource m_MachineRotateAudio;
	public AudioSource m_BoardingAudio;
	public AudioSource m_LoadingNoise;

	bool m_MoveSecond;
	bool m_RotateMain;
	bool m_RotateFront;

	public void TakeControl()
	{
		CS_GuiInfoBoard.g_GuiInfoBoard.SetRenderCam( m_Gate.m_TopView02 );
	}

	void Start () 
	{
		m_CollidedObject = new List<GameObject>();
		m_CollidedPoint = new List<Vector3>();

		m_OrigianAngle = Mathf.Floor( transform.eulerAngles.y );

		m_SecondBrigdeDefaultPos = m_SecondBridge.position;
		m_CurrLookAt = m_LookAtPoint;

		// MoveSecondBrigde multiplies its speed by deltaTime, so dividing here makes the section
		// move about 1.6 units in this one call, unless it is already at its maximum.
		if( CS_GameData.g_TutorialLv == 1 )
		{
			MoveSecondBrigde( 1.6f / Time.deltaTime );
		}

		m_StatusType = CS_GuiSpeedBoard.StatusType.NONE;
	}

	/// <summary>
	/// v is a signed speed along the section's local forward axis; positive extends it and negative
	/// retracts it. m_Open ends up false when the section is fully retracted or a retract step
	/// would carry it past its start point.
	/// </summary>
	void MoveSecondBrigde( float v )
	{
		float dis = Vector3.Distance( m_SecondBrigdeDefaultPos, m_SecondBridge.position );

		// At the maximum extension only further extending is refused; retracting is still allowed.
		if( dis >= m_SecondBrigdeMaxDis && v > 0 )
		{
			if( m_MachineMoveAudio )
			{
				m_MachineMoveAudio.Stop();
			}
			m_MoveSecond = false;
			return;
		}

		// Within 0.1 of the start point the section counts as closed, and retracting stops there.
		if( dis <= 0.1f && v < 0 )
		{
			m_Open = false;
			m_MoveSecond = false;
			if( m_MachineMoveAudio )
			{
				m_MachineMoveAudio.Stop();
			}
			return;
		}

		m_SecondBridge.Translate(Vector3.forward * Time.deltaTime * v, Space.Self );

		Vector3 look = CS_STATIC.GetLook( transform.eulerAngles.y );
		
		float dis2 = Vector3.Distance( m_SecondBrigdeDefaultPos, m_SecondBridge.position );

		// If a retract step made the distance larger, the section passed its start point, so the
		// step is undone. For example, going from 0.05 to 0.08 past the start triggers this.
		if( dis2 - dis > 0 && v < 0 )
		{
			m_SecondBridge.Translate(Vector3.forward * Time.deltaTime * v * -1, Space.Self );
			m_Open = false;
		}
		else
		{
			m_Open = true;
		}

		m_SecondBrigdePrevDis = dis2;
	}

	void JoystickRotate()
	{
		float v = m_Joystick.localEulerAngles.x;
		float h = m_Joystick.localEulerAngles.z;
		float y = Input.GetAxis( CS_KeyCodeSetting.GetVertical() );
		float x = Input.GetAxis( CS_KeyCodeSetting.GetHorizontal() );

		float yangle = y * 45;
		float xangle = x * -45;

		// Only one axis is tilted at a time: with vertical input, a joystick already tilted
		// sideways keeps its sideways tilt, otherwise it tilts forward or back. Full input gives
		// 45 degrees, and horizontal input is mirrored, so x = 1 gives z = -45.
		if( y != 0 )
		{
			if( h != 0 )
			{
				m_Joystick.localEulerAngles = new Vector3( 0, 0, xangle );
			}
			else
			{
				m_Joystick.localEulerAngles = new Vector3( yangle, 0, 0 );
			}
		}
		else
		{
			m_Joystick.localEulerAngles = new Vector3( 0, 0, xangle );
		}
	}

	/// <summary>
	/// During T2_DRIVE_BRIDGE only W, S, A and D act, and during T2_ROTATE_FRONT only the arrow
	/// keys act. At any other step the key stays 0, so SoundUpdate stops all motion sounds.
	/// </summary>
	void TutorialHandle()
	{
		int key = 0;

		switch( CS_Tutorial.g_Tutorial.m_Step )
		{
		case CS_Tutorial.T2_DRIVE_BRIDGE:
			bool lockFront = !EnableForward();
			// Turning right is locked once the body yaw reaches m_MaxAngle; the step then
			// completes when forward is also blocked.
			bool lockBack = CS_STATIC.ConvertDegTo180( transform.eulerAngles ).y >= m_MaxAngle ? true : false;

			if( Input.GetKey( "w" ) )
			{
				if( !lockFront ) key = 1;
			}
			else	
			if( Input.GetKey( "s" ) ) key = 2;
			else if( Input.GetKey( "a" ) )
			{
				if( EnableRotate( -1 ) ) key = 3;
			}
			else
			if( Input.GetKey( "d" ) )
			{ 
				if( EnableRotate( 1 ) )
				{
					if( !lockBack ) key = 4;
				}
			}

			if( lockFront && lockBack )
			{
				CS_Tutorial.g_Tutorial.TutorialNextStep( CS_Tutorial.T2_DRIVE_BRIDGE );
			}
			break;
		case CS_Tutorial.T2_ROTATE_FRONT:
			if( Input.GetKey( "left" ) ) key = 5;
			else
			if( Input.GetKey( "right" ) ) key = 6;
			break;
		}

		SoundUpdate( key );
	}

	void NomalHandle()
	{
		// In tutorial level 1 input is ignored until the sliding section has moved at least once
		// without reaching the closed position.
		if( !m_Open && CS_GameData.g_TutorialLv == 1 )
		{
			return;
		}

		int key = 0;

		// Keys are checked in order W, S, A, D, left, right, and only the first one held is acted
		// on in a frame.
		if( Input.GetKey( "w" ) ) 
		{
			if( EnableForward() ) key = 1;
		}
		else	
		if( Input.GetKey( "s" ) ) key = 2;
		else if( Input.GetKey( "a" ) )
		{
			if( EnableRotate( -1 ) ) key = 3;
		}
		else
		if( Input.GetKey( "d" ) )
		{ 
			if( EnableRotate( 1 ) ) key = 4;
		}
		else if( Input.GetKey( "left" ) ) key = 5;
		else
		if( Input.GetKey( "right" ) ) key = 6;

		SoundUpdate( key );
	}

	/// <summary>
	/// Action codes: 1 extends, 2 retracts, 3 and 4 rotate the body 0.5 degrees per call around
	/// m_RotAnchor, and 5 and 6 rotate the front piece. Any other value only stops the sounds.
	/// </summary>
	void SoundUpdate( int index )
	{
		// The flags are cleared on each call, so a frame with no action stops both sounds.
		m_MoveSecond = false;
		m_RotateMain = false;
		m_RotateFront = false;

		switch( index )
		{
		case 1:
			m_MoveSecond = true;
			MoveSecondBrigde( 1 );
			break;
		case 2:
			m_MoveSecond = true;
			MoveSecondBrigde( -1 );
			break;
		case 3:
			m_RotateMain = true;
			transform.RotateAround( m_RotAnchor.position, Vector3.up, -0.5f );
			break;
		case 4:
			m_RotateMain = true;
			transform.RotateAround( m_RotAnchor.position, Vector3.up, 0.5f );
			break;
		case 5:
			RotateFront( -1 );
			break;
		case 6:
			RotateFront( 1 );
			break;
		}

		if( m_MachineMoveAudio )
		{
			if( m_MoveSecond )
			{
				if( !m_MachineMoveAudio.isPlaying ) m_MachineMoveAudio.Play();
			}
			else
			{
				m_MachineMoveAudio.Stop();
			}
		}

		if( m_MachineRotateAudio )
		{
			if( m_RotateMain || m_RotateFront )
			{
				if( !m_MachineRotateAudio.isPlaying ) m_MachineRotateAudio.Play();
			}
			else
			{
				m_MachineRotateAudio.Stop();
			}
		}
	}
	
	void InputHandle()
	{
		if( CS_GameData.g_GamePause ) return;
		if( m_CarState == State.MOVING ) return;
		JoystickRotate();

		// Only the first MeshRenderer under the driver is toggled; it is hidden when camera mode
		// is 1.
		if( CS_CameraControl.g_CameraControl.m_CameraMode == 1 )
		{
			MeshRenderer mesh = m_Driver.GetComponentInChildren<MeshRenderer>();
			mesh.enabled = false;
		}
		else
		{
			MeshRenderer mesh = m_Driver.GetComponentInChildren<MeshRenderer>();
			mesh.enabled = true;
		}

		if( CS_GameData.g_TutorialLv == 2 )
		{
			TutorialHandle();
		}
		else
		{
			NomalHandle();
		}
	}

	/// <summary>
	/// Turns the front piece 0.5 degrees per call around m_RotFront. A limit of 0 or less disables
	/// the angle checks. m_RotateFront is set only when the turn actually happens, so a blocked
	/// turn silences the rotate sound.
	/// </summary>
	void RotateFront( float dir )
	{
		if( m_MaxFrontAngle > 0 )
		{
			// For starting angles of 180 or 90, the front's world yaw is compared with the sliding
			// section's world yaw. Otherwise, its local yaw is compared with the starting angle
			// plus or minus the limit.
			if( m_OrigianAngle == 180 || m_OrigianAngle == 90 )
			{
				if( m_Front.eulerAngles.y - m_SecondBridge.eulerAngles.y > m_MaxFrontAngle && dir > 0 )
				{
					return;
				}
				
				if( m_Front.eulerAngles.y - m_SecondBridge.eulerAngles.y < -m_MaxFrontAngle && dir < 0 )
				{
					return;
				}
			}
			else
			{
				if( CS_STATIC.ConvertDegTo180( m_Front.localEulerAngles.y ) > CS_STATIC.ConvertDegTo180( m_OrigianAngle + m_MaxFrontAngle ) && dir > 0 )
				{
					return;
				}
				
				if( CS_STATIC.ConvertDegTo180( m_Front.localEulerAngles.y ) < CS_STATIC.ConvertDegTo180( m_OrigianAngle - m_MaxFrontAngle ) && dir < 0 )
				{
					return;
				}
			}
		}

		m_RotateFront = true;
		m_Front.RotateAround( m_RotFront.position, Vector3.up, dir * 0.5f );
	}

	/// <summary>
	/// Creates a driver only if none exists and parents it to the driver point's parent, so it
	/// moves with the machine.
	/// </summary>
	public void CreateDriver()
	{
		if( m_Driver == null )
		{
			m_Driver = (GameObject)Instantiate( m_DriverPrefab );
			m_Driver.transform.position = m_DirverPoint.position;
			m_Driver.transform.rotation = m_DirverPoint.rotation;
			m_Driver.transform.parent = m_DirverPoint.parent;
		}
	}
	
	public void DestroyDriver()
	{
		if( m_Driver )
		{
			Destroy( m_Driver );
			m_Driver = null;
		}
	}

	/// <summary>
	/// Contacts with terrain are not recorded. m_CollidedObject and m_CollidedPoint are parallel
	/// lists, and each entry stores the first contact point.
	/// </summary>
	void OnCollisionEnter( Collision collision )
	{
		if( collision.gameObject.GetComponent<Terrain>() != null )
			return;

		m_CollidedObject.Add( collision.gameObject );
		m_CollidedPoint.Add( collision.contacts[0].point );
	}

	void OnCollisionExit( Collision collision )
	{
		int remove = -1;

		// Removes the first matching entry from both lists at the same index to keep them aligned;
		// an object that entered twice needs two exits.
		for( int i=0; i< m_CollidedObject.Count; i++ )
		{
			if( m_CollidedObject[i] == collision.gameObject )
			{
				remove = i;
				break;
			}
		}

		if( remove >=0 )
		{
			m_CollidedPoint.RemoveAt( remove );
			m_CollidedObject.Remove( collision.gameObject );
			print( "collision exit : " + m_CollidedObject.Count);
		}
	}

	bool EnableFrontRotate( float dir )
	{
		CS_Collision coll = m_Front.GetComponent<CS_Collision>();

		// Refuses a turn of the front piece toward any side where a contact lies, using the front
		// piece's own yaw.
		foreach( Collision coli in coll.m_CollidedObjects )
		{
			Vector3 look = CS_STATIC.GetLook( m_Front.eulerAngles.y );
			Vector3 point = coli.contacts[0].point + coli.contacts[0].normal * 0.1f;

			Vector3 toPoint = Vector3.Normalize( point - m_RayPoint.position );
			Vector3 cros = Vector3.Cross( look, toPoint );
		
			if( cros.y > 0 && dir > 0 )
			{
				return false;
			}

			if( cros.y < 0 && dir < 0 )
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// From each contact point, pushed 0.1 out along its normal, casts a ray 1 unit along the
	/// body's facing; any hit blocks forward motion.
	/// </summary>
	bool EnableForward()
	{
		CS_Collision coll = m_Front.GetComponent<CS_Collision>();
	
		foreach( Collision coli in coll.m_CollidedObjects )	
		{
			Vector3 look = CS_STATIC.GetLook( transform.eulerAngles.y );
			Vector3 point = coli.contacts[0].point + coli.contacts[0].normal * 0.1f;
			
			Debug.DrawLine( point, point + look * 1, Color.red );	

			RaycastHit hit = new RaycastHit();
			
			if( Physics.Raycast( point, look, out hit, 1.0f ) )
			{
				return false;
			}
		}

		return true;
	}

	bool EnableRotate( int dir )
	{
		CS_Collision coll = m_Front.GetComponent<CS_Collision>();
			
		foreach( Collision coli in coll.m_CollidedObjects )	
		{
			// The machine's own collider is skipped so it cannot block itself.
			if( coli.gameObject == gameObject )
				continue;

			Vector3 point = coli.contacts[0].point;

			Vector3 look = CS_STATIC.GetLook( transform.eulerAngles.y );

			Vector3 toPoint = Vector3.Normalize( point - m_RayPoint.position );
			// With Unity's left-handed axes, Cross(forward, right) has positive y, so cros.y > 0
			// means the contact is to the right. Positive dir turns clockwise seen from above and
			// is refused then.
			Vector3 cros = Vector3.Cross( look, toPoint );
			
			if( cros.y > 0 && dir > 0 )
			{
				print( "collided object on the right: " + coli.gameObject );
				return false;
			}

			if( cros.y < 0 && dir < 0 )
			{
				print( "collided object on the left: " + coli.gameObject );
				return false;
			}
		}
	
		// Body yaw limits work like RotateFront, except that only a starting angle of 180 uses raw
		// world yaw.
		if( m_MaxAngle > 0 )
		{
			if( m_OrigianAngle == 180 )
			{
				if( transform.eulerAngles.y > m_OrigianAngle + m_MaxAngle && dir > 0 )
				{
					return false;
				}
				
				if( transform.eulerAngles.y < m_OrigianAngle - m_MaxAngle && dir < 0 )
				{
					return false;
				}
			}
			else
			{
				if( CS_STATIC.ConvertDegTo180( transform.eulerAngles.y ) > CS_STATIC.ConvertDegTo180( m_OrigianAngle + m_MaxAngle ) && dir > 0 )
				{
					return false;
				}
				
				if( CS_STATIC.ConvertDegTo180( transform.eulerAngles.y ) < CS_STATIC.ConvertDegTo180( m_OrigianAngle - m_MaxAngle ) && dir < 0 )
				{
					return false;
				}
			}
		}
		
		print( CS_STATIC.ConvertDegTo180( transform.localEulerAngles.y ) );
		return true;
	}

	public void StartLoadingPassessger()
	{
		// Entering MOVING freezes input until FinishLoadingPassessger sets IDLE again.
		m_CarState = State.MOVING;

		m_LoadingBar = (GameObject)Instantiate( m_LoadingBarPrefab );
		m_LoadingBar.transform.position = m_LoadingBarPos.position;
		CS_LoadingBar loading = m_LoadingBar.GetComponent<CS_LoadingBar>();
		// In tutorial level 2 a fixed value of 10 is passed; otherwise the configured minigame
		// time for TYPE_BRIDGE is used.
		if( CS_GameData.g_TutorialLv == 2 )
		{
			loading.Init( 10 );
		}
		else
		{
			loading.Init( CS_GameData.g_MinigameTime[TYPE_BRIDGE] );
		}

		if( CS_GameData.g_TutorialLv == 2 )
		{
			CS_Tutorial.g_Tutorial.TutorialNextStep( CS_Tutorial.T2_SETUP_BRIDGE );
		}
	}

	public void FinishLoadingPassessger()
	{
		m_CarState = State.IDLE;
		Destroy( m_LoadingBar );
		m_LoadingBar = null;

		if( CS_GameData.g_TutorialLv == 2 )
		{
			CS_Tutorial.g_Tutorial.TutorialNextStep( CS_Tutorial.T2_LOADING );
		}
	}
	
	public void ResetMachine()
	{
	}
}
