/*
 * Tracks colliders inside a trigger and fills up to m_MaxMatchedTarget slots with cargos whose
 * m_CargoType appears in m_TargetType. HasMatched reports whether any slot is filled.
 * m_EnteredCollider and m_StayShown are parallel lists, added to and removed from at the same
 * index, and m_StayShown makes the stay message print once per collider. Enter, first stay and
 * exit are logged through print.
 */
using UnityEngine;
using System.Collections.Generic;

public class CS_TriggerArea_Cargo : MonoBehaviour {

	public string[]				m_TargetTypeName;
	public int[]    			m_TargetType;
	public int					m_MaxMatchedTarget = 2;
	
	public int[]                m_MatchedTargetIndex;
	public Transform[]			m_MatchedTarget;
	public Collider[]           m_MatchedCollider;
	
	public List<bool>			m_StayShown;
	public List<Collider>		m_EnteredCollider;
	
	
	void Start () {
		
		m_EnteredCollider = new List<Collider>();
		m_StayShown = new List<bool>();
		
		m_TargetTypeName = new string[m_TargetType.Length];
		m_MatchedTarget =  new Transform[m_MaxMatchedTarget];
		m_MatchedCollider = new Collider[m_MaxMatchedTarget];
		m_MatchedTargetIndex = new int[m_MaxMatchedTarget];
		// Only the first two slots are set to -1, so m_MaxMatchedTarget must be at least 2. Any
		// further slots start at 0.
		m_MatchedTargetIndex[0] = -1;
		m_MatchedTargetIndex[1] = -1;
		for(int i=0;i<m_TargetType.Length;i++)
		{
			if(m_TargetType[i] > 0)
				m_TargetTypeName[i] = CS_STATIC.GetTypeName(m_TargetType[i]);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		
	}
	
	void OnTriggerEnter(Collider other) {
		
		
		if(GetIndex(other) < 0)
		{
			m_EnteredCollider.Add(other);
			m_StayShown.Add(false);
			// Only the first empty slot is tried. The break after it means a collider that is not
			// a matching cargo leaves that slot empty and tries no other.
			for(int i=0;i<m_MaxMatchedTarget;i++)
			{
					
				if(m_MatchedTarget[i] == null)
				{
					CS_Cargo cargo = other.transform.GetComponent<CS_Cargo>();
					// The CS_Cargo may sit on the collider's parent instead of the collider
					// itself.
					if(cargo == null && other.transform.parent){
						cargo = other.transform.parent.transform.GetComponent<CS_Cargo>();
					}
					if(cargo)
					{
						for(int j=0;j<m_TargetType.Length;j++)
						{
							// A type listed twice in m_TargetType just writes the same values
							// again.
							if(m_TargetType[j] == cargo.m_CargoType)
							{
								m_MatchedTarget[i] = cargo.transform;
								// The collider's position in m_EnteredCollider at the moment it
								// entered.
								m_MatchedTargetIndex[i] = m_EnteredCollider.Count-1;
								m_MatchedCollider[i] = other;
							}
						}

					}
					break;
				}
			}
		}
		
		print( "Trigger Area - " + other.name + " is Enter" );
		
	}
	void OnTriggerStay(Collider other) {
		
		
		int index = GetIndex(other);
		if(index >= 0 )
		{
			// The flag shares the collider's index, so each collider's stay is printed once until
			// it exits.
			if(!m_StayShown[index])
			{
			print( "Trigger Area - " + other.name + " is Staying in the area" );
			m_StayShown[index] = true;
			}
		}
		
	}
	void OnTriggerExit(Collider other) {
		int index = GetIndex(other);
		if(index >= 0)
		{
			m_EnteredCollider.RemoveAt(index);
			// Removing at the same index keeps m_StayShown in step with m_EnteredCollider.
			m_StayShown.RemoveAt(index);
			for(int i=0;i<m_MatchedCollider.Length;i++)
			{
				if(m_MatchedCollider[i])
				if(m_MatchedCollider[i] == other)
				{
					m_MatchedTargetIndex[i] = -1;
					m_MatchedTarget[i] = null;
					m_MatchedCollider[i] = null;
				}
			}
			
		}
		
		// Logs the parent's name when there is one, since the cargo component may live on the
		// parent.
		print( "Trigger Area - " + (other.transform.parent ? other.transform.parent.name : other.name) + " is Exit" );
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
	/// Returns the slot holding this transform, or -1 when it is in none.
	/// </summary>
	int GetMatchedIndex(Transform other)
	{
		for(int i=0;i<m_MaxMatchedTarget;i++)
		{
			if(other == m_MatchedTarget[i])
			{
				return i;
			}
		}
		return -1;
	}
	
	public bool HasMatched()
	{
		for(int i=0;i<m_MaxMatchedTarget;i++)
		{
				if(m_MatchedTarget[i])
					return true;
		}
		return false;
	}
}
