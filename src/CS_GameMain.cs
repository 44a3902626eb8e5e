/*
 * Sets up and runs a play scene from the statics in CS_GameData. Start lays out parking stalls and
 * spawns the player's cars into them, a fixed set in tutorials and the saved per-type counts
 * otherwise. It hangs chains of dollies behind baggage cars and queues the first mission's
 * tutorial popups, each popup's OK showing the next. Update pauses radar animations with the game,
 * opens options on Escape, counts down mission time outside tutorials and shows the result once
 * level money reaches the target. Without an initialized CS_GameData the scene returns to the main
 * menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
public class CS_GameMain : MonoBehaviour {
    /// <summary>
    /// 18 stall anchors: 14 in two ranks of 7 for most cars, and 4 more that only baggage cars use.
    /// </summary>
    public const int MAX_CARS = 18;
    public const int MAX_PARKING_RANK = 2;
    public const int NUM_STALL_DOLLY = 4;
    public const int NUM_STALL_RANK = 7;
    /// <summary>
    /// Local spacing between stalls along a rank and between the two ranks.
    /// </summary>
    public const int STALL_SPACE_FILE = -3;
    public const int STALL_SPACE_RANK = -5;
    /// <summary>
    /// Set in Start after the cars exist.
    /// </summary>
    public static CS_GameMain g_GameMain = null;
    public GameObject m_AirplanePath;
    public GameObject m_AirplaneDeparture;
    public Transform m_Carpark;
    public CS_GuiChangeCar m_CarGUI = null;
    public GameObject[] m_CarPrefabs;
    public GameObject m_DollyPrefabs;
    public GameObject[] m_CarparkStalls = null;
    public List<GameObject> m_PlayerCars = null;

    public Texture[] m_MissionTutTexture = null;
	public string[] m_MissionTutText = null;
    /// <summary>
    /// Index of the next mission tutorial popup, advanced each time one is shown.
    /// </summary>
    public int m_MissionTutIndex = 0;
    
    public GameObject[] m_Radio = null;

    /// <summary>
    /// True when the mission's time limit is 0; Update then skips the countdown.
    /// </summary>
    public bool m_IsUnlimitedTime = false;
    private string m_Timeup = null;

    private void Awake()
    {
        // Everything here reads CS_GameData statics, so the scene cannot run before that startup
        // object exists.
        if (!CS_GameData.g_GameData) {
            Application.LoadLevel("MainMenu");
            return;
        }
        // Collision rules are set here, before Start spawns any car.
        CS_STATIC.IgnoreAllCollisionWithoutLayer((int)LAYER.PLAYERCAR_MOVABLE, (int)LAYER.BARRIER); // player barrier
        CS_STATIC.IgnoreAllCollisionWithoutLayer((int)LAYER.PLAYERCAR_PATHFIND_MINIGAME, (int)LAYER.BARRIER); // player barrier

        // Collisions between the pathfinding minigame layer and layer 13 are explicitly kept on.
        Physics.IgnoreLayerCollision((int)LAYER.PLAYERCAR_PATHFIND_MINIGAME , 13 , false );


    }

    /// <summary>
    /// Loads textures named Tutorial/English/ui_tut_mission1_00, _01 and so on, one per array slot;
    /// a slot whose resource is missing keeps its inspector value.
    /// </summary>
    void InitTexture() {
        string path = "English/";
        
        path = "Tutorial/" + path;

        for (int i = 0 ; i < m_MissionTutTexture.Length ; i++) {
            
            string resources = path + "ui_tut_mission1_" + string.Format("{0:00}", i);
            Texture tex = (Texture)Resources.Load(resources);
            
            if (tex) {
                m_MissionTutTexture[i] = tex;
            }
        }
    }

    // Use this for initialization
    void Start () {
        InitTexture();
        // Stalls must exist before cars are placed in them.
        CreateCarparkStalls();

        // Tutorials get a fixed car set and no mission popups; missions use the counts built up by
        // upgrades.
        if (CS_GameData.g_TutorialLv > 0)
        {
            CreateSpecificCars();
        }
        else
        {
            CreateCars(CS_GameData.g_NumOfCars);
            ShowMissionTutorial();
        }
        
        if (CS_GameData.g_TimeLimited== 0)
        {
                m_IsUnlimitedTime = true;
        }
        // Set before the gate manager and control center are initialized.
        g_GameMain = this;
        transform.GetComponent<CS_GateManager>().InitGateManager();
        transform.GetComponent<CS_ControlCenter>().InitControlCenter();
        // The time-up text is read once here and reused whenever time runs out.
        m_Timeup = CS_GameData.FindLanuageSingleNode("/gamemain/timeup").FirstChild.Value;
    }

    /// <summary>
    /// Creates the carpark stalls.
    /// </summary>
    void CreateCarparkStalls()
    {
        m_CarparkStalls = new GameObject[MAX_CARS];

        for (int i = 0; i < MAX_CARS; i++)
        {

            m_CarparkStalls[i] = new GameObject("Stall " + (i + 1));
			m_CarparkStalls[i].transform.parent = m_Carpark;
            // First 14 stalls: x = (i % 7) * -3 and z = floor(i / 7) * -5, with the second rank
            // turned 180 degrees; stall 9 sits at x -6, z -5.
            if (i < NUM_STALL_RANK * MAX_PARKING_RANK)
            {
                float x = (i%NUM_STALL_RANK) * STALL_SPACE_FILE;
                float z = Mathf.Floor(i / NUM_STALL_RANK) * STALL_SPACE_RANK;
                float angle = Mathf.Floor(i / NUM_STALL_RANK) *180;

                m_CarparkStalls[i].transform.localPosition = new Vector3(x, 0f, z);
                m_CarparkStalls[i].transform.localEulerAngles = new Vector3(0f, angle, 0f);
            }
            else
            {
                // Stalls 14 to 17 continue the first rank's line at x = (8 + i % 7) * -3: stall 14
                // at -24, stall 17 at -33.
                int o = i%7+1;
                float x = (7+o)*STALL_SPACE_FILE;
                float z = 0f;
                float angle = 0f;
                
                m_CarparkStalls[i].transform.localPosition = new Vector3(x, 0f, z);
                m_CarparkStalls[i].transform.localEulerAngles = new Vector3(0f, angle, 0f);
            }
        }
    }

    /// <summary>
    /// Builds the chain by recursion: the first dolly goes 1.45 units behind the car, each later
    /// one 1.65 behind the previous dolly, and each attaches through its parent's CS_DollyJoint, so
    /// the dolly prefab needs that component too. Stops when count reaches g_NumOfDollys; with 2,
    /// the car gets dolly 0 and dolly 0 gets dolly 1.
    /// </summary>
    void CreateDolly(GameObject parent, int count = 0)
    {
        if (count >= CS_GameData.g_NumOfDollys) { return; }
        GameObject dolly = (GameObject)Instantiate(m_DollyPrefabs);
        float rRangeToParent = (count == 0) ? 1.45f : 1.65f;
        Vector3 LocalLook = CS_STATIC.GetLook(parent.transform.eulerAngles.y);
        Vector3 yourPos = parent.transform.position + (LocalLook * -rRangeToParent);
        dolly.transform.position = yourPos;
        dolly.transform.rotation = parent.transform.rotation;
        CS_DollyJoint dt = parent.GetComponent<CS_DollyJoint>();
        dt.AttachDolly(dolly);

        CreateDolly(dolly, ++count);

    }

    void CreateCars(int[] numofcar)
    {
        int carparkIndex = 0;
        int numStall = NUM_STALL_RANK * MAX_PARKING_RANK;
        m_PlayerCars = new List<GameObject>();

        // Slot j uses prefab j - 1, and the carwash type is never spawned. Baggage cars take
        // stalls from index 14 upward and all others from 0, leaving room for 14 non-baggage and 4
        // baggage cars.
        for (int j = 1; j < numofcar.Length; j++)
        {
            if (j == (int)E_CARTYPE.CARWASH) { continue; }

            for (int i = 0; i < numofcar[j]; i++)
            {
                GameObject car = (GameObject)Instantiate(m_CarPrefabs[j - 1]);

                if (j == (int)E_CARTYPE.BAGGAGE)
                {
                    Vector3 VoPos = m_CarparkStalls[numStall].transform.position;
                    // Every odd-numbered car of a type has its world x negated, mirroring it
                    // across x = 0.
                    if (i % 2 == 1) { VoPos.x *= -1; }
                    car.transform.position = VoPos;

                    car.transform.rotation = m_CarparkStalls[numStall].transform.rotation;
                    numStall++;

                    CreateDolly(car, 0);

                }
                else
                {
                    Vector3 VoPos = m_CarparkStalls[carparkIndex].transform.position;
                    if (i % 2 == 1) { VoPos.x *= -1; }
                    car.transform.position = VoPos;

                    car.transform.rotation = m_CarparkStalls[carparkIndex].transform.rotation;
                    carparkIndex++;
                    
                }

                m_PlayerCars.Add(car);
                // Each car is registered with the car switcher and the map; InitGui runs once
                // after all are added.
                m_CarGUI.AddCar(car.transform);
                CS_GUIMap.AddObjToMap(car.transform);

            }            
        }
        m_CarGUI.InitGui();

    }

    /// <summary>
    /// Parameters follow slot order 1 to 7 and build the same per-type count array CreateCars
    /// takes.
    /// </summary>
    void CreateTutorialCars(int car1, int car2, int car3, int car4, int car5, int car6, int car7)
    {
        int[] numOfCars =new int[CS_GameData.MAX_CARTYPE + 1];
        numOfCars[(int)E_CARTYPE.REFUEL] =car1;
        numOfCars[(int)E_CARTYPE.CARWASH] = car2;
        numOfCars[(int)E_CARTYPE.CARGO] = car3;
        numOfCars[(int)E_CARTYPE.BAGGAGE] = car4;
        numOfCars[(int)E_CARTYPE.PREPARE] = car5;
        numOfCars[(int)E_CARTYPE.COFFEE] = car6;
        numOfCars[(int)E_CARTYPE.CLEAN] = car7;

        CreateCars(numOfCars);

    }

    void CreateSpecificCars()
    {
        switch (CS_GameData.g_TutorialLv)
        {
            case 1:
                
                CreateTutorialCars(1, 0, 0, 0, 1, 0, 0);

                break;
            case 2:

                // Tutorial 2 spawns no cars.
                CreateTutorialCars(0, 0, 0, 0, 0, 0, 0);

                break;
            case 3:

                CreateTutorialCars(0, 0, 1, 1, 0, 0, 0);

                break;
            case 4:

                CreateTutorialCars(0, 0, 0, 1, 0, 0, 0);

                break;
            case 5:

                CreateTutorialCars(0, 0, 0, 0, 1, 0, 0);
                
                break;
            case 6:

                CreateTutorialCars(0, 0, 0, 0, 0, 1, 0);
                
                break;
            case 7:
                CreateTutorialCars(0, 0, 0, 0, 0, 0, 1);
                
                break;

        }
    }

    void ShowMissionTutorial()
    {
        // Runs only for mission level 1 or below. Texts come from the language file, and showing
        // them is chained: each OK calls MissionTutCallback, which shows the next.
        if (CS_GameData.g_Level > 1) { return; }
        XmlNodeList popups = CS_GameData.FindLanuageNodeList("/mission/popup");
        m_MissionTutText = new string[popups.Count];

        for (int j = 0; j < popups.Count; j++)
        {
            m_MissionTutText[j] = popups.Item(j).FirstChild.Value;
        }
        NextMissionTutorial();
    }

    void NextMissionTutorial() {
        if (CS_GameData.g_Level > 1) { return; }
		// Stops once every text has been shown; the texture array uses the same counter, so it
		// needs at least as many entries as there are texts.
		if (m_MissionTutIndex >= m_MissionTutText.Length) { return ;}
		CS_PopupSystem.g_PopupSystem.ShowPopup (
			(int)E_POPUP.STANDARD_OK_BUTTON,
			m_MissionTutText[m_MissionTutIndex],
			this,
			"MissionTutCallback",
            m_MissionTutTexture[m_MissionTutIndex],
			string.Empty
			);
		m_MissionTutIndex++;


	}

	void MissionTutCallback(int cb){
		NextMissionTutorial ();

	}
    
    void FinishMissionCallback(int cb)
    {
        CS_GuiManager.g_GuiManager.m_GuiResult.ShowResult();
    }

    // Update is called once per frame
    void Update () {

        if (CS_GameData.g_GameData == null) {
            return ;
        }
        // Radar animations freeze while paused and run at normal speed otherwise.
        for (int i = 0; i < m_Radio.Length; i++)
        {
            if (CS_GameData.g_GamePause ) { m_Radio[i].animation["Rader"].speed = 0f; }
            if (!CS_GameData.g_GamePause) { m_Radio[i].animation["Rader"].speed = 1f; }
        }

        // Escape opens the options even while paused, since the pause return comes after this
        // check.
        if (Input.GetKeyUp("escape"))
        {
            CS_GuiOption.g_OptionMenu.m_ShowOption = true;
            CS_GuiOption.g_OptionMenu.enabled = true;
        }

        if (CS_GameData.g_GamePause) { return; }

        #region Timelimited
        // Tutorials have no countdown and no target check.
        if (CS_GameData.g_TutorialLv > 0) { return; }

        if (!m_IsUnlimitedTime)
        {
            CS_GameData.g_TimeUsed += Time.deltaTime;               // update used time
            
            CS_GameData.g_TimeRemind = CS_GameData.g_TimeLimited - CS_GameData.g_TimeUsed;
            
            // When time runs out, remaining time is clamped to 0 and used time to the limit, and
            // the time-up popup leads to the result screen through FinishMissionCallback.
            if (CS_GameData.g_TimeRemind < 0f)
            {
                CS_GameData.g_TimeRemind = 0f;   // if hit 0 forcely stop
                CS_GameData.g_TimeUsed = CS_GameData.g_TimeLimited;
                CS_PopupSystem.g_PopupSystem.ShowPopup(
                    (int)E_POPUP.STANDARD_OK_BUTTON,
                    m_Timeup,
                    this,
                    "FinishMissionCallback",
                    string.Empty);
                
            }
        }
        
        #endregion
        
        // A target of 0 never ends the run here, so such missions are not ended by money.
        if (CS_GameData.g_LevelMoney >= CS_GameData.g_TargetMoney && CS_GameData.g_TargetMoney>0 )
        {
            CS_GuiManager.g_GuiManager.m_GuiResult.ShowResult();
        }


    }
}
