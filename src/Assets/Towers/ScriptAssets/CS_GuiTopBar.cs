/*
 * Draws the in-game top bar each OnGUI: level name at left, remaining time and level money against
 * the target at right, and an option button in the top-right corner. Bar and button size come from
 * the height of the skin's box background texture. While the game is paused or m_LockGUI is set,
 * everything except the option button is drawn disabled; the button opens CS_GuiOption through its
 * static g_OptionMenu.
 */
using UnityEngine;
using System;

public class  CS_GuiTopBar : MonoBehaviour {

	public GUISkin m_Skin;
	public GUIStyle m_Option;
	public GUIStyle m_Info;
	public Texture m_MoneyTexture;
	public Texture m_ClockTexture;
	public Texture m_OptionTexture;
	public Texture m_CrossTexture;
    public bool m_ShowOption ;
    public bool m_ShowInfo ;
    public bool m_LockGUI ;
    public String m_MissionName ;
    public String m_TutorialName ;
	
	void Start () {
		useGUILayout = false;
		System.Xml.XmlNode xn = CS_GameData.FindLanuageSingleNode("/gamemain/missionname");
  		m_MissionName = xn.FirstChild.Value;
        System.Xml.XmlNode txn = CS_GameData.FindLanuageSingleNode("/gamemain/tutorialname");
  		m_TutorialName = txn.FirstChild.Value;
	}
	
	void OnGUI(){            	
		if(m_Skin) {
			GUI.skin = m_Skin; 
		}
		Texture buttonTexture = GUI.skin.button.normal.background;
		// The box style needs a background texture, since its height sizes the bar, the labels and
		// the option button.
		Texture boxTexture = GUI.skin.box.normal.background;
		
		if( CS_GameData.g_GamePause ) {
			GUI.enabled = false;
		}
		if( m_LockGUI ) {
			GUI.enabled = false;
		}
		//Draw TopBar
		GUI.Box(new Rect(0, 0 , Screen.width , boxTexture.height), string.Empty);
		
        // Draw Clock
        GUI.DrawTexture(new Rect(Screen.width-298,0,m_ClockTexture.width, m_ClockTexture.height), m_ClockTexture);
        GUI.Label(new Rect(Screen.width-298+m_ClockTexture.width+2, 0, 75, boxTexture.height), CS_STATIC.GetTimeString( Mathf.CeilToInt(CS_GameData.g_TimeRemind) ), m_Info);
        
		// Draw Money
        GUI.DrawTexture(new Rect(Screen.width-204,0,m_MoneyTexture.width, m_MoneyTexture.height), m_MoneyTexture);
		GUI.Label(new Rect(Screen.width-204+m_MoneyTexture.width, 0, 75, boxTexture.height), CS_GameData.g_LevelMoney.ToString()+" / "+CS_GameData.g_TargetMoney , m_Info);
		
		// Draw Level Name
		GUI.Label(new Rect(0, 0 , 200 , 20), GetLevelName ( CS_GameData.g_LevelIndex ) , m_Info );

        // Re-enabled before the option button so it still works while paused or locked.
        GUI.enabled = true;

 		// Draw Option
        if(GUI.Button(new Rect(Screen.width-boxTexture.height, 0, boxTexture.height, boxTexture.height), string.Empty, m_Option)) {
	        CS_SoundManager.g_SoundManager.m_Click.Play();
            // This sets the flag and enabled directly instead of calling ShowOption, so
            // g_GamePause is raised by the window's first draw rather than here.
            CS_GuiOption.g_OptionMenu.m_ShowOption = true;
            CS_GuiOption.g_OptionMenu.enabled = true;
	    }
		GUI.skin = null;
	}
	
	/// <summary>
	/// Indices 0 to 5 are tutorials numbered 1 to 6; from 6 on, missions count from 1, so index 7
	/// is mission 2.
	/// </summary>
	public String GetLevelName ( int i ) {
	    if ( i < 6 ) {
            return m_TutorialName + " " + (i+1).ToString() ;
        }
        return m_MissionName + " " + (i-5).ToString() ;
	}
	
	public void LockGUI ( bool isLock ) {
	    m_LockGUI = isLock ;
	}
}
