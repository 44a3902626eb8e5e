using UnityEngine;

public class CS_Minigame06 : CS_Minigame {

	public CS_MachineControl06	m_Machine;

	void Start () {
		m_Type = 6;
	}
}
