/*
 * Switches a car's flashing light: element 1 of m_LightMat is the lit material and element 0 the
 * unlit one, and the point light and animation follow the flag.
 */
using UnityEngine;

public class CS_CarFlashLight : MonoBehaviour {

	public Material[] m_LightMat;
	public Transform m_Light;
	public Light m_PointLight;

	public bool m_IsLightOn = false;

	public void SwitchLight(bool flag){
		m_IsLightOn = flag;

		int LightIndex = m_IsLightOn ? 1 : 0;
		m_Light.renderer.material = m_LightMat[LightIndex];
		m_PointLight.enabled = m_IsLightOn;

		if(m_IsLightOn) animation.Play();
		else animation.Stop();
		
	}


}
