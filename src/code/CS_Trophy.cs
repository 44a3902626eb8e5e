/*
 * Describes one award and its requirement, stored as a string that each checker reads differently.
 * CheckRequirment picks the checker by m_RequirmentType, and each checker compares the string
 * against global progress in CS_GameData. Unknown types never pass.
 */
using System;using System.Collections.Generic;
public class CS_Trophy{

	public const int REQUIRMENT_TUTORIAL	= 0;
	public const int REQUIRMENT_RANK		= 1;	// Rank needed
	public const int REQUIRMENT_MISSION_TIME= 2;	// Time less than
	public const int REQUIRMENT_MISSION_COUNT= 3;	// How many missions
	public const int REQUIRMENT_UPGRADE		= 4;	// Upgrade

	public int m_AwardID = 0;
	public int m_TextureIndex = 0;
	public int m_RequirmentType = 0;
	public string  m_Requirment = null;

	public string m_Title = null;
	public string m_Des = null;

	public void  SetTrophy (int id, int tex,int requirementType, string requirment,string title, string des){
		m_AwardID = id;
		m_TextureIndex = tex;
		m_RequirmentType = requirementType;
		m_Requirment = requirment;
		m_Title = title;
		m_Des = des;
	}
	private bool CheckTutorial(){
		// Each digit is compared with the tutorial state at the same index, and 0 means "don't
		// care". Example: "1111111" needs states 0 to 6 all equal to 1.
		for (int i = 0 ; i < m_Requirment.Length; i ++){
			int test = int.Parse(m_Requirment[i]+"");
	 
			if (test  == 0){
				continue;
			}
			if (CS_GameData.g_TutorialState[i]  != test ){
				// not pass
				return false;
			}
		}
		return true;
	}
	
	private bool CheckRank(){
		int passed = 0;
		string testing = string.Empty;
		// The first character is the grade and the rest is the count. Example: "A10" needs at
		// least 10 missions graded "A".
		for (int i = 1 ; i < m_Requirment.Length; i ++){
			testing += m_Requirment[i];
		}
		string grade = m_Requirment[0]+"";
		int count = int.Parse( testing);
		
		for (int i = 0 ;i < CS_GameData.g_HighScoreMission.Length; i ++){
			// High-score mission i is graded against the target profit of mission i + 6 in the
			// mission table.
			if (CS_STATIC.GetGrade(CS_GameData.g_HighScoreMission[i],CS_GameData.g_MissionConsts.m_Missions[i + 6].m_TargetProfit) == grade){
				passed ++;
			}
		}
		if (passed >= count){
			return true;
		}
		return false;
	}
	
	private bool CheckTime() 
	{
		// The requirement is the whole string as a number. The trophy passes if any recorded best
		// time (values ≤ 0 mean none) is at or under it.
		int minutes = int.Parse(m_Requirment);
		for (int i = 0 ; i < CS_GameData.g_HighScoreMissionBestTime.Length; i ++){
			if (CS_GameData.g_HighScoreMissionBestTime[i] <= 0){
				continue;
			}
			if (CS_GameData.g_HighScoreMissionBestTime[i] <= minutes )
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckMission()
	{
		int count = 0;


		// Counts missions with a positive high score. "10" needs ten of them, and the loop stops
		// as soon as the count is reached.
		int total = int.Parse(m_Requirment);
		for (int i = 0 ; i < CS_GameData.g_HighScoreMission.Length; i ++){
			if ( CS_GameData.g_HighScoreMission[i] > 0)
			{
				count ++;
				if ( count >= total)
					return true;
			}
		}
		if ( count >= total)
			return true;
		
		return false;
	}

	

	public bool CheckUpgrade()
	{
		int[] required = new int[m_Requirment.Length];
		for (int i = 0 ; i < m_Requirment.Length; i ++){
			// Each digit is the minimum level for the asset at the same index. Example: "03000000"
			// needs asset 1 at level 3 or higher.
			required[i] = int.Parse(m_Requirment[i]+"");
			if (required[i]  == 0){
				continue;
			}
			if (CS_GameData.g_AssetLevel[i]  < required[i] ){
				// not pass
				return false;
			}
		}
		return true;
	}

	public bool  CheckRequirment (){
		switch (m_RequirmentType){
		case REQUIRMENT_TUTORIAL:
			return CheckTutorial();
		case REQUIRMENT_RANK:
			return CheckRank();
		case REQUIRMENT_MISSION_TIME:
			return CheckTime();
		case REQUIRMENT_MISSION_COUNT:
			return CheckMission();
		case REQUIRMENT_UPGRADE:
			return CheckUpgrade();
		}
		return false;
	}
}
