/*
 * Holds references to the scene's GUI components and exposes them through the static g_GuiManager.
 * Awake also runs the gate board's Init, and each Update shows or hides the result screen from its
 * own flag. LockGUIs passes one lock state to the top bar, car changer, speed board and gate
 * board.
 */
using UnityEngine;

public class CS_GuiManager : MonoBehaviour 
{
    public static CS_GuiManager g_GuiManager;
    public CS_GuiTopBar	m_GuiTopBar;
    public CS_GuiChangeCar m_GuiChangeCar;
    public CS_GUIMap m_GuiMap;
    public CS_GuiSpeedBoard m_GuiSpeedBoard;
    public CS_GuiResult m_GuiResult;
    public CS_GuiGateBoard m_GuiGateBoard;

    private void Awake()
    {
        g_GuiManager = transform.GetComponent<CS_GuiManager>();
        m_GuiGateBoard.Init();
    }
    
    private void Update()
    {
        ResultDisplayHandle();
    }
    
    //Check the car mode to decide which GUI should be display 
    private void SpeedBoardDisplayHandle()
    {
        // The speed board is hidden while the game is paused or the board is locked, when there is
        // no car, or when the car state is positive.
        if (CS_GameData.g_GamePause || m_GuiSpeedBoard.m_LockGUI)
        {
            m_GuiSpeedBoard.enabled = false;
        }
        else
        {
            if (CS_CarControl.g_CarControl.m_Car == null)
            {
                m_GuiSpeedBoard.enabled = false;
                return; 
            }
            
            CS_CarBase carBase = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarBase>();
            
            if (carBase.GetCarState() > 0)
            {
                m_GuiSpeedBoard.enabled = false;
            }
            else
            {
                m_GuiSpeedBoard.enabled = true;
            }
        }
    }
    
    //Set GUI result enabled in each frame
    private void ResultDisplayHandle()
    {
        // A disabled MonoBehaviour gets no OnGUI calls, so this shows or hides the result screen
        // by its own m_ShowGUI flag.
        m_GuiResult.enabled = m_GuiResult.m_ShowGUI ? true:false;
    }
    
    public void LockGUIs(bool isLock)
    {
        m_GuiTopBar.LockGUI(isLock);
        // At tutorial level 3, unlocking still calls the car changer with true and the transporter
        // type.
        if (CS_GameData.g_TutorialLv == 3 && !isLock) {
            m_GuiChangeCar.LockGUI(true, CS_CarBase.TYPE_TRANSPORTER);
        }
        else{
            m_GuiChangeCar.LockGUI(isLock);
        }
        m_GuiSpeedBoard.LockGUI(isLock);
        m_GuiGateBoard.LockGUI(isLock);
    }
}
