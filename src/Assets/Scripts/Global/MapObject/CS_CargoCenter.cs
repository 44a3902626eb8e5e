/*
 * Runs a cargo center that has a loading area and an unloading area. Each frame, Update looks for
 * a car parked at a valid angle in one of the areas and runs that area's update. When the space
 * key is released there, the car is frozen in the Timer state, its non-driver dollies are gathered
 * and the camera is fixed. Loading then shows an immediate-mode window of gate pages; cargo is
 * placed on dollies and then committed by Confirm or removed by Cancel. Unloading waits for
 * OnFixCamComplete, then moves each matching cargo into the center in turn and releases the car
 * after the last one arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class CS_CargoCenter : MonoBehaviour {

	/// <summary>
	/// Top-left corner of the loading window; LoadCargoGUI opens its background group here.
	/// </summary>
	public const int POS_X = 100;
	public const int POS_Y = 50;

	public const int NUM_COL = 60;
	public const int NUM_ROL = 79;

	public CS_TriggerArea m_Area = null;			//For Loading
	public CS_TriggerArea m_UnloadArea = null;		//For Unload
	public CS_CueSystem m_CueSystem = null;

	/// <summary>
	/// Set when a car is frozen for loading or unloading; ReleaseCar reads it to return that car to
	/// the Normal state and then clears it.
	/// </summary>
	public CS_CarSystem m_ConnectedCar = null;		//For Timing, declined using the CS_TriggerArea's instance

	public Transform m_FixCam = null;		//For Loading
	public Transform m_UnloadFixCam = null;	//For Unload

	public Transform m_CuePos_Load = null;
	public Transform m_CuePos_Unload = null;

	public AudioSource m_MachineLight = null;
	public AudioSource m_FinishStep = null;
	
	/// <summary>
	/// Compared with each cargo's m_To to decide what unloads here, and passed to CreateCargo as
	/// the source when loading.
	/// </summary>
	public int m_ID = 0;	//One for A, 2 for B
	public int m_Page = 0;
	public int m_TotalPage = 0;
	/// <summary>
	/// Gate IDs this center serves. AddPage ignores any other gate and adds one page per matching
	/// entry, so a repeated ID gives repeated pages.
	/// </summary>
	public int[] m_EnableGateID;

	/// <summary>
	/// Count of cargo moves started by OnFixCamComplete; m_UnloadCount counts the finished ones,
	/// and the unload ends when it reaches this value.
	/// </summary>
	public int m_UnloadTimes = 0;
	public int m_UnloadCount = 0;

	public float m_AllowOffsetAngle = 0.0f;
	public float m_MeetAngle = 0.0f;

	public List<CS_CargoCenterPage> m_Pages = null;

	public Texture m_BG = null;

	public Texture2D[] m_CrossTexture = null;
	public Texture[] m_CargoTexture = null;
	public Texture2D[] m_BarButton = null;
	public Texture2D[] m_ArrowTex = null;

	public Texture2D m_UnloadBG = null;

	public Font m_ConfirmFont = null;
	public Font m_DigiFont = null;

	public GUIStyle m_Items = null;
	public GUIStyle m_TitleStyle = null;
	public GUIStyle m_SubTitleStyle = null;

	private GUIStyle m_ConfirmStyle = null;
	private GUIStyle m_AllowStyle = null;
	private GUIStyle m_CrossStyle = null;
	private GUIStyle m_UnloadStyle = null;

	private string m_PopupFull;
	private string m_UnloadText;
	private string m_CargoCenterName;
	private string m_GateName;
	private string m_ReadyName;
	private string m_AutoFillName;

	public bool m_ShowGUI = false;
	public bool m_Unloading = false;

	/// <summary>
	/// The served car's non-driver dollies and, at the same indices, each one's cargo when it was
	/// gathered; Cancel uses the second list to tell new cargo from cargo the car already had.
	/// </summary>
	public List<CS_DollyJoint> m_CarDollys = null;				
	public List<GameObject> m_CarDollysOriginCargo = null;

	/// <summary>
	/// The car matched in an area most recently; Update keeps it so that it can clear the car's
	/// connection once both areas are empty.
	/// </summary>
	private CS_CarSystem m_CarSystem = null;

	/// <summary>
	/// Builds the GUI styles from inspector assets and reads the display strings from the language
	/// data. m_BarButton, m_ArrowTex and m_CrossTexture each need at least two entries, and each
	/// language node needs a child. The public title styles are replaced here, so inspector values
	/// for them are lost.
	/// </summary>
	void Awake()
	{
		m_Pages = new List<CS_CargoCenterPage>();
		m_CarDollys = new List<CS_DollyJoint>();
		m_CarDollysOriginCargo = new List<GameObject>();
		m_ConnectedCar = null; //Declined

		// Turns off GUILayout for OnGUI; every control here is drawn with an explicit Rect.
		useGUILayout = false;

		m_CueSystem.Init();
		
		m_ConfirmStyle = new GUIStyle();
		m_ConfirmStyle.normal.textColor = Color.yellow;
		m_ConfirmStyle.normal.background = m_BarButton[0];
		m_ConfirmStyle.active.textColor = Color.black;
		m_ConfirmStyle.active.background = m_BarButton[1];
		m_ConfirmStyle.font = m_ConfirmFont;
		m_ConfirmStyle.fontSize = 14;
		m_ConfirmStyle.fontStyle = FontStyle.Bold;
		m_ConfirmStyle.alignment = TextAnchor.MiddleLeft;
		m_ConfirmStyle.padding = new RectOffset(5,0,0,0);
		
		m_AllowStyle = new GUIStyle();
		m_AllowStyle.normal.background = m_ArrowTex[0];
		m_AllowStyle.hover.background = m_ArrowTex[1];
		
		m_CrossStyle = new GUIStyle();
		m_CrossStyle.normal.background = m_CrossTexture[0];
		m_CrossStyle.hover.background  = m_CrossTexture[1];
		
		m_TitleStyle = new GUIStyle();
		m_TitleStyle.font = m_ConfirmFont;
		m_TitleStyle.normal.textColor = Color.white;
		m_TitleStyle.alignment = TextAnchor.MiddleCenter;
		m_TitleStyle.fontSize = 18;
		
		m_SubTitleStyle = new GUIStyle();
		m_SubTitleStyle.font = m_DigiFont;
		m_SubTitleStyle.normal.textColor = Color.black;
		m_SubTitleStyle.fontSize = 16;
		m_SubTitleStyle.alignment = TextAnchor.MiddleCenter;
		m_SubTitleStyle.fontStyle = FontStyle.Bold;
		
		m_UnloadStyle = new GUIStyle();
		m_UnloadStyle.font = m_DigiFont;
		m_UnloadStyle.normal.background = m_UnloadBG;
		m_UnloadStyle.normal.textColor = Color.white;
		m_UnloadStyle.alignment = TextAnchor.MiddleCenter;
		m_UnloadStyle.fontStyle = FontStyle.Bold;

		XmlNode fullNode = CS_GameData.FindLanuageSingleNode("/gamemain/cargofull");
		m_PopupFull = fullNode.FirstChild.Value;

		XmlNode unloadNode= CS_GameData.FindLanuageSingleNode("/gamemain/cargounload");
		m_UnloadText = unloadNode.FirstChild.Value;

		XmlNode cargoCenterNode= CS_GameData.FindLanuageSingleNode("/gamemain/cargoname");
		m_CargoCenterName = cargoCenterNode.FirstChild.Value;

		XmlNode gateNode= CS_GameData.FindLanuageSingleNode("/gamemain/cargogatename");
		m_GateName = gateNode.FirstChild.Value;

		XmlNode readyNode= CS_GameData.FindLanuageSingleNode("/gamemain/cargoready");
		m_ReadyName = readyNode.FirstChild.Value;

		XmlNode fillNode= CS_GameData.FindLanuageSingleNode("/gamemain/cargofill");
		m_AutoFillName = fillNode.FirstChild.Value;
	}

	public void AddPage(CS_Gate gate)
	{
		for(int i = 0; i < m_EnableGateID.Length; i++)
		{
			if(gate.m_GateID == m_EnableGateID[i])
			{
				m_Pages.Add(new CS_CargoCenterPage(gate));
			}
		}
	}

	/// <summary>
	/// Removes the first page for the gate and keeps m_Page on a valid page: with pages 0 to 2 and
	/// m_Page 2, removing any one page leaves m_Page 1.
	/// </summary>
	public void RemovePage(CS_Gate gate)
	{
		for(int i = 0; i < m_Pages.Count; i++)
		{
			if(m_Pages[i].m_Gate == gate)
			{
				m_Pages.RemoveAt(i);
				if(m_Page > 0 && m_Page > m_Pages.Count - 1)
					m_Page = m_Pages.Count - 1;
				break;
			}
		}
	}

	/// <summary>
	/// Gathers the dollies chained to the matched car except the driver, along with each dolly's
	/// current cargo, then locks the other GUIs and opens the loading window.
	/// </summary>
	void ShowCargoCenter()
	{	
		CS_DollyJoint connectedDolly = m_Area.m_MatchedTarget.transform.GetComponent<CS_DollyJoint>();
		if(m_CarDollys.Count > 0)
			m_CarDollys.Clear();

		for(int i = 0; i < connectedDolly.m_ConnectedDollys.Count; i++)
		{
			if(connectedDolly.m_ConnectedDollys[i].m_IsDriver)
				continue;
			
			m_CarDollys.Add(connectedDolly.m_ConnectedDollys[i]);//other dollys
			m_CarDollysOriginCargo.Add(connectedDolly.m_ConnectedDollys[i].m_Cargo);
		}
		
		LockGUIs(true);
		m_ShowGUI = true;

		m_ConnectedCar = m_Area.m_MatchedTarget;
	}

	/// <summary>
	/// True when any page's gate still has untaken cargo across TYPE1, TYPE2 and TYPE5. Example: 3
	/// TYPE1 with 3 taken, plus 1 TYPE5 with 0 taken, gives 1, so loading is offered. With no pages
	/// it is false.
	/// </summary>
	public bool SomethingCanTake()
	{
			foreach (CS_CargoCenterPage p in m_Pages) 
			{
				int numAvailableType1 = p.m_Gate.GetNumOfCargoRemind(CS_Cargo.CargoType.TYPE1);
				int numAvailableType2 = p.m_Gate.GetNumOfCargoRemind(CS_Cargo.CargoType.TYPE2);
				int numAvailableType3 = p.m_Gate.GetNumOfCargoRemind(CS_Cargo.CargoType.TYPE5);
				
				int numTakenType1 = p.m_Gate.GetNumOfCargoTaken(CS_Cargo.CargoType.TYPE1);
				int numTakenType2 = p.m_Gate.GetNumOfCargoTaken(CS_Cargo.CargoType.TYPE2);	
				int numTakenType3 = p.m_Gate.GetNumOfCargoTaken(CS_Cargo.CargoType.TYPE5);
				
				int numShouldTake = (numAvailableType1 - numTakenType1)
					+ (numAvailableType2 - numTakenType2)
					+ (numAvailableType3 - numTakenType3);
				
				if(numShouldTake > 0)
					return true;
			}
			return false;
	}

	void LoadCargoUpdate()
	{
		if(m_CarSystem == null || m_CarSystem != m_Area.m_MatchedTarget)
			m_CarSystem = m_Area.m_MatchedTarget;	

		// The tutorial's drive step advances once the car is parked correctly, even if nothing is
		// left to take.
		if(CS_GameData.g_TutorialLv == 3)
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T3_DRIVE_CARGO);

		// With nothing to take, it returns before any key is read or the car is connected.
		if(!SomethingCanTake())
			return;

		if(CS_CarControl.IsPlayerControlling(m_Area.m_MatchedTarget.gameObject))
		{
			if(Input.GetKeyUp("space") && !m_ShowGUI)
			{
				m_Area.m_MatchedTarget.ChangeState(CS_CarSystem.CarState.Timer);
				ShowCargoCenter();	
				CS_CameraControl.g_CameraControl.SetFixedCam(m_FixCam, null);

				if(CS_GameData.g_TutorialLv == 3)
					CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T3_ENTER_CARGO_CENTER);
			}

			// Outside the Timer state the car is linked to this center; while it is frozen, its
			// status shows STABILIZE instead.
			if(m_CarSystem.GetCarState() != CS_CarSystem.CarState.Timer)
				m_CarSystem.SetConnection(gameObject);
			else
				m_CarSystem.m_StatusType = CS_GuiSpeedBoard.StatusType.STABILIZE;
		}
	}

	/// <summary>
	/// Unloading is allowed only when every cargo on a non-driver dolly is not bound for a gate and
	/// is addressed to this m_ID, and at least one such cargo exists. A single cargo that fails
	/// either check blocks the whole unload.
	/// </summary>
	void UnloadCargoUpdate()
	{
		if(m_CarSystem == null || m_CarSystem != m_UnloadArea.m_MatchedTarget)
			m_CarSystem = m_UnloadArea.m_MatchedTarget;
		
		if(CS_CarControl.IsPlayerControlling(m_UnloadArea.m_MatchedTarget.gameObject))
		{
			int numOfCargo = 0;
			foreach(CS_DollyJoint dolly in m_CarSystem.m_DollyJoint.m_ConnectedDollys)
			{
				if(dolly.m_IsDriver)
					continue;
				
				if(dolly.m_Cargo)
				{	
					CS_Cargo cargo = dolly.m_Cargo.GetComponent<CS_Cargo>();
					if(cargo.m_LogistcType == CS_Cargo.LogistcType.TO_GATE)//at least one cargo want to arrive gate
						return;

					if(cargo.m_To != m_ID)//at least one cargo's destination is not this center
						return;
					
					numOfCargo++;
				}
			}

			if(numOfCargo == 0)
				return;

			if(Input.GetKeyUp("space") && !m_Unloading)
			{
				StartUnload();
			}

			if(m_CarSystem.GetCarState() != CS_CarSystem.CarState.Timer)
				m_CarSystem.SetConnection(gameObject);
			else
				m_CarSystem.m_StatusType = CS_GuiSpeedBoard.StatusType.STABILIZE;
		}
	}

	/// <summary>
	/// Freezes the car and gathers its dollies. The cargo moves only when OnFixCamComplete runs,
	/// and that method depends on m_CarDollys being filled here.
	/// </summary>
	void StartUnload()
	{	
		m_Unloading = true;
		m_ConnectedCar = m_UnloadArea.m_MatchedTarget; //set reference for releasing

		m_UnloadArea.m_MatchedTarget.ChangeState(CS_CarSystem.CarState.Timer);
		CS_DollyJoint connectedDolly = m_UnloadArea.m_MatchedTarget.transform.GetComponent<CS_DollyJoint>();
		if(m_CarDollys.Count > 0)
			m_CarDollys.Clear();
		
		for(int i = 0; i < connectedDolly.m_ConnectedDollys.Count; i++)
		{
			if(connectedDolly.m_ConnectedDollys[i].m_IsDriver)
				continue;
			
			m_CarDollys.Add(connectedDolly.m_ConnectedDollys[i]);//other dollys
			m_CarDollysOriginCargo.Add(connectedDolly.m_ConnectedDollys[i].m_Cargo);
		}

		LockGUIs(true);
		CS_CameraControl.g_CameraControl.SetFixedCam(m_UnloadFixCam, this.gameObject);
	}

	/// <summary>
	/// Each index adds 2.5 seconds of delay to a 2-second move, so cargo 0 starts at once, cargo 1
	/// at 2.5 s and cargo 2 at 5 s, and no two moves overlap. The start and complete callbacks are
	/// found by name on this object, and the cargo is passed to the complete callback.
	/// </summary>
	void UnloadCargo(GameObject cargo, int delay)
	{
		iTween.MoveTo(cargo, iTween.Hash("position", transform.position, "time", 2, "delay", 0.5f * 5 * delay ,"oncomplete", "OnUnloadCargoComplete", "oncompletetarget", gameObject, "onstart", "OnStartingUnload", "onstarttarget", gameObject, "oncompleteparams", cargo));
	}

	void UnloadFinish()
	{
		ReleaseCar();
		
		m_Unloading = false;
		m_UnloadCount = 0;
	}
	
	public void OnStartingUnload()
	{		
		//Play the machine light
		m_MachineLight.Play();
	}
	
	/// <summary>
	/// Credits the cargo back to the gate whose ID is in its m_From, destroys the cargo and, once
	/// the finished count reaches m_UnloadTimes, releases the car and resets the counter.
	/// </summary>
	public void OnUnloadCargoComplete(GameObject cargo)
	{
		CS_Cargo c = cargo.GetComponent<CS_Cargo>();
		CS_Gate gate = CS_GateManager.g_GateManager.GetGateByID(c.m_From);
		gate.UnloadCargo(c.m_CargoType);
		
		//Stop the light
		m_MachineLight.Stop();
		
		m_FinishStep.Play();

		Destroy(cargo);
		
		m_UnloadCount++;
		if(m_UnloadCount >= m_UnloadTimes)
			UnloadFinish();
	}

	/// <summary>
	/// Starts one delayed move for each gathered dolly whose cargo is addressed here and calls
	/// ReleaseCargo on that dolly.
	/// </summary>
	public void OnFixCamComplete()
	{
		int deplay = 0;
		foreach(CS_DollyJoint dolly in m_CarDollys)
		{
			if(dolly.m_Cargo)
			{	
				CS_Cargo c = dolly.m_Cargo.GetComponent<CS_Cargo>();
				if(c.m_To == m_ID)
				{
					//Call itween to move the cargo to cargo center and call the destroy function
					UnloadCargo(dolly.m_Cargo, deplay);
					dolly.ReleaseCargo();
					
					deplay++;
				}
			}
		}

		// Set only after the loop. This works because the first move takes 2 seconds before its
		// completion callback compares the count against this value.
		m_UnloadTimes = deplay;
	}
	
	/// <summary>
	/// The loading area takes precedence, so the unloading area is checked only when the loading
	/// area is empty. When both are empty, the last car's connection is cleared once. The cue
	/// system updates every frame that is not paused.
	/// </summary>
	void Update()
	{
		if(CS_GameData.g_GamePause)
			return;
		
		if(m_Area.m_MatchedTarget)
		{
			if(IsParkCorrectly(m_Area.transform, m_Area.m_MatchedTarget.transform))
				LoadCargoUpdate();		
		}
		else if(m_UnloadArea.m_MatchedTarget)
		{
			if(IsParkCorrectly(m_UnloadArea.transform, m_UnloadArea.m_MatchedTarget.transform))
				UnloadCargoUpdate();
		}
		else if(m_CarSystem != null)
		{
			m_CarSystem.SetConnection(null);
			m_CarSystem = null;
		}

		m_CueSystem.myUpdate();
	}
	
	/// <summary>
	/// Maps cargo types 1 to 5 onto m_CargoTexture[0] to [4]. Any other value, including 0 for an
	/// empty slot, gives null, and ToggleButton then disables the button.
	/// </summary>
	Texture GetCargoType(int i)
	{
		Texture tex = null;
		switch (i)
		{
		case 1:
			tex = m_CargoTexture[0];
			break;
		case 2:
			tex = m_CargoTexture[1];
			break;
		case 3:
			tex = m_CargoTexture[2];
			break;	
		case 4:
			tex = m_CargoTexture[3];
			break;	
		case 5:
			tex = m_CargoTexture[4];
			break;	
		default:
			break;
		}
		return tex;
	}
	
	/// <summary>
	/// Toggles slot i on the current page. On selection it tries each dolly in order until
	/// CreateCargo succeeds and records that dolly's index. If no dolly accepts the cargo, the full
	/// popup appears and the selection is undone. Deselecting destroys the placed cargo, except
	/// during auto fill: there the toggle has just flipped an already-selected slot, so the
	/// selection is restored.
	/// </summary>
	void OnButtonClicked(int i, int type, bool autofill =false)
	{
		//Toggle
		m_Pages[m_Page].m_Selected[i] = !m_Pages[m_Page].m_Selected[i];
		if(m_Pages[m_Page].m_Selected[i])
		{
			bool createSucceed = false;
			for(int j = 0; j < m_CarDollys.Count; j++)
			{
				if(m_CarDollys[j].CreateCargo(type, m_ID, m_Pages[m_Page].m_Gate.m_GateID))
				{
					int normalCargoRemind = m_Pages[m_Page].m_Gate.GetNumOfCargoRemind(CS_Cargo.CargoType.TYPE1);
					int afterNormalCargoRemind = m_Pages[m_Page].m_Gate.GetNumOfCargoRemind(CS_Cargo.CargoType.TYPE2); 
					
					if(type > 2)
					{
						CS_Cargo c = m_CarDollys[j].m_Cargo.GetComponent<CS_Cargo>();
						c.m_IsRepairItem = true;
						c.m_RepairType = (CS_Cargo.RepairType)(type - 2);
						// Slots run TYPE1 first, then TYPE2, then recover items. With 3 TYPE1 and
						// 2 TYPE2 remaining, slot 6 gets repair index 6 - 5 = 1.
						c.m_RepairIndex = i - (normalCargoRemind + afterNormalCargoRemind);
					}
					
					m_Pages[m_Page].m_AddedIndex[i] = j; //Record
					
					if(CS_GameData.g_TutorialLv == 3)
						CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T3_SELECT_CARGO);
					
					createSucceed = true;
					break;
				}
			}
			if(!createSucceed)
			{
				CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.POPUP_OK, m_PopupFull, this, "PopupFullCallback", string.Empty);	
			}
			if(m_Pages[m_Page].m_AddedIndex[i] < 0)
				m_Pages[m_Page].m_Selected[i] = false;
		}
		else
		{
			if(autofill)
				m_Pages[m_Page].m_Selected[i] = true; //Don't toggle
			else
				CancelSelection(m_Page, i);
		}
	}

	public void PopupFullCallback(int i)
	{

	}

	/// <summary>
	/// Destroys the cargo placed for slot i on the given page and clears the slot's record to -1.
	/// </summary>
	void CancelSelection(int page, int i)
	{
		if( m_CarDollys[m_Pages[page].m_AddedIndex[i]])
		{
			m_CarDollys[m_Pages[page].m_AddedIndex[i]].DestroyCargo();
			m_Pages[page].m_AddedIndex[i] = -1;
		}
	}
	
	/// <summary>
	/// Draws slot i in a four-column grid at x = (i % 4) * 68 + 48 and y = (i / 4) * 66 + 101, so
	/// slot 5 sits at (116, 167). A selected slot uses the onActive background in every state. The
	/// button is disabled for a missing texture, a taken slot or a tutorial step other than cargo
	/// selection, and GUI.enabled is restored afterwards.
	/// </summary>
	void ToggleButton(int i, int type, bool taken = false)
	{
		m_Items.normal.background = m_Pages[m_Page].m_Selected[i] ? m_Items.onActive.background : m_Items.onHover.background;
		m_Items.hover.background = m_Pages[m_Page].m_Selected[i] ? m_Items.onActive.background : m_Items.onHover.background;
		m_Items.active.background = m_Pages[m_Page].m_Selected[i] ? m_Items.onActive.background : m_Items.onHover.background;
		
		//Check the texture is not present
		Texture tex = GetCargoType(type);
		if(tex == null)
			GUI.enabled = false;
			
		if(taken)
			GUI.enabled = false;
		
		if(CS_GameData.g_TutorialLv == 3 && CS_Tutorial.g_Tutorial.m_Step != CS_Tutorial.T3_SELECT_CARGO)
			GUI.enabled = false;
		
		if(GUI.Button(new Rect(0 + (i % 4 * 68) + 48, i / 4 * 66 + 101 , 53, 53), tex, m_Items))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
			OnButtonClicked(i, type);
		}
		GUI.enabled = true;		
	}
	
	void PageControl()
	{
		m_TotalPage = m_Pages.Count;
		if(GUI.Button(new Rect(40, 51, 29, 29), string.Empty, m_AllowStyle))
		{
			m_Page--;
			if(m_Page < 0)
				m_Page = 0;
		}
		
		// The next-page arrow reuses the previous-page style, rotated 180 degrees about the centre
		// of its rect. The saved matrix is restored so later controls are not rotated.
		Matrix4x4 Tmatrix = GUI.matrix;
		GUIUtility.RotateAroundPivot(180f, new Vector2(294, 65));
		if(GUI.Button(new Rect(280, 51, 29, 29), string.Empty, m_AllowStyle))
		{
			m_Page++;
			if(m_Page > m_TotalPage - 1)
				m_Page = m_TotalPage - 1;
		}
		GUI.matrix = Tmatrix;
	}
	
	/// <summary>
	/// Lays out 12 slots for the current gate: TYPE1 first, then TYPE2, then recover items, with
	/// any remaining slots empty at type 0. Within a group, the last slots up to the taken count
	/// are marked taken. With 4 TYPE1 left and 1 taken, slots 0 to 2 are free and slot 3 is taken.
	/// In auto fill mode it clicks every free, non-empty slot instead of drawing.
	/// </summary>
	void ShowGateCargos(bool autofill = false)
	{
		if(m_Pages[m_Page] == null)
			return;
		
		if(m_Pages[m_Page].m_Gate == null)
			return;
		
		int numAvailableType1 = m_Pages[m_Page].m_Gate.GetNumOfCargoRemind(CS_Cargo.CargoType.TYPE1);
		int numAvailableType2 = m_Pages[m_Page].m_Gate.GetNumOfCargoRemind(CS_Cargo.CargoType.TYPE2);	
		int numAvailableType3 = m_Pages[m_Page].m_Gate.GetNumOfCargoRemind(CS_Cargo.CargoType.TYPE5);
		
		int numTakenType1 = m_Pages[m_Page].m_Gate.GetNumOfCargoTaken(CS_Cargo.CargoType.TYPE1);
		int numTakenType2 = m_Pages[m_Page].m_Gate.GetNumOfCargoTaken(CS_Cargo.CargoType.TYPE2);	
		int numTakenType3 = m_Pages[m_Page].m_Gate.GetNumOfCargoTaken(CS_Cargo.CargoType.TYPE5);
		
		int i = 0;
		for(i = 0; i < 12; i++)
		{
			bool isTaken = false;
			
			int Type = 0;

			if(numAvailableType1 > 0)
			{
				//this cargo had been taken up
				if(numTakenType1 >= numAvailableType1)
					isTaken = true;
				
				//move the index
				numAvailableType1--;
				Type = CS_Cargo.CargoType.TYPE1;
			}
			else if(numAvailableType2 > 0)
			{
				//this cargo had been taken up
				if(numTakenType2 >= numAvailableType2)
					isTaken = true;
				
				//move the index
				numAvailableType2--;
				Type = CS_Cargo.CargoType.TYPE2;
			}
			else if(numAvailableType3 > 0)
			{
				if(numTakenType3 >= numAvailableType3)
					isTaken = true;
				
				// Recover types are read from the end: with 2 remaining, the first recover slot
				// uses GetTypeOfRecover(1) and the next uses GetTypeOfRecover(0). Adding 2 keeps
				// the types above the two normal types.
				Type = m_Pages[m_Page].m_Gate.GetTypeOfRecover(numAvailableType3 - 1) + 2;
				numAvailableType3--;
			}
			
			if(autofill)
			{
				if(Type > 0 && !isTaken)
					OnButtonClicked(i, Type, true);
			}
			else
				ToggleButton(i, Type, isTaken);
		}
	}

	void AutoFill()
	{
		ShowGateCargos(true);
	}
	
	/// <summary>
	/// Shared exit for loading and unloading. It returns the car to Normal, clears the gathered
	/// dollies and page selections, releases the camera, disconnects the car and unlocks the other
	/// GUIs.
	/// </summary>
	void ReleaseCar()
	{
		m_ShowGUI = false;
		
		if(m_ConnectedCar)
			m_ConnectedCar.ChangeState(CS_CarSystem.CarState.Normal);
		
		m_CarDollysOriginCargo.Clear();
		m_CarDollys.Clear();
		for(int i = 0; i < m_Pages.Count; i++)
		{
			m_Pages[i].Reset();						
		}
		
		CS_CameraControl.g_CameraControl.ReleaseFixedCam();
		
		if(m_CarSystem)
			m_CarSystem.SetConnection(null);
		
		LockGUIs(false);

		m_ConnectedCar = null; //Declined
	}
	
	/// <summary>
	/// Destroys only cargo created in this session, meaning cargo on a dolly whose recorded
	/// original cargo was null.
	/// </summary>
	void Cancel()
	{
		for(int i = 0; i < m_CarDollys.Count; i++)
		{
			if(m_CarDollys[i].m_Cargo && m_CarDollysOriginCargo[i] == null) //destroy newly added cargo
				m_CarDollys[i].DestroyCargo();

		}
		ReleaseCar();
	}
	
	/// <summary>
	/// Marks each recorded slot's cargo type as taken on its page's gate, so SomethingCanTake and
	/// ShowGateCargos count it afterwards.
	/// </summary>
	void Confirm()
	{
		for(int i = 0; i < m_Pages.Count; i++)
		{
			for(int j = 0; j < 15 ; j++)
			{
				if(m_Pages[i].m_AddedIndex[j] >= 0)
					m_Pages[i].m_Gate.SetTaken(m_CarDollys[m_Pages[i].m_AddedIndex[j]].GetCargoType());
			}
		}
		ReleaseCar();
		
		if(CS_GameData.g_TutorialLv == 3)
			CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T3_CLICK_READY);
	}
	
	/// <summary>
	/// On tutorial level 3 the close button is always disabled, and the ready and auto fill bars
	/// are disabled except on the ready step. With no pages, GUI.enabled stays false, so the arrows
	/// and bars are drawn disabled.
	/// </summary>
	void LoadCargoGUI()
	{
		if(!m_ShowGUI)
			return;
		
		Rect r = new Rect(POS_X, POS_Y, m_BG.width, m_BG.height);
		GUI.BeginGroup(r, m_BG);
		
		if(CS_GameData.g_TutorialLv == 3)
			GUI.enabled = false;
		
		if(GUI.Button(new Rect(m_BG.width - 25, 0, 25, 25), string.Empty, m_CrossStyle))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
			Cancel();
		}
		
		GUI.enabled = true;
		
		//Center Title
		if(m_ID == 1)
			GUI.Label(new Rect(62, 12, 275, 30), m_CargoCenterName + " A", m_TitleStyle);
		if(m_ID == 2)
			GUI.Label(new Rect(62, 12, 275, 30), m_CargoCenterName + " B", m_TitleStyle);
		
		//Gate Title
		if(m_Pages.Count > 0)
		{
			ShowGateCargos(false);
			GUI.Label(new Rect(62, 56, 218, 24), new GUIContent(m_GateName + " " + m_Pages[m_Page].m_Gate.m_GateID), m_SubTitleStyle);
			GUI.enabled = true;
		}
		else
		{
			GUI.enabled = false;
		}
		
		//Page
		PageControl();
		
		if(CS_GameData.g_TutorialLv == 3 && CS_Tutorial.g_Tutorial.m_Step != CS_Tutorial.T3_CLICK_READY)
			GUI.enabled = false;
		
		// The ready and auto fill bars sit at the bottom of the background, each one button
		// texture high, with ready above auto fill.
		if(GUI.Button(new Rect(0, m_BG.height - m_BarButton[0].height * 2 - 10, m_BG.width, m_BarButton[0].height), m_ReadyName, m_ConfirmStyle))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
			Confirm();
		}
		
		if(GUI.Button(new Rect(0, m_BG.height - m_BarButton[0].height - 5, m_BG.width, m_BarButton[0].height), m_AutoFillName, m_ConfirmStyle))
		{
			CS_SoundManager.g_SoundManager.m_Click.Play();
			AutoFill();
		}
		
		GUI.EndGroup();
		
		GUI.enabled = true;
	}
	
	/// <summary>
	/// Centres the unloading message on screen while an unload is running.
	/// </summary>
	void UnloadCargoGUI()
	{
		if(!m_Unloading)
			return;
		
		float x = Screen.width / 2 - m_UnloadBG.width / 2;
		float y = Screen.height / 2 - m_UnloadBG.height / 2;
		
		GUI.Label(new Rect(x, y, m_UnloadBG.width, m_UnloadBG.height), m_UnloadText, m_UnloadStyle);
	}
	
	void OnGUI()
	{
		LoadCargoGUI();
		UnloadCargoGUI();
	}
	
	void LockGUIs(bool isLock)
	{
		CS_GuiManager.g_GuiManager.LockGUIs(isLock);
	}

	/// <summary>
	/// Compares only the yaw of the area and of the car, with both bounds exclusive. With
	/// m_MeetAngle 0 and m_AllowOffsetAngle 10, a car 5 degrees off passes and one 10 degrees off
	/// does not.
	/// </summary>
	bool IsParkCorrectly(Transform AreaTransform, Transform Car)
	{
		Vector3 lookArea = CS_STATIC.GetLook(AreaTransform.eulerAngles.y);
		Vector3 lookCar = CS_STATIC.GetLook(Car.eulerAngles.y);
		float angle = Vector3.Angle(lookArea, lookCar);
		
		float minAngle = m_MeetAngle - m_AllowOffsetAngle;
		float maxAngle = m_MeetAngle + m_AllowOffsetAngle;

		if(angle > minAngle && angle < maxAngle)
			return true;
		else
			return false;
	}
}
