using UnityEngine;

public class CS_Minigame07 : CS_Minigame {

	void Start () {
		m_Type = 7;
	}
}
