/*
 * Builds a fixed table of level content: eight CS_TypeLevel rows indexed by the TYPE_ constants,
 * each with six content slots. NUM, SPEED, TIME, SCORE and UNLOCK are content types stored in
 * slots, not row indices. InitContent fills slots 1 to 5 of the TYPE_CAR1 to TYPE_CAR7 rows. Slot
 * 0 of each row and the whole TYPE_GATE row are left untouched there. GetContent(i, lv) returns
 * row i, slot lv.
 */
using UnityEngine;

public class CS_LevelConst {

	public const int MAX_LEVEL_CONST = 8;
	public const int MAX_LEVEL_CONTENT = 6;
	public const int TYPE_GATE = 0;
	public const int TYPE_CAR1 = 1;
	public const int TYPE_CAR2 = 2;
	public const int TYPE_CAR3 = 3;
	public const int TYPE_CAR4 = 4;
	public const int TYPE_CAR5 = 5;
	public const int TYPE_CAR6 = 6;
	public const int TYPE_CAR7 = 7;
	
	
	
	public const int NUM = 1;
	public const int SPEED = 2;
	public const int TIME = 3;
	public const int SCORE = 4;
	public const int UNLOCK = 5;

	public CS_TypeLevel[] m_TypeLevel;
	public CS_LevelConst(){
		m_TypeLevel = new CS_TypeLevel[MAX_LEVEL_CONST];
		for( int i = 0 ; i < MAX_LEVEL_CONST ; i++ ){
			m_TypeLevel[i] = new CS_TypeLevel();
		}
			
		InitContent();
	}
	
	void InitContent(){
		// Each call passes (slot, content type, value[, sub-value]). For example, slot 5 here
		// holds SCORE with value 100.
		m_TypeLevel[TYPE_CAR1].SetContent(1, NUM, 	1);
		m_TypeLevel[TYPE_CAR1].SetContent(2, SPEED, 1);
		m_TypeLevel[TYPE_CAR1].SetContent(3, NUM, 	1);
		m_TypeLevel[TYPE_CAR1].SetContent(4, SPEED, 1);
		m_TypeLevel[TYPE_CAR1].SetContent(5, SCORE, 	100);
		
		
		m_TypeLevel[TYPE_CAR2].SetContent(1, TIME, 	-1);
		m_TypeLevel[TYPE_CAR2].SetContent(2, TIME, 	-1);
		m_TypeLevel[TYPE_CAR2].SetContent(3, SCORE, 	50);
		m_TypeLevel[TYPE_CAR2].SetContent(4, TIME, 	-1);
		m_TypeLevel[TYPE_CAR2].SetContent(5, TIME,   -1);	
		
		m_TypeLevel[TYPE_CAR3].SetContent(1, SPEED, 0.5f);
		m_TypeLevel[TYPE_CAR3].SetContent(2, SCORE, 	20);
		m_TypeLevel[TYPE_CAR3].SetContent(3, SCORE, 	20);
		m_TypeLevel[TYPE_CAR3].SetContent(4, SPEED, 0.5f);
		m_TypeLevel[TYPE_CAR3].SetContent(5, SCORE, 	10);
		
		m_TypeLevel[TYPE_CAR4].SetContent(1, SPEED, 0.5f);
		// These three slots also pass a sub-value of 1; every other slot keeps the default 0.
		m_TypeLevel[TYPE_CAR4].SetContent(2, NUM, 1, 	1);
		m_TypeLevel[TYPE_CAR4].SetContent(3, NUM, 1, 	1);
		m_TypeLevel[TYPE_CAR4].SetContent(4, NUM, 1,		1);
		m_TypeLevel[TYPE_CAR4].SetContent(5, SPEED, 0.5f);
		
		m_TypeLevel[TYPE_CAR5].SetContent(1, SPEED, 1f);
		m_TypeLevel[TYPE_CAR5].SetContent(2, TIME, 	-5);
		m_TypeLevel[TYPE_CAR5].SetContent(3, NUM, 1);
		m_TypeLevel[TYPE_CAR5].SetContent(4, TIME,	-5);
		m_TypeLevel[TYPE_CAR5].SetContent(5, SCORE, 	50);
		
		m_TypeLevel[TYPE_CAR6].SetContent(1, NUM, 	1);
		m_TypeLevel[TYPE_CAR6].SetContent(2, SPEED, 1);
		m_TypeLevel[TYPE_CAR6].SetContent(3, NUM, 	1);
		m_TypeLevel[TYPE_CAR6].SetContent(4, TIME, 	-5);
		m_TypeLevel[TYPE_CAR6].SetContent(5, SCORE, 	50);
		
		m_TypeLevel[TYPE_CAR7].SetContent(1, SPEED, 1);
		m_TypeLevel[TYPE_CAR7].SetContent(2, NUM, 1);
		m_TypeLevel[TYPE_CAR7].SetContent(3, TIME, 	-15);
		m_TypeLevel[TYPE_CAR7].SetContent(4, SCORE, 	20);
		m_TypeLevel[TYPE_CAR7].SetContent(5, SCORE, 	30);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Neither index is checked, so i must be below 8 and lv below 6.
	/// </summary>
	public CS_LevelContent GetContent( int i, int lv )
	{
		return m_TypeLevel[i].GetContent( lv );
	}
	
	
	
}
