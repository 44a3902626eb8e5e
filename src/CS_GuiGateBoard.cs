/*
 * Draws up to four gate panels that slide in at the upper right of the screen, each listing the
 * tasks of the airplane connected to one gate, using Unity's immediate-mode GUI. Init must run
 * before any OnGUI call, because it builds the styles, the four-slot arrays and the rects that
 * every other method indexes. AddGate and ReleaseGate fill or clear a slot in m_Gates, register or
 * unregister the gate with the cargo centers and the car-switching GUI, and then reorder
 * m_GateOrder. Each OnGUI frame walks the display order, stacks each board under the previous
 * board's current rect, and eases that rect toward its target before drawing it.
 */
using UnityEngine;
using System.Xml;

public class CS_GuiGateBoard : MonoBehaviour 
{
    public Texture2D[] m_GateButtonTex;
    public Texture2D[] m_GateStatusTex;
    public Texture2D[] m_TaskLightTex;
    public Texture2D[] m_OddEvenTex;
    
    public Texture2D m_TitleTex;
    public Texture2D m_MaxMinBtn;
    public Font m_DigiFont;
    public Font m_ButtonFont;
    public Font m_NormalFont;
    
    public GUIStyle m_ButtonStyle;
    public GUIStyle m_TitleStyle;
    public GUIStyle m_TimerStyle;
    public GUIStyle m_YelloStyle;
    public GUIStyle m_NormalStyle;
    public GUIStyle m_MaxMinBtnStyle;
    
    public CS_CargoCenter[] m_CargoCenters;
    public CS_Gate[] m_Gates;
    
    public Rect m_FirstBoardRect;
    /// <summary>
    /// Where each board is drawn this frame; OnGUI moves it toward m_TargetBoardRect so boards
    /// slide rather than jump.
    /// </summary>
    public Rect[] m_CurrBoardRect;
    /// <summary>
    /// Where each board is heading: x is off-screen for an empty slot, and height follows the task
    /// count, or is 40 when minimized.
    /// </summary>
    public Rect[] m_TargetBoardRect;
    
    /// <summary>
    /// m_GateOrder[slot] is that slot's display position, top to bottom; GetIndexByOrder maps a
    /// position back to its slot.
    /// </summary>
    public int[] m_GateOrder;
    public int m_GateCount;
    /// <summary>
    /// Holds the connected airplane's mission state, which ShowGateBoard uses as an index into
    /// m_GateStatusTex, so it must stay within that array.
    /// </summary>
    public int[] m_GateStatus; //G1-G4
    
    /// <summary>
    /// Localized column headers loaded in Init; ShowGateBoard reads entries 0 to 2, so the language
    /// data needs at least three.
    /// </summary>
    public string[] m_Title;
   
    private bool[] m_Min;
    /// <summary>
    /// False while locked; it disables only the gate button, not the minimize button.
    /// </summary>
    private bool m_ShowGUI;
    
    public void Init()
    {
        m_ButtonStyle.normal.background = m_GateButtonTex[0];
        m_ButtonStyle.normal.textColor = Color.yellow;
        m_ButtonStyle.active.background = m_GateButtonTex[1];
        m_ButtonStyle.active.textColor = Color.yellow;
        m_ButtonStyle.alignment = TextAnchor.MiddleCenter;
        m_ButtonStyle.font = m_ButtonFont;
        m_ButtonStyle.fontStyle = FontStyle.Bold;
        m_ButtonStyle.fontSize = 20;
        
        m_TitleStyle.font = m_DigiFont;
        m_TitleStyle.normal.textColor = Color.black;
        m_TitleStyle.alignment = TextAnchor.MiddleLeft;
        m_TitleStyle.fontStyle = FontStyle.Bold;
        
        m_TimerStyle.font = m_DigiFont;
        m_TimerStyle.normal.textColor = Color.green;
        m_TimerStyle.alignment = TextAnchor.MiddleCenter;
        m_TimerStyle.fontStyle = FontStyle.Bold;
        
        m_YelloStyle.font = m_DigiFont;
        m_YelloStyle.normal.textColor = Color.yellow;
        m_YelloStyle.alignment = TextAnchor.MiddleLeft;
        m_YelloStyle.fontStyle = FontStyle.Bold;
        
        m_NormalStyle.font = m_DigiFont;
        m_NormalStyle.normal.textColor = Color.white;
        m_NormalStyle.alignment = TextAnchor.MiddleLeft;
        m_NormalStyle.fontStyle = FontStyle.Bold;
        
        // Built fresh here, while the other styles are edited in place as assigned to the
        // component.
        m_MaxMinBtnStyle = new GUIStyle();
        m_MaxMinBtnStyle.normal.background = m_MaxMinBtn;
        m_MaxMinBtnStyle.normal.textColor = Color.white;
        m_MaxMinBtnStyle.active.textColor = Color.white;
        m_MaxMinBtnStyle.hover.textColor = Color.white;
        m_MaxMinBtnStyle.active.background = m_MaxMinBtn;
        m_MaxMinBtnStyle.hover.background = m_MaxMinBtn;
        m_MaxMinBtnStyle.font = m_DigiFont;
        m_MaxMinBtnStyle.alignment = TextAnchor.MiddleCenter;
        m_MaxMinBtnStyle.fontStyle = FontStyle.Bold;
            
        m_CurrBoardRect = new Rect[4];
        m_TargetBoardRect = new Rect[4];

        // The board has a fixed four slots: these arrays are length 4 and the loops below use a
        // literal 4.
        m_Gates = new CS_Gate[4];
        m_GateOrder = new int[4];
        m_Min = new bool[4];
        m_GateStatus = new int[4];
                      
        //Find Language Data
        XmlNodeList titleList = CS_GameData.FindLanuageNodeList("/gamemain/gateboard");
        
        m_Title = new string[titleList.Count];
        for (int i = 0; i < titleList.Count; i++)
        {
            m_Title[i] = titleList[i].FirstChild.Value;
        }
        
        // The first board is right-aligned to the screen edge at y 30; for example, a 1280-wide
        // screen and a 250-wide title texture give x 1030.
        m_FirstBoardRect = new Rect(Screen.width - m_TitleTex.width, 30, m_TitleTex.width, 100);
        for (int i = 0; i < 4; i++)
        {
            // Current rects start at x Screen.width, just past the right edge, so each board
            // slides in; targets are stacked 100 px apart.
            m_CurrBoardRect[i] = new Rect(Screen.width, 30 + i*100, m_TitleTex.width, 100);
            m_TargetBoardRect[i] = new Rect(Screen.width - m_TitleTex.width, 30 + i*100, m_TitleTex.width, 100);
            m_GateOrder[i] = i;
            m_GateStatus[i] = 0;
        }
        
        // Skipping the layout pass is valid here because only GUI calls with explicit rects are
        // used.
        useGUILayout = false;
        
        m_ShowGUI = true;
    }
    
    /// <summary>
    /// Sets only the target height; OnGUI brings the current rect to it gradually. Restoring
    /// recomputes the height from the task count.
    /// </summary>
    private void MinimizeBoard(int index, bool flag)
    {
        m_Min[index] = flag;
        
        if (!m_Min[index])
        {
            UpdateRectHeight(index);
        }
        else
        {
            m_TargetBoardRect[index].height = 40.0f;
        }
    }
    
    private void ShowGateBoard(int index)
    {
        // Everything below is drawn in coordinates local to this slot's current rect.
        GUI.BeginGroup(m_CurrBoardRect[index]);
        
        string gateName = string.Empty;
        string gateStatus = string.Empty;
        string gateTimer = string.Empty;
        // Row buffers hold seven entries, so show_count must stay at most seven.
        string[] gateTaskName = new string[7];
        string[] gateTaskPersent = new string[7];
        bool[] gateTaskComplete = new bool[7];
        int[] gateTaskPersentValue = new int[7];
           
        int show_count = 0;
        
        if (m_Gates[index] != null)
        {
            gateName = "G" + m_Gates[index].m_GateID;
            gateStatus = m_Gates[index].m_ConnectedAirplane.GetStateString();
            gateTimer = m_Gates[index].GetTimeString();

            int j = 0;
            m_GateStatus[index] = m_Gates[index].m_ConnectedAirplane.m_MissionState;
            // j tracks the task index alongside the foreach; a task gets a row only when its
            // value, truncated to int, is positive.
            foreach (float task in m_Gates[index].m_ConnectedAirplane.m_TasksList.m_Tasks)
            {
                int c = (int)task;
                if (c > 0)
                {
                    // CARGO_L or UNLOAD_L is skipped when the task just before it is also active,
                    // so the pair shows as one row; j is still incremented before continue to keep
                    // the index aligned.
                    if (j == CS_Task.CARGO_L || j == CS_Task.UNLOAD_L)
                    {
                        if (m_Gates[index].m_ConnectedAirplane.m_TasksList.m_Tasks[j - 1] > 0) 
                        {
                            j++;
                            continue;
                        }
                    }
                    
                    gateTaskName[show_count] = m_Gates[index].m_ConnectedAirplane.m_TasksList.GetTaskName(j);
                    gateTaskPersent[show_count] = m_Gates[index].m_ConnectedAirplane.m_TasksList.GetTaskPersentString(j);
                    gateTaskComplete[show_count] = m_Gates[index].m_ConnectedAirplane.m_TasksList.GetTaskCompleted(j);
                    gateTaskPersentValue[show_count] = m_Gates[index].m_ConnectedAirplane.m_TasksList.GetTaskPersent(j);
                    
                    show_count++;
                }
                j++;
            }
        }
        
        //Background
        DrawTexture(0,0,m_TitleTex);
        
        // The lock applies only to the gate button; enabled is restored right after it.
        GUI.enabled = m_ShowGUI;
        
        if (GUI.Button(new Rect(0,0,m_GateButtonTex[0].width,m_GateButtonTex[0].height), gateName, m_ButtonStyle))
        {
            CS_SoundManager.g_SoundManager.m_Click.Play();
            
            CS_CameraControl.g_CameraControl.SetGateView(m_Gates[index].m_GateView);
        }
        
        GUI.enabled = true;

        //Gate Status
        DrawTexture(65,18,m_GateStatusTex[m_GateStatus[index]]);
        
        //Gate Name and Status
        GUI.Label(new Rect(93,20,95,17), gateStatus, m_TitleStyle); 
        
        // Stripe count is the header row plus the task rows, with a minimum of two: 3 tasks give 4
        // stripes, while 0 or 1 task give 2.
        int tasklistheight = (show_count >= 2)? show_count+1:2;
        //Tasklist background
        for (int i = 0; i < tasklistheight; i++)
        {
            // Stripes alternate between textures 0 and 1; only the first row carries the column
            // headers.
            DrawTexture(0,40+i*20,m_OddEvenTex[i % 2]);
                 
            if (i == 0)
            {
                GUI.Label(new Rect(3,40,238,15), m_Title[0], m_YelloStyle);
                GUI.Label(new Rect(65,40,238,15), m_Title[1], m_YelloStyle);
                GUI.Label(new Rect(169,40,238,15), m_Title[2], m_YelloStyle);
            }
        }
       
        //Task list
        for (int i = 0; i < show_count; i++)
        {
            // Tasks strictly between 0 and 100 percent get highlight texture 2 over their stripe.
            if (gateTaskPersentValue[i] > 0 && gateTaskPersentValue[i] < 100) 
            {
                DrawTexture(0,60+i*20,m_OddEvenTex[2]);
            }
            
            //task complete status
            DrawTexture(22,60+i*20,gateTaskComplete[i] ? m_TaskLightTex[1]:m_TaskLightTex[0]);
            
            //task name
            GUI.Label(new Rect(65,60+i*20,238,15), gateTaskName[i], m_NormalStyle);
         
            //task percentage
            GUI.Label(new Rect(185,60+i*20,238,15), gateTaskPersent[i], m_NormalStyle);   
        }
        
        //max/min button
        string minimizeText = "-";
        if (m_Min[index])
            minimizeText = "+";
        if (GUI.Button(new Rect(221,20,m_MaxMinBtn.width,m_MaxMinBtn.height), minimizeText, m_MaxMinBtnStyle))
        {
            // The flag is toggled here and then passed on, so MinimizeBoard writes the same value
            // back and updates the target height.
            m_Min[index] = !m_Min[index];
            MinimizeBoard(index, m_Min[index]);
        }
        GUI.EndGroup();
    }
    /// <summary>
    /// Places r2 directly under r1 and returns the changed copy, since Rect is a struct.
    /// </summary>
    private Rect UpdateRectY(Rect r1, Rect r2)
    {
        r2.y = r1.y + r1.height;
        return r2;
    }
    
    /// <summary>
    /// Reverse lookup from display position to slot; a negative or unmatched position falls back to
    /// slot 0.
    /// </summary>
    private int GetIndexByOrder(int order)
    {
        if (order < 0)
            return 0;
        
        for (int i = 0; i < 4; i++)
        {
            if (m_GateOrder[i] == order)
                return i;
        }
        return 0;
    }
    
    /// <summary>
    /// A 100 px board fits two task rows, and each extra task adds 20 px; for example, a task count
    /// of 5 gives 160.
    /// </summary>
    private void UpdateRectHeight(int i)
    {
        if (m_Gates[i] == null)
        {
            m_TargetBoardRect[i].height = 100.0f;
        }
        else
        {
            CS_Task taskList = m_Gates[i].m_ConnectedAirplane.m_TasksList;
            int taskCount = taskList.m_TaskCount;
            if (taskCount > 2)
            {
                m_TargetBoardRect[i].height = 100.0f + (taskCount - 2) * 20.0f;
                print(m_Gates[i] + " " + m_TargetBoardRect[i]);
            }
            else
            {
                m_TargetBoardRect[i].height = 100.0f;
            }
        }
    }
    
    /// <summary>
    /// For each display position whose slot is empty, swaps order values with each later position
    /// in turn, carrying the empty slot to the bottom while the later slots move up one; order
    /// {0,1,2,3} with slot 0 empty becomes {3,0,1,2}.
    /// </summary>
    private void SortGateOrder()
    {
        for (int i = 0; i < 4; i++)
        {
            int index = GetIndexByOrder(i);
            if (m_Gates[index] == null)
            {
                for (int j = i + 1; j < 4; j++)
                {
                    int otherIndex = GetIndexByOrder(j);
                    
                    int t = m_GateOrder[index];
                    m_GateOrder[index] = m_GateOrder[otherIndex];
                    m_GateOrder[otherIndex] = t;
                }
            }
        }
    }
    
    private void OnGUI()
    {
        for (int i = 0; i < 4; i++)
        {
            int show_index = GetIndexByOrder(i);

            // Each board's target y is taken from the previous board's current rect, so a board
            // that is resizing or sliding pulls the ones below it along smoothly.
            if (i > 0)
            {
                int previous_index = GetIndexByOrder(i-1);
                m_TargetBoardRect[show_index] = UpdateRectY(m_CurrBoardRect[previous_index], m_TargetBoardRect[show_index]);
            }
            else
            {
                m_TargetBoardRect[show_index] = new Rect(m_FirstBoardRect.x, m_FirstBoardRect.y, m_TargetBoardRect[show_index].width, m_TargetBoardRect[show_index].height);
            }
            
            if (m_Gates[show_index] == null)
            {
                // An empty slot targets the right screen edge, so its board slides out of view.
                m_TargetBoardRect[show_index].x = Screen.width;
            }
            else
            {
                m_TargetBoardRect[show_index].x = m_FirstBoardRect.x;
            }
            
            // Moves the current rect toward the target on each call, using speed 2.0.
            m_CurrBoardRect[show_index] = iTween.RectUpdate(m_CurrBoardRect[show_index], m_TargetBoardRect[show_index], 2.0f);
            
            ShowGateBoard(show_index);
        }
    }
    
    private void DrawTexture(int x, int y, Texture2D tex)
    {
        GUI.DrawTexture(new Rect(x,y,tex.width,tex.height), tex);
    }
    
    public void AddGate(CS_Gate gate)
    {
        for (int i = 0; i < m_Gates.Length; i++) 
        {
            // Unity object truthiness: an occupied slot is skipped, so the gate takes the first
            // free slot.
            if (m_Gates[i])
                continue;

            m_Gates[i] = gate;
            
            // Slots 2 and 3 start minimized; slots 0 and 1 open at a height sized to their tasks.
            if (i >= 2)
            {
                MinimizeBoard(i, true);
            }
            else
            {
                UpdateRectHeight(i);
            }
            
            m_GateCount++;
            
            //Cargo center page
            AddGateToCargoCenter(gate);
            
            //Change Car's Camera 
            CS_GuiManager.g_GuiManager.m_GuiChangeCar.AddCar(gate.m_Car02.transform);
            
            break;
        }
        
        // Runs even when no slot was free.
        SortGateOrder();
    }
    
    /// <summary>
    /// Acts only on the first slot whose gate ID matches; it also lowers
    /// CS_GameData.g_PlayerGateUsed.
    /// </summary>
    public void ReleaseGate(int id)
    {
        for (int i = 0; i < m_Gates.Length; i++)
        {
            if (m_Gates[i])
            {
                if(m_Gates[i].m_GateID == id)
                {
                    RemoveGateFromCargoCenter(m_Gates[i]);    
                    //Change Car's Camera 
                    CS_GuiManager.g_GuiManager.m_GuiChangeCar.RemoveCar(m_Gates[i].m_Car02.transform);
                    
                    m_Gates[i] = null;
                    m_GateCount--;
                    CS_GameData.g_PlayerGateUsed--;
                    break;
                }
            }
        }
        
        // Moves the cleared slot to the bottom of the order; OnGUI then slides its board
        // off-screen.
        SortGateOrder();
    }
    
    public void AddGateToCargoCenter(CS_Gate gate)
    {
        for (int i = 0; i < m_CargoCenters.Length; i++) 
        {
            m_CargoCenters[i].AddPage(gate);
        }
    }
    
    public void RemoveGateFromCargoCenter(CS_Gate gate)
    {
        for (int i = 0; i < m_CargoCenters.Length; i++) 
        {
            m_CargoCenters[i].RemovePage(gate);
        }
    }
    
    /// <summary>
    /// Returns the first free slot index, or -1 when all slots are occupied.
    /// </summary>
    public int GetEnabledGate()
    {
        for (int i = 0; i < m_Gates.Length; i++) 
        {
            if (m_Gates[i])
                continue;
            
            return i;
        }
        
        return -1;
    }

    public void LockGUI(bool islock)
    {
        m_ShowGUI = !islock;
    }
}
