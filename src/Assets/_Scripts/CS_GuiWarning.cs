/*
 * Shows warnings one at a time as a banner centred on the screen, whose background grows from zero
 * toward a target width before its text appears. Start loads the warning texts from the language
 * data, sizes the banner, disables the component and stores itself in g_GuiWarning; callers then
 * use ShowWarning and CloseWarning. m_ShowWarning records which of the three warnings are active.
 * Closing one switches to the lowest-numbered warning still active. When none is left, a
 * three-second timer in Update resets the banner and disables the component.
 */
using UnityEngine;

public class CS_GuiWarning : MonoBehaviour {

	public static CS_GuiWarning g_GuiWarning;
	public enum WarningType
	{
		CRASH,
		OUTSIDE,
		TOOCLOSE,
	}
	public Texture m_Mark;
	public Texture m_BG;
	public Font m_Font;
	Rect m_Pos;
	Rect m_CurrBG;
	Rect m_TargetBG;
	GUIStyle m_TextStyle;
	public bool m_Close;
	public bool m_ShowText;
	public bool[] m_ShowWarning;
	string[] m_WarningText;
	public int m_CurrTextIndex;
	public float m_CloseTimer;
	void Start () {
		m_TextStyle = new GUIStyle();
		m_TextStyle.font = m_Font;
		m_TextStyle.alignment = TextAnchor.MiddleCenter;
		m_TextStyle.normal.textColor = Color.black;
		m_TargetBG = new Rect(28, 0, 127, 50);
		m_CurrBG = new Rect(28, 0, 0, 50);
		
		System.Xml.XmlNodeList warningList = CS_GameData.FindLanuageNodeList ("/gamemain/warning");
		m_WarningText = new string[warningList.Count];
		for( int i = 0; i < warningList.Count; i++ ){
			m_WarningText[i] = warningList[i].FirstChild.Value;
		}	
		
		// One flag per WarningType value, so any index passed as an int must be below 3.
		m_ShowWarning = new bool[3];
		CalculatePos();
		// Stays disabled until ShowWarning, so neither Update nor OnGUI runs while no warning is
		// up.
		enabled = false;
		g_GuiWarning = this;
		
	}
	
	void Update()
    {
		m_CurrBG =  iTween.RectUpdate( m_CurrBG, m_TargetBG, 5 );
		// Text appears only once the growing background is within 5 units of its target width.
		if( Mathf.Abs(m_TargetBG.width - m_CurrBG.width) < 5 )
			m_ShowText = true;
		
		if( m_Close ){
			m_CloseTimer += Time.deltaTime;
			if( m_CloseTimer >= 3 ){
				Reset();
				enabled = false;
			}
		}
		
	}
	
	void Reset()
	{
		m_TargetBG = new Rect(28, 0, 127, 50);
		m_CurrBG = new Rect(28, 0, 0, 50);
		m_ShowText = false;
		m_CloseTimer = 0;
		m_Close = false;
		CalculatePos();
	}
	
	void OnGUI()
	{
		GUI.BeginGroup( m_Pos );
		GUI.DrawTexture(  m_CurrBG, m_BG);
		GUI.DrawTexture(  new Rect(0, 0, m_Mark.width, m_Mark.height), m_Mark );
		if( m_ShowText ){
			GUI.Label(new Rect(28, 17, m_Pos.width, 24), m_WarningText[m_CurrTextIndex], m_TextStyle );
		}
		GUI.EndGroup();				
	}
	
	void CalculatePos()
	{
		float min;
		float max;
		m_TextStyle.CalcMinMaxWidth( new GUIContent(m_WarningText[m_CurrTextIndex]), out min, out max );
		// Banner width is mark width + widest text width + 10. For example, a 28-wide mark and
		// 200-wide text give 238, centred horizontally at y 440.
		float width = m_Mark.width+max+10;
		float x = Screen.width/2 - width/2;
		m_Pos = new Rect( x, 440, width, m_Mark.height);	
		// The background starts 28 units in, after the mark, so it fills the rest of the banner.
		m_TargetBG.width = m_Pos.width - 28;
	}
	
	public void ShowWarning( WarningType type )
	{
		ShowWarning( (int)type );	
	}
	
	public void ShowWarning( int i )
	{
		// A warning that is already active is ignored. Otherwise Reset also clears m_Close, which
		// cancels a pending close.
		if( !m_ShowWarning[i] ){ 
			m_CurrTextIndex = i;
			enabled = true;
			m_ShowWarning[i] = true;
			Reset();
		}
	}
	
	public void CloseWarning( WarningType type )
	{
		CloseWarning( (int)type);	
	}
	
	public void CloseWarning( int i )
	{
		m_ShowWarning[i] = false;
		int index = 0;
		// Picks the first still-active warning in index order, then resizes the banner for its
		// text and restarts the animation.
		foreach( bool b in m_ShowWarning ){
			if( b ){
				m_CurrTextIndex = index;
				Reset();
				return;
			}
			index++;
		}
		StartTimer();
	}
	
	void StartTimer()
	{
		m_Close = true;
	}
}
