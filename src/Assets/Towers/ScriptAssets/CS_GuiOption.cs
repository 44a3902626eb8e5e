/*
 * Draws a centered 600x400 options popup with IMGUI that edits settings held in static CS_GameData
 * fields: music and sound volume, the fullscreen flag and the quality index. Start registers the
 * instance in g_OptionMenu, keeps it across scene loads, disables it, and fills the title,
 * messages and element labels from the language XML. ShowOption sets m_ShowOption, pauses the game
 * and enables the component so OnGUI runs; CloseOption reverses all three. Each action button
 * closes the window first, then restarts the mission, opens help, or raises a yes/no popup whose
 * answer returns through PopupMainMenuCallback or PopupQuitCallback.
 */
using UnityEngine;
using System;


public class CS_GuiOption : MonoBehaviour {
    /// <summary>
    /// Set in Start; CS_GuiTopBar opens the window through this static.
    /// </summary>
    public static CS_GuiOption g_OptionMenu ;
	public bool m_ShowOption;
	public Texture m_CrossTexture ;
    public GUISkin m_PopupSkin;
    public GUISkin m_HorizontalSrollBarSkin;
	public String[] m_OptionElements;
	public String m_Title;
	public String m_QuitMsg;
	public String m_MainMenuMsg;
	
	void Start () {
        g_OptionMenu = this;
		DontDestroyOnLoad(gameObject);
		// Unity does not call OnGUI on a disabled component, so the window stays hidden until
		// enabled is set true again.
		enabled = false;
		
		System.Xml.XmlNode xn = CS_GameData.FindLanuageSingleNode("/option");
  		System.Xml.XmlNodeList oenl = xn.SelectNodes("element");
		m_Title = xn.SelectSingleNode("title").FirstChild.Value;
		m_QuitMsg = xn.SelectSingleNode("quit").FirstChild.Value;
		m_MainMenuMsg = xn.SelectSingleNode("back").FirstChild.Value;
		// Labels keep XML document order; ShowOptionWindow reads indices 0 to 10, so the /option
		// node needs at least eleven element children.
		m_OptionElements = new String[oenl.Count];
		for(int i=0;i<oenl.Count;i++) {
		    m_OptionElements[i] = oenl[i].FirstChild.Value;
		}
	}
	
	/// <summary>
	/// Converts the int fullscreen flag (1 on, 0 off) to GUI.Toggle's bool and back; any value
	/// other than 1 is drawn as off and returns as 0.
	/// </summary>
	int Toggle(Rect rect ,int b ) {
	    bool boo = ( b == 1 ) ? true : false;
	    boo = GUI.Toggle ( rect , boo , string.Empty ) ;
        int state = ( boo ) ? 1 : 0 ;
	    return state;
	}
	
	void ShowOptionWindow() {
		if(!m_ShowOption) {
			return ;
		}
		GUI.skin = m_PopupSkin;
        GUI.enabled = true ;
        // Set on every frame the window draws, so the game stays paused even if another script
        // clears the flag meanwhile.
        CS_GameData.g_GamePause = true ;
        float w = 600 ;
        float h = 400 ;
        // On a 1024x768 screen the group starts at (212, 184); every rect inside it is relative to
        // that corner.
        float x = Screen.width/2 - w/2 ;
        float y = Screen.height/2 - h/2 ;
        GUI.depth = 0;
        GUI.BeginGroup(new Rect (x,y,w,h)) ;
        
        // The skin's box style is a shared reference, so these edits change the style inside
        // m_PopupSkin; resetting to white size 13 after the title keeps the rest of the window at
        // the normal look.
        GUIStyle style = GUI.skin.box;
		style.normal.textColor = Color.yellow;
		style.fontSize = 18;
		GUI.Box(new Rect(0, 0, w, h), m_Title, style );
		style.normal.textColor = Color.white;
		style.fontSize = 13;
        // volume
        GUI.Label ( new Rect ( 100 , 100 , 100 , 20 ) , m_OptionElements[0] ) ;
        GUI.Label ( new Rect ( 100 , 130 , 100 , 20 ) , m_OptionElements[1] ) ;
        GUI.Label ( new Rect ( 100 , 160 , 100 , 20 ) , m_OptionElements[2] ) ;
        GUI.Label ( new Rect ( 100 , 190 , 100 , 20 ) , m_OptionElements[6]) ;
        
        GUI.skin = m_HorizontalSrollBarSkin;
        // Both volumes are kept on a 0 to 100 scale with a thumb size of 1.
        CS_GameData.g_MusicVolume  = GUI.HorizontalScrollbar ( new Rect (300 , 100 , 200 , 20) , 
                                        CS_GameData.g_MusicVolume , 1.0f , 0.0f , 100.0f   ) ;
        CS_GameData.g_SoundVolume  = GUI.HorizontalScrollbar ( new Rect (300 , 130 , 200 , 20) , 
                                        CS_GameData.g_SoundVolume , 1.0f , 0.0f , 100.0f   ) ;
        string[] quality = new string[]{m_OptionElements[7], m_OptionElements[8], m_OptionElements[9]} ;
        // g_Quality stores the index 0 to 2 of the chosen label, which are elements 7, 8 and 9.
        CS_GameData.g_Quality = GUI.SelectionGrid ( new Rect ( 300 , 190, 200 , 20),CS_GameData.g_Quality , quality , 3 ) ; 
        GUI.skin = m_PopupSkin;   
        CS_GameData.g_IsFullscreen = Toggle ( new Rect ( 300 , 160 , 20 , 20 ) , CS_GameData.g_IsFullscreen ) ;
        
        // Restart appears only while a mission is active; CS_GuiResult sets g_CurrMissionIndex to
        // -1 on leaving, which hides it. Closing before loading GameMain clears the pause flag for
        // the new scene.
        if( CS_GameData.g_CurrMissionIndex>=0 && GUI.Button(new Rect(w/2-50, 220, 100, 40), m_OptionElements[10]) ) {
			CS_GameData.SetupLevel(CS_GameData.g_CurrMissionIndex);
            g_OptionMenu.CloseOption();
            Application.LoadLevel("GameMain");
		}
        
        
        if( GUI.Button(new Rect(w/2-50, 265, 100, 40), m_OptionElements[3]) ) {
			CS_SoundManager.g_SoundManager.m_Click.Play();
            CloseOption();
			CS_Help.g_Help.ShowHelp(0 , true );
		}
		
		// The game is saved before the question, so progress is stored whether the player then
		// confirms or declines; any open popup is closed before the confirmation is shown.
		if( GUI.Button(new Rect(w/2-50, 310, 100, 40), m_OptionElements[4]) ) {
			CS_SoundManager.g_SoundManager.m_Click.Play();
            CloseOption(); 
            
            print("Save Game On Main Menu Clicked in Option");
            CS_GameData.g_GameData.SaveGame();
            
            CS_PopupSystem.g_PopupSystem.ClosePopup();
	        // The string matches the public PopupMainMenuCallback below; keep the two names in
	        // step.
	        CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.POPUP_YN,m_MainMenuMsg,this,"PopupMainMenuCallback","") ;
		}
		
		
		
		if( GUI.Button(new Rect(w/2-50, 355, 100, 40), m_OptionElements[5]) ) {
			CS_SoundManager.g_SoundManager.m_Click.Play();
            CloseOption();
            
			CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.POPUP_YN,m_QuitMsg,this,"PopupQuitCallback","") ;
		}
		//Draw Cross
		GUIStyle myButtonStyle = new GUIStyle();
		myButtonStyle.normal.background = (Texture2D)m_CrossTexture;
		// The cross is pinned to the group's top-right corner at the texture's own size;
		// m_CrossTexture must be a Texture2D for the cast above. Closing this way also saves.
		if( GUI.Button(new Rect(w - m_CrossTexture.width, 0, m_CrossTexture.width, m_CrossTexture.height), string.Empty , myButtonStyle ) ){
			CS_SoundManager.g_SoundManager.m_Click.Play();
			CloseOption();
            print("Save Game On Close Option");
            CS_GameData.g_GameData.SaveGame();
	    }
	
        GUI.EndGroup() ;
        // Clearing the skin keeps the popup skin out of later OnGUI drawing.
        GUI.skin = null;
	}
	
	public void CloseOption () {
		m_ShowOption = false;
        CS_GameData.g_GamePause = false ;
        enabled = false;	
	}
	
	public void ShowOption() {
		m_ShowOption = true;
        CS_GameData.g_GamePause = true ;
        enabled = true ;
	}
	
	void OnGUI(){       
		ShowOptionWindow();
	}
	
	
	/// <summary>
	/// Only 1 counts as yes; any other value leaves the game running with the window already
	/// closed.
	/// </summary>
	public void PopupQuitCallback( int i ) {
		if(i == 1){
			Application.Quit();
		}
	}
	
	public void PopupMainMenuCallback( int i ){
		if(i == 1){
		    Application.LoadLevel("MainMenu");
		}
	}
}
