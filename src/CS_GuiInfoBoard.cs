/*
 * Draws the bottom HUD for the car under control. For most car types it shows one or two readouts
 * from the values passed to SetInfo, plus a render-texture camera view; for the transporter type
 * it shows a strip of cargo frames read from the car's dolly chain. SetInfo stores a type index
 * and two values that OnGUI reads each frame. Start loads the localized labels and maps them per
 * type into m_InfoName1 and m_InfoName2, where an empty string hides that readout.
 */
using UnityEngine;
using System.Xml;

public class CS_GuiInfoBoard : MonoBehaviour 
{
    /// <summary>
    /// Assigned at the end of Start.
    /// </summary>
    public static CS_GuiInfoBoard g_GuiInfoBoard;
    public Camera m_TextureCam;
    public Texture m_CamBG;
    public Texture m_CargoBG;
    public Texture m_CargoItemBG;
    public Texture[] m_CargoRepairItems;
    public Texture m_MinigameBG;
    public Texture2D m_StatusBG;
    public RenderTexture m_CameraTexture;
    
    public Font m_Font;
    public Font m_Font2;
    private GUIStyle m_TextStyle;
    private GUIStyle m_TextStyle2;
    private GUIStyle m_ResetBtnStyle;
    
    private string[] m_InfoName1;
    private string[] m_InfoName2;
    private string[] m_InfoName;
    public string m_Reset;
    
    /// <summary>
    /// SetInfo's type minus one; the value 3 selects the transporter UI in OnGUI.
    /// </summary>
    private int m_CurrTypeIndex;
    private float m_Value1;
    private float m_Value2;

    private void Start()
    {
        m_TextStyle = new GUIStyle();
        m_TextStyle.normal.textColor = Color.green;
        m_TextStyle.font = m_Font;
        m_TextStyle.fontSize = 24;
        m_TextStyle.alignment = TextAnchor.MiddleCenter;
        m_TextStyle.clipping = TextClipping.Overflow;
    
        m_TextStyle2 = new GUIStyle();
        m_TextStyle2.normal.textColor = Color.white;
        m_TextStyle2.font = m_Font2;
        m_TextStyle2.fontSize = 14;
        m_TextStyle2.alignment = TextAnchor.MiddleCenter;
        m_TextStyle2.fontStyle = FontStyle.Bold;
        m_TextStyle2.wordWrap = true;
        m_TextStyle2.clipping = TextClipping.Overflow;
        
        m_ResetBtnStyle = new GUIStyle();
        m_ResetBtnStyle.normal.textColor = Color.green;
        m_ResetBtnStyle.hover.textColor = Color.yellow;
        m_ResetBtnStyle.active.textColor = Color.red;
        m_ResetBtnStyle.alignment = TextAnchor.MiddleCenter;
        m_ResetBtnStyle.font = m_Font2;
        m_ResetBtnStyle.fontStyle = FontStyle.Bold;
        m_ResetBtnStyle.normal.background = m_StatusBG;
        m_ResetBtnStyle.hover.background = m_StatusBG;
        m_ResetBtnStyle.active.background = m_StatusBG;
        
        //Find Language Data
        XmlNodeList infoNameList = CS_GameData.FindLanuageNodeList("/gamemain/info");
        
        m_InfoName = new string[infoNameList.Count];
        for (int i = 0; i < infoNameList.Count; i++)
        {
            m_InfoName[i] = infoNameList[i].FirstChild.Value;
        }
        
        // Entry 8 of the language list is the reset label, so that list needs at least nine
        // entries.
        m_Reset = m_InfoName[8];
         
        // Entries 0 to 6 are filled below, so MAX_CARTYPE must be at least 7.
        m_InfoName1 = new string[CS_GameData.MAX_CARTYPE];
        m_InfoName2 = new string[CS_GameData.MAX_CARTYPE];
        m_InfoName1[0] = m_InfoName[0];
        m_InfoName1[1] = m_InfoName[0];
        m_InfoName1[2] = m_InfoName[1];
        // An empty label hides a readout: type index 3 shows neither readout, and indices 2, 4 and
        // 5 show only the first.
        m_InfoName1[3] = string.Empty;
        m_InfoName1[4] = m_InfoName[2];
        m_InfoName1[5] = m_InfoName[2];
        m_InfoName1[6] = m_InfoName[3];
        
        m_InfoName2[0] = m_InfoName[5];
        m_InfoName2[1] = m_InfoName[5];
        m_InfoName2[2] = string.Empty;
        m_InfoName2[3] = string.Empty;
        m_InfoName2[4] = string.Empty;
        m_InfoName2[5] = string.Empty;
        m_InfoName2[6] = m_InfoName[6];
        
        g_GuiInfoBoard = this;
    }
    
    private void ShowTransportorUI()
    {
        if (CS_CarControl.g_CarControl.m_Car == null)
            return;
        CS_DollyJoint djoint = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_DollyJoint>();
        
        if (djoint == null)
            return;
         
        //Cargo Background
        GUI.BeginGroup(new Rect(193,721,563,47));
        GUI.DrawTexture(new Rect(0,0,m_CargoBG.width, m_CargoBG.height), m_CargoBG);
        // Five empty cargo frames are drawn right to left, 86 px apart, from x 376 down to x 32.
        for (int i = 0; i < 5; i++)
        {
            GUI.DrawTexture(new Rect(376-i*86,9,m_CargoItemBG.width, m_CargoItemBG.height), m_CargoItemBG);
        }
        
        
        // Starts at dolly 1; dolly i fills frame i-1, so the first frame at x 376 shows dolly 1.
        for (int i = 1; i < djoint.m_ConnectedDollys.Count; i++) 
        {
            int j = i-1;
            if (djoint.m_ConnectedDollys[i].m_Cargo != null)
            {
                CS_Cargo tempCargo = djoint.m_ConnectedDollys[i].m_Cargo.GetComponent<CS_Cargo>();
                
                
                if (tempCargo.m_IsRepairItem)
                {
                    // Repair types count from 1, so subtracting one gives the texture index.
                    int repairIndex = (int)tempCargo.m_RepairType - 1;
                    GUI.DrawTexture(new Rect(376-j*86, 9, 82, 27), m_CargoRepairItems[repairIndex]);
                }
                else
                {
                    GUI.Label(new Rect(376-j*86,9,82,27), tempCargo.GetInfo(), m_TextStyle); 
                }
            }
        }
        
        //Title
        GUI.Label(new Rect(464,5,80,35), m_InfoName[7], m_TextStyle2);
        
        GUI.EndGroup();
    }
    
    private void ShowMinigameBoard(int i)
    {
        // Board 0 uses the first label table and board 1 the second, both indexed by
        // m_CurrTypeIndex.
        string typeName = (i == 0)? m_InfoName1[m_CurrTypeIndex]:m_InfoName2[m_CurrTypeIndex];
        string valueString = GetMinigameValueString(i);
     
        // Board 0 sits at x 472, and board 1 sits one background width to its left.
        GUI.BeginGroup(new Rect(472-i*m_MinigameBG.width,721,m_MinigameBG.width,m_MinigameBG.height));
        GUI.DrawTexture(new Rect(0,0,m_MinigameBG.width, m_MinigameBG.height), m_MinigameBG);
        GUI.Label(new Rect(164,11,70,20), valueString, m_TextStyle); 
        GUI.Label(new Rect(25,7,115,30), typeName, m_TextStyle2);
        GUI.EndGroup();
    }
    
    private void ShowResetButton()
    {
        float posX = 472 + m_MinigameBG.width + m_StatusBG.width; 
        
        GUI.BeginGroup(new Rect(posX,721,m_StatusBG.width,m_StatusBG.height));
        if (GUI.Button(new Rect(0,0,m_StatusBG.width,m_StatusBG.height), "Reset", m_ResetBtnStyle))
        {
        
        }
        GUI.EndGroup();
    }
    
    /// <summary>
    /// The format depends on the type and the board; for example, "0000" turns 37.6 into "0038" and
    /// "0.0" turns 3.14 into "3.1". Cases without a format return an empty string.
    /// </summary>
    private string GetMinigameValueString(int i)
    {
        string s = string.Empty;
        float f = ((i == 0)? m_Value1:m_Value2);
        
        if (i == 0)
        {
            switch (m_CurrTypeIndex) 
            {
            case 0:
                // Weight
                s = string.Format("{0:0000}", f);
                break;
            case 1:
                // Balance Weight
                s = string.Format("{0:0000}", f);
                break;
            case 2:
                // Oil
                s = string.Format("{0:0.0}", f);
                break;
            case 3:
                // Connect
                break;
            case 4:
                // Voltage
                s = string.Format("{0:0.0}", f);
                break;
            case 5:
                // Pressure
                s = string.Format("{0:0.0}", f);
                break;
            case 6:
                // Barometer
                s = string.Format("{0:000}", f);
                break;
            }
        }
        else
        {
            switch (m_CurrTypeIndex) 
            {
            case 0:
                // Ladder
                s = string.Format("{0:000}", f);
                break;
            case 1:
                // Car's Hight
                s = string.Format("{0:000}", f);
                break;
            case 2:

                break;
            case 3:
                break;
            case 4:

                break;
            case 5:

                break;
            case 6:
                // Speed
                s = string.Format("{0:000}", f);
                break;
            }
        }
        
        return s;
    }
    
    private void ShowCameraTexture()
    {
        GUI.BeginGroup (new Rect(884,631,m_CamBG.width,m_CamBG.height));
        GUI.DrawTexture(new Rect(0,0,m_CamBG.width, m_CamBG.height), m_CamBG);
        GUI.DrawTexture(new Rect(9,17,120,120), m_CameraTexture);
        GUI.EndGroup();
    }
    
	private void OnGUI () 
    {
        // The transporter branch runs before the null check on g_CarControl below.
        if (m_CurrTypeIndex == 3)   //index = 3, Transporter
        {
            ShowTransportorUI();
        }
        else
        {
            if (CS_CarControl.g_CarControl == null)
                return;
            
            GameObject go = CS_CarControl.g_CarControl.m_Car;
            
            if (go != null)
            {
                CS_CarBase carBase = go.GetComponent<CS_CarBase>();
                // Readouts appear when the car state is positive, or for the bridge type in any
                // state.
                if (carBase.m_CarState > 0 || carBase.m_Type == CS_CarBase.TYPE_BRIDGE)
                {
                    //Minigame info 1
                    if(m_InfoName1[carBase.m_Type-1].Length > 0)
                        ShowMinigameBoard(0);
                    
                    //Minigame info 2
                    if(m_InfoName2[carBase.m_Type-1].Length > 0)
                        ShowMinigameBoard(1);
                    
                    //Minigame screen
                    if (m_CurrTypeIndex == 0 || m_CurrTypeIndex == 1)
                    {
                        m_TextureCam.camera.enabled = true;
                        ShowCameraTexture();
                    }
                    else
                    {
                        m_TextureCam.camera.enabled = false;
                    }
                }
            }
        }
	}
    
    /// <summary>
    /// Moves the texture camera to the transform's position only; its rotation is left unchanged.
    /// </summary>
    public void SetRenderCam(Transform trm)
    {
        m_TextureCam.transform.position = trm.position;
    }
    
    public void SetInfo(int type, float val1, float val2)
    {
        m_CurrTypeIndex = type - 1;
        m_Value1 = val1;
        m_Value2 = val2;
    }
}
