/*
 * Places a landing airplane on the first path point, nose pitched by m_PitchRotation, and moves it
 * one step toward the current point on each myUpdate call. This class has no Update, so another
 * object must call myUpdate. m_Path must be set, by SetPara or in the inspector, before Start runs
 * Init. When the last point becomes current, tweens level the nose and slow the airplane from
 * start to end speed. Passing every point sets m_LandingFinish, and after that myUpdate does
 * nothing.
 */
using UnityEngine;

public class CS_AirplaneLanding : MonoBehaviour
{
	public CS_TransformPath m_Path;
	public float m_PitchRotation;
	public float m_StartSpeed;
	public float m_EndSpeed;
	public float m_TimeToSlowDown;
	public float m_TimeToRotateFrontWheel;
	
	//-- local variables
	public Transform[] m_Points;
	public int m_CurrIndex;
	public int m_TargetGate;
	public float m_Speed;
	public bool m_Landing;
	public bool m_LandingFinish;
	public bool ChangedState;
	
	private void Start()
	{
		Init();
	}

	public void SetPara(CS_TransformPath path,
		float pitch,
		float startSpeed,
		float endSpeed,
		float slowDown,
		float frontWheelRot,
		int gate)
	{
		m_Path=path;
		m_PitchRotation=pitch;
		m_StartSpeed=startSpeed;
		m_EndSpeed=endSpeed;
		m_TimeToSlowDown=slowDown;
		m_TimeToRotateFrontWheel=frontWheelRot;
		m_TargetGate=gate;
	}

	public void Init()
	{
		m_Points=m_Path.GetPoints();
		this.transform.position=m_Points[0].position;
		// Needs at least two points. The look rotation is then replaced by the given pitch,
		// keeping only the yaw and zeroing the roll.
		this.transform.LookAt(m_Points[1]);
		this.transform.eulerAngles=new Vector3(
			m_PitchRotation,
			this.transform.eulerAngles.y,
			0);

		m_Speed=m_StartSpeed;
	}

	public void myUpdate()
	{
		if(CS_GameData.g_GamePause)
			return;
		
		if(m_LandingFinish)
		{

		}
		else
		{
			CheckNextPoint();
			CheckLanding();

			if(m_CurrIndex>=m_Points.Length)
				return;

			Vector3 dir=Vector3.Normalize(
				m_Points[m_CurrIndex].position-
				this.transform.position);
			
			// Moves by m_Speed units per call, with no frame-time scaling.
			this.transform.position+=dir*m_Speed;
			
		}
	}

	public void ChangeToPath(CS_CarNPC npc)
	{
		ChangedState=true;
		npc.SetupAirplanePath(2,m_TargetGate,3,true);
		// Destroy(this) removes only this component, so the GameObject stays and the NPC path
		// takes over.
		Destroy(this);
	}

	private void CheckLanding()
	{
		if(m_CurrIndex>=m_Points.Length)
			return;

		// The m_Landing flag makes both tweens start only once, on the first call where the final
		// point is current.
		if(m_CurrIndex==m_Points.Length-1 && !m_Landing)
		{
			iTween.RotateTo(this.gameObject,
				iTween.Hash("x",0,
					"time",m_TimeToRotateFrontWheel));
			iTween.ValueTo(this.gameObject,
				iTween.Hash("from",m_StartSpeed,
					"to",m_EndSpeed,
					"time",m_TimeToSlowDown,
					"onupdate","SpeedUpdate"));
			m_Landing=true;
		}
	}

	private void CheckNextPoint()
	{
		if(m_CurrIndex>=m_Points.Length)
			return;
		
		float dis=Vector3.Distance(
			new Vector3(0,0,this.transform.position.x),
			new Vector3(0,0,m_Points[m_CurrIndex].position.x));
		// The index advances when the x distance is less than one step. For example, at speed 2,
		// being 1.5 units away in x counts as arrived.
		if(dis<m_Speed)
		{
			m_CurrIndex++;
		}
		if(m_CurrIndex>=m_Points.Length)
		{
			m_LandingFinish=true;
		}
	}
	
	private void SpeedUpdate(float speed)
	{
		m_Speed=speed;
	}
}
