/*
 * Keeps a running list of the non-terrain bodies this object is touching, as parallel lists of
 * collisions and game objects. Entries are added when contact begins and removed by game object
 * when it ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class CS_Collision : MonoBehaviour {
	
	public List<GameObject> m_CollidedGO;			
	public List<Collision> m_CollidedObjects;
	
	void OnCollisionEnter(Collision collision)
	{			
		if(collision.gameObject.GetComponent<Terrain>() != null)
		{
			return;
		}
	
		
		if(m_CollidedObjects == null)
			return;
		
		m_CollidedObjects.Add(collision);
		m_CollidedGO.Add(collision.gameObject);
	}
	
	void OnCollisionExit(Collision collision)
	{
		Collision[] collisions = m_CollidedObjects.ToArray();
		
		// Walks a snapshot backwards, so RemoveAt on the live lists never shifts an index that is
		// still to be visited.
		for(int i = collisions.Length - 1 ; i >= 0; i--)
		{
			if(collisions[i] == null)
			{
				m_CollidedObjects.RemoveAt(i);
				continue;
			}
			if(collision.gameObject == collisions[i].gameObject)
			{
				m_CollidedObjects.RemoveAt(i);
				m_CollidedGO.RemoveAt(i);
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		
		m_CollidedObjects = new List<Collision>();
		m_CollidedGO = new List<GameObject>();
		
	}
}
