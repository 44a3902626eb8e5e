/*
 * Builds an ordered list of waypoint transforms for an NPC by walking a graph of CS_NPCPoint nodes
 * fetched from m_Paths. Init runs once, from Start or lazily from GetPoints, and picks the walk by
 * m_PathType. Car paths start at each listed ID and follow single-link chains. Airplane paths
 * start at startPointGate and follow links until a node has none.
 */
using UnityEngine;
using System.Collections.Generic;

public enum PathType
{
	CAR, AIRPLANE
}

public class CS_NPCPath : MonoBehaviour
{
	public CS_TransformPath m_Paths;
	public PathType m_PathType;
	public int[]		 m_PointIDs;
	public List<Transform> m_Points;
	bool inited;
	public int startPointGate;
	public int targetGate;
	// Use this for initialization
	void Start ()
	{
		Init();
	}

	public void Init()
	{
		if(inited)
			return;
		if(m_Paths == null) // this car does not exit.
			return;
		m_Points = new List<Transform>();
		switch(m_PathType)
		{
			case PathType.CAR:
				if(m_PointIDs.Length == 0) {
					Debug.LogError("car path MUST set path ids");
					return;
				}
				FindCarPath();
				break;
			case PathType.AIRPLANE:
				FindAirplanePath(targetGate);
				break;
		}
		// Only set on a completed build, so the early returns above leave it false and a later
		// Init call tries again.
		inited = true;
	}

	void FindAirplanePath(int toGate)
	{
		m_Points.Clear();
		targetGate = toGate;
		CS_NPCPoint dPoint = m_Paths.GetPointByID(startPointGate);
		m_Points.Add(dPoint.transform);
		// At a fork, connectedPoint[1] is taken when toGate is listed in the node's
		// m_GateDestinations, otherwise [0]. For example, destinations {3,4} and toGate 4 give
		// index 1.
		while(dPoint.connectedPoint.Length > 0)
		{
			int gateIndex = 0; // go to destivaration gat
			if(dPoint.connectedPoint.Length > 1)
			{ // choice one
				foreach(int gate in dPoint.m_GateDestinations)
				{
					if(gate == toGate)
					{
						gateIndex = 1;
						break;
					}
				}
			}
			dPoint = dPoint.connectedPoint[gateIndex].GetComponent<CS_NPCPoint>();

			m_Points.Add(dPoint.transform);
		}
	}

	void FindCarPath()
	{
		for(int i=0;i < m_PointIDs.Length;i++)
		{
			CS_NPCPoint startPoint = m_Paths.GetPointByID(m_PointIDs[i]);
			m_Points.Add(startPoint.transform);
			// Follows the chain while a node has exactly one outgoing link, so it stops at forks
			// and dead ends. Reaching the first listed ID ends the chain without adding it again,
			// which closes a loop.
			while(startPoint.connectedPoint.Length == 1)
			{ // has only 1 connected point.
				startPoint = startPoint.connectedPoint[0].GetComponent<CS_NPCPoint>();
				if(startPoint.id == m_PointIDs[0])
					break;
				m_Points.Add(startPoint.transform);
			}
		}
	}

	void CreateRoute()
	{
		for(int i=0;i < m_Points.Count;i++)
		{
			GameObject go = (GameObject)Instantiate(m_Points[i].gameObject);
			go.transform.parent = transform;
			go.name = "point " + (i+1);
		}
	}

	public Transform[] GetPoints()
	{
		// Init returns at once when already inited, so this only builds the list on the first
		// successful pass.
		if(m_Points == null || m_Points.Count == 0)
			Init();
		return m_Points.ToArray();
	}
}
