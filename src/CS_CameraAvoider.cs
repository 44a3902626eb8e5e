/*
 * Marks the camera as blocked while any solid, non-trigger collider stays inside this trigger. Any
 * collider leaving clears the mark.
 */
using UnityEngine;

public class CS_CameraAvoider : MonoBehaviour
{
	public CS_CameraControl m_CameraControl;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerStay(Collider other)
	{
		if(other && !other.isTrigger)
		{
			m_CameraControl.m_IsCollided=true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if(other)
		{
			m_CameraControl.m_IsCollided=false;
		}
	}
	
}
