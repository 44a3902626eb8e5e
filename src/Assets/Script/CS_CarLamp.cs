/*
 * Drives a vehicle's headlights, rear red lights and left and right indicators. Each group swaps
 * the material on its mesh Transforms between index 0 (off) and 1 (on) and enables or disables its
 * Light components to match. While a flash flag is set, Update blinks that indicator every half
 * second and plays a tick sound only when the player controls the car. The Switch methods for the
 * indicators only flip those flags. Start forces every light to per-vertex rendering and, if the
 * root has a CS_SimpleSoundControl, adds the indicator audio source to it.
 */
using UnityEngine;

public class CS_CarLamp : MonoBehaviour {
	
	public Light[] m_RedLight;
	public Light[] m_YellowLeftLight;
	public Light[] m_YellowRightLight;
	public Light[] m_WhiteLight;

	public Transform[] m_Red;
	public Transform[] m_YellowLeft;
	public Transform[] m_YellowRight;
	public Transform[] m_White;
	public Transform[] m_WhiteBeam;

	public Material[] m_RedMat;
	public Material[] m_YellowMat;
	public Material[] m_WhiteMat;
	
	public bool m_HeadOn = false;
	public bool m_BackOn = false;
	public bool m_LeftOn = false;
	public bool m_RightOn = false;
	public bool m_YellowOn = false;

	public bool m_LeftFlashOn = false;
	public bool m_RightFlashOn = false;

	public int m_HeadIndex = 0;
	public int m_BackIndex = 0;
	public int m_LeftIndex = 0;
	public int m_RightIndex = 0;

	public float m_FlashTimer = 0;

	public AudioClip[] m_IndicateSound;
	private AudioSource m_IndicateAudio = null;

	// Use this for initialization
	void Start () {
		InitLightAsForceVertex(m_RedLight);
		InitLightAsForceVertex(m_YellowLeftLight);
		InitLightAsForceVertex(m_YellowRightLight);
		InitLightAsForceVertex(m_WhiteLight);

		m_IndicateAudio = transform.GetComponent<AudioSource>();
		CS_SimpleSoundControl SoundRoot = transform.root.GetComponent<CS_SimpleSoundControl>();
		
		if(SoundRoot){
			SoundRoot.m_Sounds.Add(m_IndicateAudio);
		}

	}

	
	private void InitLightAsForceVertex(Light[] lights)
	{
		foreach (Light light in lights) {
			light.renderMode = LightRenderMode.ForceVertex;
		}
	}

	// Update is called once per frame
	void Update () {

		if(m_LeftFlashOn || m_RightFlashOn){
			m_FlashTimer += Time.deltaTime;

			// The else branch below presets the timer to 0.5 and m_YellowOn to false. Enabling an
			// indicator therefore lights it on the very next frame instead of after half a second.
			if(m_FlashTimer >= 0.5f){
				m_FlashTimer = 0;
				
				m_YellowOn = !m_YellowOn;
				int flashIndex = m_YellowOn ? 1 : 0;
				if(CS_CarControl.IsPlayerControlling(transform.root.gameObject) && m_IndicateAudio){
					// Needs two clips: index 1 plays when the lamps turn on, index 0 when they
					// turn off.
					m_IndicateAudio.PlayOneShot(m_IndicateSound[flashIndex]);
				}

				if(m_LeftFlashOn){
					SetLeftOn(m_YellowOn);
				}
				if(m_RightFlashOn){
					SetRightOn(m_YellowOn);
				}
			}
		}
		else{
			m_YellowOn = false;
			m_FlashTimer = 0.5f;
		}

		// Indicators whose flash flag is cleared are forced off every frame. This turns off a lamp
		// that was lit at the moment its flag was switched off.
		if(!m_LeftFlashOn)
			SetLeftOn(false);

		if(!m_RightFlashOn)
			SetRightOn(false);

	} //Update()


	private void SwitchHeadLight(){
		SetHeadLightOn(!m_HeadOn);
	}//SwitchHeadLight()


	public void SwitchLeftLight(){
		m_LeftFlashOn = !m_LeftFlashOn;
	}

	public void SwitchRightLight(){
		m_RightFlashOn = !m_RightFlashOn;
	}

	private void SwitchRedLight(){
		SetRedLightOn(!m_BackOn);

	} //SwitchRedLight()

	public void SwitchLights(){
		SwitchHeadLight();
		// The rear lights follow the new headlight state, so the two stay in step even if they
		// differed before.
		SetRedLightOn(m_HeadOn);
	}


	public void SetLightsOn(bool flag){
		SetHeadLightOn(flag);
		SetRedLightOn(flag);
	}

	public void SetRedLightOn(bool flag){
		// At least two materials are needed. A request for the current state returns early, so
		// repeated calls from Update cost nothing.
		if(m_Red.Length == 0) return;
		if(m_RedMat.Length <= 1) return;
		if(flag == m_BackOn) return;

		m_BackOn = flag;
		m_BackIndex = m_BackOn ? 1 : 0;

		foreach (Transform trs in m_Red) {
			trs.renderer.material = m_RedMat[m_BackIndex];
		}
		foreach (Light light in m_RedLight) {
			light.enabled = m_BackOn;
		}
		
	}

	public void SetHeadLightOn(bool flag){
		// Only null is rejected here; an empty m_White array passes and simply loops zero times.
		if(m_White == null) return;
		if(m_WhiteMat.Length <= 1) return;
		if(flag == m_HeadOn) return;

		m_HeadOn = flag;
		m_HeadIndex = m_HeadOn ? 1 : 0;

		foreach (Transform trs in m_White) {
			trs.renderer.material = m_WhiteMat[m_HeadIndex];		
		}
		foreach (Transform trs in m_WhiteBeam) {
			trs.renderer.enabled = m_HeadOn;		
		}
		foreach (Light light in m_WhiteLight) {
			light.enabled = m_HeadOn;
		}

	}

	public void SetLeftOn(bool flag){

		// Both indicators share m_YellowMat and the same guard: fewer than two materials or no
		// change in state leaves the lamps untouched.
		if(m_YellowMat.Length <= 1) return;
		
		if(flag == m_LeftOn) return;
		
		m_LeftOn = flag;
		m_LeftIndex = m_LeftOn ? 1 : 0;
		
		foreach (Transform trs in m_YellowLeft) {
			trs.renderer.material = m_YellowMat[m_LeftIndex];
		}
		foreach (Light light in m_YellowLeftLight) {
			light.enabled = flag;
		}
	}


	public void SetRightOn(bool flag){

		if(m_YellowMat.Length <= 1) return;
		
		if(flag == m_RightOn) return;
		
		m_RightOn = flag;
		m_RightIndex = m_RightOn ? 1 : 0;
		
		foreach (Transform trs in m_YellowRight) {
			trs.renderer.material = m_YellowMat[m_RightIndex];
		}
		foreach (Light light in m_YellowRightLight) {
			light.enabled = flag;		
		}

	}


}
