using UnityEngine;

public class CS_NPCCarManager : MonoBehaviour {

	public CS_CarNPC[] m_Cars;

	// sets every ground car that is not on its path out along it again
	public void Run(){
		foreach(CS_CarNPC car in m_Cars){
			if(!car.m_IsRunning){
				car.Init();
			}
		}
	}
}
