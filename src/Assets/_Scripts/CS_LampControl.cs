/*
 * Switches a vehicle's lamps one by one. Each lamp pairs an indicator, whose renderer is shown or
 * hidden, with a lamp mesh whose material is m_LightOnMat[1] when on and [0] when off. After each
 * change, both Light components are on if any lamp is on, and off otherwise. Awake starts every
 * lamp at m_DefaultLightOn.
 */
using UnityEngine;

public class CS_LampControl : MonoBehaviour {

	public Light m_Top;
	public Light m_Bottom;
	public Transform[] m_Indicate;
	public Transform[] m_Lamp;
	public Material[] m_LightOnMat;
	public bool[] m_LightOn;
	public bool m_DefaultLightOn;
	void Awake () {
		// The loops run over m_Indicate's length and use the same index into m_Lamp and m_LightOn,
		// so m_Lamp needs at least as many entries as m_Indicate.
		m_LightOn = new bool[m_Lamp.Length];
		SetAllLightOn( m_DefaultLightOn );
	}
	
	public void SwitchLight( int i )
	{
		m_LightOn[i] = !m_LightOn[i];
		SetLightOn(i, m_LightOn[i]);
	}
	
	public void SwitchAllLight()
	{
		// Toggles each lamp on its own, so lamps that start in different states stay out of step.
		for( int i = 0 ; i < m_Indicate.Length ; i++ ){
			SwitchLight( i );
		}
	}
	
	public void SetAllLightOn( bool on )
	{
		for( int i = 0 ; i < m_Indicate.Length ; i++ ){
			SetLightOn( i, on );
		}
	}
	
	void SetLightOn( int i, bool on )
	{
		m_LightOn[i] = on;	
		m_Indicate[i].renderer.enabled = m_LightOn[i];
		int index = on ? 1 : 0;
		m_Lamp[i].renderer.material = m_LightOnMat[index];
		AutoTurnOnLight();
	}
	
	void AutoTurnOnLight()
	{
		for( int i = 0 ; i < m_Indicate.Length ; i++ ){
			if( m_LightOn[i] ){
				m_Top.enabled = true;
				m_Bottom.enabled = true;
				return;
			}
		}
		m_Top.enabled = false;
		m_Bottom.enabled = false;		
	}
}
