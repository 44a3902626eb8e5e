using UnityEngine;

public class CS_ControlTips : MonoBehaviour
{
    public Texture[] m_TipsTex;
	public Texture[] m_TipsTexMachine;

	Texture GetMachineTexture(int carType)
	{
		switch(carType)
		{
		case 5:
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

        for (int i = 0; i < m_TipsTex.Length; i++)
        {
            int carType = GetTypeByIndex(i);
            string str = strFullPath + "ui_ControlTips_" + GetName(carType);
            m_TipsTex[i] = Resources.Load(str) as Texture;
            if (carType == 5)
            {
                m_TipsTexMachine[0] = Resources.Load(str + "_2") as Texture;
            }
        }
    }
    

    int GetTypeByIndex(int i)
    {
        switch (i)
        {
            case 0: return 3;
            case 1: return 4;
            case 2: return 5;
            case 3: return 6;
            case 4: return 1;
            case 5: return 2;
            case 6: return 7;
        }
        return 1;
    }
    
    string GetName(int carType)
    {
        switch (carType)
        {
            case 1: return "01PT";
            case 2: return "02JB";
            case 3: return "03CL";
            case 4: return "04CPT";
            case 5: return "05Oil";
            case 6: return "06FD";
			case 7: return "07DI";
            default : return "01PT";
        }
    }
    
    Texture GetTexture(int carType)
    {
        switch (carType)
        {
            case 1: return m_TipsTex[4]; // 푸시백
            case 2: return m_TipsTex[5]; //Jet bridge
			case 3: return m_TipsTex[0]; //카고로더
			case 4: return m_TipsTex[1]; //cpt Cart
			case 5: return m_TipsTex[2]; //원유보급차
			case 6: return m_TipsTex[3]; //기내식 및 음료수트럭
			case 7: return m_TipsTex[6]; // 디싱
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

        CS_CarBase goCar = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarBase>();
        int i = goCar.m_Type;
        Texture tex = GetTexture(i);
        if (goCar.m_Type == 1 && goCar.m_CarState == 1)
            tex = null;

		if(goCar.m_Type == 5 && goCar.m_CarState ==  1)
		{
			CS_MachineControl05 machine = goCar.GetComponent<CS_MachineControl05>();	
			if(machine.m_MachineState > 2)
				tex = GetMachineTexture(5);
		}

        if (tex)
        {
            GUI.DrawTexture(new Rect(Screen.width - tex.width * 2, 28, tex.width, tex.height), tex);
        }
    }
}
