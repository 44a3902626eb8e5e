using UnityEngine;

public class CS_Minigame05 : CS_Minigame {

	public CS_MachineControl05	m_Machine;

	void Start () {
		m_Type = 5;
	}
}
