/*
 * Sorts objects inside a trigger area by their root GameObject. Player cars go to m_EnterObject;
 * NPC cars and anything without CS_CarSystem go to m_NPCObject. Raw colliders stay in
 * m_EnteredCollider, so a root is dropped only when its last collider leaves. ReleaseLockedNPC
 * sets the active state of every listed non-player object and its children. Start also configures
 * collisions between layer 9 and other layers and hides the area's meshes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CS_TriggerArea_Danger : MonoBehaviour {

	public List<GameObject>		m_EnterObject;
	public List<GameObject>		m_NPCObject;
	public List<Collider>		m_EnteredCollider;
	public bool _debug = false;
	
	void Start () {
		// Only m_EnterObject is created here. m_NPCObject and m_EnteredCollider are used as they
		// already are.
		m_EnterObject = new List<GameObject>();
		// Layer 9 stops colliding with layers 0 and 10, the ground-check car-collider layer and
		// the pathfind minigame layer, while collisions between 9 and 8 are switched on.
		Physics.IgnoreLayerCollision(0,9);
		Physics.IgnoreLayerCollision(10,9);
		Physics.IgnoreLayerCollision((int)GAMEOBJECT_LAYER.GO_CAR_COLLIDER_CHECKGROUND,9);
		Physics.IgnoreLayerCollision((int)LAYER.PLAYERCAR_PATHFIND_MINIGAME,9);
		Physics.IgnoreLayerCollision(9,8,false);
		ShowGrowArea(false);
	}
	
	void ShowGrowArea(bool b)
	{
		MeshRenderer[] meshes = transform.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer m in meshes)
		{
			m.enabled = b;
		}
	}
	// Update is called once per frame
	void Update () {
	
		// Walks a copy backwards so RemoveAt keeps the remaining indexes valid. This drops player
		// cars destroyed while inside, which compare equal to null.
		GameObject[] gos = m_EnterObject.ToArray();
		for(int i = gos.Length - 1; i >= 0; i--){
			if(gos[i] == null){
				m_EnterObject.RemoveAt(i);
			}
		}
	}
	
	void OnTriggerEnter(Collider collider){
		if(_debug){
			_debug = _debug;
		}
		
		bool find = false;
		// A collider is stored once, even if it enters again without an exit.
		foreach(Collider temp in m_EnteredCollider){
			if(temp == collider){
				find = true;
			}
		}
		
		if(!find){
			m_EnteredCollider.Add(collider);
		}
		
		// A root that is already sorted into either list is not added again.
		foreach(GameObject go in m_EnterObject){
			if(collider.transform.root.gameObject == go){
				return;
			}
		}
		foreach(GameObject go in m_NPCObject){
			if(collider.transform.root.gameObject == go){
				return;
			}
		}
		CS_CarSystem car = collider.transform.root.GetComponent<CS_CarSystem>();
		if(car){
			if(car.m_IsNPC){
				m_NPCObject.Add(collider.transform.root.gameObject);
			}else{
				m_EnterObject.Add(collider.transform.root.gameObject);
			}
		}else{
			// Anything without CS_CarSystem on its root goes to the NPC list.
			m_NPCObject.Add(collider.transform.root.gameObject);
		}
	}
	
	/// <summary>
	/// True when no collider still inside belongs to this root object.
	/// </summary>
	private bool AllCleared(GameObject gameObject){
		
		foreach(Collider c in m_EnteredCollider){
			GameObject compareGo = c.transform.root.gameObject;
			if(compareGo == gameObject){
				return false;
			}
		}
		
		return true;		
	}
	
	void OnTriggerExit(Collider collider){
		
		GameObject del = collider.transform.root.gameObject;
		// The collider is removed before the check, so a root whose last collider just left counts
		// as cleared.
		m_EnteredCollider.Remove(collider);
		
		
		if(AllCleared(del))
		{
			m_EnterObject.Remove(collider.transform.root.gameObject);
			m_NPCObject.Remove(collider.transform.root.gameObject);
		}
		
	}
	
	/// <summary>
	/// Sets children first, recursing through the whole hierarchy, then the object itself through
	/// the legacy active flag.
	/// </summary>
	void SetGameObjectActive(GameObject go,bool flag)
	{
		for(int i=0;i<go.transform.childCount;i++)
		{
			SetGameObjectActive(go.transform.GetChild(i).gameObject,flag);
		}
		go.active = flag;
	}
	
	public void ReleaseLockedNPC(bool flag=true)
	{
		foreach(GameObject go in m_NPCObject)
		{
			if(go)
				SetGameObjectActive(go,flag);
		}
		// Releasing clears the list. Calling with false keeps the objects listed, so a later call
		// can turn them back on.
		if(flag)m_NPCObject.Clear();
	}
}
