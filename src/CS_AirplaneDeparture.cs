/*
 * Moves a departing airplane toward each point of a path in turn. An iTween value tween raises its
 * speed from 0 to 3 over 30 seconds through SpeedUpdate. Once the last point is passed, the
 * airplane asks the control center to destroy it.
 */
using UnityEngine;

public class CS_AirplaneDeparture : MonoBehaviour
{
	public CS_TransformPath m_Path;
	public float m_MaxSpeed;
	public bool m_IsFinished;

	public Transform[] m_Points;
	public int m_CurrIndex;

	private float m_Speed=0;

	public void Init(CS_TransformPath path)
	{
		m_Path=path;
		m_Points=m_Path.GetPoints();
		m_MaxSpeed=3;
		iTween.ValueTo(this.gameObject,
			iTween.Hash("from",0,
				"to",m_MaxSpeed,
				"time",30,
				"easetype",iTween.EaseType.easeInExpo,
				"onupdate","SpeedUpdate"));
		CS_ControlCenter.g_ControlCenter.PrepareToDeparture();
	}

	private void Update()
	{
		CheckNextPoint();

		if(m_IsFinished)
		{
			CS_ControlCenter.g_ControlCenter.DestroyAirplane(this.gameObject);
		}

		if(m_CurrIndex>=m_Points.Length)
			return;

		Vector3 dir=Vector3.Normalize(
			m_Points[m_CurrIndex].position-
			this.transform.position);
		
		// Speed is a distance per frame, not scaled by Time.deltaTime.
		this.transform.position+=dir*m_Speed;
		iTween.LookUpdate(this.gameObject,
			m_Points[m_CurrIndex].position,
			10.0f);
	}

	private void CheckNextPoint()
	{
		if(m_CurrIndex>=m_Points.Length)
		{
			m_IsFinished=true;
			return;
		}

		// Only x coordinates are compared. While the speed is still 0, no point can ever count as
		// reached.
		float dis=Vector3.Distance(
			new Vector3(0,0,this.transform.position.x),
			new Vector3(0,0,m_Points[m_CurrIndex].position.x));
		if(dis<m_Speed)
		{
			m_CurrIndex++;
		}
	}

	private void SpeedUpdate(float f)
	{
		m_Speed=f;
	}
}
