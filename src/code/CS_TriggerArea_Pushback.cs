/*
 * Each frame, while its collider is enabled and an airplane is assigned, decides whether the
 * airplane is parked at this trigger. It compares the angle between the trigger's and the
 * airplane's headings with m_MatchedAngle ± m_AllowOffset and requires a horizontal distance under
 * 5 units. The result is stored in m_ParkAlready, and the current angle offset and distance are
 * kept for inspection.
 */
using UnityEngine;

public class CS_TriggerArea_Pushback : MonoBehaviour {

	public GameObject m_Airplane;

	public float m_MatchedAngle;
	public float m_AllowOffset;

	public float m_CurrAngleOffset;
	public float m_CurrDis;

	public int m_NPCStartPt;
	public bool m_ParkAlready;

	// Use this for initialization
	void  Start () {
	
	}
	
	// Update is called once per frame
	void  Update (){
		if (!this.collider.enabled){
			return;
		}
		if (m_Airplane == null) {
			return;
		}
		m_ParkAlready = CheckParkAlready ();
	}
	
	bool  CheckParkAlready (){
		if (m_Airplane == null) {
			print ("No airplane attached !");
			return false;
		}
		Vector3 trigDir = CS_STATIC.GetLook(transform.eulerAngles.y);
		Vector3 planeDir = CS_STATIC.GetLook(m_Airplane.transform.eulerAngles.y);
		
		float offset = Vector3.Angle(trigDir,planeDir);
		// Signed difference between the measured angle and the wanted angle.
		m_CurrAngleOffset = offset - m_MatchedAngle;
		
		Vector3 pos = transform.position;
		Vector3 plane = m_Airplane.transform.position;
		// Heights are zeroed so only ground-plane distance counts toward the 5-unit limit.
		pos.y = 0;
		plane.y = 0;
		m_CurrDis = Vector3.Distance(pos, plane);
		
		float minAngle = m_MatchedAngle - m_AllowOffset;
		float maxAngle = m_MatchedAngle + m_AllowOffset;
		
		Debug.DrawLine (transform.position, transform.position + trigDir * 10f, Color.green);

		// Bounds are exclusive. With a wanted angle of 90 and an allowed offset of 10, 80.5 passes
		// and 80 fails. A wanted angle and offset of both 0 accept any heading.
		if (offset > minAngle && offset < maxAngle  || (m_MatchedAngle == 0 && m_AllowOffset == 0)) 
		{

			if (m_CurrDis < 5f)
			{
				return true;
			}
			else
				return false;
		}
		else {
			print (offset + " / " + m_MatchedAngle + "+-" + m_AllowOffset);
			return false;
		}
		
	}

}
