/*
 * Keeps one gate's state: the parked airplane, its jet bridge and its countdown, and answers cargo
 * and repair queries by reading the connected airplane's task list. Init runs first and spawns the
 * bridge car at its marker. SetupGate then moves an airplane in, links it both ways and starts the
 * timer from its task count. Update counts that timer down each frame while the gate is playing.
 * ResetGate or DisconnectAirplane clear the link again, and the board or gate manager is told so
 * the gate can be handed out again.
 */
using UnityEngine;

public class CS_Gate : MonoBehaviour
{
	public int			m_GateID;
	public float		m_RemindTime;
	public bool			m_IsPlaying;
	public bool			m_Reserved;

	public Transform	m_GateView;
	public Transform	m_Car02Pos;
	public Transform	m_PushBackEndArea;
	public Transform	m_PushBackDangerArea;
	public Transform	m_PushBackDangerArea2;
	public Transform	m_PushBackWall;
	public Transform	m_TopView01;
	public Transform	m_TopView02;
	public Transform	m_CuePos_PushBack;
	public CS_CueSystem m_CueSystem;
	public Transform[]	m_PlanePos;
	
	public GameObject[]	m_PlanePrefabs;
	public GameObject	m_Airplane;
	public GameObject	m_Car02Prefabs;
	public Material 	m_GateBanner;
	
	public GameObject	m_Car02;
	
	public CS_Airplane	m_ConnectedAirplane;
	public CS_GuiGateBoard m_GuiGateBoard;

	public void Init()
	{
		// Register to Airplane
		if( m_ConnectedAirplane ){
			// Gives the bridge car and other code a way back from the airplane to this gate before
			// any play starts.
			m_ConnectedAirplane.m_ConnectedGate = this;
		}
		
		m_Car02 = (GameObject)Instantiate( m_Car02Prefabs );
		m_Car02.transform.position = m_Car02Pos.position;
		m_Car02.transform.rotation = m_Car02Pos.rotation;
		
		CS_02JB JB = m_Car02.GetComponent<CS_02JB>();
		// The banner material is set per gate so each spawned bridge car shows its own gate's
		// banner.
		JB.m_Banner.renderer.material = m_GateBanner;
		JB.m_Gate = this;

		// Disable Tigger
		m_PushBackEndArea.collider.enabled = false;
		EnablePushbackWall( false );

		m_CueSystem.Init();
	}
	
	void Update()
	{
		m_CueSystem.myUpdate();
		
		// The timer stops while the gate is idle or paused, during any tutorial level, and when no
		// airplane is linked.
		if( m_IsPlaying == false ) return;
		if( CS_GameData.g_GamePause ) return;
		
		// Tutorial
		if( CS_GameData.g_TutorialLv > 0 ) return;
		
		// null
		if( m_ConnectedAirplane == null ) return;
		
		// Timer
		m_RemindTime -= Time.deltaTime;
		
		// Arrived
		if( m_ConnectedAirplane.m_TasksList.m_TaskAllCompleted == true ) return;
		
		// Time's up!
		if( m_RemindTime < 0 )
		{
			m_RemindTime = 0;
		}
	}

	public void SkinToPos( GameObject go, int type )
	{
		// Plane types start at 11, so type 11 uses m_PlanePos[0], type 12 uses [1] and so on. Both
		// tweens take one second, and "PositionReady" is sent to the moved object when the move
		// completes.
		iTween.MoveTo(go, iTween.Hash( "position", m_PlanePos[type-11].position, 
										"time", 1,
										"oncomplete", "PositionReady" ) );
		iTween.RotateTo(go, m_PlanePos[type-11].eulerAngles, 1 );
	}

	public void SetupGate( GameObject go, int type, int status )
	{
		m_Airplane = go;
		SkinToPos( go, type );
		
		// link
		m_ConnectedAirplane = m_Airplane.GetComponent<CS_Airplane>();
		m_ConnectedAirplane.ConnectToGate( this );

		m_IsPlaying = true;
		
		// Each task allows 180 seconds; for example, 3 tasks give 540 seconds, which shows as
		// "09:00".
		m_RemindTime = m_ConnectedAirplane.m_TasksList.m_TaskCount * 180;
		
		if( CS_GameData.g_TutorialLv > 0 ) m_RemindTime = 0;
	}

	// Maybe Just GUI Update
	void ReleaseAirplane()
	{
		m_GuiGateBoard.ReleaseGate( m_GateID );

		m_ConnectedAirplane = null;
		Destroy( m_Airplane );
	}
	
	public void ResetGate()
	{
		m_RemindTime = 0;
		m_IsPlaying = false;
		ReleaseAirplane();
	}

	public string GetTimeString()
	{
		// With 125.7 seconds left, p is 125, min is 2 and sec is 5, giving "02:05". A negative
		// time such as -3.2 floors to -4, giving min 0 and sec -4, so both clamps give "00:00".
		int p = Mathf.FloorToInt( m_RemindTime );
		int min = p / 60;
		int sec = p % 60;
			
		if( min < 0 ) min = 0;
		if( sec < 0 ) sec = 0;
		
		string result = string.Empty;
		
		// min
		result += min<10? "0"+min.ToString() : min.ToString();
		result += ":";
		// sec
		result += sec<10? "0"+sec.ToString() : sec.ToString(); 
		
		return result;		
	}

	// Taken + Remind
	public int GetNumOfCargosTotal()
	{
		// Cargo ( Mail + Parcel )
		int mail = GetNumOfCargoRemind( CS_Cargo.CargoType.TYPE2 );
		int parcel = GetNumOfCargoRemind( CS_Cargo.CargoType.TYPE1 );
		
		int result = mail + parcel;
		
		return result;
	}

	// Remind
	public int GetNumOfCargoRemind( int type )
	{
		if( m_ConnectedAirplane )
		{
			int r = (int)m_ConnectedAirplane.m_TasksList.m_Tasks[type];
			int c = (int)m_ConnectedAirplane.m_TasksList.m_Currs[type];
			
			// The remaining count is the task target minus current progress for that index. With
			// no airplane linked it is 0.
			return r-c;

		}
		else
		{
			return 0;
		}
	}

	public int GetTypeOfRecover( int i )
	{
		if( m_ConnectedAirplane )
		{
			return m_ConnectedAirplane.m_TasksList.m_RepairType[i];
		}
		else
		{
			return 0;
		}
	}

	public int GetNumOfCargoTaken( int type )
	{
		if( m_ConnectedAirplane )
		{
			return (int)m_ConnectedAirplane.m_TasksList.m_Taken[type];
		}
		else
		{
			return 0;
		}
	}
	
	public void CancelTaken( int type )
	{
		if( m_ConnectedAirplane )
		{
			m_ConnectedAirplane.MinusTaken( type );
		}
	}

	public void SetTaken( int type )
	{
		if( m_ConnectedAirplane )
		{
			print( "Gate " + m_GateID + " Called SetTaken()" );
			m_ConnectedAirplane.AddTaken( type );
		}
		else
		{
			print( "Gate " + m_GateID + " Called SetTaken() Failed !!" );
		}
	}

	public void EnablePushbackWall( bool b )
	{
		for( int i = 0 ; i < m_PushBackWall.childCount ; i++ )
		{
			Transform T = m_PushBackWall.GetChild( i );
			// Every child of the wall root has its collider toggled together, so the wall blocks
			// as one piece.
			T.collider.enabled = b;
		}
	}

	public void DisconnectAirplane()
	{
		m_Airplane = null;
		m_ConnectedAirplane = null;
		m_Reserved = false;
		m_IsPlaying = false;
		m_RemindTime = 0;
		
		// Clears the link here first and then has the manager drop this gate's board entry.
		CS_GateManager.g_GateManager.RemoveGate( m_GateID );
	}

	public void UnloadCargo( int cargoType )
	{
		int taskIndex = 0;
		
		if( cargoType == 21 )
		{
			taskIndex = CS_Task.UNLOAD_S;
		}
		else if( cargoType == 22 )
		{
			taskIndex = CS_Task.UNLOAD_L;
		}

		// Type 21 counts as an UNLOAD_S task and 22 as an UNLOAD_L task; any other value leaves
		// taskIndex at 0. A connected airplane is required here.
		m_ConnectedAirplane.m_TasksList.m_Currs[taskIndex] += 1;
	}
}
