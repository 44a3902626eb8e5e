using UnityEngine;

public class CS_CargoLoad : MonoBehaviour {

	public CS_TriggerArea_Dolly m_Area;
	public int m_ID;	//0 for A, 1 for B

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!m_Area)
			return;
		
		if(m_Area.m_MatchedTarget)
		{			
			// Only the player's car can load here.
			if(m_Area.m_MatchedTarget.m_Driver == CS_CarControl.g_CarControl.m_Car.transform)
			{
				if(Input.GetKeyUp("space"))
				{
					// When the dolly refuses the cargo, the key press does nothing.
					if(m_Area.m_MatchedTarget.CreateCargo(CS_Cargo.CargoType.TYPE1))
					{
						CS_Cargo c = m_Area.m_MatchedTarget.m_Cargo.GetComponent<CS_Cargo>();
						c.m_LogistcType = CS_Cargo.LogistcType.TO_GATE;
						c.m_From = m_ID;	
						// Every cargo loaded here is bound for center 2.
						c.m_To = 2;			//Default Center B
					}
				}
			}
			else
			{
				print(m_Area.m_MatchedTarget.m_Driver.name + " " + CS_CarControl.g_CarControl.m_Car.transform.name);
			}

		}
	}
}
