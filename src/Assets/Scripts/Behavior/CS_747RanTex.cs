/*
 * Gives the body a random material from m_Mat1 when the object starts.
 */
using UnityEngine;

public class CS_747RanTex : MonoBehaviour 
{
	 public Transform m_Body;
	 public Material [] m_Mat1;
	 public Material [] m_Mat2;
	 public Material [] m_Mat3;
	
	void Start () 
	{
	  	int index = Random.Range(0, m_Mat1.Length );
	  	
	  	m_Body.renderer.material = m_Mat1[index];
	}
}
