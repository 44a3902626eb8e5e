/*
 * Draws a control tip texture for the vehicle the player is driving, near the top right of the
 * screen, outside tutorials. Start loads the textures from Resources. Each slot index is mapped to
 * a car type by GetTypeByIndex and to a file code by GetName, and GetTexture later reads them back
 * in the same index order. The oil pumper also gets a second texture, shown once its attached
 * machine goes past state 2.
 */
using UnityEngine;

public class CS_ControlTips : MonoBehaviour
{
    public Texture[] m_TipsTex;
	public Texture[] m_TipsTexMachine;

	/// <summary>
	/// Only the oil pumper has a machine-stage texture; other types return null, which OnGUI treats
	/// as nothing to draw.
	/// </summary>
	Texture GetMachineTexture(int carType)
	{
		switch(carType)
		{
		case CS_CarBase.TYPE_OILPUMPER:
			return m_TipsTexMachine[0];
		default:
			break;
		}
		
		return null;
	}

    void Start()
    {
        InitTextures();
    }

    void InitTextures()
    {
        string strLanguage = "English/";

        string strTutorial = "Tutorial/";
        string strFullPath = strTutorial + strLanguage;

        // Example: i = 2 maps to TYPE_OILPUMPER and code 05Oil, loading
        // Tutorial/English/ui_ControlTips_05Oil and its _2 variant.
        for (int i = 0; i < m_TipsTex.Length; i++)
        {
            int carType = GetTypeByIndex(i);
            string str = strFullPath + "ui_ControlTips_" + GetName(carType);
            m_TipsTex[i] = Resources.Load(str) as Texture;
            if (carType == CS_CarBase.TYPE_OILPUMPER)
            {
                m_TipsTexMachine[0] = Resources.Load(str + "_2") as Texture;
            }
        }
    }
    

    int GetTypeByIndex(int i)
    {
        switch (i)
        {
            case 0: return CS_CarBase.TYPE_LOADER;
            case 1: return CS_CarBase.TYPE_TRANSPORTER;
            case 2: return CS_CarBase.TYPE_OILPUMPER;
            case 3: return CS_CarBase.TYPE_CATER;
            case 4: return CS_CarBase.TYPE_PUSHBACK;
            case 5: return CS_CarBase.TYPE_BRIDGE;
            case 6: return CS_CarBase.TYPE_DEICER;
        }
        // Indexes past 6 fall back to the pushback type and so load its texture again.
        return CS_CarBase.TYPE_PUSHBACK;
    }
    
    string GetName(int carType)
    {
        switch (carType)
        {
            case CS_CarBase.TYPE_PUSHBACK: return "01PT";
            case CS_CarBase.TYPE_BRIDGE: return "02JB";
            case CS_CarBase.TYPE_LOADER: return "03CL";
            case CS_CarBase.TYPE_TRANSPORTER: return "04CPT";
            case CS_CarBase.TYPE_OILPUMPER: return "05Oil";
            case CS_CarBase.TYPE_CATER: return "06FD";
			case CS_CarBase.TYPE_DEICER: return "07DI";
            default : return "01PT";
        }
    }
    
    /// <summary>
    /// These slot numbers must match GetTypeByIndex; for example, pushback is slot 4 in both.
    /// </summary>
    Texture GetTexture(int carType)
    {
        switch (carType)
        {
            case CS_CarBase.TYPE_PUSHBACK: return m_TipsTex[4]; // 푸시백
            case CS_CarBase.TYPE_BRIDGE: return m_TipsTex[5]; //Jet bridge
			case CS_CarBase.TYPE_LOADER: return m_TipsTex[0]; //카고로더
			case CS_CarBase.TYPE_TRANSPORTER: return m_TipsTex[1]; //cpt Cart
			case CS_CarBase.TYPE_OILPUMPER: return m_TipsTex[2]; //원유보급차
			case CS_CarBase.TYPE_CATER: return m_TipsTex[3]; //기내식 및 음료수트럭
			case CS_CarBase.TYPE_DEICER: return m_TipsTex[6]; // 디싱
        }
        return null;
    }

    void OnGUI()
    {
        if (CS_CarControl.g_CarControl == null)
            return;
        if (CS_CarControl.g_CarControl.m_Car == null)
            return;

        if (CS_GameData.g_TutorialLv > 0)
            return;

        CS_CarBase car = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarBase>();
        Texture tex = GetTexture(car.m_Type);
        // No tip is shown while a pushback is attached.
        if (car.m_Type == CS_CarBase.TYPE_PUSHBACK && car.m_CarState == CS_CarBase.CAR_STATE_ATTACH)
            tex = null;

		if(car.m_Type == CS_CarBase.TYPE_OILPUMPER && car.m_CarState ==  CS_CarBase.CAR_STATE_ATTACH)
		{
			CS_MachineControl05 machine = car.GetComponent<CS_MachineControl05>();	
			if(machine.m_MachineState > 2)
				tex = GetMachineTexture(CS_CarBase.TYPE_OILPUMPER);
		}

        if (tex)
        {
            // The x position leaves one texture width of margin at the right edge: on a 1280 px
            // wide screen, a 200 px texture is drawn from 880 to 1080.
            GUI.DrawTexture(new Rect(Screen.width - tex.width * 2, 28, tex.width, tex.height), tex);
        }
    }
}
