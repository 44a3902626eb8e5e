/*
 * Builds the main menu: button textures are loaded from Resources, set into four GUIStyles, and
 * the four buttons slide in from the right edge through staggered iTween value tweens whose update
 * callbacks write m_ButtonX. OnGUI draws background, logo and buttons inside
 * CS_ResolutionHandle.screenrect, leading to the Submenu scene, help, options or a quit popup
 * whose answer comes back through PopupQuitCallback.
 */
using UnityEngine;
using System.Xml;

public class CS_MainMenu : MonoBehaviour {

	//--------------- Public Variables ---------------//
	public Texture2D m_BG;
	public Texture2D m_Logo;

	public Texture2D m_StartNormal;
	public Texture2D m_StartHover;
	public Texture2D m_HelpNormal;
	public Texture2D m_HelpHover;
	public Texture2D m_OptionNormal;
	public Texture2D m_OptionHover;
	public Texture2D m_ExitNormal;
	public Texture2D m_ExitHover;

	public GUIStyle m_Start;
	public GUIStyle m_Help;
	public GUIStyle m_Option;
	public GUIStyle m_Exit;
	
	public float[] m_ButtonX;
	public string m_Quit;

	//--------------- Functions ---------------//
	void InitButtonStyles()
	{
		m_Start.normal.background = m_StartNormal;
		m_Start.hover.background = m_StartHover;
		m_Start.active.background = m_StartNormal;
		
		m_Help.normal.background = m_HelpNormal;
		m_Help.hover.background = m_HelpHover;
		m_Help.active.background = m_HelpNormal;
		
		m_Option.normal.background = m_OptionNormal;
		m_Option.hover.background = m_OptionHover;
		m_Option.active.background = m_OptionNormal;
		
		m_Exit.normal.background = m_ExitNormal;
		m_Exit.hover.background = m_ExitHover;
		m_Exit.active.background = m_ExitNormal;

	}

	void InitTextures()
	{
		string localLanguage = "English/";
		
		string folder = "Main Menu/";
		string orgPath = folder + localLanguage;
		
		string startNormalPath = orgPath + "btn_start_n";
		string startHoverPath = orgPath + "btn_start_h";
		string helpNormalPath = orgPath + "btn_help_n";
		string helpHoverPath = orgPath + "btn_help_h";
		string optionNormalPath = orgPath + "btn_options_n";
		string optionHoverPath = orgPath + "btn_options_h";
		string exitNormalPath = orgPath + "btn_exit_n";
		string exitHoverPath = orgPath + "btn_exit_h";
		
		m_StartNormal = (Texture2D)Resources.Load(startNormalPath);
		m_StartHover = (Texture2D)Resources.Load(startHoverPath);
		m_HelpNormal = (Texture2D)Resources.Load(helpNormalPath);
		m_HelpHover = (Texture2D)Resources.Load(helpHoverPath);
		m_OptionNormal = (Texture2D)Resources.Load(optionNormalPath);
		m_OptionHover = (Texture2D)Resources.Load(optionHoverPath);
		m_ExitNormal = (Texture2D)Resources.Load(exitNormalPath);
		m_ExitHover = (Texture2D)Resources.Load(exitHoverPath);

	}

	void Start () {
		// Textures must be loaded before InitButtonStyles copies them into the styles.
		InitTextures();
		
		InitButtonStyles();
	
		// Starting at Screen.width keeps the buttons off screen until their tweens begin updating.
		m_ButtonX = new float[4];
		for(int i=0; i<4; i++)
		{
			m_ButtonX[i] = Screen.width;
		}
		
		FadeInUI();
		//--------------- Load Text --------------------------
		useGUILayout = false;	
		
		XmlNode qnode = CS_GameData.FindLanuageSingleNode("/option/quit");

		m_Quit = qnode.FirstChild.Value;
	}

	void FadeInUI()
	{
		float[] finishedX = new float[]{789,777,781,781};
		
		for(int i=0; i<4; i++)
		{
			// Each tween runs 0.5 s, delayed by 0.0, 0.1, 0.2 and 0.3 s, ending at x 789, 777, 781
			// and 781; onupdate finds FadeInUpdate0 to FadeInUpdate3 by name, so renaming them
			// stops the slide.
			iTween.ValueTo(gameObject,iTween.Hash(
				"from", Screen.width,
				"to", finishedX[i],
				"time", 0.5f,
				"easetype", iTween.EaseType.easeOutCirc,
				"delay", i*0.1f,
				"onupdate", "FadeInUpdate" + i.ToString()
				));
		}
	}
	
	void Update()
	{
		

		if(Input.GetKeyUp("escape"))
		{
			CS_GuiOption.g_OptionMenu.ShowOption();
		}
	}


	void FadeInUpdate0(float f)
	{
		m_ButtonX[0] = f;	
	}
	void FadeInUpdate1(float f)
	{
		m_ButtonX[1] = f;	
	}
	void FadeInUpdate2(float f)
	{
		m_ButtonX[2] = f;	
	}
	void FadeInUpdate3(float f)
	{
		m_ButtonX[3] = f;	
	}
	
	void OnGUI () {
		GUI.BeginGroup(CS_ResolutionHandle.screenrect);
		
		// Y positions are set for a 768 high layout and follow the bottom edge; at height 900, ofs
		// is 132 and the start button sits at y 548.
		float ofs = (CS_ResolutionHandle.screenrect.height - 768);
		float[] finishedY = new float[] {416+ofs,485+ofs, 556+ofs, 629+ofs};
		
		GUI.DrawTexture(new Rect(CS_ResolutionHandle.screenrect.width-m_BG.width, CS_ResolutionHandle.screenrect.height-m_BG.height, m_BG.width, m_BG.height), m_BG);
		GUI.DrawTexture(new Rect(0,CS_ResolutionHandle.screenrect.height-m_Logo.height,m_Logo.width, m_Logo.height), m_Logo);
		
		// Buttons are greyed out during pause, and GUI.enabled is restored to true below so later
		// GUI code isn't left disabled.
		if(CS_GameData.g_GamePause)
			GUI.enabled = false;
		
		if(GUI.Button(new Rect(m_ButtonX[0], finishedY[0], m_StartNormal.width, m_StartNormal.height), "", m_Start))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
			
			Application.LoadLevel("Submenu");
		}
		
		if(GUI.Button(new Rect(m_ButtonX[1], finishedY[1], m_HelpNormal.width, m_HelpNormal.height), "", m_Help))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
			CS_Help.g_Help.ShowHelp(0, false);
	
		}
		
		if(GUI.Button(new Rect(m_ButtonX[2], finishedY[2], m_OptionNormal.width, m_OptionNormal.height), "", m_Option))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
		
			CS_GuiOption.g_OptionMenu.m_ShowOption = true;
			CS_GuiOption.g_OptionMenu.enabled = true;
		}
		
		if(GUI.Button(new Rect(m_ButtonX[3], finishedY[3], m_ExitNormal.width, m_ExitNormal.height), "", m_Exit))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();

			// The popup calls PopupQuitCallback by name on this object; the game only quits when
			// it answers 1.
			CS_PopupSystem.g_PopupSystem.ShowPopup(2, m_Quit, this, "PopupQuitCallback", "");
		}
		
		GUI.enabled = true;
		
		GUI.EndGroup();
	}

	public void PopupQuitCallback(int i)
	{
		if(i == 1)
			Application.Quit();
	}
}
