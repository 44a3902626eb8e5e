/*
 * Applies a weather preset by index, taken from several arrays that share indexes. Each preset
 * sets a skybox, an optional particle effect at its anchor, a directional light prefab, and a
 * cubemap and specular color for the glass materials; lamps turn on only for Winter. Start
 * registers the static instance and applies the saved CS_GameData.g_Weather. The index must be
 * valid for every array used.
 */
using UnityEngine;

public class CS_Weather : MonoBehaviour {

	public static CS_Weather g_WeatherManager;
	public CS_LampControl[] m_Lamps;
	public Material[] m_SkyBoxs;
	public Cubemap[] m_Cubemap;
	public Color[] m_MatColor;
	public GameObject[] m_DirectionalPrefab;
	public GameObject[] m_ParticlePrefab;
	public Transform[] m_ParticlePos;
	public Material[] m_Glasses;

	private GameObject m_DirectionalLight;
	private GameObject m_Particle;

	void  Start (){
		g_WeatherManager = this;
		ChangeWeather(CS_GameData.g_Weather);
	}

	public void ChangeWeather (int index){
		RenderSettings.skybox = m_SkyBoxs[index];
		ChangeParticle(index);
		ChangeDirectionalColor(index);
		ChangeGlassMat(index);
	}
	public void ChangeParticle(int i){
		// attach the suitable particle for weather changing
		if (m_Particle){
			// The previous effect is destroyed so only one weather particle exists at a time.
			Destroy(m_Particle);
		}
		
		m_Particle = null;
		
		// If either the prefab or its anchor is missing for this index, the preset has no
		// particles.
		if (m_ParticlePrefab[i] && m_ParticlePos[i]){
			m_Particle = Instantiate(m_ParticlePrefab[i]) as GameObject;
			m_Particle.transform.parent = m_ParticlePos[i];
			// The effect is parented to its anchor and then zeroed locally so it sits exactly on
			// it.
			m_Particle.transform.localPosition = Vector3.zero;
		}
	}
	
	void ChangeGlassMat (int index){
		for (int i = 0 ; i < m_Glasses.Length; i ++){
			// These are shared material assets, so every renderer using them changes at once.
			m_Glasses[i].SetTexture ("_Cube",m_Cubemap[index]);
			m_Glasses[i].SetColor ("_SpecularColor",m_MatColor[index]);
		}
		bool lampOn = index == (int)GAMEMAP_WEATHER_TYPE.Winter;
		for ( int i = 0 ; i < m_Lamps.Length; i ++){
			m_Lamps[i].SetAllLightOn(lampOn);
		}

	}

	void ChangeDirectionalColor (int index){
		if (m_DirectionalLight){
			// The old light is destroyed before the new one is created, so only one exists.
			Destroy(m_DirectionalLight);
		}
		m_DirectionalLight = Instantiate( m_DirectionalPrefab[index]) as GameObject;
	}

	
}
