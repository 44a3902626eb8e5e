/*
 * Tracks colliders inside a trigger and binds at most one car whose CS_CarSystem type equals
 * m_TargetType. On binding it calls ConnectObject on a CS_Airplane on the parent, if there is one.
 * When any collider of the bound car leaves, it clears the match and calls DisconnectObject.
 * m_EnteredCollider lists every non-terrain collider inside, and GetIndex searches it by
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class CS_TriggerArea : MonoBehaviour {

	public string 				m_TargetTypeName;
	public int    				m_TargetType;
	
	public int                  m_MatchedTargetIndex;
	public Collider             m_MatchedCollider;
	public GameObject           m_MathedGameObject;
	public CS_CarSystem			m_MatchedTarget;
	public List<Collider>		m_EnteredCollider;
	
	
	void Start () {
		m_MatchedTargetIndex = -1;
		m_EnteredCollider = new List<Collider>();
		// A type of 0 or less leaves m_TargetTypeName as set in the inspector.
		if(m_TargetType > 0)
			m_TargetTypeName = CS_STATIC.GetTypeName(m_TargetType);
	}
	
	void OnTriggerEnter(Collider other) {
		
		// Terrain is never recorded, and its collision with this trigger is turned off by
		// IsTerrain.
		if(IsTerrain(other))return;
		
		if(GetIndex(other) < 0)
		{
			m_EnteredCollider.Add(other);
			// Once a car is bound, later matching cars are recorded as entered but not bound.
			if(m_MatchedTarget == null)
			{
				// Looking at the root lets a collider on any child part of a car identify the car.
				CS_CarSystem car = other.transform.root.GetComponent<CS_CarSystem>();
				if(car)
				{
					if(car.m_Type == m_TargetType)
					{
						m_MatchedTarget = car;
						m_MatchedTargetIndex = m_EnteredCollider.Count-1;
						m_MatchedCollider = other;
						m_MathedGameObject= car.gameObject;
						CS_Airplane plane = transform.parent.GetComponent<CS_Airplane>();
						if(plane)
						{
							plane.ConnectObject(m_MathedGameObject);
						}
					}
				}
			}
		}
		
	}
	
	void OnTriggerExit(Collider other) {
		int index = GetIndex(other);
		if(index >= 0)
		{
			m_EnteredCollider.RemoveAt(index);
			// Matching by root means the car counts as gone as soon as any one of its colliders
			// leaves. Its other colliders are then removed from the list so they cannot linger.
			if(m_MatchedCollider)
			if(other == m_MatchedCollider || other.transform.root.gameObject == m_MatchedCollider.transform.root.gameObject)
			{
				Collider[] cols = m_EnteredCollider.ToArray();
				for(int i=0;i<cols.Length;i++)
				{
					if( cols[i].transform.root.gameObject == m_MatchedCollider.transform.root.gameObject)
					{
						m_EnteredCollider.Remove(cols[i]);
					}

				}
				m_MatchedTargetIndex = -1;
				m_MatchedTarget = null;
				m_MatchedCollider = null;
				//Disconnect
				CS_Airplane plane = transform.parent.GetComponent<CS_Airplane>();
				if(plane)
				{
					// m_MathedGameObject is cleared only after this call, which still needs it.
					plane.DisconnectObject(m_MathedGameObject);
				}
				m_MathedGameObject = null;
			}

		}
	}
	
	int GetIndex(Collider other)
	{
		for(int i=0;i<m_EnteredCollider.Count;i++)
		{
			if(m_EnteredCollider[i] == other)
			{
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Physics.IgnoreCollision stops further contact between the terrain's collider and this
	/// trigger.
	/// </summary>
	bool IsTerrain(Collider other)
	{
		if(other.GetComponent<Terrain>()!=null)
		{
			Physics.IgnoreCollision(other.GetComponent<Terrain>().collider,collider);
			return true;
		}
		return false;
	}
}
