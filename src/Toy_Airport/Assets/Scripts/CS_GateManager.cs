/*
 * Holds the scene's gates under a static instance set in Awake and hands new airplanes to free
 * gates. InitGateManager initialises each gate and gives it the 1-based ID that GetGateByID and
 * the board use. NewBusiness fills in random gate, plane type and status for arguments left at
 * their defaults. It then sets up the gate and adds it to the board only when a board slot is
 * free.
 */
using UnityEngine;
using System.Collections;

public class CS_GateManager : MonoBehaviour
{
	public static CS_GateManager g_GateManager;
	public CS_Gate[] m_Gates;
	public CS_GuiGateBoard m_GuiGateBoard;
	public float m_RandomRemindTime;
	
	public void InitGateManager()
	{
		for( int i = 0 ; i < m_Gates.Length ; i++ )
		{
			m_Gates[i].Init();
			// IDs are the index plus one, so 0 can mean "no gate" elsewhere.
			m_Gates[i].m_GateID = i+1;
			m_Gates[i].m_GuiGateBoard = m_GuiGateBoard;
		}
	}
	
	void Awake()
	{
		g_GateManager = this;
	}

	public void ResetTimer()
	{
		// With integer arguments Random.Range returns 30 to 89, stored as a float.
		m_RandomRemindTime = Random.Range( 30,90 );
	}
	
	public void NewBusiness( GameObject go,
							 int gateID=0, int type =0, int status =-1,
							 bool npc = false )
	{
		int gate = gateID == 0? GetRandomGate() : gateID;
		// Rolled types are offset by 11 to match the 11-based indexing in CS_Gate.SkinToPos.
		int planeType = type == 0? GetRandomPlaneType() + 11 : type;
		int planeStatus = status ==-1? GetRandomPlaneStatus() : status;
		
		// GetRandomGate returns 0 when no gate is free, and the gate > 0 test turns that into no
		// setup.
		if( m_GuiGateBoard.GetEnabledGate() >= 0 && !npc && gate > 0 )
		{
			m_Gates[gate-1].SetupGate( go, planeType, planeStatus );
			
			m_GuiGateBoard.AddGate( m_Gates[gate-1] );
		}
	}
	
	// called when airplane complete all task.
	public void RemoveGate( int id )
	{
		// remove board UI
		m_GuiGateBoard.ReleaseGate( id );
	}
	
	public int GetEnabledGate()
	{
		// Only the first four board slots are checked; the result is a slot index, or -1 when all
		// four are filled.
		for( int i = 0 ; i < 4 ; i++ )
		{
			if( m_GuiGateBoard.m_Gates[i] == null )
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public int GetRandomGate()
	{
		// Get Board enabled gates  (Free)
		ArrayList list = new ArrayList();
		for( int i = 0 ; i < m_Gates.Length ; i++ )
		{
			list.Add( m_Gates[i].m_GateID );
		}

		// Remove Gates on Board
		for( int i = 0 ; i < 4 ; i++ )
		{
			if( i < m_GuiGateBoard.m_Gates.Length )
			{
				if( m_GuiGateBoard.m_Gates[i] )
				{
					list.Remove( m_GuiGateBoard.m_Gates[i].m_GateID );
				}
			}
			else
			{
				Debug.LogError( "array out of range - " + "m_GuiGateBoard.m_Gates["+i+
															"](Max:"+m_GuiGateBoard.m_Gates.Length+")" );
			}
		}

		// Remove Reserved Gate
		for( int i=m_Gates.Length-1 ; i>=0 ; i-- )
		{
			if( m_Gates[i].m_Reserved )
			{
				list.Remove( m_Gates[i].m_GateID );
			}
		}

		// Every gate is shown on the board or reserved, so 0 reports that none is free.
		if( list.Count == 0 ) return 0;

		int[] _list = new int[list.Count];
		for( int i = 0 ; i < _list.Length ; i++ )
		{
			int r = Random.Range( 0, list.Count );
			_list[i] = (int)list[r];
			list.RemoveAt( r );
		}

		// Picks one ID at random from the shuffled copy of the free IDs.
		int q = Random.Range( 0, _list.Length );
		return _list[q];
		
	}
	
	public int GetRandomPlaneType()
	{
		// 0: cargo (S-1~4)
		// 1: pass
		// 2: cargo (S-5)
		
		CS_Mission ms = CS_GameData.g_MissionConsts.GetMissionConst( CS_GameData.g_CurrMissionIndex );

		int roll = Random.Range( 0,100 );
		
		// The ratios are compared cumulatively. For example, with 50, 30 and 20, rolls 0–49 give
		// 0, 50–79 give 1 and 80–99 give 2. Any roll beyond the sum also gives 0.
		if( roll < ms.m_BornRatio[0] )
		{
			return 0;
		}
		else if( roll < ( ms.m_BornRatio[0] + ms.m_BornRatio[1] ) )
		{
			return 1;
		}
		else if( roll < ( ms.m_BornRatio[0] + ms.m_BornRatio[1] + ms.m_BornRatio[2]) )
		{
			return 2;
		}
		else
		{
			return 0;
		}
	}

	public int GetRandomPlaneStatus()
	{
		// The integer overload gives 0 or 1.
		return Random.Range( 0, 2);
		
	}
	
	
	public CS_Gate GetGateByID( int id )
	{
		if( id <= 0 ) return null;
		if( id > m_Gates.Length ) return null;
		
		// array index starts at 0
		return m_Gates[id-1];
	}
}
