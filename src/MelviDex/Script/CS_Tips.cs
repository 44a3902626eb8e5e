/*
 * Places tip marker objects at preset positions for the car the player drives at gate 2, and swaps
 * their arrow and glow materials when told a car is ready. While CS_GameData.g_Level is 2 or
 * lower, Update calls CheckControl. CheckControl maps the car's type and state to a tip index
 * through GetIndexByType, and ShowTip instantiates m_TipsPrefab under m_TipsPos[index]. When
 * m_ShowTip ends up false, the instances are destroyed. m_Tips holds the live instances and
 * m_CurrIndex the index they show, so an unchanged tip is not rebuilt every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class CS_Tips : MonoBehaviour {

	/// <summary>
	/// Assigned in Start, so it stays null until this component's Start has run.
	/// </summary>
	public	static 		CS_Tips			g_Tips;
	public 	Material[]				m_Arrow;
	public 	Material[]				m_Grow;
	public  GameObject				m_TipsPrefab;
	public  List<Transform>			m_Tips;
	public	bool					m_ShowTip;
	public  Transform[]				m_TipsPos;
	/// <summary>
	/// -1 means no tip is shown. DestroyTip resets it, and ShowTip sets it after building.
	/// </summary>
	private int						m_CurrIndex = -1;
	
	public const int TIPS_CARGOCENTER = 0;
	public const int TIPS_GATE2_03CL = 1;
	public const int TIPS_GATE2_05OIL = 2;
	public const int TIPS_GATE2_06FD = 3;
	public const int TIPS_GATE2_LOADCARGO = 4;
	public const int TIPS_GATE2_01PT = 5;
	public const int TIPS_GATE2_PUSHBACK = 6;
	public const int TIPS_GATE2_07DI = 7;

	void Start () {
		m_Tips = new List<Transform>();
		g_Tips = this;
	}
	
	// Update is called once per frame
	void Update () {

		if(CS_GameData.g_Level > 2) return;
		CheckControl();
		// CheckControl runs first and may clear m_ShowTip. Tips are then destroyed every frame,
		// which costs little because DestroyTip returns at once on an empty list.
		if(m_ShowTip)
		{
			CheckStatus();
		}
		else
		{
			DestroyTip();
		}
		
	}
	
	void CheckStatus()
	{
	}
	
	void ShowMultiTips(int index)
	{
		DestroyTip();
		
		// One prefab instance goes under each child of the position. DestroyTip has just emptied
		// m_Tips, so the instance made in pass i is m_Tips[i].
		for(int i=0;i<m_TipsPos[index].childCount;i++)
		{
			Transform trs = m_TipsPos[index].GetChild(i);
			CreateTips();
			m_Tips[i].parent = trs;
			m_Tips[i].localPosition = Vector3.zero;
			m_Tips[i].localScale    = Vector3.one;
		}
		
		m_ShowTip = true;
		
	}
	void ShowTip(int cartype)
	{
		int index = GetIndexByType(cartype);
		
		if(index < 0) 
		{
			m_ShowTip = false;
			return;
		}
		// Skips rebuilding when the same tip is already up, which happens on most frames while the
		// player keeps the same car.
		if(m_ShowTip && m_CurrIndex == index) return;
		
		// Only the de-icing tip spans several positions and goes through ShowMultiTips.
		if(index == TIPS_GATE2_07DI)
		{
			ShowMultiTips(TIPS_GATE2_07DI);
		}
		else
		{
			DestroyTip();
			
			CreateTips();
			m_Tips[0].parent = m_TipsPos[index];
			m_Tips[0].localPosition = Vector3.zero;
			m_Tips[0].localScale    = Vector3.one;
			m_Tips[0].position      = m_TipsPos[index].position;
			
			m_ShowTip = true;
		}
		
		// Set after both branches. ShowMultiTips calls DestroyTip, which resets m_CurrIndex to -1,
		// so the value must be written here.
		m_CurrIndex = index;
		
	}
	
	void DestroyTip()
	{
		
		if(m_Tips.Count == 0) return;
		foreach(var v in m_Tips)
		{
			Destroy(v.gameObject);
		}
		m_Tips.Clear();
		m_CurrIndex = -1;
	}
	
	void CreateTips()
	{
		GameObject go = (GameObject)Instantiate(m_TipsPrefab);
		m_Tips.Add( go.transform );
	}
	
	void CheckControl()
	{
		// With no airplane at gate 2, m_ShowTip keeps whatever value it had.
		if(CS_GateManager.g_GateManager.GetGateByID(2).m_Airplane == null)
		{
			return;
		}
		
		GameObject go= CS_CarControl.g_CarControl.m_Car;
		if(go)
		{

			CS_CarBase car   = go.GetComponent<CS_CarBase>();
			if(car)
			{
				CS_Airplane plane = CS_GateManager.g_GateManager.GetGateByID(2).m_Airplane.GetComponent<CS_Airplane>();
				// A car whose minigame is finished never gets a tip.
				if(plane.IsFinishedMinigame(car.m_Type))
				{
					m_ShowTip = false;
					return;
				}
				if(car.GetCarState() == CS_CarBase.CAR_FREE)
				{
					ShowTip(car.m_Type);
				}
				else
				{
					// An engaged car loses its tip except a pushback car, whose tip changes with
					// its state.
					if( car.m_Type == CS_CarBase.Type_PUSHBACK )
					{
						ShowTip(car.m_Type);
					}
					else
					{
						m_ShowTip = false;
					}
				}
			}

		}
		else
		{
			m_ShowTip = false;
		}
	}
	
	/// <summary>
	/// A free pushback car gives TIPS_GATE2_01PT and an engaged one TIPS_GATE2_PUSHBACK. Any other
	/// state, or no controlled car, gives -1, which hides the tip.
	/// </summary>
	int GetIndexByStateOfPushback()
	{
		GameObject go = CS_CarControl.g_CarControl.m_Car;
		if(go == null)return -1;
		
		CS_CarBase car = go.GetComponent<CS_CarBase>();
		if(car.m_CarState == CS_CarBase.CAR_ENGAGED)
		{
			return TIPS_GATE2_PUSHBACK;
		}
		else
		if(car.m_CarState == CS_CarBase.CAR_FREE)
		{
			return TIPS_GATE2_01PT;
		}
		
		return -1;
	}
	/// <summary>
	/// Returns -1 when the controlled car has no CS_DollyJoint or gate 2 has no cargos. The first
	/// connected dolly carrying cargo decides the result: TIPS_GATE2_LOADCARGO if the connected
	/// airplane has a cargo car set up, otherwise -1. With no loaded dolly the tip points to
	/// TIPS_CARGOCENTER.
	/// </summary>
	int GetIndexByStateOfTransporter()
	{
		GameObject go = CS_CarControl.g_CarControl.m_Car;
		if(go == null)return -1;
		
		CS_DollyJoint car = go.GetComponent<CS_DollyJoint>();
		if(car  == null ) return -1;
		
		CS_Gate gate = CS_GateManager.g_GateManager.GetGateByID(2);
		if(gate.GetNumOfCargosTotal() == 0)
		{
			return -1;
		}
		
		foreach(CS_DollyJoint joint in car.m_ConnectedDollys)
		{
			if(joint.m_Cargo)
			{
				CS_Cargo cargo = joint.m_Cargo.GetComponent<CS_Cargo>();
				int to = cargo.m_To;
				if(gate.m_ConnectedAirplane.IsCarSetuped(CS_CarBase.Type_CARGO))
				{
					return TIPS_GATE2_LOADCARGO;
				}
				return -1;
			}
		}
		
		return TIPS_CARGOCENTER;
	}
	/// <summary>
	/// Treats a missing gate manager, a missing gate 2 or a gate without a connected airplane as
	/// "not finished".
	/// </summary>
	bool IsFinishedMinigame(int type)
	{
		if(!CS_GateManager.g_GateManager)return false;
		if(!CS_GateManager.g_GateManager.GetGateByID(2))return false;
		if(CS_GateManager.g_GateManager.GetGateByID(2).m_ConnectedAirplane == null)return false;
		if(CS_GateManager.g_GateManager.GetGateByID(2).m_ConnectedAirplane.IsFinishedMinigame(type))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// A finished minigame gives -1 before the type is examined. Passenger cars break out of the
	/// switch and also get -1.
	/// </summary>
	int GetIndexByType(int type)
	{
		if(IsFinishedMinigame(type))
		{		
			return -1;
		}
		switch(type)
		{
			case CS_CarBase.Type_PUSHBACK://pushback
				return GetIndexByStateOfPushback();
			case CS_CarBase.Type_PASSAGER://passager
				break;
			case CS_CarBase.Type_CARGO://cargo
				return TIPS_GATE2_03CL;
			case CS_CarBase.Type_TRANSPORTER://transporter
				return GetIndexByStateOfTransporter();
			case CS_CarBase.Type_FUEL://fuel
				return TIPS_GATE2_05OIL;
			case CS_CarBase.Type_CATERING://catering
				return TIPS_GATE2_06FD;
			case CS_CarBase.Type_DEICE://deice
				return TIPS_GATE2_07DI;
		}
		return -1;
	}
	
	/// <summary>
	/// Acts only when the tip for this type is the one shown. flag selects material 1 of m_Arrow
	/// and m_Grow when true and material 0 when false.
	/// </summary>
	public void TriggerReady(int type,bool flag=true,string sub="")
	{
		int index = GetIndexByType(type);
		if(index < 0)return;
		if(m_CurrIndex == index)
		{
			int mat = flag?1:0;
			if(type == CS_CarBase.Type_DEICE)//deice have two part
			{
				// The de-icing tip has several parts, so sub must name the child of
				// m_TipsPos[index] whose tip should change.
				if(sub == string.Empty)return;
				// ShowMultiTips parents each instance directly under a child of the position, so
				// the named child's first child is that tip instance.
				Transform trs = m_TipsPos[index].FindChild(sub).GetChild(0);
				((MeshRenderer)trs.FindChild("Arrow").GetComponentInChildren(typeof(MeshRenderer ))).material = m_Arrow[mat];
	        	((MeshRenderer)trs.FindChild("GrowArea").GetComponentInChildren(typeof(MeshRenderer ))).material = m_Grow[mat];
			}
			else
			{
				((MeshRenderer)m_Tips[0].FindChild("Arrow").GetComponentInChildren(typeof(MeshRenderer ))).material = m_Arrow[mat];
	        	((MeshRenderer)m_Tips[0].FindChild("GrowArea").GetComponentInChildren(typeof(MeshRenderer ))).material = m_Grow[mat];
			}

		}
	}
}
