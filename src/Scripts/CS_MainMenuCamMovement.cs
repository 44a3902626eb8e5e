/*
 * Moves the camera back and forth along m_MovementPt with iTween while it looks at m_LookAt, each
 * arrival picking the next index and turning at either end; with three points the order is 0, 1,
 * 2, 1, 0, 1.
 */
using UnityEngine;

public class CS_MainMenuCamMovement : MonoBehaviour {

	public Transform m_LookAt;
	public Transform[] m_MovementPt;
	
	private int dir;
	// Use this for initialization
	void Start () {
		dir = -1;
		MoveTo(0);
	}
	
	public void arrivedCallback(int index)
	{
		if(dir > 0)
		{
			if(index + dir >= m_MovementPt.Length)
				dir = -1;
		}else
		{
			if((index+dir) < 0)
				dir = 1;
		}
		
		index += dir;
		
		MoveTo(index);
	}
	
	void MoveTo(int index)
	{
		iTween.MoveTo(gameObject, iTween.Hash(
			"position", m_MovementPt[index],
			"looktarget", m_LookAt,
			"easetype", iTween.EaseType.linear,
			"speed", 0.1f,
			"oncomplete", "arrivedCallback",
			"oncompleteparams", index
			));
	}
}
