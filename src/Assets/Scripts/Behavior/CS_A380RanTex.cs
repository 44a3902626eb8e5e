/*
 * Picks one random index and applies it to the body, wind and all doors; m_WindMats must be at
 * least as long as m_BodyMats.
 */
using UnityEngine;

public class CS_A380RanTex : MonoBehaviour 
{
	public Transform m_Body;
	public Transform m_Wind;
	public Transform[] m_Doors;
	public Material [] m_BodyMats;
	public Material [] m_WindMats;
	
	void Start () 
	{
	  	int index = Random.Range(0, m_BodyMats.Length );
	  	
	  	m_Body.renderer.material = m_BodyMats[index];
	  	m_Wind.renderer.material = m_WindMats[ index ];
	  	
	  	for( int i=0; i<m_Doors.Length; i++ )
	  	{
	    	m_Doors[i].renderer.material = m_BodyMats[ index ];
	  	}
	}
}
