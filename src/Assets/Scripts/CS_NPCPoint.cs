using UnityEngine;

public class CS_NPCPoint : MonoBehaviour
{
	// connected points.
	public int 				id;
	public Transform[]	connectedPoint;	// road node connect to
	public CS_NPCPoint[]	junctions;		// road node at the same node
	public CS_NPCPoint[]	safe;
	public Transform		reservedFor;
	public bool					isJunction;
	public bool					reserve;
	public bool					wait;
	public bool 				ignoreReserve;
	public int[] 				m_GateDestinations;

	// Use this for initialization
	void Start ()
	{
		if(junctions.Length > 0)
			isJunction = true;
	}

	public bool CanGoThrough()
	{
		if(wait)
			return false; // if this point is junction point, or has leading point
		foreach(CS_NPCPoint p in junctions)
		{
			if(p.reserve)
				return false;
		}
		return true;
	}

	/// <summary>
	/// Claims this point for car. It fails while this point must wait or any junction partner is
	/// reserved. A reservation held by another car also blocks, unless ignoreReserve is set. On
	/// success every junction partner waits until Passed.
	/// </summary>
	public bool ReserveGoThrough(Transform car)
	{
		if(!CanGoThrough())
			return false;
		if(!ignoreReserve && reserve && (reservedFor != car))
			return false;
		reserve = true;
		foreach(CS_NPCPoint p in junctions)
			p.wait = true;
		reservedFor = car;
		return true;
	}

	/// <summary>
	/// Releases the claim and lets the junction partners move again.
	/// </summary>
	public void Passed()
	{
		foreach(CS_NPCPoint p in junctions)
			p.wait = false;
		reserve = false;
		reservedFor = null;
	}
}
