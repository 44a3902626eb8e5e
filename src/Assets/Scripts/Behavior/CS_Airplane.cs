/*
 * Controls one airplane through four update states chosen by m_AirplaneState: 0 landing, 1 taxiing
 * along its CS_CarNPC path, 2 parked at a gate running its task list, and 3 departure. Init must
 * run first because it creates the connected-car list, the per-type setup flags, the collider set
 * and the localized state strings. When taxiing ends without departure, the airplane registers
 * with CS_GateManager. PositionReady then places cones, opens the cargo door and spawns ice for
 * the parked airplane. Service cars attach through ConnectObject and DisconnectObject, and cargo
 * or ice progress is written back into m_TasksList counters.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class CS_Airplane : MonoBehaviour 
{
	public GameObject m_ConePrefabs;
	public GameObject m_IceWingPrefabs;
	
	public GameObject[] m_MinigameTiggers;
	public Transform[] m_ConesPos;
	public Collider[] m_Colliders;

	public AudioSource m_CargoMoveSound;

	public CS_Task m_TasksList;
	public CS_CarNPC m_CarNPC;
	public CS_AirplaneLanding m_Landing;
	public CS_AirplaneDeparture m_Departure;
	public CS_Gate	m_ConnectedGate;
	public string m_TypeName;
	public int m_Type;
	public bool m_IsNPC;
	public bool m_Emergency;
	public bool[] m_SetupedCar;
	public GameObject [] m_Cones;
	public GameObject [] m_Ices;
	public Transform [] m_IcesPos;
	public Transform m_ConnectedBridge;
	public Transform m_PushBackEndArea;
	public List<GameObject> m_ConnectedCars;
	public List<GameObject> m_ReceivingCargos;

	public string[] m_StateString;

	/// <summary>
	/// Indices into m_MinigameTiggers, assigned in InitMinigameIndex.
	/// </summary>
	private int MINIGAME01;
	private int MINIGAME02;
	private int MINIGAME03;
	private int MINIGAME06;
	private int MINIGAME05;
	
	public int m_AirplaneState;
	public int m_MissionState;
	 
	public int m_TotalIce;

	public void Init()
	{
		m_ConnectedCars = new List<GameObject>();
		m_TypeName = CS_STATIC.GetTypeName( m_Type );
		m_AirplaneState = 0;
		// The integer Random.Range excludes its upper bound, so this is 0 or 1, matching the two
		// strings GetStateString returns.
		m_MissionState = UnityEngine.Random.Range( 0, 2 );
		m_SetupedCar = new bool[ CS_GameData.MAX_CARTYPE ];
		Transform trans = transform.FindChild( "Colliders" );
		m_Colliders = trans.GetComponentsInChildren<Collider>();
		InitMinigameIndex();

		m_TasksList.Init();

		m_CarNPC = transform.GetComponent<CS_CarNPC>();
		m_CarNPC.Init();

		XmlNodeList stated =  CS_GameData.FindLanuageNodeList( "/gamemain/airplanestate" );
		m_StateString = new string[ stated.Count ];
		for( int i=0; i< stated.Count; i++ )
		{
			// Each airplanestate language node contributes the value of its first child, in
			// document order.
			m_StateString[i] = stated[i].FirstChild.Value;
		}
	}

	void CreateCones()
	{
		m_Cones = new GameObject[ m_ConesPos.Length ];
		
		for( int i=0; i< m_ConesPos.Length; i++ )
		{
			GameObject obj = (GameObject)Instantiate( m_ConePrefabs );
			 obj.transform.position = m_ConesPos[i].position;
			m_Cones[ i] = obj;
		}
	}

	void DestroyCones()
	{
		for( int i=0; i< m_ConesPos.Length; i++ )
		{
			if( m_Cones[ i] )
			{
				Destroy( m_Cones[i] );
				m_Cones[i] = null;
			}
		}
	}

	/// <summary>
	/// Moves one unit from taken to completed for the matching task: repair items count as RECOVER,
	/// size 1 as CARGO_S and size 2 as CARGO_L. Any other size is only destroyed.
	/// </summary>
	void StoredCargo( GameObject cargo )
	{
		CS_Cargo cargoInfo = cargo.GetComponent<CS_Cargo>();

		if( cargoInfo.m_IsRepairItem )
		{
			m_TasksList.m_Currs[CS_Task.RECOVER] ++;
			m_TasksList.m_Taken[CS_Task.RECOVER] --;
			m_TasksList.TookRepairItem( cargoInfo.m_RepairIndex );
		}
		else
		if(cargoInfo.m_CargoSize == 1 )
		{
			m_TasksList.m_Currs[CS_Task.CARGO_S] ++;
			m_TasksList.m_Taken[CS_Task.CARGO_S] --;
		}
		else
		if(cargoInfo.m_CargoSize == 2 )
		{
			m_TasksList.m_Currs[CS_Task.CARGO_L] ++;
			m_TasksList.m_Taken[CS_Task.CARGO_L] --;
		}

		Destroy( cargo );
	}
	
	void Update () 
	{
		switch( m_AirplaneState )
		{
		case 0:
			OnLandingUpdate();
			break;
		case 1:
			OnTaxingUpdate();
			break;
		case 2:
			OnGateUpdate();
			break;
		case 3:
			OnDepartureUpdate();
			break;
		}
	}

	public void ChangeAirplaneState( int state )
	{
		m_AirplaneState = state;
		// Clears the rigidbody velocity on every state change so motion does not carry into the
		// next state.
		rigidbody.velocity = Vector3.zero;
	}

	void OnLandingUpdate()
	{
		if( m_Landing == null ) 
		{
			m_Landing = transform.GetComponent<CS_AirplaneLanding>();

			if( m_Landing == null )
			{
				return;
			}
		}	

		m_Landing.myUpdate();

		if( m_Landing.m_LandingFinish )
		{
			m_Landing.ChangeToPath( transform.GetComponent<CS_CarNPC>() );
			ChangeAirplaneState( 1 );
		}
	}

	void OnTaxingUpdate()
	{
		if( m_CarNPC == null )
		{
			m_CarNPC = transform.GetComponent<CS_CarNPC>();

			if( m_CarNPC == null )
			{
				return;
			}
		}

		// A finished path leads to state 3 on departure. Otherwise the airplane asks the gate
		// manager for business at the path's target gate and becomes parked.
		if( m_CarNPC.FinishPath() )
		{
			if( m_CarNPC.m_Departure )
			{
				ChangeAirplaneState( 3 );
			}
			else
			{
				CS_GateManager.g_GateManager.NewBusiness( gameObject, m_CarNPC.m_Path.targetGate, m_Type, -1, m_IsNPC );
		
				ChangeAirplaneState( 2 );
			}
		}
	}

	public void PositionReady()
	{
		CreateCones();

		// The cargo door opens if any loading, unloading or recovery task has a count above zero.
		if( m_TasksList.m_Tasks[CS_Task.CARGO_L] > 0 ||
			m_TasksList.m_Tasks[CS_Task.CARGO_S] > 0 ||
			m_TasksList.m_Tasks[CS_Task.UNLOAD_S] > 0 ||
			m_TasksList.m_Tasks[CS_Task.UNLOAD_L] > 0 ||
			m_TasksList.m_Tasks[CS_Task.RECOVER] > 0 )
		{
			OpenCargoDoor(); 
		}

		if( m_TasksList.m_Tasks[CS_Task.DEICE] > 0 )
		{
			// Both ice objects use the first ice anchor; the second is mirrored by a negative x
			// scale to cover the other wing.
			m_Ices = new GameObject[ 2 ];
			
			m_Ices[0] = (GameObject)Instantiate( m_IceWingPrefabs );
			m_Ices[1] = (GameObject)Instantiate( m_IceWingPrefabs );

			m_Ices[0].transform.position = m_IcesPos[0].position;
			m_Ices[1].transform.position = m_IcesPos[0].position;

			m_Ices[0].transform.rotation = m_IcesPos[0].rotation;
			m_Ices[1].transform.rotation = m_IcesPos[0].rotation;

			m_Ices[1].transform.localScale = new Vector3( -1,1,1 );

			m_TotalIce = CountIceQty();
			// The deice target becomes the actual count of active ice pieces, replacing the value
			// previously stored in the task list.
			m_TasksList.m_Tasks[CS_Task.DEICE] = m_TotalIce;
		}
		
		// Disabling path following and making the body kinematic holds the parked airplane in
		// place.
		transform.GetComponent<CS_CarNPC>().enabled = false;
		transform.rigidbody.isKinematic = true;
	}

	public void DestroyIces()
	{
		for( int i=0; i< m_Ices.Length; i++ )
		{
			Destroy( m_Ices[i] );
		}
	}

	void OnGateUpdate()
	{
		m_TasksList.myUpdate();
		
		if( m_TotalIce > 0 )
		{
			// Progress is the number of pieces removed so far; for example, 12 total with 4 still
			// active gives 8. Setting m_TotalIce to 0 makes the finish happen only once.
			m_TasksList.m_Currs[CS_Task.DEICE] = m_TotalIce  - CountIceQty();
			
			if( m_TasksList.m_Currs[CS_Task.DEICE] >= m_TasksList.m_Tasks[CS_Task.DEICE] )
			{
				m_TotalIce = 0;
				CS_GameData.FinishMinigame( CS_CarBase.TYPE_DEICER );
				DestroyIces();
			}
		}
	}

	void OnDepartureUpdate () 
	{
	
	}

	 void InitMinigameIndex()
	{
		MINIGAME01 = 0;
		MINIGAME02 = 1;
		MINIGAME03 = 2;
		// MINIGAME05 and MINIGAME06 map to 3 and 4, so trigger order in the array must follow this
		// mapping.
		MINIGAME05 = 3;
		MINIGAME06 = 4;
	}

	public void ReceiveCargo( Transform cargo )
	{
		// The trigger at MINIGAME03 owns the machine that holds the cargo. Reparenting makes the
		// cargo move with the airplane.
		CS_Minigame03 minigame03 = m_MinigameTiggers[ MINIGAME03 ].GetComponent<CS_Minigame03>();
		minigame03.m_Machine.CargoRelease( cargo );
		cargo.parent = transform;

		if( m_CargoMoveSound != null )
		{
			if( !m_CargoMoveSound.isPlaying )
				m_CargoMoveSound.Play();
		}
	}

	public GameObject GetTriggerObject( string name )
	{
		foreach( GameObject trigger in m_MinigameTiggers )
		{
			if( trigger.name == name )
			{
				return trigger;
			}
		}

		return null;
	}

	public void DestoryCones()
	{
		for( int i=0; i< m_Cones.Length; i++ )
		{
			Destroy( m_Cones[i] );
		}
	}

	public void ConnectObject( GameObject other )
	{
		// A car already connected is ignored. Car types are 1-based, so type 1 sets slot 0 of
		// m_SetupedCar.
		foreach( GameObject car in m_ConnectedCars )
		{
			if( other == car )
			{
				return;
			}
		}

		CS_CarSystem carsys = other.GetComponent<CS_CarSystem>();
		carsys.m_ConnectedAirplane = this;
		m_SetupedCar[ carsys.m_Type-1 ] = true;
		m_ConnectedCars.Add( other );
	}

	public void DisconnectObject( GameObject other )
	{
		// Flags are cleared only when the car was actually in the list.
		if( m_ConnectedCars.Remove( other ) )
		{
			CS_CarSystem carys = other.GetComponent<CS_CarSystem>();
			carys.m_ConnectedAirplane = null;
			m_SetupedCar[ carys.m_Type-1 ] = false;
		}
	}

	public void IgnoreCollision( Collider other, bool flag = true )
	{
		// Changes collision between other and every collider found under the "Colliders" child
		// during Init; passing false turns collision back on.
		foreach( Collider col in m_Colliders )
		{
			Physics.IgnoreCollision( col, other, flag );
		}
	}

	public string GetStateString()
	{
		if( m_MissionState == 0 )
		{
			return m_StateString[ 0 ] ;
		}
		else
		if( m_MissionState == 1 )
		{
			return m_StateString[ 1 ] ;
		}

		return "ERROR STATE";
	}

	public void OpenPessagerDoor()
	{
		PlayAnimation( "pessager" );
	}

	public void ClosePessagerDoor()
	{
		PlayAnimation( "pessager", true );
	}

	public void OpenCargoDoor()
	{
		PlayAnimation( "cargo" );
	}

	public void CloseCargoDoor()
	{
		PlayAnimation( "cargo", true );
	}

	public void OpenCaterDoor()
	{
		PlayAnimation( "catering" );
	}
	
	public void CloseCaterDoor()
	{
		PlayAnimation( "catering", true );
	}

	public void PlayAnimation( string name, bool reverse = false )
	{
		if( animation == null )
			return;

		// Reverse playback starts at the clip's end and runs at speed -1, so the closing animation
		// is the opening one played backwards.
		if( reverse )
		{
			animation[ name ].time = animation[ name ].length;
			animation[ name ].speed = -1;
		}
		else
			animation[ name ].speed = 1;
		animation.CrossFade( name );
	}

	public void AddTaken( int type )
	{
		m_TasksList.m_Taken[ type ] ++;
	}

	public void MinusTaken( int type )
	{
		m_TasksList.m_Taken[ type ] --;
		// The taken count never goes below zero; AddTaken has no upper bound.
		if( m_TasksList.m_Taken[ type ] < 0 )
			m_TasksList.m_Taken[ type ] = 0;
	}

	public bool IsCarSetuped( int id )
	{
		// Ids outside 1 to the array length return false instead of indexing.
		if( id <= 0 || id > m_SetupedCar.Length )
		{
			return false;
		}
		return m_SetupedCar[ id -1 ];
	}

	public bool IsFinishedMinigame( int type )
	{
		return m_TasksList.IsMinigameCompleted( type );
	}

	public void DisConnectToGate()
	{
		if( m_ConnectedGate == null )
		{
			return;
		}

		m_ConnectedGate.DisconnectAirplane();
		m_ConnectedGate = null;
	}

	public void ConnectToGate( CS_Gate gate )
	{
		m_ConnectedGate = gate;
		m_ConnectedBridge = gate.m_Car02.transform;
		m_PushBackEndArea = gate.m_PushBackEndArea;
		// The loop stops one short, so the last trigger does not receive Init.
		for( int i=0; i< m_MinigameTiggers.Length - 1; i ++ )
		{
			if( m_MinigameTiggers[ i ] )
			{
				m_MinigameTiggers[ i ].gameObject.SendMessage( "Init" );
			}
		}
	}

	public int CountIceQty()
	{
		int qty = 0;

		for( int i=0; i< m_Ices.Length; i++ )
		{	
			if( m_Ices[i] == null )
				continue;

			CS_Ice [] Ices = m_Ices[i].GetComponentsInChildren<CS_Ice>();

			foreach( CS_Ice Ice in Ices )
			{
				// Only ice pieces whose collider is still enabled count as remaining.
				if( Ice.collider.enabled )
				{
					qty ++;
				}
			}
		}

		return qty;
	}

	public void SkipLanding()
	{
		CS_AirplaneLanding land = transform.GetComponent<CS_AirplaneLanding>();
		CS_CarNPC npc = transform.GetComponent<CS_CarNPC>();

		land.m_LandingFinish = true;
		land.ChangeToPath( npc );

		// In a tutorial, the airplane faces from the second-last path point toward the last one,
		// then sits on the last point. Tutorial level 1 also moves the first type-5 car to the fix
		// position of the MINIGAME05 trigger.
		if( CS_GameData.g_TutorialLv > 0 )
		{
			transform.position = npc.m_Points[ npc.m_Points.Length - 2 ].position;
			transform.LookAt( npc.m_Points[ npc.m_Points.Length - 1] );

			transform.position = npc.m_Points[ npc.m_Points.Length - 1 ].position;
			npc.m_CurrPoint = npc.m_Points.Length - 1;
			ChangeAirplaneState( 1 );

			if( CS_GameData.g_TutorialLv == 1 )
			{
				Transform car = CS_GuiManager.g_GuiManager.m_GuiChangeCar.m_CarType5[ 0 ];
				CS_Minigame05 mini5 = m_MinigameTiggers[ MINIGAME05 ].transform.GetComponent<CS_Minigame05>();
				car.position = mini5.m_FixPos.position;
				car.rotation = mini5.m_FixPos.rotation;
			}
		}
		else
		{
			int last = 0;
			// Searches backwards for the last path point with at least two connected points. For
			// example, with 10 points and the last such point at index 7, the airplane is placed
			// at point 6, faces point 7, and resumes from 7.
			for( int i = npc.m_Points.Length -1; i >= 0; i-- )
			{
				CS_NPCPoint point = npc.m_Points[i].GetComponent<CS_NPCPoint>();
				if( point.connectedPoint.Length >= 2 )
				{
					last = i;
					break;
				}
			}

			transform.position = npc.m_Points[ last - 1 ].position;
			transform.LookAt( npc.m_Points[ last ] );
			npc.m_CurrPoint = last;

			print( name + " set point to " + last + " at SkipLanding()" );
			ChangeAirplaneState( 1 );
		}
	}
}
