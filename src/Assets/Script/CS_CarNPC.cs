/*
 * Drives a non-player car along the waypoints of a CS_NPCPath. Init sets the speed cap, lights and
 * collision lists, then InitPath places the car. Each Update, unless paused, clears crashes whose
 * colliders were disabled and asks the current CS_NPCPoint to reserve passage, waiting while
 * refused. It then counts down any crash cooldown, moves to the next point once within 1 unit,
 * releases passed reservations, and steers toward the target. Collisions freeze the car until the
 * last contact leaves, followed by a 5 second cooldown. At the end of the path the car loops or
 * stops, and it may hand over to CS_AirplaneDeparture.
 */
using UnityEngine;
using System.Collections.Generic;

public class CS_CarNPC : CS_CarSystem {

	public CS_NPCPath m_Path = null;
	public GameObject m_PathObject = null;
	public int m_StartIndex = 0;
	public bool m_Loop = false;
	public bool m_MoveToPathAtStart = false;
	public bool m_MoveToPath = false;
	public bool m_Departure = false;
	public bool m_IsRunning = false;
	public bool m_IsWaiting = false;
	public bool m_IsCrashing = false;

	public float m_PathSpeed;
	public float m_Delay = 0;
	/// <summary>
	/// -1 means no junction is held; otherwise this is the index of the junction point this car
	/// reserved.
	/// </summary>
	public int m_Junction = -1;

	/// <summary>
	/// Contacts that currently block the car. Both lists stay null until Init, so the collision
	/// handlers ignore hits before then.
	/// </summary>
	public List< Collider > m_CollisionCollider;
	public List< GameObject > m_CollisiionObject;

	public Transform[] m_Points;
	public int m_CurrPoint = 0;
	public float m_Horizontal = 0;

	
	private float m_DelayTime = 0;
	private bool m_ShownWarning = false;
	/// <summary>
	/// Seconds of cooldown after a crash clears. While it is above zero the car neither reserves
	/// points nor drives.
	/// </summary>
	public float m_CrashTimer = 0;
	public Collider[] IgnoreWalls;

	private Transform m_DetectArrivalTrm;

	public void Init(){
		CS_CarSystem carSystem = transform.GetComponent<CS_CarSystem>();
		carSystem.Init();

		m_IsNPC = true;

		UpdateMaxSpeed( m_PathSpeed, "CarNPC Init()" );
		print( "NPC Init - " + gameObject.name +"Max Speed : "+ m_MaxSpeed[0] );
		

		m_CollisiionObject = new List< GameObject >();
		m_CollisionCollider = new List< Collider >();
		m_IsCrashing = false;
		InitPath();
		m_CurrPoint = 0;

		m_Junction = -1;
	

		
		// Any weather other than sunny turns the lights on, and winter also starts the wipers.
		if( CS_GameData.g_Weather != (int)GAMEMAP_WEATHER_TYPE.Sunny ){
			SwitchLightsByUI(true);
		}//if

		//If start at winter , switch on wiper
		if( CS_GameData.g_Weather == (int)GAMEMAP_WEATHER_TYPE.Winter ){
			SwitchWiper(true);
		}//if
		SwitchFlashLightByUI(true);
		SwitchLeftLight(true);
		SwitchRightLigjt(true);

		//ignore next collison with Dolly , when spanning, Collison with Next-dolly shel be ignore
		if( m_DollyJoint )
		m_DollyJoint.IgnoreNextCollision(transform , m_DollyJoint.m_NextTransform , true );

		m_CrashTimer = 0;
	}

	private void InitPath(){

		if( m_Path ) {

			Vector3 startPos = Vector3.zero;
			m_Points = m_Path.GetPoints();

			// A start index outside the point array falls back to placing the car at point 0.
			if(Safe(m_StartIndex)){
				startPos = m_Points[ m_StartIndex ].position;
				m_CurrPoint = m_StartIndex;
				print( name +" set point to "+ m_CurrPoint +" at InitPath()");
			}
			else { 
				startPos = m_Points[0].position; 
			}
			
			// Unless the car is meant to drive onto the path, it is placed at the start and faces
			// the next point, wrapping with the modulo. For example, with 4 points and start index
			// 3 it faces point 0.
			if( m_MoveToPathAtStart == false ) {
				transform.position = startPos;
				// 面向下個目的地
				transform.LookAt( m_Points[ (m_CurrPoint+1) % m_Points.Length ].position );
			}
			
			m_IsRunning = true;

			if( m_DriverPrefab ) CreateDriver();

			RigibodyFreezeDriving();

		} //if

	} //InitPath()


	//計算目的地的方向
	private Vector3 GetNextPointLook(){
	
		// Past the last point, the car's own heading is returned, which yields a zero steering
		// angle.
		if(Safe(m_CurrPoint)){
			Vector3 carPos = transform.position;
			Vector3 targetPos = m_Points[m_CurrPoint].position;
			return Vector3.Normalize( targetPos - carPos );
		} else {
			return CS_STATIC.GetLook( transform.eulerAngles.y );
		}
	} //GetNextPointLook()


	//計算距離目的地的夾角
	private float GetNextPointAngle(){
		Vector3 curLook = CS_STATIC.GetLook( m_Wheels[0].eulerAngles.y );
		Vector3 nextLook = GetNextPointLook();
		float angle = Vector3.Angle(curLook, nextLook);
		// The sign of the cross product's y separates sides: positive when the target lies to the
		// right of the wheel heading, negative to the left.
		Vector3 crossValue = Vector3.Cross(curLook , nextLook);
		
		if(crossValue.y < 0){
			angle *=  -1;
		}
		

		
		return angle;
	} //GetNextPointAngle()


	private bool Safe( int index ){

		if( index < 0 ) return false;
		if( index >= m_Points.Length ) return false;

		return true;
	}


	private bool ArrivalPoint(){ 
		
		if(!Safe(m_CurrPoint)) return false;
		
		Vector3 carPos = transform.position;
		// Heights are dropped so only the horizontal distance counts against the 1 unit arrival
		// radius.
		carPos.y = 0; //計算xz平面上的距離;
		Vector3 pointPos = m_Points[m_CurrPoint].position;
		pointPos.y = 0;
		float dist = Vector3.Distance(carPos , pointPos);
		if(dist < 1f){ 
			
			return true;
		}
		

		
		return false;
	} //ArrivalPoint()

	public bool FinishPath(){
		
		// The path is finished once the index has moved past the last point.
		if(m_CurrPoint >= m_Points.Length){ 
			return true;
		}
		
		return false;
		
	} //FinishPath()


	private void OnPathFinished(){
		
		// m_CurrPoint - 1 is the last point, whose reservation is released before restarting at
		// point 0.
		if(m_Loop){ m_Points[ m_CurrPoint - 1 ].GetComponent<CS_NPCPoint>().Passed(); ResetPath(); }
		else{
			
			m_IsRunning = false;

			CS_NPCPoint npcPointScript = m_Points[ m_CurrPoint - 1 ].GetComponent<CS_NPCPoint>();
			npcPointScript.Passed();

			if( m_Departure ) ConvertToDeparture();

			
			if( m_ShownWarning  ){
				m_ShownWarning  = false;
				CS_GuiWarning.g_GuiWarning.CloseWarning(CS_GuiWarning.WarningType.TOOCLOSE);
			} //if
			
		} //else
		
	} //OnPathFinished()


	private void ResetPath(){
		// With m_MoveToPath set, the car is not placed at point 0 but drives back to it.
		if(!m_MoveToPath){
			transform.position = m_Points[0].position;
		} //if
		
		print( name +" set point to 0 at ResetPath()");
		m_CurrPoint = 0;

		
	} //ResetPath()

	private void CheckGoThrough(){

		if( m_IsRunning == false ) return;
		if( m_IsCrashing == true ) return;
		if( m_CrashTimer > 0 ) return;

		if(!Safe(m_CurrPoint)) return;

		CS_NPCPoint npcPointScript = m_Points[ m_CurrPoint ].GetComponent<CS_NPCPoint>();
		// A refused reservation freezes the rigidbody and sets m_IsWaiting, which makes Update
		// return right after this call.
		if( npcPointScript.ReserveGoThrough( transform ) == true ){
			RigibodyFreezeDriving();
			m_IsWaiting = false;
			// A reserved junction is remembered so it stays held until a point in its safe list is
			// reached.
			if( npcPointScript.isJunction == true )
			{
				m_Junction = m_CurrPoint;
			}
		}else{
			RigibodyFreezeAll();
			m_IsWaiting = true;
		}
	}

	
	private void PassedSafePoint(){
		// With no junction held, arriving releases the previous point, or the current point itself
		// if it ignores reservations.
		if( m_Junction < 0 ){
			CS_NPCPoint npcPointScript = m_Points[ m_CurrPoint ].GetComponent<CS_NPCPoint>();
			if( npcPointScript.ignoreReserve ){
				npcPointScript.Passed();
			}
			else if(Safe(m_CurrPoint-1)){
				CS_NPCPoint lastPointScript = m_Points[ m_CurrPoint - 1 ].GetComponent<CS_NPCPoint>();
				lastPointScript.Passed();
			}
		}
		else
		{
			CS_NPCPoint junctionPointScript = m_Points[ m_Junction ].GetComponent<CS_NPCPoint>();
			CS_NPCPoint npcPointScript = m_Points[ m_CurrPoint ].GetComponent<CS_NPCPoint>();
			// A junction with an empty safe list is released on the first arrival after it was
			// reserved, together with the current point.
			if( junctionPointScript.safe.Length <= 0){
				junctionPointScript.Passed();
				npcPointScript.Passed();
				m_Junction = -1;
				return;
			}
			for(int i=0 ; i < junctionPointScript.safe.Length; i++)
			{
				if(junctionPointScript.safe[i] == npcPointScript)
				{
					junctionPointScript.Passed();
					npcPointScript.Passed();
					m_Junction = -1;
					break;
				}
			}
			// While the junction is still held, each intermediate point is released at once,
			// except the junction point itself.
			if( m_Junction >= 0 && junctionPointScript != npcPointScript){
				npcPointScript.Passed();
			}
			if( npcPointScript.ignoreReserve == false && Safe(m_CurrPoint-1))
			{
				CS_NPCPoint lastPointScript = m_Points[ m_CurrPoint - 1 ].GetComponent<CS_NPCPoint>();
				lastPointScript.Passed();
			}
		}
	}


	// Update is called once per frame
	void Update () {
		
		if(CS_GameData.g_GamePause){ 
			rigidbody.velocity = Vector3.zero; 
			return;
		}//if
		
		if(!m_Path) return;
		if(m_Points.Length == 0) return;

		if( m_CollisionCollider.Count > 0 ){
			// A copy is iterated because removing from the list inside foreach over the list
			// itself would break the enumeration.
			Collider[] newList = m_CollisionCollider.ToArray();

			foreach (Collider otherCol in newList){
				if( otherCol.enabled == false ){
					m_CollisionCollider.Remove(otherCol);
					m_IsCrashing = false;
					// A collider that became disabled counts as the obstacle leaving: the crash
					// clears and a 5 second cooldown starts.
					m_CrashTimer = 5;
					RigibodyFreezeDriving();
				}
			}
		}

		CheckGoThrough();
		if(m_IsWaiting) return;
		if(m_IsRunning == false) return;
		if(m_IsCrashing == true ) return;
		if(m_CrashTimer > 0) 
		{
			// The cooldown only counts down here. CheckGoThrough returns early while it runs, so
			// reservations resume after it ends.
			m_CrashTimer -= Time.deltaTime;
			return;
		}
		

		if( ArrivalPoint() ){
			PassedSafePoint();
			// At most one point is advanced per frame.
			m_CurrPoint++;

		} //if		

		
		if(FinishPath()){
			OnPathFinished();
		} //if

		if( m_IsRunning == false ){
			return;
		}

		m_DelayTime += Time.deltaTime;
		// m_DelayTime grows only on frames that reach this line, so a positive m_Delay holds the
		// car for that many seconds of running time.
		if( m_DelayTime < m_Delay && m_Delay > 0){
			return;
		}//if

	
		Vector3 curLook = CS_STATIC.GetLook( transform.eulerAngles.y );
		Vector3 nextLook = GetNextPointLook();
		Vector3 crossValue = Vector3.Cross(curLook , nextLook);

		float angle = Vector3.Angle(curLook, nextLook);
		// Steering is the angle to the target divided by the maximum wheel angle, signed and
		// clamped. For example, with a 30 degree maximum and a target 45 degrees to the left: 1.5
		// becomes -1.5, then -1.
		float rate = angle/(m_MaxWheelAngle);
		rate *= crossValue.y < 0 ? -1 : 1;
		rate = (rate > 1) ? (1) : (rate < -1) ? (-1) : (rate);

		m_Horizontal = rate;
		
		CarDriving( 1.0f, m_Horizontal, true );
		WheelsRolling();
		

		//NPC的機制，離CarBeControl太近，就發出NPC警訊音效
		if( m_Path.m_PathType == PathType.AIRPLANE ){ 
			// On airplane paths, a warning opens when the player's car comes within 14 units and
			// closes when it leaves. m_ShownWarning limits the calls to changes of state.
			bool tooClose = false;	
			GameObject now = CS_CarControl.g_CarControl.m_Car;
			if(now != null){
				float dist = Vector3.Distance(transform.position , now.transform.position);
				
				if(dist <= 14){ tooClose = true; } 
				
				if(m_ShownWarning){
					if(tooClose == false){
						m_ShownWarning = false;
						CS_GuiWarning.g_GuiWarning.CloseWarning(CS_GuiWarning.WarningType.TOOCLOSE);
					} //if
					
				} else {
					if(tooClose){ 
						m_ShownWarning = true;
						CS_GuiWarning.g_GuiWarning.ShowWarning(CS_GuiWarning.WarningType.TOOCLOSE);
					} //if
				} //else
				
			} //if
		} //if
		if(m_Type == (int)CAR_TYPES.BUILDINGS)
		{
			foreach(CS_DollyJoint dollys in m_DollyJoint.m_ConnectedDollys)
			{
				dollys.myUpdate();
			}
		}

	} //Update()

	void OnCollisionEnter(Collision collision)
	{
		// Hits on these two layers do not start a crash.
		if( collision.gameObject.layer == (int)GAMEOBJECT_LAYER.GO_CAR_COLLIDER_CHECKGROUND ){ 
			return;
		}

		if( collision.gameObject.layer == (int)GAMEOBJECT_LAYER.GO_CAR_COLLIDER_NPC ){ 
			return;
		}

		if(m_CollisiionObject == null) return;

		// Any other hit stops the car and records the contact, which keeps it frozen until the
		// contact leaves.
		m_IsCrashing = true;
		m_CurrSpeed = 0;
		RigibodyFreezeAll();
		m_CollisiionObject.Add(collision.gameObject);
		m_CollisionCollider.Add( collision.collider );

	} //OnCollisionEnter()

	//計算撞到的方位角
	public float GetCollisionAngle(Vector3 point){
  		// A contact point ahead of m_Head gives an angle near 180 degrees, and one behind it an
  		// angle near 0.
  		Vector3 toTarget = Vector3.Normalize(m_Head.position - point);
		Vector3 carLook = CS_STATIC.GetLook( transform.eulerAngles.y  );
		return Vector3.Angle(carLook , toTarget);
		

	} //GetCollisionAngle()

	void OnCollisionStay(Collision collision){
		CS_CarNPC otherNpc = collision.gameObject.GetComponent<CS_CarNPC>();
		if(otherNpc){
			if(collision.contacts.Length == 0) return;
			float otherAngle = otherNpc.GetCollisionAngle(collision.contacts[0].point);
			float selfAngle = GetCollisionAngle(collision.contacts[0].point);
			// Of two touching NPC cars, the one with the larger angle, meaning the contact is more
			// in front of it, stops. The other resumes only while it has fewer than two contacts.
			if(selfAngle < otherAngle){

				if( m_CollisionCollider.Count < 2){
					m_IsCrashing = false;
					RigibodyFreezeDriving();
				}

			}else{
				m_IsCrashing = true;
				m_CurrSpeed = 0;
				RigibodyFreezeAll();
			}
		}
	
	} //OnCollisionStay()

	void OnCollisionExit(Collision collision)
	{
		if(m_CollisiionObject == null) return;
		// Only the last remaining contact leaving ends the crash and starts the 5 second cooldown.
		if(m_Path && m_IsCrashing == true && m_CollisionCollider.Contains( collision.collider ) && m_CollisionCollider.Count == 1)
		{
			m_IsCrashing = false;
			m_CrashTimer = 5;
			RigibodyFreezeDriving();
		}

		m_CollisiionObject.Remove( collision.gameObject );
		m_CollisionCollider.Remove( collision.collider );
	} //OnCollisionExit()


	public void SetupAirplanePath( int startPt, int gateID, float speed, bool moveTo ){

		// Any earlier path object and path component are destroyed before a new path is built.
		if(m_PathObject != null) Destroy( m_PathObject );
		if(m_Path != null) Destroy( m_Path );

		GameObject pathGo = CS_GameMain.g_GameMain.m_AirplanePath;
		CS_TransformPath allPaths = pathGo.GetComponent<CS_TransformPath>();
		print( "SetupAirplanePath "+ allPaths );

		m_PathObject = new GameObject("NPC_Paht_Airplane_Departure");
		m_PathObject.transform.position = Vector3.zero;
		m_PathObject.AddComponent<CS_NPCPath>();
		m_Path = m_PathObject.GetComponent<CS_NPCPath>();
		m_Path.m_Paths = allPaths;
		m_Path.m_PathType = PathType.AIRPLANE;
		m_Path.startPointGate = startPt;
		m_Path.targetGate = gateID;
		m_Path.Init();

		m_MoveToPathAtStart = moveTo;
		m_MoveToPath = moveTo;
		m_PathSpeed = speed;


		enabled = true;
		m_IsNPC = true;

		// Gate IDs 0, 10 and 11 set m_Departure, so when the path ends the car converts to a
		// departure.
		if( gateID == 0 || gateID == 10 || gateID == 11 ){
			m_Departure = true;
		} else {
			m_Departure = false;
		}

		Init();
	} //SetupAirplanePath()

	public void ConvertToDeparture(){ 

		CS_TransformPath departurePath = CS_GameMain.g_GameMain.m_AirplaneDeparture.GetComponent<CS_TransformPath>();


		gameObject.AddComponent<CS_AirplaneDeparture>();
		CS_AirplaneDeparture departure = gameObject.GetComponent<CS_AirplaneDeparture>();
		departure.Init(departurePath);

		// Disabling this component stops its Update, so it no longer steers the car.
		enabled = false;

	} //ConvertToDeparture()

}
