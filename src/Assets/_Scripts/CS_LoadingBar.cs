/*
 * Drives a world-space countdown bar. Once Init sets the total seconds, Update adds elapsed time
 * while the game is unpaused, stretches the green plane over the red one in proportion to time
 * used, and shows the remaining time as text. The bar faces the main camera and scales up with
 * camera distance. m_Done stops the countdown when the remaining time reaches zero, while the
 * object stays until DestroyLoadingBar is called.
 */
using UnityEngine;

public class CS_LoadingBar : MonoBehaviour {

	public Transform m_MainCamera;
	public GameObject m_Text3DObject;
	public GameObject m_RedPlane;
	public GameObject m_GreenPlane;
	public TextMesh m_Text3D;
	public float m_BasicCameraDis = 2;
	public float m_Scale = 1;
	public float m_Persent;
	public float m_TimeTotal;
	public float m_TimeRemain;
	public float m_TimeUsed;
	public float m_CameraDistance;
	public bool m_Done;
	// Use this for initialization
	void Start () {
		// Requires a scene object named Main Camera.
		m_MainCamera = GameObject.Find("Main Camera").transform;
	}
	
	// Update is called once per frame
	void Update () {
		if(CS_GameData.g_GamePause) return;
		if( !m_Done ){
			m_TimeUsed += Time.deltaTime;
			m_TimeRemain = m_TimeTotal - m_TimeUsed;
			// Init must set a non-zero total before this runs. For example, 3 s used of 12 gives
			// 25 percent.
			m_Persent = m_TimeUsed / m_TimeTotal * 100.0f;
			CalculatePlaneWidth();
			// Remaining time is rounded up, so 2.1 seconds shows as 3.
			m_Text3D.text = CS_STATIC.GetTimeString(Mathf.CeilToInt( m_TimeRemain ) );
			if( m_TimeRemain <= 0 )
				m_Done = true;
		}
		
		m_CameraDistance=  Vector3.Distance(transform.position, m_MainCamera.position);
		// Scale is the distance divided by m_BasicCameraDis, with a floor of 1. At the default of
		// 2, a camera 6 units away gives scale 3.
		m_Scale = m_CameraDistance/m_BasicCameraDis;
		if( m_Scale < 1 )
			m_Scale = 1;
		transform.localScale = new Vector3(m_Scale, m_Scale, m_Scale );
		transform.LookAt( m_MainCamera );
	}
	
	public void Init( int s )
	{
		m_TimeTotal = s;
	}
	
	void CalculatePlaneWidth()
	{
		float total = m_RedPlane.transform.localScale.x;
		// The green x scale is that percentage of the red x scale, and its centre shifts so both
		// left edges line up. For example, red scale 2 at 25 percent gives green scale 0.5.
		float width = (m_Persent/100) * total;
		Mesh m = m_RedPlane.transform.GetComponent<MeshFilter>().mesh;
		float originWidth = m.bounds.size.x;
		float scaledWidth = originWidth * m_RedPlane.transform.localScale.x;
		float realWidth = originWidth * width;
		float currPosX = m_RedPlane.transform.localPosition.x - scaledWidth/2 + realWidth/2; 
		Vector3 targetPos = m_GreenPlane.transform.localPosition;
		Vector3 targetScale = m_GreenPlane.transform.localScale;
		m_GreenPlane.transform.localPosition = new Vector3(currPosX, targetPos.y, targetPos.z );
		m_GreenPlane.transform.localScale = new Vector3(width, targetScale.y, targetScale.z );		
	}
	
	public void DestroyLoadingBar()
	{
		Destroy( gameObject );
	}
}
