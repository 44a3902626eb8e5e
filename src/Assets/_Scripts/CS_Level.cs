/*
 * Holds one level type's content slots: MAX_LEVEL_CONTENT entries, each of which SetContent writes
 * with a type, a value and an optional sub-value.
 */
using UnityEngine;

public class CS_TypeLevel{
	public CS_LevelContent[] m_LevelContent;
	
	public CS_TypeLevel()	{
		m_LevelContent = new CS_LevelContent[CS_LevelConst.MAX_LEVEL_CONTENT];
	}
	
	public CS_LevelContent GetContent( int i){
		return m_LevelContent[i];
	}
	
	public void SetContent( int i, int type, float val, float sub = 0 ){
		m_LevelContent[i].m_Type = type;
		m_LevelContent[i].m_Value = val;
		m_LevelContent[i].m_SubValue = sub;
	}
	
}
