/*
 * Builds the trophy table and awards trophies. The constructor loads localized titles,
 * descriptions and popup text, then fills each slot with a fixed requirement string. UpdateTrophy
 * re-counts earned trophies, marks newly satisfied ones in CS_GameData.g_Trophy and queues their
 * indexes in m_NewAward. GetAwardPopupString shows the head of that queue, and Reset removes it,
 * so they are called in turn for each queued award.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;



public class CS_TrophyConst {
	public CS_Trophy[] m_Trophys;
	public string[] m_Titles;
	public string[] m_Des;
	public string[] m_PopupString;
	public List<int> m_NewAward;

	public CS_TrophyConst(){
		m_NewAward = new List<int>();
		// Localization must run before the SetTrophy calls because each slot takes its title and
		// description by index.
		Localization ();
		// The queue is still empty here, so this Reset removes nothing.
		Reset ();
		// Sized from the saved trophy flags so slot i always matches g_Trophy[i].
		m_Trophys = new CS_Trophy[CS_GameData.g_Trophy.Length];
		for (int i = 0 ; i < m_Trophys.Length; i ++){
			m_Trophys[i] = new CS_Trophy();
		}
		// Arguments are slot, award id, texture index, requirement type and requirement string.
		SetTrophy(0,1,1,CS_Trophy.REQUIRMENT_TUTORIAL,"1111111");
		SetTrophy(1,2,2,CS_Trophy.REQUIRMENT_MISSION_COUNT,"1");
		SetTrophy(2,3,3,CS_Trophy.REQUIRMENT_MISSION_COUNT,"10");
		SetTrophy(3,4,4,CS_Trophy.REQUIRMENT_MISSION_COUNT,"19");
		SetTrophy(4,5,6,CS_Trophy.REQUIRMENT_RANK,"A1");
		SetTrophy(5,6,7,CS_Trophy.REQUIRMENT_RANK,"A10");
		SetTrophy(6,7,8,CS_Trophy.REQUIRMENT_RANK,"A19");
		SetTrophy(7,8,9,CS_Trophy.REQUIRMENT_MISSION_TIME,"300");
		SetTrophy(8,9,10,CS_Trophy.REQUIRMENT_MISSION_TIME,"600");
		SetTrophy(9,10,11,CS_Trophy.REQUIRMENT_UPGRADE,"01000000");
		SetTrophy(10,11,12,CS_Trophy.REQUIRMENT_UPGRADE,"03000000");
		SetTrophy(11,12,13,CS_Trophy.REQUIRMENT_UPGRADE,"05000000");
		SetTrophy(12,13,14,CS_Trophy.REQUIRMENT_UPGRADE,"00100000");
		SetTrophy(13,14,15,CS_Trophy.REQUIRMENT_UPGRADE,"00300000");
		SetTrophy(14,15,16,CS_Trophy.REQUIRMENT_UPGRADE,"00500000");
		SetTrophy(15,16,17,CS_Trophy.REQUIRMENT_UPGRADE,"00010000");
		SetTrophy(16,17,18,CS_Trophy.REQUIRMENT_UPGRADE,"00030000");
		SetTrophy(17,18,19,CS_Trophy.REQUIRMENT_UPGRADE,"00050000");
		SetTrophy(18,19,20,CS_Trophy.REQUIRMENT_UPGRADE,"00001000");
		SetTrophy(19,20,21,CS_Trophy.REQUIRMENT_UPGRADE,"00003000");
		SetTrophy(20,21,22,CS_Trophy.REQUIRMENT_UPGRADE,"00005000");
		SetTrophy(21,22,23,CS_Trophy.REQUIRMENT_UPGRADE,"00000100");
		SetTrophy(22,23,24,CS_Trophy.REQUIRMENT_UPGRADE,"00000300");
		SetTrophy(23,24,25,CS_Trophy.REQUIRMENT_UPGRADE,"00000500");
		SetTrophy(24,25,26,CS_Trophy.REQUIRMENT_UPGRADE,"00000010");
		SetTrophy(25,26,27,CS_Trophy.REQUIRMENT_UPGRADE,"00000030");
		SetTrophy(26,27,28,CS_Trophy.REQUIRMENT_UPGRADE,"00000050");
		SetTrophy(27,28,29,CS_Trophy.REQUIRMENT_UPGRADE,"00000001");
		SetTrophy(28,29,30,CS_Trophy.REQUIRMENT_UPGRADE,"00000003");
		SetTrophy(29,30,31,CS_Trophy.REQUIRMENT_UPGRADE,"00000005");
	}
	
	private void Localization ()
	{
		XmlNodeList titles = CS_GameData.FindLanuageNodeList("/trophy/award");
		m_Titles = new string[titles.Count];
		m_Des = new string[titles.Count];
		for (int i = 0 ; i < titles.Count; i ++){
			m_Titles[i] = titles.Item(i).Attributes["title"].Value;
			m_Des[i] = titles.Item(i).FirstChild.Value;
		}

		XmlNode popup = CS_GameData.FindLanuageSingleNode("/trophy/popup");
		// Slot 0 holds the text placed before the trophy title and slot 1 the text placed after
		// it.
		m_PopupString = new string[popup.Attributes.Count];
		m_PopupString[0] = popup.Attributes["before"].Value;
		m_PopupString[1] = popup.Attributes["after"].Value;
	}
	
	private void SetTrophy(int i, int id, int tex,int requirementType, string requirment){
		// Slots past the table length are skipped. Titles and descriptions are read by slot, not
		// by award id.
		if (i < m_Trophys.Length){
			m_Trophys[i].SetTrophy(id,tex,requirementType,requirment,m_Titles[i],m_Des[i]);
		}
	}

	public string GetTitle( int i){
		// Out-of-range indexes return "Err" instead of throwing.
		if (i < 0 || i >= m_Trophys.Length){
			return "Err";
		}
		return m_Trophys[i].m_Title;
	}
	
	public string GetDescription( int i){
		if (i < 0 || i >= m_Trophys.Length){
			return "Err";
		}
		return m_Trophys[i].m_Des;
	}
	
	public int GetTexture( int i){
		if (i < 0 || i >= m_Trophys.Length){
			return 0;
		}
		return m_Trophys[i].m_TextureIndex;
	}
	
	public void UpdateTrophy(){
		// The count is rebuilt from zero on every call.
		CS_GameData.g_TrophyCount = 0;
		for (int i = 0 ; i <m_Trophys.Length; i ++){

			// Trophies already earned are counted without rechecking, so an award is queued only
			// once. Unearned ones are checked, and if they pass they are flagged, queued and
			// counted.
			if (CS_GameData.g_Trophy[i] >= 1) {
				CS_GameData.g_TrophyCount++;
			}
			else if (m_Trophys[i].CheckRequirment()){
				CS_GameData.g_Trophy[i] = 1;
				m_NewAward.Add(i);
				CS_GameData.g_TrophyCount++;
			}
		}
	}
	
	public string GetAwardPopupString()
	{
		// Uses the first queued award; the queue must not be empty.
		return m_PopupString[0] + m_Trophys[m_NewAward[0]].m_Title + m_PopupString[1];
	}

	public void Reset()
	{
		// Drops the award just shown so the next GetAwardPopupString call uses the following one.
		// An empty queue is left as is.
		if (m_NewAward.Count > 0)
			m_NewAward.RemoveAt(0);
	}
}
