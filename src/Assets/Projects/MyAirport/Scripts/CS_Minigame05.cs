using UnityEngine;

public class CS_Minigame05 : CS_Minigame {

	public CS_MachineControl05	m_Machine;

	public CS_Airplane m_Airplane;

	// the airplane that this trigger serves, when it is placed at a gate
	public void Init () {
		m_Airplane = transform.parent.GetComponent<CS_Airplane>();
	}

	void Start () {
		m_Type = 5;
	}
}
