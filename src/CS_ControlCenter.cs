/*
 * Spawns and tracks arriving airplanes. InitControlCenter must run first: it sets the static
 * g_ControlCenter, prepares airplanes already in the list and requests two more. Update then
 * spawns one at random intervals while fewer than m_MaxPlane are tracked. RandomAirplane chooses
 * the gate, emergency and NPC status from the mission and the shared counters in CS_GameData,
 * reserving gates through CS_GateManager. CreateAirplane builds the airplane, attaches its landing
 * path and updates those counters.
 */
using UnityEngine;
using System.Collections.Generic;


public class CS_ControlCenter : MonoBehaviour
{
    public static CS_ControlCenter g_ControlCenter;

    public GameObject[] m_AirplanePrefabs;                  
	public GameObject[] m_747Prefabs;

    public CS_TransformPath m_LandingPath;                  

    /// <summary>
    /// Whole seconds from 60 to 119, because the int overload of Random.Range excludes its maximum.
    /// </summary>
    public float m_NextInterval = 0;                          
    public float m_NPCGateInterval = 0;

    /// <summary>
    /// While this many airplanes are tracked, both timers stop, so spawning resumes only after
    /// DestroyAirplane frees room.
    /// </summary>
    int m_MaxPlane = 15;

    public int m_EmergencyCount = 0;

    public List<GameObject> m_Airplanes = new List<GameObject>();
    public float time = 0.0f;
    public float gatetime = 0.0f;

    public AudioClip[] m_ArrivalSounds;
    public AudioClip[] m_DepartureSounds;
    public AudioClip[] m_RadioSounds;

    /// <summary>
    /// Counts every airplane created, NPC or not; CreateAirplane reads it before incrementing to
    /// decide which early airplanes skip landing.
    /// </summary>
    int m_CreateAirplaneCount = 0;


    public void InitControlCenter()
    {
        g_ControlCenter = this;
        if (m_Airplanes.Count == 0)
        {
            m_Airplanes = new List<GameObject>();
        }
		else
		{
			foreach(GameObject airplane in m_Airplanes)
			{
				CS_Airplane plane = airplane.GetComponent<CS_Airplane>();
				plane.Init();
				CS_GUIMap.AddObjToMap(airplane.transform);
			}
		}
        m_NextInterval = Random.Range(60, 120);
        m_NPCGateInterval = 300.0f;
        int planeType = CS_GateManager.g_GateManager.GetRandomPlaneType();
        // Tutorials send the first airplane straight to gate 2 as a normal player plane; the
        // second call below runs in every mode.
        if (CS_GameData.g_TutorialLv > 0) {
			CreateAirplane(planeType, 2, false, false);
        }
        else {
			RandomAirplane();
        }
		RandomAirplane();
	}


    void Update()
    {
		if (CS_GameData.g_GamePause == true)
			return;

        if (m_Airplanes.Count < m_MaxPlane)
        {
            time += Time.deltaTime;
            gatetime += Time.deltaTime;
            if (time >= m_NextInterval)
            {
                time = 0.0f;
                RandomAirplane();
                m_NextInterval = Random.Range(60, 120);
            }
        }
    }

    void CreateAirplane(int type, int gate, bool npc, bool emergency)
    {
        GameObject goAirplane = null;
		// Any type other than 1 indexes m_AirplanePrefabs directly, so it must lie within that
		// array.
		if (type == 1)
		{
			int index = Random.Range(0, m_747Prefabs.Length);
			goAirplane = (GameObject)Instantiate(m_747Prefabs[index]);
		}
		else
		{
			goAirplane = (GameObject)Instantiate(m_AirplanePrefabs[type]);
		}
        // With two airplanes already tracked, a Name(Clone) instance becomes Name(2).
        goAirplane.name = goAirplane.name.Replace("(Clone)", "(" + m_Airplanes.Count + ")");
        CS_Airplane airplane = goAirplane.GetComponent<CS_Airplane>();
        airplane.Init();
        airplane.m_IsNPC = npc;
        airplane.m_Emergency = emergency;

        goAirplane.AddComponent<CS_AirplaneLanding>();
        CS_AirplaneLanding landingInfo = goAirplane.GetComponent<CS_AirplaneLanding>();
        landingInfo.SetPara(m_LandingPath, -20.0f, 3.0f, 1.0f, 3.0f, 3.0f, gate);
        landingInfo.Init();

        // In tutorials only the first created airplane skips landing; otherwise each non-NPC
        // airplane does while fewer than two airplanes have been created.
        bool skip = false;
        if (CS_GameData.g_TutorialLv > 0)
        {
            if (m_CreateAirplaneCount == 0)
            {
                skip = true;
            }
        }
        else
        {
            if ((m_CreateAirplaneCount <= 1) && !npc)
                skip = true;
        }

        m_Airplanes.Add(goAirplane);

		CS_GUIMap.AddObjToMap(goAirplane.transform);

        if (skip == true)
			airplane.SkipLanding();

        int arrivalSoundIndex = Random.Range(0, m_ArrivalSounds.Length);
        audio.clip = m_ArrivalSounds[arrivalSoundIndex];
        audio.Play();

        // NPCs leave the player quotas alone; emergencies use a player gate but not the player
        // airplane quota.
        if (npc == false)
        {
            if (emergency == true)
            {
                m_EmergencyCount++;
            }
            else
            {
                CS_GameData.g_PlayerAirplaneCount++;
            }
            CS_GameData.g_PlayerGateUsed++;
        }

        m_CreateAirplaneCount++;
    }

    void RandomAirplane()
    {
        CS_Mission mission = CS_GameData.g_MissionConsts.GetMissionConst(CS_GameData.g_CurrMissionIndex);

        int planeType = CS_GateManager.g_GateManager.GetRandomPlaneType();
        int gate = CS_GateManager.g_GateManager.GetRandomGate();

        bool emergency = false;
        if (m_EmergencyCount < mission.m_MaxEmergencyEvent)
        {
            // The ratio works as a percentage: with m_EmergencyRatio 20, rolls 0 to 19 out of 0 to
            // 99 trigger an emergency.
            int rd = Random.Range(0, 100);
            if (rd < mission.m_EmergencyRatio)
                emergency = true;
        }

        bool npc = false;
        if (IsAirplaneForPlayer() == false)
        {
            // Once gatetime reaches m_NPCGateInterval, the NPC keeps the random gate and the timer
            // restarts; before that it is sent to 0, 10 or 11.
            if (gatetime >= m_NPCGateInterval)
            {
                gatetime = 0.0f;
            }
            else
            {
                int[] npcGates = { 0, 10, 11 };
                int rndIndex = Random.Range(0, npcGates.Length);
                gate = npcGates[rndIndex];
            }

            npc = true;
        }

        // Only IDs 1 to 9 are reserved; a gate that is already taken turns into 0, and a missing
        // gate aborts the spawn with an error.
        if ((gate > 0) && (gate <= 9))
        {
            CS_Gate trgGate = CS_GateManager.g_GateManager.GetGateByID(gate);
            if (trgGate == null)
            {
                Debug.LogError(this.name + " - CS_GateManager.g_GateManager.GetGateByID(" + gate + ") is null");
                return;
            }
            if (trgGate.m_Reserved == true)
                gate = 0;
            else
                trgGate.m_Reserved = true;
        }
        CreateAirplane(planeType, gate, npc, emergency);
    }

    /// <summary>
    /// Tutorials always yield NPCs; otherwise a player plane needs both a free player gate and room
    /// in the player airplane quota.
    /// </summary>
    bool IsAirplaneForPlayer()
    {
        if (CS_GameData.g_TutorialLv > 0)
            return false;

        if (CS_GameData.g_PlayerGateUsed < CS_GameData.g_NumOfGate)
        {
            if (CS_GameData.g_PlayerAirplaneCount < CS_GameData.g_NumOfPlayerAirplane)
                return true;
            else{
				print("falae : " + CS_GameData.g_PlayerAirplaneCount + "/" + CS_GameData.g_NumOfPlayerAirplane);
			}
        }else{
			print("falae : " + CS_GameData.g_PlayerGateUsed + "/" + CS_GameData.g_NumOfGate);
		}
        return false;
    }

    public void PrepareToDeparture()
    {
        int index = Random.Range(0, m_DepartureSounds.Length);
        audio.clip = m_DepartureSounds[index];
        audio.Play();
    }

    public void DestroyAirplane(GameObject go)
    {
        print("Destroy Airplane " + go);
        // Dropping below m_MaxPlane restarts the spawn timers in Update.
        m_Airplanes.Remove(go);
        Destroy(go);
    }

    public void RandomRadioSounds()
    {
        if ((audio) == true)
        {
            // A 30% chance (rolls 70 to 99), and a clip plays only while the source is idle.
            int rd = Random.Range(0, 100);
            if (rd < 70)
                return;

            if (audio.isPlaying == false)
            {
                int index = Random.Range(0, m_RadioSounds.Length);
                audio.PlayOneShot(m_RadioSounds[index]);
            }
        }
    }
}
