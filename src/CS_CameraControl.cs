/*
 * Drives the main camera for the controlled vehicle in three modes: a third-person orbit, a
 * first-person seat view and a tweened gate view. LateUpdate runs the orbit, or, while a fixed
 * camera is set, rotation around a look-at point. Update runs the first-person view. The orbit
 * computes a target position in m_NewPos and, if the avoider reports contact, pulls it in to the
 * first obstacle before placing the camera. Moves between fixed cameras and the orbit use iTween,
 * and m_MovingCamFromFix pauses the orbit until the return tween completes.
 */
using UnityEngine;

public class CS_CameraControl : MonoBehaviour
{
	public static CS_CameraControl g_CameraControl;

	public const float CAMERA_ROT_SPEED=1.4f;
	
	public CS_CarControl m_CarControl;
	public Transform m_Avoider;
	public Transform m_FixedCam;
	public Transform m_FixedCamLootAt;
	public Transform m_PrevFixedCam;

	public int m_CameraMode=0;
	public float m_MiddleWheelIndex=0;
	public float m_NormalDistance=0;
	public float m_MaxDistance=0;
	public float m_MinDistance=0;
	public float m_CurrDistance=0;
	public float m_Speed=0;
	public float m_MaxSpeed=0;
	public float m_HorizontalAngle=0;
	public float m_VerticalAngle=0;
	public float m_MaxVerticalAngle=0;
	public float m_MinVerticalAngle=0;
	public float m_UserVerticalAngle=0;
	public float m_FP_HorizontalAngle=0;
	public float m_FP_MaxHorizontalAngle;
	public float m_MaxCargoDistance=0;

	public static int CAMERA_NORMAL=0;
	public static int CAMERA_FP=1;
	public static int CAMERA_GATE=2;

	public float m_DefaultFixCamDis=0;
	public float m_FixCamAngleH=0;
	public float m_FixCamMaxAngleH=0;
	public float m_FixCamMinAngleH=0;
	
	public bool m_IsCollided;
	public bool m_MovingCamFromFix;
	public bool m_EnableFixCamRot;
	public bool m_AutoMoving=false;
	public int m_AutoMovingDirection;
	public Vector3 m_NewPos;
	public Vector3 m_Veclocity;
	public Camera m_Camera;

	//---

	private void Awake()
	{
		// This is this same component, stored statically so other scripts can reach the camera.
		// Whichever instance wakes last is the one stored.
		g_CameraControl=this.transform.GetComponent<CS_CameraControl>();
	}
	
	private void Start()
	{
		m_MinDistance=3;
		m_NormalDistance=6;
		m_MaxDistance=8;
		// Transporters may zoom farther out: 8 × 1.8 = 14.4.
		m_MaxCargoDistance=m_MaxDistance*1.8f;
		m_MaxSpeed=500;

		m_MaxVerticalAngle=90;
		m_MinVerticalAngle=5;
		m_UserVerticalAngle=30;
		m_VerticalAngle=m_UserVerticalAngle;
		// m_MiddleWheelIndex is the unclamped zoom value that scroll input changes.
		// m_NormalDistance is the clamped distance actually used.
		m_MiddleWheelIndex=m_NormalDistance;		
	}

	private void LateUpdate()
	{
		if(m_CameraMode==CAMERA_NORMAL && 
		   m_CarControl && 
		   m_CarControl.m_Car)
		{
			// With a fixed camera set but rotation not enabled, nothing moves the camera here, so
			// a running tween has full control of it.
			if(m_FixedCam)
			{
				if(m_EnableFixCamRot)
				{
					if(m_AutoMoving)
					{
						FixCamAutoRotationCamera();
					}
					else
					{
						FixCamRotationCamera();
					}
				}
			}
			else
			{
				NormalCamera();
			}
		}
	}

	private void Update()
	{
		if(m_CameraMode==CAMERA_NORMAL)
		{
		}
		else if(m_CameraMode==CAMERA_FP && !m_FixedCam &&
		        m_CarControl && 
		        m_CarControl.m_Car)
		{
			FirstPersionCamera();
		}
	}

	private void CalculateNewPos()
	{
		CS_CarBase car=m_CarControl.m_Car.GetComponent<CS_CarBase>();
		
		Vector3 newPos=Vector3.zero;
		float horizontal=m_CarControl.m_Car.transform.eulerAngles.y;
		horizontal+=m_HorizontalAngle;
		// The car's yaw plus the user orbit offset gives an angle. Negating the look direction for
		// that angle puts the camera behind the look-at point.
		Vector3 lookDir=CS_STATIC.GetLook(horizontal)*-1;

		Vector3 carPos=car.transform.position;
		if(car.m_CurrLookAt)
			carPos=car.m_CurrLookAt.position;
		
		newPos=carPos+lookDir*m_NormalDistance;

		// Pitch grows with zoom. At distance 6 and max 8 it is 11.25°, within the 5–15 range, so
		// the height offset is 6 × tan(11.25°) ≈ 1.19. For a bridge at distance 6 the pitch is
		// 22.5°, with only a floor of 15.
		float pitchAngle=(m_NormalDistance/m_MaxDistance)*15;
		if(pitchAngle<5)pitchAngle=5;
		if(pitchAngle>15)pitchAngle=15;
		if(car.m_Type==CS_CarBase.TYPE_BRIDGE)
		{
			pitchAngle=(m_NormalDistance/m_MaxDistance)*30;
			if(pitchAngle<15)pitchAngle=15;
		}
		newPos.y+=m_NormalDistance*Mathf.Tan(pitchAngle*Mathf.PI/180f);
		
		m_NewPos=newPos;
	}

	private void FixCamRotationUpdate()
	{
		Vector3 dirViewToObj=Vector3.Normalize(m_FixedCam.position-m_FixedCamLootAt.position);
		dirViewToObj.y=0;
		
		// The fixed camera's yaw plus the user or auto offset sets the facing. The camera sits
		// m_DefaultFixCamDis behind the look-at point, at the fixed camera's own height.
		float nv=CS_STATIC.ConvertDegTo180(m_FixedCam.eulerAngles.y)+m_FixCamAngleH;

		Vector3 faceDir=CS_STATIC.GetLook(nv);
		
		Vector3 near=m_FixedCamLootAt.position+(-faceDir)*m_DefaultFixCamDis;
		near.y=m_FixedCam.position.y;
		m_NewPos=near;

		AvoidObstacle(CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarBase>());

		this.transform.position=near;
        this.transform.LookAt(m_FixedCamLootAt);
	}

	private void FixCamAutoRotationCamera()
	{
		// The auto sweep moves 0.5° per frame and reverses at each limit. A limit of exactly 0 is
		// treated as no limit, so that direction never reverses. With limits of 30 and -30, the
		// angle goes 0 → 30 → -30 → 30.
		if(m_AutoMovingDirection==1)
		{
			m_FixCamAngleH+=0.5f;
			if(m_FixCamAngleH>=m_FixCamMaxAngleH &&
			   m_FixCamMaxAngleH!=0)
			{
				m_FixCamAngleH=m_FixCamMaxAngleH;
				m_AutoMovingDirection=-1;
			}
		}
		else
		{
			m_FixCamAngleH-=0.5f;
			if(m_FixCamAngleH<=m_FixCamMinAngleH &&
			   m_FixCamMinAngleH!=0)
			{
				m_FixCamAngleH=m_FixCamMinAngleH;
				m_AutoMovingDirection=1;
			}
		}

		FixCamRotationUpdate();
	}

	private void FixCamRotationCamera()
	{
		// q and e rotate by CAMERA_ROT_SPEED per frame, with the same rule that a 0 limit means no
		// bound.
		if(Input.GetKey("q"))
		{
			m_FixCamAngleH+=CAMERA_ROT_SPEED;
			if(m_FixCamAngleH>=m_FixCamMaxAngleH &&
			   m_FixCamMaxAngleH!=0)
			{
				m_FixCamAngleH=m_FixCamMaxAngleH;
			}
		}
		else if(Input.GetKey("e"))
		{
			m_FixCamAngleH-=CAMERA_ROT_SPEED;
			if(m_FixCamAngleH<=m_FixCamMinAngleH &&
			   m_FixCamMinAngleH!=0)
			{
				m_FixCamAngleH=m_FixCamMinAngleH;
			}
		}

		FixCamRotationUpdate();
	}

	private void NormalCamera()
	{
		// While the tween back from a fixed camera runs, the orbit neither moves the camera nor
		// reads input.
		if(m_MovingCamFromFix)
			return;

		InputHandle();

		CS_CarBase car=m_CarControl.m_Car.GetComponent<CS_CarBase>();

		CalculateNewPos();
		AvoidObstacle(car);

		Vector3 dir=Vector3.Normalize(m_NewPos-this.transform.position);
		// m_Speed and m_Veclocity are only recorded; the camera snaps straight to m_NewPos.
		m_Speed=Vector3.Distance(m_NewPos,this.transform.position);
		
		m_CurrDistance=Vector3.Distance(
			this.transform.position,
			m_CarControl.m_Car.transform.position);
		
		m_Veclocity=dir*m_Speed*Time.deltaTime;

		this.transform.position=m_NewPos;
		this.transform.LookAt(car.m_CurrLookAt);	
	}

	private void InputHandle()
	{
		if(m_CameraMode==CAMERA_NORMAL)
		{
			if(Input.GetKey("q"))
			{
				m_HorizontalAngle+=CAMERA_ROT_SPEED;
			}
			else if(Input.GetKey("e"))
			{
				m_HorizontalAngle-=CAMERA_ROT_SPEED;
			}

			float keyDelta=0f;
			if(Input.GetKey("-") || Input.GetKey(KeyCode.KeypadMinus))
			{
				keyDelta=-0.1f;
			}
			else if(Input.GetKey("=") || Input.GetKey(KeyCode.KeypadPlus))
			{
				keyDelta=0.1f;
			}

			float delta=Input.GetAxis("Mouse ScrollWheel");
			// Scroll and key input are inverted and multiplied by 4. For example, a scroll of +0.1
			// lowers the index by 0.4, which zooms in.
			m_MiddleWheelIndex+=(delta+keyDelta)*4*-1;

			float currMaxDis=m_MaxDistance;
			CS_CarBase car=CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarBase>();
			if(car.m_Type==CS_CarBase.TYPE_TRANSPORTER)
			{
				currMaxDis=m_MaxCargoDistance;
			}

			if(m_MiddleWheelIndex>currMaxDis)
			{
				m_MiddleWheelIndex=currMaxDis;
			}

			m_NormalDistance=m_MiddleWheelIndex;

			// Below the minimum, the distance stays at 3. Only after the index drops under 2.5
			// does the view switch to first person, which gives a small dead zone before the
			// switch.
			if(m_MiddleWheelIndex<m_MinDistance)
			{
				m_NormalDistance=m_MinDistance;
				if(m_MiddleWheelIndex<m_MinDistance-0.5f)
				{
					ChangeMode(CAMERA_FP);
				}
			}

			// Keeps the orbit angle normalized by CS_STATIC.ConvertDegTo360 so it does not grow
			// without bound.
			m_HorizontalAngle=CS_STATIC.ConvertDegTo360(m_HorizontalAngle);
		}
		else if(m_CameraMode==CAMERA_FP)
		{
			// In first person, e and q act the reverse of the orbit. They turn 1° per frame within
			// ±m_FP_MaxHorizontalAngle.
			if(Input.GetKey("e"))
			{
				m_FP_HorizontalAngle+=1;
				if(m_FP_HorizontalAngle>m_FP_MaxHorizontalAngle)
				{
					m_FP_HorizontalAngle=m_FP_MaxHorizontalAngle;
				}
			}
			else if(Input.GetKey("q"))
			{
				m_FP_HorizontalAngle-=1;
				if(m_FP_HorizontalAngle<-m_FP_MaxHorizontalAngle)
				{
					m_FP_HorizontalAngle=-m_FP_MaxHorizontalAngle;
				}
			}

			float keyDelta=0f;
			if(Input.GetKey("-") || Input.GetKey(KeyCode.KeypadMinus))
			{
				keyDelta=-0.1f;
			}
			else if(Input.GetKey("=") || Input.GetKey(KeyCode.KeypadPlus))
			{
				keyDelta=0.1f;
			}

			float delta=Input.GetAxis("Mouse ScrollWheel");
			// Any zoom-out input returns to the orbit. ChangeMode resets the orbit angle to 0, so
			// the pushback case then sets it to 180.
			if(delta<0 || keyDelta<0)
			{
				ChangeMode(CAMERA_NORMAL);
				CS_CarBase car=CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarBase>();
				if(car.m_Type==CS_CarBase.TYPE_PUSHBACK && 
				   car.m_StatusType==CS_GuiSpeedBoard.StatusType.STABILIZE)
				{
					m_HorizontalAngle=180;
				}
			}
		}
	}
	
	private void AvoidObstacle(CS_CarBase car ,bool pre=false)
	{
		// pre forces the check even without avoider contact. ReleaseFixedCam uses it to clear its
		// tween target of obstacles.
		if(!m_IsCollided && !pre)
			return;

		Vector3 dir=Vector3.Normalize(m_NewPos-car.m_CurrLookAt.position);
		float dis=Vector3.Distance(m_NewPos,car.m_CurrLookAt.position);

		// Casts from the car's look-at point to the target, as far as the target. Hits are sorted
		// nearest-first by hand before use, because RaycastAll does not order them.
		Ray ray=new Ray(car.m_CurrLookAt.position,dir);
		RaycastHit[] hits=Physics.RaycastAll(ray,dis);

		for(int i=0;i<hits.Length;i++)
		{
			for(int j=i+1;j<hits.Length;j++)
			{
				if(hits[i].distance>hits[j].distance)
				{
					RaycastHit temp=hits[i];
					hits[i]=hits[j];
					hits[j]=temp;
				}
			}
		}

		foreach(RaycastHit hit in hits)
		{
			// Skips the car's own hierarchy, layers 14 and 9, the two car-collider layers, the
			// camera's own hierarchy and, for transporters, dolly joints. The first remaining hit
			// becomes the camera position.
			if(hit.transform.root==car.transform)
				continue;
			if(hit.transform.gameObject.layer==14)
				continue;
			
			if(hit.transform.gameObject.layer==9)
				continue;
			
			if(hit.collider.gameObject.layer==(int)GAMEOBJECT_LAYER.GO_CAR_COLLIDER_CHECKGROUND)
				continue;
			
			if(hit.collider.gameObject.layer==(int)GAMEOBJECT_LAYER.GO_CAR_COLLIDER_NPC)
				continue;
			
			if(hit.transform.root==this.transform)
				continue;
			
			if(car.m_Type==CS_CarBase.TYPE_TRANSPORTER)
			{
				if(hit.transform.GetComponent<CS_DollyJoint>()!=null)
					continue;
			}

			m_NewPos=hit.point;
			Debug.DrawLine(ray.origin,hit.point,Color.red);
			break;
		}
		Debug.DrawLine(ray.origin,ray.GetPoint(m_NormalDistance),Color.yellow);
	}

	private void FirstPersionCamera()
	{
		InputHandle();
		
		CS_CarBase car=m_CarControl.m_Car.GetComponent<CS_CarBase>();

		Transform pov=car.GetFirstPersion();
		// Parents the camera to the seat view and applies the yaw offset locally. Pitch and roll
		// are then flattened, except for an attached deicer.
		this.transform.parent=pov;
		this.transform.localPosition=Vector3.zero;
		this.transform.localEulerAngles=new Vector3(0,m_FP_HorizontalAngle,0);
		if(!(car.m_Type==CS_CarBase.TYPE_DEICER && 
		   car.m_CarState==CS_CarBase.CAR_STATE_ATTACH))
		{
			this.transform.eulerAngles=new Vector3(0,this.transform.eulerAngles.y,0);
		}
		
		// Keeps the avoider trigger at the camera's origin so it still detects contact while the
		// camera is parented.
		m_Avoider.localPosition=Vector3.zero;
		m_Avoider.localEulerAngles=new Vector3(0,0,0);
	}

	public void ChangeMode(int mode)
	{
		m_CameraMode=mode;
		
		// Each mode change resets all angles and sets the zoom index to the current distance. It
		// also unparents the camera, undoing first-person parenting.
		m_FP_HorizontalAngle=0;
		m_VerticalAngle=0;
		m_UserVerticalAngle=30;
		m_HorizontalAngle=0;
		m_MiddleWheelIndex=m_NormalDistance;
		
		this.transform.parent=null;
	}

	public void SetCarControlView()
	{
		// Only the gate mode is left here; the orbit and first-person modes stay as they are.
		if(m_CameraMode==CAMERA_GATE)
		{
			ChangeMode(CAMERA_NORMAL);
		}
	}

	public void SetGateView(Transform view)
	{
		ChangeMode(CAMERA_GATE);
		// Tweens to the gate view over 3 seconds and releases vehicle control.
		iTween.MoveTo(this.gameObject,
			iTween.Hash("position",view,
				"time",3));
		iTween.RotateTo(this.gameObject,
			iTween.Hash("rotation",view,
				"time",3));
		CS_CarControl.ChangeControl(null);
	}

	public void ReleaseFixedCam()
	{
		// The fixed camera is recorded as previous before it is cleared. A later SetSpecialCam on
		// the same spot then only re-enables rotation.
		m_PrevFixedCam=m_FixedCam;
		m_FixedCam=null;
		m_EnableFixCamRot=false;
		m_AutoMoving=false;
		m_AutoMovingDirection=0;
		
		if(m_CarControl.m_Car)
		{
			CS_CarBase car=m_CarControl.m_Car.GetComponent<CS_CarBase>();
			// Bridges go straight to first person. Other non-transporters zoom out to the maximum
			// distance before the orbit target is computed.
			if(car.m_Type==CS_CarBase.TYPE_BRIDGE)
			{
				ChangeMode(CAMERA_FP);
				return;
			}
			
			if(car.m_Type!=CS_CarBase.TYPE_TRANSPORTER)
			{
				m_NormalDistance=m_MaxDistance;
			}
			
			ChangeMode(CAMERA_NORMAL);
			
			if(car.m_Type==CS_CarBase.TYPE_PUSHBACK && 
			   car.m_CarState==CS_CarBase.CAR_STATE_ATTACH)
			{
				m_HorizontalAngle=180;
			}

			CalculateNewPos();
			AvoidObstacle(car,true);

			// Old tweens are destroyed so they cannot fight the new move. The pre flag makes the
			// target obstacle-free even without avoider contact.
			iTween[] tweens=this.transform.GetComponents<iTween>();
			if(tweens.Length>0)
			{
				foreach(iTween t in tweens)
				{
					Destroy(t);
				}
			}

			iTween.MoveTo(this.gameObject,
				iTween.Hash("position",m_NewPos,
					"looktarget",car.m_CurrLookAt,
					"time",1,
					"oncomplete","OnTweenComplete"));
			// This blocks NormalCamera until OnTweenComplete clears it one second later.
			m_MovingCamFromFix=true;
		}
	}

	public void OnTweenComplete()
	{
		m_MovingCamFromFix=false;
	}

	public void EnableFixCamRot()
	{
		m_EnableFixCamRot=true;
	}
	
	public void SetFixedCam(Transform fixcam,
		GameObject callbackObject=null)
	{
		m_PrevFixedCam=m_FixedCam;
		CancelAllTween();

		m_FixedCam=fixcam;
		// With a callback object, OnFixCamComplete is called on that object, not on the camera.
		if(callbackObject)
		{
			iTween.MoveTo(this.gameObject,
				iTween.Hash("position",m_FixedCam,				            
					"time",3,
					"oncomplete","OnFixCamComplete",
					"oncompletetarget",callbackObject));
		}
		else
		{
			iTween.MoveTo(this.gameObject,
				iTween.Hash("position",m_FixedCam,				            
					"time",3));			
		}
		iTween.RotateTo(this.gameObject,
			iTween.Hash("rotation",m_FixedCam,
				"time",3));
	}

	public void JumpFixedCam(Transform fixcam)
	{
		CancelAllTween();
		
		// Sets the camera at once, with no tween. Setting the previous camera too makes a later
		// SetSpecialCam on it count as a refresh.
		m_PrevFixedCam=fixcam;
		m_FixedCam=fixcam;
		
		this.transform.position=fixcam.position;
		this.transform.rotation=fixcam.rotation;
	}

	public void SetSpecialCam(Transform fixcam,
		Transform lookat,
		float maxAngle,
		float minAngle ,
		bool auto=false)
	{
		CancelAllTween();

		m_FixedCamLootAt=lookat;
		
		// The distance is measured on the horizontal plane only; the height comes from the fixed
		// camera.
		Vector3 lookPos=new Vector3(lookat.position.x,0,lookat.position.z);
		Vector3 fixPos=new Vector3(fixcam.position.x,0,fixcam.position.z);
		m_DefaultFixCamDis=Vector3.Distance(lookPos,fixPos);

		m_FixCamMaxAngleH=maxAngle;
		m_FixCamMinAngleH=minAngle;

		m_AutoMoving=auto;
		m_AutoMovingDirection=1;

		ChangeMode(CAMERA_NORMAL);

		// The same position counts as a refresh: rotation resumes at the current angle. Otherwise
		// the angle resets and a 3-second tween enables rotation when it finishes.
		if(m_PrevFixedCam && m_PrevFixedCam.position==fixcam.position)// refresh
		{
			EnableFixCamRot();
		}
		else
		{
			m_FixCamAngleH=0;
			m_EnableFixCamRot=false;
			iTween.MoveTo(this.gameObject,
				iTween.Hash("position",fixcam,
					"time",3,
					"oncomplete","EnableFixCamRot"));
			iTween.RotateTo(this.gameObject,
				iTween.Hash("rotation",fixcam,
					"time",3));
		}

		// m_PrevFixedCam is not updated here, so the refresh test compares with whatever an
		// earlier Release, Set or Jump call recorded.
		m_FixedCam=fixcam;
	}

	private void CancelAllTween()
	{
		iTween[] tweens=this.transform.GetComponents<iTween>();
		foreach(iTween t in tweens)
		{
			Destroy(t);
		}
	}
}
