/// <summary>
/// Mission table: CS_MissionConst builds 26 CS_Mission entries when it is constructed, six
/// tutorials at indices 0 to 5 and twenty ranked levels at 6 to 25, each with a short English
/// description. UpdateStatus labels every entry from the progress kept in CS_GameData's statics. It
/// has to run before GetStatus, whose array holds only nulls until then. The other getters read one
/// entry by index.
/// </summary>
public class CS_Mission {
	public enum eFlyType {
		FLYTYPE_INTERNATIONAL = 13,	// airplane type 13: A380 (CS_STATIC.GetAirplaneName)
	}

	public int m_Level;
	public int m_TutorialLv;
	public int m_TimeSec;
	public int m_TargetProfit;
	/// <summary>
	/// 5 for every ranked level, 0 for the tutorials.
	/// </summary>
	public float m_BounsRatio;
	public int m_Weather;					// CS_Weather: 0 sunny, 1 winter
	public int m_NumOfAircraft;
	public int[] m_BornRatio;				// % of plane types 0, 1, 2 (CS_GateManager.GetRandomPlaneType)
	public int m_RepairRatio;				// %
	public int m_DeiceRatio;				// %
	public int m_EmergencyRatio;			// %
	public int m_MaxEmergencyEvent;
	public int m_CargoAmountForEachAirplane;
}

public class CS_MissionConst {

	/// <summary>
	/// Sizes all three arrays; InitContent fills each index 0 to 25 once, so a larger value leaves
	/// entries null.
	/// </summary>
	const int MAX_MISSION = 26;
	const float BONUS_RATIO = 5f;

	public CS_Mission[] m_Missions;
	private string[] m_Status;
	private string[] m_Description;

	public CS_MissionConst(){
		m_Missions = new CS_Mission[MAX_MISSION];
		m_Status = new string[MAX_MISSION];
		m_Description = new string[MAX_MISSION];
		InitContent();
	}

	void InitContent(){
		//			index, tutorial, weather, description
		SetTutorial(0,	1,	0,	"Push the airplane back with the tug.");
		SetTutorial(1,	2,	0,	"Board the passengers with the jet bridge.");
		SetTutorial(2,	3,	0,	"Load the cargo with the loader and the dollies.");
		SetTutorial(3,	5,	0,	"Fuel the airplane.");
		SetTutorial(4,	6,	0,	"Bring the food with the catering truck.");
		SetTutorial(5,	7,	1,	"De-ice the airplane.");

		//			index, level, time, profit, aircraft, weather, born ratio, repair, deice, emergency, max emergency, cargo
		SetMission(6,	1,	360,	2000,	2,	0,	50, 50, 0,	2,	0,	1,	0,	2);
		// Levels rise in pairs: every second level adds 180 seconds, 1000 profit and one aircraft,
		// and the repair chance is twice the level, so level 11 gets 22%. From level 11 on, the
		// weather is winter, 20% of the planes are type 2 and half of them need de-icing.
		SetMission(7,	2,	360,	2000,	2,	0,	50, 50, 0,	4,	0,	2,	0,	2);
		SetMission(8,	3,	540,	3000,	3,	0,	50, 50, 0,	6,	0,	3,	0,	2);
		SetMission(9,	4,	540,	3000,	3,	0,	50, 50, 0,	8,	0,	4,	0,	2);
		SetMission(10,	5,	720,	4000,	4,	0,	50, 50, 0,	10,	0,	5,	1,	3);
		SetMission(11,	6,	720,	4000,	4,	0,	50, 50, 0,	12,	0,	6,	1,	3);
		SetMission(12,	7,	900,	5000,	5,	0,	50, 50, 0,	14,	0,	7,	1,	3);
		SetMission(13,	8,	900,	5000,	5,	0,	50, 50, 0,	16,	0,	8,	1,	3);
		SetMission(14,	9,	1080,	6000,	6,	0,	50, 50, 0,	18,	0,	9,	1,	3);
		SetMission(15,	10,	1080,	6000,	6,	0,	50, 50, 0,	20,	0,	10,	2,	4);
		SetMission(16,	11,	1260,	7000,	7,	1,	40, 40, 20,	22,	50,	11,	2,	4);
		SetMission(17,	12,	1260,	7000,	7,	1,	40, 40, 20,	24,	50,	12,	2,	4);
		SetMission(18,	13,	1440,	8000,	8,	1,	40, 40, 20,	26,	50,	13,	2,	4);
		SetMission(19,	14,	1440,	8000,	8,	1,	40, 40, 20,	28,	50,	14,	2,	4);
		SetMission(20,	15,	1620,	9000,	9,	1,	40, 40, 20,	30,	50,	15,	3,	5);
		SetMission(21,	16,	1620,	9000,	9,	1,	40, 40, 20,	32,	50,	16,	3,	5);
		SetMission(22,	17,	1800,	10000,	10,	1,	40, 40, 20,	34,	50,	17,	3,	5);
		SetMission(23,	18,	1800,	10000,	10,	1,	40, 40, 20,	36,	50,	18,	3,	5);
		SetMission(24,	19,	1980,	11000,	11,	1,	40, 40, 20,	38,	50,	19,	3,	5);
		SetMission(25,	20,	1980,	11000,	11,	1,	40, 40, 20,	40,	50,	20,	4,	6);
	}

	void SetTutorial( int i, int tut, int weather, string des ){
		// Tutorials reuse SetMission as level 0, with one aircraft, 600 seconds and every plane of
		// type 1. The bonus and the generated description are overwritten afterwards, so this
		// order matters.
		SetMission(i, 0, 600, 0, 1, weather, 0, 100, 0, 0, 0, 0, 0, 0);
		m_Missions[i].m_TutorialLv = tut;
		m_Missions[i].m_BounsRatio = 0f;
		m_Description[i] = des;
	}

	void SetMission( int i, int lv, int time, int profit, int aircraft, int weather, int born0, int born1, int born2,
					 int repair, int deice, int emergency, int maxEmergency, int cargo ){
		CS_Mission m = new CS_Mission();
		m.m_Level = lv;
		m.m_TimeSec = time;
		m.m_TargetProfit = profit;
		m.m_BounsRatio = BONUS_RATIO;
		m.m_Weather = weather;
		m.m_NumOfAircraft = aircraft;
		m.m_BornRatio = new int[]{ born0, born1, born2 };
		m.m_RepairRatio = repair;
		m.m_DeiceRatio = deice;
		m.m_EmergencyRatio = emergency;
		m.m_MaxEmergencyEvent = maxEmergency;
		m.m_CargoAmountForEachAirplane = cargo;
		m_Missions[i] = m;
		// For example, 7 aircraft with weather 1 gives "Serve 7 aircraft in winter."
		m_Description[i] = "Serve " + aircraft + " aircraft" + (weather == 1 ? " in winter." : ".");
	}

	public CS_Mission GetMissionConst( int i ){
		return m_Missions[i];
	}

	public void UpdateStatus(){
		for( int i = 0 ; i < MAX_MISSION ; i++ ){
			CS_Mission m = m_Missions[i];
			// A tutorial entry reads g_TutorialState at m_TutorialLv-1, so index 5 (tutorial 7)
			// reads slot 6. A level counts as cleared when its high score at m_Level-1 is above 0.
			bool cleared = m.m_TutorialLv > 0 ? CS_GameData.g_TutorialState[m.m_TutorialLv-1] == 1 : CS_GameData.g_HighScoreMission[m.m_Level-1] > 0;
			// Locked wins over Cleared.
			m_Status[i] = !IsUnlocked(i) ? "Locked" : cleared ? "Cleared" : "Open";
		}
	}

	public bool IsUnlocked( int i ){
		// Compares the table index itself: a g_UnlockStage of 6 opens all six tutorials and the
		// first level.
		return i <= CS_GameData.g_UnlockStage;
	}

	public string GetStatus( int i ){
		return m_Status[i];
	}

	public string GetNumOfGate( int i ){
		return m_Missions[i].m_NumOfAircraft.ToString();
	}

	public string GetTimeString( int i ){
		return CS_STATIC.GetTimeString(m_Missions[i].m_TimeSec);
	}

	public string GetDescription( int i ){
		return m_Description[i];
	}

	public int GetProfit( int i ){
		return m_Missions[i].m_TargetProfit;
	}
}
