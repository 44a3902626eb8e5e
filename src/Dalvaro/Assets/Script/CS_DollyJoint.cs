/*
 * Links a driving car and a chain of trailing dollies into a train that is moved kinematically and
 * carries cargo. On Awake, the component that shares its object with a CS_CarSystem becomes the
 * driver. It walks the m_NextTransform chain, lists every dolly in its m_ConnectedDollys, and
 * points each dolly's m_Driver back at itself. Start numbers that list and makes neighbouring
 * dollies ignore each other's colliders. myUpdate is not a Unity message and runs only when other
 * code calls it. Going forward it pulls each next dolly onto this anchor; in reverse the driver
 * pushes the last dolly and drags the others back toward it.
 */
using UnityEngine;
using System.Collections.Generic;
public class CS_DollyJoint : MonoBehaviour {
	public Transform m_PrevTransform = null;
	public Transform m_NextTransform = null;
	public Transform m_Anchor = null;
	public Transform m_FrontAnchor = null;
	public Transform m_CargoLPos = null;
	public Transform[] m_Wheels;
	public Transform m_Driver = null;
	public Transform m_OriginParent = null;
	public GameObject m_CargoLPrefab = null,m_CargoSPrefab = null;
	public GameObject m_Cargo = null;
	public Collider m_FrontCollider = null;
	public Collider m_MajorCollider = null;
	public Vector3 m_PrevPos;
	public float m_AngleLimit = 0.0f;
	public float m_BreakForce = 0.0f;
	public float m_DefaultDistance = 0.0f;
	public float m_RotDis = 0.0f;
	public int m_SizeUsed = 0;
	public int m_DollyID = 0;
	public bool m_IsDriver = false;
	public bool m_IsBreak = false;
	public bool m_DisableReverse = false;
	public bool m_Backword = false;
	public List<CS_DollyJoint> m_ConnectedDollys = null;
	public AudioClip[] m_DollyCrashClips;
	public AudioSource m_DollyCrashAudio;
	/// <summary>
	/// The driver lists itself first, so it gets m_DollyID 0 and the first trailing dolly gets 1.
	/// </summary>
	void Awake()
	{	
		if(transform.GetComponent<CS_CarSystem>()){
			m_IsDriver = true;
			m_Driver = transform;
			m_ConnectedDollys = new List<CS_DollyJoint>();
			m_ConnectedDollys.Add(this);
			SetNextTransformDriver(m_NextTransform,transform);
		}
		
	}
	void Start () {
		m_OriginParent = transform.parent;
		if(m_NextTransform && m_Anchor){
			// The gap is measured once here, from the next dolly's origin to this dolly's rear
			// anchor.
			m_DefaultDistance = Vector3.Distance(m_NextTransform.position,m_Anchor.position);
			// Back-link so the next dolly can find its predecessor, for example in its own Start.
			m_NextTransform.GetComponent<CS_DollyJoint>().m_PrevTransform = transform;
		}


		// Every enabled collider of this dolly is paired with every enabled collider of the one
		// ahead, so coupled neighbours never push each other apart. A collider disabled at this
		// moment is not paired.
		if(m_PrevTransform){
			Collider[] ownColliders = transform.GetComponentsInChildren<Collider>() ; 
			Collider[] prevColliders = m_PrevTransform.GetComponentsInChildren<Collider>() ; 
			for(int i = 0; i < ownColliders.Length;i++)
			{	if(!ownColliders[i].enabled){
					continue;
				}
				for(int j = 0; j < prevColliders.Length;j++){
					if(!prevColliders[j].enabled){
						continue;
					}
					Physics.IgnoreCollision(ownColliders[i],prevColliders[j]);
				}
			}
		}
		// IDs follow list order: driver first, then chain order, then any dolly added later by
		// AttachDolly.
		if(m_IsDriver){
			int index = 0;
			foreach(CS_DollyJoint cs in m_ConnectedDollys){
				cs.m_DollyID = index;
				index++;
			}
		}
	}
	

	/// <summary>
	/// Recurses to the tail first, then pairs curr's and next's enabled colliders. Only adjacent
	/// pairs are covered. Passing flag=false turns those collisions back on. Every transform in the
	/// chain must carry a CS_DollyJoint.
	/// </summary>
	public void IgnoreNextCollision(Transform curr,Transform next,bool flag=true)
	{
		if(next){
			CS_DollyJoint csNext = next.GetComponent<CS_DollyJoint>();
			IgnoreNextCollision(next,csNext.m_NextTransform,flag);
			Collider[] currColliders = curr.GetComponentsInChildren<Collider>() ; 
			Collider[] nextColliders = next.GetComponentsInChildren<Collider>() ; 
			for(int i = 0; i < currColliders.Length;i++)
			{	
				if(!currColliders[i].enabled){
					continue;
				}
				for(int j = 0; j < nextColliders.Length;j++){
					if(!nextColliders[j].enabled){
						continue;
					}
					Physics.IgnoreCollision(currColliders[i],nextColliders[j],flag);
				}
			}
		}
	}

	/// <summary>
	/// Recursive walk that appends each dolly in chain order. Driver's list must already exist,
	/// which Awake ensures by creating it before the call.
	/// </summary>
	void SetNextTransformDriver(Transform NextTransform,Transform Driver)
	{
		if(NextTransform) {
			CS_DollyJoint next_cs = NextTransform.GetComponent<CS_DollyJoint>();
			next_cs.m_Driver = Driver;
			CS_DollyJoint driver_cs = Driver.GetComponent<CS_DollyJoint>();
			driver_cs.m_ConnectedDollys.Add(next_cs);
			if(next_cs.m_NextTransform)
			{
				SetNextTransformDriver(next_cs.m_NextTransform,Driver);
			}
		}
	}

	public void ResetParent(){
		transform.parent = m_OriginParent;
	}

	/// <summary>
	/// Reverse step for one dolly. It turns to face away from the next dolly's front anchor, then
	/// shifts in XZ by the vector from its own anchor to that front anchor, so the two coincide.
	/// Example: anchor (0,0,0), front anchor (0,0,-1.5) gives dis 1.5 and dir (0,0,-1), so the
	/// dolly moves 1.5 back. It does nothing below 0.2 speed or on the tail dolly.
	/// </summary>
	public void MoveBack(){
		CS_CarSystem car = m_Driver.GetComponent<CS_CarSystem>();
		if(Mathf.Abs(car.GetCurrSpeed())< 0.2f){
			return;
		}
		if(m_NextTransform && m_Anchor){
			CS_DollyJoint next_cs = m_NextTransform.GetComponent<CS_DollyJoint>();
			transform.LookAt(new Vector3(next_cs.m_FrontAnchor.position.x,transform.position.y,next_cs.m_FrontAnchor.position.z));
			transform.Rotate(new Vector3(0,180.0f,0));
			float dis = Vector3.Distance(next_cs.m_FrontAnchor.position,m_Anchor.position);
			Vector3 dir = Vector3.Normalize(next_cs.m_FrontAnchor.position - m_Anchor.position);
			Vector3 trans = transform.position + dir * dis;
			transform.position = new Vector3(trans.x,transform.position.y,trans.z);
			
			UpdateWheels(dis,-1);
		}

	}
	/// <summary>
	/// Forward step. It aims the next dolly at this anchor, then slides it in XZ until its front
	/// anchor sits on this anchor. Example: anchor (0,0,5), next front anchor (0,0,3) gives dis 2
	/// and dir (0,0,1), so the next dolly moves 2 forward and rolls its wheels forward.
	/// </summary>
	public void MoveForward(){

		m_Backword = false;
		if(m_NextTransform && m_Anchor){
			CS_DollyJoint next_cs = m_NextTransform.GetComponent<CS_DollyJoint>();
			m_NextTransform.LookAt(new Vector3(m_Anchor.position.x,m_NextTransform.position.y,m_Anchor.position.z));
			Vector3 currPos = next_cs.m_FrontAnchor.position;
			currPos.y = 0;
			Vector3 anchorPos = m_Anchor.position;
			anchorPos.y = 0;
			float dis = Vector3.Distance(currPos,anchorPos);
			Vector3 dir = Vector3.Normalize( anchorPos  - currPos);
			Vector3 trans = m_NextTransform.position + dir * dis ;
			m_NextTransform.position = new Vector3(trans.x,m_NextTransform.position.y,trans.z);
			next_cs.UpdateWheels(dis,1);
		}
	}
	public void myUpdate(){
		if(m_Driver){

			
			
			CS_CarSystem car = m_Driver.GetComponent<CS_CarSystem>();
			// While the car is LOCKING the whole train stays frozen.
			if(car.GetCarState() == CS_CarSystem.CAR_STATE.LOCKING){
				return;
				
			}
			if(car.GetCurrSpeed() < 0.0f){
				// In reverse only the driver acts; it moves the whole chain itself.
				if(m_IsDriver){
					if(Mathf.Abs(car.GetCurrSpeed()) < 0.2f){
						return;
					}
					CS_DollyJoint lastDolly = m_ConnectedDollys[m_ConnectedDollys.Count - 1];
					// Only the tail is moved physically: its rigidbody velocity comes from its yaw
					// and the (negative) speed. Its wheels roll by speed times frame time.
					Vector3 velocity = CS_STATIC.GetLook(lastDolly.transform.eulerAngles.y) * car.GetCurrSpeed();
					lastDolly.transform.rigidbody.velocity = velocity;
					lastDolly.UpdateWheels(Vector3.Magnitude(velocity) * Time.deltaTime,-1);
					// Walks from the tail toward the driver, so each dolly follows one that has
					// already moved this frame.
					for(int i=m_ConnectedDollys.Count - 1;i>=0;i--)
					{
					
						m_ConnectedDollys[i].MoveBack();
					}
				}
			}else{
				MoveForward();

			}
			
		}
	}
	/// <summary>
	/// Makes this dolly's own collider, its major collider and the camera's avoider ignore other.
	/// It needs an object named "Main Camera" that has a CS_CameraControl.
	/// </summary>
	void IgnoreCollision(Collider other)
	{
		if(collider){
			Physics.IgnoreCollision(collider,other);
		}
		if(m_MajorCollider){
			Physics.IgnoreCollision(m_MajorCollider,other);
		}
		Transform camera = GameObject.Find("Main Camera").transform;
		CS_CameraControl cs = camera.GetComponent<CS_CameraControl>();
		Transform avoider = cs.m_Avoider;
		Physics.IgnoreCollision(avoider.collider,other);
	}
	/// <summary>
	/// On success the new cargo is tagged as a TO_GATE trip between the given center and gate.
	/// </summary>
	public bool CreateCargo(int type,int fromCenter,int toGate)
	{
		if(CreateCargo(type)){
			 CS_Cargo cg = m_Cargo.GetComponent<CS_Cargo>();
			cg.m_From = fromCenter;
			cg.m_To = toGate;
			cg.m_LogistcType = CS_Cargo.LogistcType.TO_GATE;
			return true;
		}
		return false;
	}
	public bool CreateCargo(int type)
	{
	
		// Load is capped at 2 size units.
		if(m_SizeUsed + CS_STATIC.GetCargoSize(type) > 2)return false;
		GameObject created = null;
		// Types 1, 3, 4 and 5 use the small prefab and type 2 the large one. Any other type
		// returns false.
		switch(type){
		case 1:
		case 3:
		case 4:
		case 5:
			// Because of short-circuiting, nothing is instantiated when a cargo is already held.
			// An instance that AttachCargo refuses is destroyed below.
			if(m_Cargo == null &&  AttachCargo(created = (GameObject)Instantiate(m_CargoSPrefab),true))
			{

				return true;
					
			}
			break;
		case 2:
			if(m_Cargo == null && AttachCargo(created = (GameObject)Instantiate(m_CargoLPrefab),true))
			{
				return true;
				
			}
			break;
		}
		if(created)
			Destroy(created);
		return false;
	}

	public void DestroyCargo()
	{
		if(m_Cargo)
		{
			CS_Cargo cs_cargo = m_Cargo.GetComponent<CS_Cargo>();
			m_SizeUsed -= cs_cargo.m_CargoSize;
			Destroy(m_Cargo);
			m_Cargo = null;
		}
	}
	/// <summary>
	/// Unlike DestroyCargo, this keeps the object and hands it to CS_Cargo.GetOff.
	/// </summary>
	public void ReleaseCargo()
	{
		if(m_Cargo)
		{
			CS_Cargo cs_cargo = m_Cargo.GetComponent<CS_Cargo>();
			cs_cargo.GetOff();
			m_SizeUsed -= cs_cargo.m_CargoSize;
			m_Cargo = null;
		}
	}
	public bool AttachCargo(GameObject newCargo,bool jump=false,GameObject callbackObject=null){
		// Attaching is refused while the driver is in NORMAL state, when the object has no
		// CS_Cargo, or when any load is already held.
		if(m_Driver.GetComponent<CS_CarSystem>().GetCarState() == CS_CarSystem.CAR_STATE.NORMAL)return false;
		CS_Cargo cs_cargo = newCargo.GetComponent<CS_Cargo>();
		if(cs_cargo == null)return false;
		if(m_SizeUsed > 0)return false;
		if(m_Cargo == null){
			m_Cargo = newCargo;
			m_Cargo.transform.parent = this.transform;
			// jump snaps the cargo onto m_CargoLPos. Otherwise iTween moves it linearly over 3
			// seconds and then calls OnCargoMoveToDollyComplete on callbackObject, or on this
			// dolly.
			if(jump){
				m_Cargo.transform.position = m_CargoLPos.position;
				m_Cargo.transform.rotation = m_CargoLPos.rotation;
			}else{
				GameObject temp = callbackObject;
				if(temp == null)temp = this.gameObject;
				iTween.MoveTo(m_Cargo,iTween.Hash("position",m_CargoLPos,"time",3,
					"oncomplete","OnCargoMoveToDollyComplete",
					"oncompletetarget",temp,
				                                    "easetype",iTween.EaseType.linear));
			
			}
			
			// The size is counted at once, before any tween finishes.
			m_SizeUsed += cs_cargo.m_CargoSize;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns the driver to NORMAL state and gives control back to it.
	/// </summary>
	public void OnCargoMoveToDollyComplete()
	{
		CS_CarSystem driverCar=	m_Driver.GetComponent<CS_CarSystem>();
		driverCar.ChangeState(CS_CarSystem.CAR_STATE.NORMAL);
		CS_CarControl.ChangeControl(m_Driver.gameObject);
	}
	/// <summary>
	/// Appends to the end of the driver's list. It does not renumber m_DollyID or set up ignored
	/// collisions.
	/// </summary>
	public void AttachDolly(GameObject dolly)
	{
		m_NextTransform = dolly.transform;
		CS_DollyJoint cs = dolly.GetComponent<CS_DollyJoint>();
		cs.m_PrevTransform = transform;
	    cs.m_Driver = m_Driver;
		CS_DollyJoint driver = m_Driver.GetComponent<CS_DollyJoint>();
		driver.m_ConnectedDollys.Add(cs);
	}

	public int GetCargoType(){
		if(m_Cargo){
			CS_Cargo cs_cargo = m_Cargo.GetComponent<CS_Cargo>();
			return cs_cargo.GetTaskCargoType();
		}
		// 0 means no cargo is held.
		return 0;
	}

	/// <summary>
	/// Rolls each wheel by distance over circumference, where circumference is π times the wheel
	/// mesh depth scaled by this dolly's z scale. Example: depth 0.5 and scale 1 give about 1.571,
	/// so dis 0.785 turns a wheel 180°. dir sets the sign.
	/// </summary>
	public void UpdateWheels(float dis,int dir){
		if(dis == 0.0f)return;
		for(int i =0 ;i<m_Wheels.Length;i++){
			MeshFilter mesh_filter  = m_Wheels[i].GetComponentInChildren<MeshFilter>();
			if(mesh_filter == null)continue;
			float zsize = mesh_filter.mesh.bounds.size.z * Mathf.Abs(transform.localScale.z)   ;
			
			float periodic = zsize * 3.1415926f;
			

			float times = dis / periodic ;
			float angle = times * 360.0f;
			m_Wheels[i].Rotate(angle * dir,0,0);

		}
	}
	public void OnCollisionEnter(Collision collision)
	{
		// The int overload of Random.Range excludes its upper bound, so i is a valid index.
		int i = UnityEngine.Random.Range(0,m_DollyCrashClips.Length);
		if(m_DollyCrashAudio && m_DollyCrashClips[i]){
			m_DollyCrashAudio.PlayOneShot(m_DollyCrashClips[i]);
		}
	}

}
