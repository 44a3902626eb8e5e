using UnityEngine;

// The level (GameMain): a small airport made of the project's components. The layout is the
// example's own, kept here: the terminal to the north (+z), four gates in a row along x with
// their airplanes' noses to it, the carpark between gates 2 and 3, the taxiway south of them
// (z = -26) from the landing runway's end in the west to the departure in the east, and two
// NPC stands east of the gates.
public static partial class Scenes
{
	/// <summary>
	/// Gates 1 and 2 are west and 3 and 4 east, mirrored about x = 0, 20 apart within each pair.
	/// The 90 between gates 2 and 3 holds the carpark and both load areas.
	/// </summary>
	static readonly float[] GATE_X = { -65, -45, 45, 65 };
	/// <summary>
	/// Stands are 40 north of the taxiway and 26 south of the terminal's wall at z 40.
	/// </summary>
	const float PLANE_Z = 14;
	const float TAXI_Z = -26;
	static readonly Vector3 CARPARK = new Vector3(0, 0, -10);	// on x = 0, across which CS_GameMain mirrors every second car of a type:
	// a full carpark's outer tractors and their dollies stay clear of the airplanes' turns to gates 2 and 3
	// cargo center A north of the baggage tractor's stall (B mirrored east); its load area there, its
	// unload area between gates 1 and 2; the tractor parks in them heading north
	static readonly Vector3 CENTER_A = new Vector3(-27, 0, 5);
	/// <summary>
	/// These are offsets from the cargo center, mirrored in x for B. A's load area lands at (-24,
	/// 0, -3) and B's at (24, 0, -3), both between gates 2 and 3.
	/// </summary>
	static readonly Vector3 LOAD_AREA = new Vector3(3, 0, -8);
	/// <summary>
	/// A's unload area lands at (-55, 0, 14), halfway between gates 1 and 2 at the stands' z. B's
	/// lands at (55, 0, 14), between gates 3 and 4.
	/// </summary>
	static readonly Vector3 UNLOAD_AREA = new Vector3(-28, 0, 9);	// between gates 1 and 2, reached from their loaders

	// airplane types (CS_STATIC.GetAirplaneName), as CS_GateManager.GetRandomPlaneType's indices
	static readonly int[] PLANE_TYPES = { 11, 12, 13 };
	/// <summary>
	/// This array runs parallel to PLANE_TYPES, and the two must stay the same length. The airplane
	/// prefabs and each gate's PlanePos children follow this order.
	/// </summary>
	static readonly string[] PLANE_NAMES = { "PJ", "B747", "A380" };

	static void BuildGameMain()
	{
		GameObject ground = new GameObject("Ground");
		ground.transform.position = new Vector3(0, 0, -20);
		// Centred on (0, -20), the 320 by 200 bounds span x -160 to 160 and z -120 to 80, past the
		// field's edges on every side.
		ground.AddComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, new Vector3(320, 0, 200));

		// the camera and the player's control
		GameObject cam = new GameObject("Main Camera", new System.Type[] { typeof(Camera) });
		cam.transform.position = new Vector3(0, 20, -40);
		CS_CarControl carControl = cam.AddComponent<CS_CarControl>();
		CS_CameraControl cameraControl = cam.AddComponent<CS_CameraControl>();
		cameraControl.m_CarControl = carControl;
		cameraControl.m_Camera = cam.GetComponent<Camera>();
		cameraControl.m_FP_MaxHorizontalAngle = 90;	// q/e turn the first-person view up to either side
		GameObject avoider = Child(cam.transform, "Avoider", Vector3.zero);
		// Unity's trigger events need a Rigidbody on one side. This one is kinematic, so it
		// follows the camera and physics does not move it.
		avoider.AddComponent<SphereCollider>().isTrigger = true;
		avoider.AddComponent<Rigidbody>().isKinematic = true;
		avoider.AddComponent<CS_CameraAvoider>().m_CameraControl = cameraControl;
		cameraControl.m_Avoider = avoider.transform;

		// the terminal's wall (a crash) and the field's edge (outside), open where the airplanes come and go
		Wall("Terminal", 8, new Vector3(0, 1, 40), new Vector3(220, 2, 2));
		// The edges span x -110 to 130 and z -50 to 48. The west pair covers z -14 to 48 and -50
		// to -36, leaving z -36 to -14 open around TAXI_Z -26 for the landing path. The east pair
		// leaves the same gap for the departure.
		Wall("EdgeSouth", (int)LAYER.BARRIER, new Vector3(10, 1, -50), new Vector3(240, 2, 1));
		Wall("EdgeNorth", (int)LAYER.BARRIER, new Vector3(10, 1, 48), new Vector3(240, 2, 1));
		Wall("EdgeWest", (int)LAYER.BARRIER, new Vector3(-110, 1, 17), new Vector3(1, 2, 62));
		Wall("EdgeWest2", (int)LAYER.BARRIER, new Vector3(-110, 1, -43), new Vector3(1, 2, 14));
		Wall("EdgeEast", (int)LAYER.BARRIER, new Vector3(130, 1, 17), new Vector3(1, 2, 62));
		Wall("EdgeEast2", (int)LAYER.BARRIER, new Vector3(130, 1, -43), new Vector3(1, 2, 14));

		// These run before the gates, cargo centers and tips, which copy m_Cue, m_ArrowMats and
		// m_GrowMats, and before DollyPrefab and AirplanePrefab, which copy m_CargoS and m_CargoL.
		// Called later, they would leave those copies null.
		CuePrefab();
		CargoPrefabs();

		// the main object, before the GUI so that its scripts update first: the frame of the result's
		// click, which unpauses the game and leaves the level, does not see the mission end again
		GameObject main = new GameObject("GameMain");
		main.AddComponent<AudioSource>();	// the control center's arrival and departure sounds
		CS_GameMain gameMain = main.AddComponent<CS_GameMain>();
		CS_GateManager gateManager = main.AddComponent<CS_GateManager>();
		CS_ControlCenter control = main.AddComponent<CS_ControlCenter>();
		main.AddComponent<CS_NPCCarManager>().m_Cars = GroundTraffic();
		CS_GuiManager gui = BuildLevelGui();
		gameMain.m_CarGUI = gui.m_GuiChangeCar;
		gameMain.m_MissionTutTexture = new Texture[3];	// as many as lang.xml's /mission/popup
		gameMain.m_Carpark = new GameObject("Carpark").transform;
		gameMain.m_Carpark.position = CARPARK;
		GameObject radar = new GameObject("Radar", new System.Type[] { typeof(Animation) });
		radar.transform.position = new Vector3(0, 0, 60);
		radar.animation["Rader"].wrapMode = WrapMode.Loop;	// it turns round and round from the start (Play Automatically)
		radar.animation.Play("Rader");
		gameMain.m_Radio = new GameObject[] { radar };
		gameMain.m_DollyPrefabs = DollyPrefab();
		GameObject bridge = JetBridgePrefab();
		gameMain.m_CarPrefabs = new GameObject[7];
		// Prefabs are indexed type - 1 for the CS_CarBase types 1 to 7. The jet bridge's type gets
		// the same prefab the gates place, not a CarPrefab.
		for(int type = 1; type <= 7; type++)
			gameMain.m_CarPrefabs[type - 1] = type == CS_CarBase.TYPE_BRIDGE ? bridge : CarPrefab(type);
		gameMain.m_AirplanePath = TaxiGraph();
		// The departure starts at the taxiway's east end, rolls to x 250 and climbs to y 60 at x
		// 450, through the gap in the east edge.
		gameMain.m_AirplaneDeparture = Path("DeparturePath", new Vector3(120, 0, TAXI_Z), new Vector3(250, 0, TAXI_Z), new Vector3(450, 60, TAXI_Z));
		// The landing comes down from y 40 at x -360 to the ground at x -220 and ends at x -90,
		// through the gap in the west edge.
		control.m_LandingPath = Path("LandingPath", new Vector3(-360, 40, TAXI_Z), new Vector3(-220, 0, TAXI_Z), new Vector3(-90, 0, TAXI_Z)).GetComponent<CS_TransformPath>();
		control.m_ArrivalSounds = new AudioClip[] { new AudioClip() };
		control.m_DepartureSounds = new AudioClip[] { new AudioClip() };
		control.m_RadioSounds = new AudioClip[] { new AudioClip() };
		control.m_AirplanePrefabs = new GameObject[PLANE_TYPES.Length];
		for(int i = 0; i < PLANE_TYPES.Length; i++)
			control.m_AirplanePrefabs[i] = AirplanePrefab(PLANE_NAMES[i], PLANE_TYPES[i]);
		// Index 1 is the B747 (type 12) in the PLANE_TYPES order.
		control.m_747Prefabs = new GameObject[] { control.m_AirplanePrefabs[1] };

		gateManager.m_GuiGateBoard = gui.m_GuiGateBoard;
		// Center 1 at x -27 serves gates 1 and 2, and center 2, mirrored to x 27, serves gates 3
		// and 4.
		gui.m_GuiGateBoard.m_CargoCenters = new CS_CargoCenter[] { CargoCenter(1, CENTER_A, 1, 2), CargoCenter(2, new Vector3(-CENTER_A.x, 0, CENTER_A.z), 3, 4) };
		gateManager.m_Gates = new CS_Gate[GATE_X.Length];
		for(int i = 0; i < GATE_X.Length; i++)
			gateManager.m_Gates[i] = Gate(i + 1, GATE_X[i], bridge);

		Weather();

		// the first missions' hints at gate 2, one place per CS_Tips index, the de-icer's with its two sides
		CS_Tips tips = new GameObject("Tips").AddComponent<CS_Tips>();
		tips.m_TipsPrefab = m_Cue;
		tips.m_Arrow = m_ArrowMats;
		tips.m_Grow = m_GrowMats;
		// Tip 0 lies at center A's load area. The tips hang under gate 2, so its offset is the
		// area's world point less the gate's: (-27 + 3, 0, 5 - 8) - (-45, 0, 14) = (21, 0, -17).
		// This holds while the gate stays unrotated, as Gate leaves it.
		Vector3[] tipPos = { CENTER_A + LOAD_AREA - new Vector3(GATE_X[1], 0, PLANE_Z), new Vector3(0, 0, -10.5f), new Vector3(-5, 0, 0), new Vector3(4, 0, -5), new Vector3(-2.5f, 0, -10.5f), new Vector3(0, 0, 9.5f), new Vector3(0, 0, -22), Vector3.zero };
		tips.m_TipsPos = new Transform[tipPos.Length];
		for(int i = 0; i < tipPos.Length; i++)
			tips.m_TipsPos[i] = Child(gateManager.m_Gates[1].transform, "Tip" + i, tipPos[i]).transform;
		Child(tips.m_TipsPos[CS_Tips.TIPS_GATE2_07DI], "Left", new Vector3(-6, 0, 0));
		Child(tips.m_TipsPos[CS_Tips.TIPS_GATE2_07DI], "Right", new Vector3(6, 0, 0));
	}

	// The GUI of the level: CS_GuiManager and what it and the other scripts reach.
	static CS_GuiManager BuildLevelGui()
	{
		GameObject go = new GameObject("GameGUI");

		CS_GuiTopBar topBar = go.AddComponent<CS_GuiTopBar>();
		topBar.m_Skin = new GUISkin();
		topBar.m_Skin.box.normal.background = Texture("topbar", 1024, 28);
		topBar.m_MoneyTexture = Texture("money", 28, 28);
		topBar.m_ClockTexture = Texture("clock", 28, 28);

		CS_GuiChangeCar changeCar = go.AddComponent<CS_GuiChangeCar>();
		changeCar.m_HoverBG = Texture("changecar_hover", 300, 56);
		changeCar.m_ButtonTex = new Texture2D[] { Texture("changecar_button", 72, 56) };
		changeCar.m_Colors = Textures("changecar_color_", 7, 8, 56);

		CS_GUIMap map = go.AddComponent<CS_GUIMap>();
		map.m_ControlTexure = Texture("map_control", 16, 16);
		map.m_AirplaneTextuer = Texture("map_airplane", 24, 24);
		map.m_CircleTexture = Texture("map_circle", 24, 24);
		map.m_MapBG = Texture("map_bg", 480, 300);
		map.m_MapBG2 = Texture("map_frame", 200, 200);
		map.m_CarTexture = Textures("map_car_", 7, 12, 12);
		map.m_GreenDot = Texture("map_dot", 4, 4);
		map.m_ZoomBtnTex = new Texture2D[] { Texture("map_zoom", 25, 25), Texture("map_zoom_down", 25, 25) };
		// The ground is found by name, so an object called "Ground" must exist before this GUI is
		// built; BuildGameMain makes it first.
		map.m_Mesh = GameObject.Find("Ground").transform;

		CS_GuiSpeedBoard speed = go.AddComponent<CS_GuiSpeedBoard>();
		speed.m_SpeedBoard = Texture("speedboard", 256, 200);
		speed.m_SpeedPointer = Texture("speed_pointer", 16, 80);
		speed.m_StatusBG = Texture("status_bg", 128, 47);
		speed.m_StatusIcons = Textures("status_icon_", 2, 40, 40);
		speed.m_ButtonON = Textures("switch_on_", 6, 30, 22);
		speed.m_ButtonOFF = Textures("switch_off_", 6, 30, 22);

		CS_GuiResult result = go.AddComponent<CS_GuiResult>();
		result.m_BarCode = Texture("result_barcode", 60, 200);
		result.m_Line = Texture("result_line", 4, 200);
		result.m_ResultSound = go.AddComponent<AudioSource>();
		// While disabled, its Update and OnGUI are not called until something enables it.
		result.enabled = false;

		CS_GuiGateBoard gateBoard = go.AddComponent<CS_GuiGateBoard>();
		gateBoard.m_GateButtonTex = new Texture2D[] { Texture("gate_button", 60, 40), Texture("gate_button_down", 60, 40) };
		gateBoard.m_GateStatusTex = new Texture2D[] { Texture("gate_arrival", 24, 20), Texture("gate_departure", 24, 20) };
		gateBoard.m_TaskLightTex = new Texture2D[] { Texture("task_light_off", 16, 16), Texture("task_light_on", 16, 16) };
		gateBoard.m_OddEvenTex = new Texture2D[] { Texture("task_odd", 240, 20), Texture("task_even", 240, 20), Texture("task_busy", 240, 20) };
		gateBoard.m_TitleTex = Texture("gate_title", 240, 40);
		gateBoard.m_MaxMinBtn = Texture("gate_minmax", 16, 16);

		CS_GuiManager manager = go.AddComponent<CS_GuiManager>();
		manager.m_GuiTopBar = topBar;
		manager.m_GuiChangeCar = changeCar;
		manager.m_GuiMap = map;
		manager.m_GuiSpeedBoard = speed;
		manager.m_GuiResult = result;
		manager.m_GuiGateBoard = gateBoard;

		CS_GuiInfoBoard info = go.AddComponent<CS_GuiInfoBoard>();
		info.m_TextureCam = new GameObject("InfoCamera", new System.Type[] { typeof(Camera) }).GetComponent<Camera>();
		info.m_CamBG = Texture("info_cam_bg", 140, 140);
		info.m_CargoBG = Texture("info_cargo_bg", 563, 47);
		info.m_CargoItemBG = Texture("info_cargo_item", 82, 27);
		info.m_CargoRepairItems = Textures("info_repair_", 2, 82, 27);
		info.m_MinigameBG = Texture("info_minigame_bg", 240, 47);
		info.m_StatusBG = Texture("info_status_bg", 80, 47);
		info.m_CameraTexture = new RenderTexture();

		CS_GuiWarning warning = go.AddComponent<CS_GuiWarning>();
		warning.m_Mark = Texture("warning_mark", 40, 50);
		warning.m_BG = Texture("warning_bg", 200, 50);

		go.AddComponent<CS_Tutorial>();
		CS_ControlTips tips = go.AddComponent<CS_ControlTips>();
		tips.m_TipsTex = new Texture[7];
		tips.m_TipsTexMachine = new Texture[1];
		return manager;
	}

	// ---- the airport ----

	// The taxi graph (CS_NPCPath's AIRPLANE paths): from point 2, where the landing ends, east
	// along the taxiway; each gate's branch (m_GateDestinations) turns north to its stand.
	// Gate 0 goes straight on to the taxiway's end, where the departure path begins.
	static GameObject TaxiGraph()
	{
		GameObject go = new GameObject("AirplanePath");
		go.AddComponent<CS_TransformPath>();
		float[] branchX = { GATE_X[0], GATE_X[1], GATE_X[2], GATE_X[3], 78, 92 };
		int[] branchGate = { 1, 2, 3, 4, 10, 11 };
		// Id 9 follows the last branch id, 3 + 5 = 8. It sits at x 110, short of the departure
		// path's first point at x 120.
		CS_NPCPoint end = NPCPoint(go.transform, 9, new Vector3(110, 0, TAXI_Z));
		CS_NPCPoint next = end;
		// The graph is built east to west because a point's links must exist when it is made. Each
		// branch links to the branch east of it (the first to end point 9) and to its turn, and
		// each turn links to its stand.
		for(int i = branchX.Length - 1; i >= 0; i--)
		{
			int gate = branchGate[i];
			// Gate stands end at z 8, 6 south of PLANE_Z. The NPC stands (10 and 11) end at z -12,
			// 14 north of the taxiway, with the turns at z -18 for both.
			float standZ = gate < 10 ? PLANE_Z - 6 : TAXI_Z + 14;
			// Branches are ids 3 to 8, turns 20, 22 … 30 and stands 21, 23 … 31, with the end at 9
			// and the start at 2. Gate's pushback start (2 + id) relies on the branch ids.
			CS_NPCPoint stand = NPCPoint(go.transform, 21 + 2 * i, new Vector3(branchX[i], 0, standZ));
			CS_NPCPoint turn = NPCPoint(go.transform, 20 + 2 * i, new Vector3(branchX[i], 0, TAXI_Z + 8), stand);
			CS_NPCPoint branch = NPCPoint(go.transform, 3 + i, new Vector3(branchX[i], 0, TAXI_Z), next, turn);
			branch.m_GateDestinations = new int[] { gate };
			next = branch;
		}
		// Point 2 is the graph's entry at x -80, just east of the landing path's last point at x
		// -90. It links only to the westernmost branch, gate 1's.
		NPCPoint(go.transform, 2, new Vector3(-80, 0, TAXI_Z), next);
		return go;
	}

	/// <summary>
	/// The points a new point links to must already exist, so the graphs are built from their far
	/// end back.
	/// </summary>
	static CS_NPCPoint NPCPoint(Transform parent, int id, Vector3 position, params CS_NPCPoint[] connected)
	{
		GameObject go = Child(parent, "Point" + id, Vector3.zero);
		go.transform.position = position;
		go.AddComponent<MeshRenderer>();
		CS_NPCPoint point = go.AddComponent<CS_NPCPoint>();
		point.id = id;
		point.connectedPoint = new Transform[connected.Length];
		for(int i = 0; i < connected.Length; i++)
			point.connectedPoint[i] = connected[i].transform;
		return point;
	}

	// A CS_TransformPath: its points are its children, in order.
	static GameObject Path(string name, params Vector3[] points)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<CS_TransformPath>();
		for(int i = 0; i < points.Length; i++)
		{
			GameObject p = Child(go.transform, "Point" + i, Vector3.zero);
			p.transform.position = points[i];
			p.AddComponent<MeshRenderer>();
		}
		return go;
	}

	// A gate: the airplane's stand at (x, PLANE_Z) facing the terminal, the jet bridge west of the
	// nose, the pushback end area on the taxiway behind it.
	static CS_Gate Gate(int id, float x, GameObject bridgePrefab)
	{
		GameObject go = new GameObject("Gate" + id);
		go.transform.position = new Vector3(x, 0, PLANE_Z);
		CS_Gate gate = go.AddComponent<CS_Gate>();
		gate.m_GateView = Child(go.transform, "GateView", new Vector3(20, 25, -25)).transform;
		gate.m_GateView.LookAt(go.transform);
		gate.m_TopView01 = Child(go.transform, "TopView01", new Vector3(0, 40, -15)).transform;
		gate.m_TopView02 = Child(go.transform, "TopView02", new Vector3(-5, 20, 6)).transform;
		gate.m_Car02Pos = Child(go.transform, "Car02Pos", new Vector3(-12, 0, 5)).transform;
		// The angle is set after Child zeroes it. The bridge faces east, toward the airplane 12
		// away.
		gate.m_Car02Pos.eulerAngles = new Vector3(0, 90, 0);
		gate.m_Car02Prefabs = bridgePrefab;
		gate.m_GateBanner = new Material();
		gate.m_PlanePos = new Transform[PLANE_TYPES.Length];
		for(int i = 0; i < PLANE_TYPES.Length; i++)
			gate.m_PlanePos[i] = Child(go.transform, "PlanePos" + PLANE_TYPES[i], Vector3.zero).transform;

		// The end area is 22 behind the stand, at world z -8, and its 8 by 8 trigger spans z -12
		// to -4.
		GameObject end = Child(go.transform, "PushBackEndArea", new Vector3(0, 0, -22));
		Box(end, new Vector3(8, 4, 8), true);
		CS_TriggerArea_Pushback pushback = end.AddComponent<CS_TriggerArea_Pushback>();
		// TaxiGraph numbers gate n's branch 3 + (n - 1), so 2 + id picks this gate's branch; for
		// example, gate 3 gives point 5. The two numberings must change together.
		pushback.m_NPCStartPt = 2 + id;	// the gate's branch on the taxiway
		pushback.m_AllowOffset = 30;
		gate.m_PushBackEndArea = end.transform;
		gate.m_CuePos_PushBack = Child(end.transform, "CuePos", Vector3.zero).transform;
		// Each danger area is 4 wide and 28 long about local z -8, covering z -22 to 6, so it
		// reaches back to the end area on its side.
		gate.m_PushBackDangerArea = DangerArea(go.transform, "PushBackDangerArea", new Vector3(-6, 0, -8)).transform;
		gate.m_PushBackDangerArea2 = DangerArea(go.transform, "PushBackDangerArea2", new Vector3(6, 0, -8)).transform;
		gate.m_PushBackWall = Child(go.transform, "PushBackWall", Vector3.zero).transform;
		foreach(float side in new float[] { -9, 9 })
		{
			// Layer 8 walls at x -9 and 9 run 30 long about z -20 (local -35 to -5), either side
			// of the pushback.
			GameObject wall = Child(gate.m_PushBackWall, "Wall", new Vector3(side, 1, -20));
			wall.layer = 8;
			wall.AddComponent<BoxCollider>().size = new Vector3(0.5f, 2, 30);
		}

		gate.m_CueSystem = CueSystem(go, CS_CueSystem.CueType.GATE);
		gate.m_CueSystem.m_Gate = gate;
		return gate;
	}

	static GameObject DangerArea(Transform parent, string name, Vector3 local)
	{
		GameObject go = Child(parent, name, local);
		go.layer = 9;
		Box(go, new Vector3(4, 4, 28), true);
		go.AddComponent<CS_TriggerArea_Danger>();
		Child(go.transform, "Grow", Vector3.zero).AddComponent<MeshRenderer>();
		CS_GrowAreaHandler grow = go.AddComponent<CS_GrowAreaHandler>();
		Material[] colors = Materials("grow_area", 2);	// yellow, green
		grow.m_Yellow = colors[0];
		grow.m_Green = colors[1];
		return go;
	}

	// What CS_CueSystem and CS_Tips place: an arrow and a ground marker, yellow (their materials 0)
	// until the car stands right (1).
	static Material[] m_ArrowMats;
	static Material[] m_GrowMats;
	static GameObject m_Cue;

	static CS_CueSystem CueSystem(GameObject go, CS_CueSystem.CueType type)
	{
		CS_CueSystem cue = go.AddComponent<CS_CueSystem>();
		cue.m_CueType = type;
		cue.m_CuePrefab = m_Cue;
		cue.m_GrowMat = m_GrowMats;
		cue.m_ArrowMat = m_ArrowMats;
		return cue;
	}

	static void CuePrefab()
	{
		m_ArrowMats = Materials("arrow", 2);
		m_GrowMats = Materials("grow", 2);
		m_Cue = Engine.Prefab(new GameObject("Cue"));
		Child(m_Cue.transform, "Arrow", new Vector3(0, 2, 0)).AddComponent<MeshRenderer>().material = m_ArrowMats[0];
		Child(m_Cue.transform, "GrowArea", Vector3.zero).AddComponent<MeshRenderer>().material = m_GrowMats[0];
	}

	// ---- prefabs ----

	// An airplane of that type: CS_Airplane with its tasks, taxiing as a CS_CarNPC, its colliders
	// under "Colliders", the points the services look up, and one minigame trigger per service
	// (CS_Airplane's MINIGAME indices: pushback, jet bridge, cargo loader, fuel, catering, de-ice).
	static GameObject AirplanePrefab(string name, int type)
	{
		GameObject go = Engine.Prefab(new GameObject(name));
		go.AddComponent<Rigidbody>();
		go.AddComponent<AudioSource>();	// the task done sound
		go.AddComponent<Animation>();	// the doors
		CS_Task task = go.AddComponent<CS_Task>();
		CS_Airplane plane = go.AddComponent<CS_Airplane>();
		plane.m_Type = type;
		plane.m_TasksList = task;
		CS_CarNPC npc = go.AddComponent<CS_CarNPC>();
		npc.m_Type = type;
		npc.m_MaxWheelAngle = 45;
		// The head at z 7 is the front face of the 14 long body box (z -7 to 7), just ahead of the
		// front wheel at 6.
		npc.m_Head = Child(go.transform, "Head", new Vector3(0, 0, 7)).transform;
		npc.m_LookAtPoint = Child(go.transform, "LookAt", new Vector3(0, 3, 0)).transform;
		npc.m_FrontWheels = new Transform[] { Child(go.transform, "wheelFront", new Vector3(0, 0, 6)).transform };
		npc.m_RearWheels = new Transform[] { Child(go.transform, "wheelRearL", new Vector3(-2, 0, -2)).transform, Child(go.transform, "wheelRearR", new Vector3(2, 0, -2)).transform };
		Child(go.transform, "wheelFrontPt", new Vector3(0, 0, 6));
		// This point is the jet bridge's target by the door: 2.5 west of the centreline, facing
		// east like Car02Pos. From Car02Pos at x -12 the cab starts 4 out (SecondBridge 2 + Front
		// 2) and slides up to 6 more, a reach of 4 to 10. This point is 9.5 away when the airplane
		// stands on the gate's origin.
		Child(go.transform, "02JB_Front_pos", new Vector3(-2.5f, 0, 5)).transform.localEulerAngles = new Vector3(0, 90, 0);

		GameObject colliders = Child(go.transform, "Colliders", Vector3.zero);
		Child(colliders.transform, "Body", new Vector3(0, 2, 0)).AddComponent<BoxCollider>().size = new Vector3(4, 4, 14);

		plane.m_ConePrefabs = Engine.Prefab(new GameObject("Cone"));
		// The cones stand by the nose's left (-3, 7) and the tail's right (3, -7), at the body
		// box's ends.
		plane.m_ConesPos = new Transform[] { Child(go.transform, "ConePos0", new Vector3(-3, 0, 7)).transform, Child(go.transform, "ConePos1", new Vector3(3, 0, -7)).transform };
		plane.m_IceWingPrefabs = IceWingPrefab();
		plane.m_IcesPos = new Transform[] { Child(go.transform, "IcePos", new Vector3(0, 3, 0)).transform };
		Livery(go, type);

		// The nose trigger sits at z 9, 2 past the head.
		CS_Minigame01 m1 = Minigame<CS_Minigame01>(go, "Minigame01", CS_CarBase.TYPE_PUSHBACK, new Vector3(0, 0, 9));
		m1.m_Airplane = plane;
		m1.m_MeetAngle = 180;	// the tug faces the nose
		m1.m_AllowOffsetAngle = 30;
		m1.m_FixPos.localPosition = new Vector3(0, 0, 0.5f);	// the tug hooked, its back to the nose
		GameObject jb = Child(go.transform, "Minigame02", new Vector3(-3, 0, 5));
		Box(jb, new Vector3(2, 4, 2), true);
		jb.AddComponent<AudioSource>();	// the boarding sound
		jb.AddComponent<CS_Minigame02>().m_Airplane = plane;
		CS_Minigame03 m3 = Minigame<CS_Minigame03>(go, "Minigame03", CS_CarBase.TYPE_LOADER, new Vector3(0, 0, -10));	// the loader at the tail's cargo door
		m3.m_Airplane = plane;
		// m_FixPos is 0.5 further aft, at z -10.5, mirroring the tug's 0.5 ahead of the nose.
		m3.m_FixPos.localPosition = new Vector3(0, 0, -0.5f);
		// Small then large, matching the cargo sizes 1 and 2.
		m3.m_CargoPrefabs = new GameObject[] { m_CargoS, m_CargoL };
		// The cargo runs from the loader's top (z -9.5) through the door (-7) into the hold (-4),
		// all at y 2.
		m3.m_UnloadPoint = Child(go.transform, "CargoHold", new Vector3(0, 2, -4)).transform;
		m3.m_UnloadTurnPoint = Child(go.transform, "CargoDoor", new Vector3(0, 2, -7)).transform;
		m3.m_UnloadMoveTo = Child(go.transform, "LoaderTop", new Vector3(0, 2, -9.5f)).transform;
		CS_Minigame05 m5 = Minigame<CS_Minigame05>(go, "Minigame05", CS_CarBase.TYPE_OILPUMPER, new Vector3(-5, 0, 0));
		CS_Minigame06 m6 = Minigame<CS_Minigame06>(go, "Minigame06", CS_CarBase.TYPE_CATER, new Vector3(4, 0, -5));
		GameObject deice = Child(go.transform, "Minigame07", Vector3.zero);	// an area by each wing's tip
		foreach(float side in new float[] { -8, 8 })
			Minigame<CS_Minigame07>(deice, side < 0 ? "Left" : "Right", CS_CarBase.TYPE_DEICER, new Vector3(side, 0, 0));	// facing the nose, the arm turns to the wing
		// The order is CS_Airplane's MINIGAME indices as listed above. The de-ice entry is the
		// group holding both wings' triggers, not a minigame itself.
		plane.m_MinigameTiggers = new GameObject[] { m1.gameObject, jb, m3.gameObject, m5.gameObject, m6.gameObject, deice };
		return go;
	}

	// The weather (CS_Weather, by the mission's: 0 sunny, 1 winter): the sky, the light, the snow over
	// the apron, the cars' glass, and the lamp posts by the carpark, lit in winter.
	static void Weather()
	{
		CS_Weather weather = new GameObject("Weather").AddComponent<CS_Weather>();
		weather.m_SkyBoxs = Materials("sky", 2);
		weather.m_Cubemap = new Cubemap[] { new Cubemap(), new Cubemap() };
		// Index 0 (sunny) keeps white, and index 1 (winter) is darker and bluish.
		weather.m_MatColor = new Color[] { Color.white, new Color(0.5f, 0.5f, 0.6f, 1) };
		weather.m_DirectionalPrefab = new GameObject[] { LightPrefab("Sun"), LightPrefab("WinterLight") };
		GameObject snow = Engine.Prefab(new GameObject("Snow"));
		snow.AddComponent<ParticleEmitter>();
		// Index 0 (sunny) has no snow, so both its particle prefab and position are null. Index 1
		// gets the snow 30 above the Weather object.
		weather.m_ParticlePrefab = new GameObject[] { null, snow };
		weather.m_ParticlePos = new Transform[] { null, Child(weather.transform, "SnowPos", new Vector3(0, 30, 0)).transform };
		weather.m_Glasses = Materials("glass", 1);
		weather.m_Lamps = new CS_LampControl[2];
		for(int i = 0; i < weather.m_Lamps.Length; i++)
		{
			GameObject post = new GameObject("LampPost" + i);
			// The posts stand at x -36 and 36, z -6, either side of the carpark at (0, 0, -10).
			post.transform.position = new Vector3(i == 0 ? -36 : 36, 0, -6);
			CS_LampControl lamp = post.AddComponent<CS_LampControl>();
			lamp.m_Top = Child(post.transform, "Top", new Vector3(0, 8, 0)).AddComponent<Light>();
			lamp.m_Bottom = Child(post.transform, "Bottom", new Vector3(0, 1, 0)).AddComponent<Light>();
			lamp.m_Lamp = new Transform[] { Lamp(post, "Lamp", new Vector3(0, 8, 0)) };
			lamp.m_Indicate = new Transform[] { Lamp(post, "Glow", new Vector3(0, 7.5f, 0)) };
			lamp.m_LightOnMat = Materials("lamp_post", 2);
			weather.m_Lamps[i] = lamp;
		}
	}

	static GameObject LightPrefab(string name)
	{
		GameObject go = Engine.Prefab(new GameObject(name));
		go.AddComponent<Light>();
		return go;
	}

	// The liveries: the 747's body (CS_747RanTex), the A380's body, windows and doors (CS_A380RanTex).
	static void Livery(GameObject plane, int type)
	{
		Transform body = Child(plane.transform, "Body", Vector3.zero).transform;
		body.gameObject.AddComponent<MeshRenderer>();
		// 12 and 13 are the B747 and A380 of PLANE_TYPES. Other types, such as 11, get a bare body
		// and no livery script.
		if(type == 12)
		{
			CS_747RanTex livery = plane.AddComponent<CS_747RanTex>();
			livery.m_Body = body;
			livery.m_Mat1 = Materials("747_a", 2);
			livery.m_Mat2 = Materials("747_b", 2);
			livery.m_Mat3 = Materials("747_c", 2);
		}
		else if(type == 13)
		{
			CS_A380RanTex livery = plane.AddComponent<CS_A380RanTex>();
			livery.m_Body = body;
			livery.m_Wind = Child(plane.transform, "Windows", Vector3.zero).transform;
			livery.m_Wind.gameObject.AddComponent<MeshRenderer>();
			livery.m_Doors = new Transform[] { Child(plane.transform, "Door", new Vector3(-2, 2, 5)).transform };
			livery.m_Doors[0].gameObject.AddComponent<MeshRenderer>();
			livery.m_BodyMats = Materials("a380_body", 3);
			livery.m_WindMats = Materials("a380_windows", 3);
		}
	}

	// Placeholder materials, named after what they are, with their index (a lamp's: 0 off, 1 on).
	static Material[] Materials(string name, int count)
	{
		Material[] mats = new Material[count];
		for(int i = 0; i < count; i++)
		{
			mats[i] = new Material();
			mats[i].name = name + i;
		}
		return mats;
	}

	// The ground traffic (CS_CarNPC on CAR paths): a loop of road south of the taxiway, three cars on it,
	// the last a baggage tractor with a dolly; they wait at home until CS_NPCCarManager.Run.
	static CS_CarNPC[] GroundTraffic()
	{
		GameObject road = new GameObject("Road");
		road.AddComponent<CS_TransformPath>();
		Vector3[] loop = { new Vector3(-20, 0, -32), new Vector3(0, 0, -32), new Vector3(20, 0, -32), new Vector3(40, 0, -32),
			new Vector3(40, 0, -46), new Vector3(20, 0, -46), new Vector3(0, 0, -46), new Vector3(-20, 0, -46) };
		CS_NPCPoint last = null;
		CS_NPCPoint next = null;
		for(int i = loop.Length - 1; i >= 0; i--)
		{
			next = next == null ? NPCPoint(road.transform, 100 + i, loop[i]) : NPCPoint(road.transform, 100 + i, loop[i], next);
			if(last == null)
				last = next;
		}
		// The points were made last to first, so point 107, made first, links to nothing. This
		// line links it to point 100, closing the loop.
		last.connectedPoint = new Transform[] { next.transform };	// round again

		int[] types = { CS_CarBase.TYPE_OILPUMPER, CS_CarBase.TYPE_CATER, CS_CarBase.TYPE_TRANSPORTER };
		int[] starts = { 100, 102, 105 };
		CS_CarNPC[] cars = new CS_CarNPC[types.Length];
		for(int i = 0; i < cars.Length; i++)
		{
			GameObject go = new GameObject("GroundCar" + i);
			go.layer = (int)GAMEOBJECT_LAYER.GO_CAR_COLLIDER_NPC;
			// Starts are point ids, so start - 100 indexes loop. The cars begin at (-20, 0, -32),
			// (20, 0, -32) and (20, 0, -46), and each start must name a point from 100 to 107.
			go.transform.position = loop[starts[i] - 100];
			CS_CarNPC car = Car<CS_CarNPC>(go, types[i]);
			car.rigidbody.drag = 10;	// stopped by what it hits, it does not slide on through its crash pause
			car.m_PathSpeed = 3;
			car.m_Loop = true;
			car.m_MoveToPath = true;	// round again by driving from its last point to its first
			car.m_MaxWheelAngle = 45;
			CS_NPCPath path = go.AddComponent<CS_NPCPath>();
			path.m_Paths = road.GetComponent<CS_TransformPath>();
			path.m_PathType = PathType.CAR;
			path.m_PointIDs = new int[] { starts[i] };
			car.m_Path = path;
			if(types[i] == CS_CarBase.TYPE_TRANSPORTER)
			{
				car.m_DollyJoint = DollyJoint(go, -0.85f, 0);
				GameObject dolly = new GameObject("GroundDolly");
				// The dolly starts 1.45 from the tractor, the gap the hitches give.
				dolly.transform.position = go.transform.position - new Vector3(-1.45f, 0, 0);
				// The ground dolly shares the tractor's NPC layer, while DollyPrefab's dollies
				// take layer 8 with the player's cars.
				Dolly(dolly, go.layer);
				car.m_DollyJoint.m_NextTransform = dolly.transform;
			}
			cars[i] = car;
		}
		return cars;
	}

	// A minigame trigger, a direct child of the airplane (CS_TriggerArea reports to its parent), or of the de-ice areas' group.
	static T Minigame<T>(GameObject parent, string name, int carType, Vector3 local) where T : CS_Minigame
	{
		GameObject go = Child(parent.transform, name, local);
		Box(go, new Vector3(4, 4, 4), true);
		CS_TriggerArea area = go.AddComponent<CS_TriggerArea>();
		area.m_TargetType = carType;
		T minigame = go.AddComponent<T>();
		minigame.m_Area = area;
		minigame.m_CuePos = go.transform;
		minigame.m_FixPos = Child(go.transform, "FixPos", Vector3.zero).transform;
		minigame.m_FixCam = Child(go.transform, "FixCam", new Vector3(0, 8, -8)).transform;
		minigame.m_FixCamLook = go.transform;
		return minigame;
	}

	// A wing's ice (CS_Ice, layer 11, which only the spray's layer 10 hits): two pieces, three hits each.
	static GameObject IceWingPrefab()
	{
		GameObject go = Engine.Prefab(new GameObject("IceWing"));
		GameObject smoke = Engine.Prefab(new GameObject("Smoke"));
		for(int i = 0; i < 2; i++)
		{
			GameObject ice = Child(go.transform, "Ice" + i, new Vector3(3 + 2 * i, 0, 0));
			ice.layer = 11;
			ice.AddComponent<MeshRenderer>();
			ice.AddComponent<SphereCollider>().radius = 1.5f;
			CS_Ice piece = ice.AddComponent<CS_Ice>();
			piece.m_Lift = 3;
			piece.m_SmokePrefab = smoke;
		}
		return go;
	}

	// A player's car of that type (CS_CarBase's TYPE_ constants) with its machine.
	static GameObject CarPrefab(int type)
	{
		GameObject go = Engine.Prefab(new GameObject(CS_STATIC.GetCarName(type)));
		go.layer = 8;	// the player's cars: the danger areas (layer 9) see them, a car hitting one crashes
		CS_CarSystem car = Car<CS_CarSystem>(go, type);
		car.m_FirstPersionView = Child(go.transform, "FirstPersonView", new Vector3(0, 1.6f, 0.3f)).transform;
		switch(type)
		{
			case CS_CarBase.TYPE_PUSHBACK:
				CS_MachineControl01 m1 = go.AddComponent<CS_MachineControl01>();
				m1.m_Anchor = Child(go.transform, "Anchor", new Vector3(0, 0, -1.3f)).transform;	// the tow bar's hitch
				m1.m_StickPos = m1.m_Anchor;
				m1.m_StickPrefab = Engine.Prefab(new GameObject("Stick"));
				// This is the body box Car added. The machine reads the same collider the car
				// drives with.
				m1.m_Collider = go.GetComponent<BoxCollider>();
				m1.m_ConnnectAudio = go.AddComponent<AudioSource>();
				break;
			case CS_CarBase.TYPE_LOADER:
				CS_MachineControl03 m3 = go.AddComponent<CS_MachineControl03>();
				m3.m_Animation = go.AddComponent<Animation>();
				m3.m_AniName = new string[] { "front", "rear" };
				m3.m_RearBoard = Child(go.transform, "RearBoard", new Vector3(0, 0.5f, 0)).transform;	// its y: up the conveyor
				m3.m_CargoOnBoardPos = Child(m3.m_RearBoard, "CargoOnBoardPos", Vector3.zero).transform;
				m3.m_CarSystem = car;
				m3.m_MachineSound = go.AddComponent<AudioSource>();
				m3.m_FinishSound = go.AddComponent<AudioSource>();
				m3.m_MachineLightSound = go.AddComponent<AudioSource>();
				GameObject loader = Child(go.transform, "Minigame04", new Vector3(-2.5f, 0, 0));	// a dolly alongside
				Box(loader, new Vector3(2, 3, 1.6f), true);
				CS_Minigame04 m4 = loader.AddComponent<CS_Minigame04>();
				m4.m_Area = loader.AddComponent<CS_TriggerArea_Dolly>();
				m4.m_Area.m_TargetType = CS_CarBase.TYPE_TRANSPORTER;
				m4.m_Area.m_LoaderCarSystem = car;
				m4.m_AllowOffsetAngle = 30;
				m4.m_DollyPosition = loader.transform;
				m4.m_CuePos = loader.transform;
				m4.m_FixCam = Child(loader.transform, "FixCam", new Vector3(0, 6, -6)).transform;
				m4.m_FixCamLook = Child(loader.transform, "FixCamLook", Vector3.zero).transform;
				m3.m_Minigame04 = m4;
				m3.m_DollyTrigger = m4.m_Area;
				break;
			case CS_CarBase.TYPE_TRANSPORTER:
				go.AddComponent<CS_MachineControl04>().m_MachineSound = go.AddComponent<AudioSource>();
				// Anchor -0.85 plus the first dolly's front anchor 0.6 makes the 1.45 gap from the
				// tractor.
				car.m_DollyJoint = DollyJoint(go, -0.85f, 0);
				break;
			case CS_CarBase.TYPE_OILPUMPER:
				CS_MachineControl05 m5 = go.AddComponent<CS_MachineControl05>();
				m5.m_Animation = go.AddComponent<Animation>();
				m5.m_AniName = new string[] { "boom" };
				m5.m_MachineSound = go.AddComponent<AudioSource>();
				m5.m_FinishSound = go.AddComponent<AudioSource>();
				break;
			case CS_CarBase.TYPE_CATER:
				go.AddComponent<Animation>();
				CS_MachineControl06 m6 = go.AddComponent<CS_MachineControl06>();
				m6.m_FoodPrefab = Engine.Prefab(new GameObject("Food"));
				m6.m_MachineSound = go.AddComponent<AudioSource>();
				m6.m_MachineLightSound = go.AddComponent<AudioSource>();
				break;
			case CS_CarBase.TYPE_DEICER:
				// the arm: turns (a/d) on the truck, pitches (w/s) at its second part, extends (up/down) its third;
				// the nozzle on the front part sprays ahead at the wings' height
				CS_MachineControl07 m7 = go.AddComponent<CS_MachineControl07>();
				m7.m_MainArm = Child(go.transform, "MainArm", new Vector3(0, 1.5f, 0)).transform;
				m7.m_SecondArm = Child(m7.m_MainArm, "SecondArm", Vector3.zero).transform;
				m7.m_ThirdArm = Child(m7.m_SecondArm, "ThirdArm", new Vector3(0, -1, 0)).transform;
				m7.m_FrontArm = Child(m7.m_ThirdArm, "FrontArm", Vector3.zero).transform;
				foreach(Transform arm in new Transform[] { m7.m_SecondArm, m7.m_ThirdArm, m7.m_FrontArm })
					arm.gameObject.AddComponent<CS_Collision>();
				m7.m_YawSpeed = 45;
				m7.m_PitchSpeed = 0.5f;
				m7.m_MaxPitch = 30;
				m7.m_ExtendSpeed = 1;
				m7.m_MinExtend = 1;
				m7.m_MaxExtend = 2;
				// Before any pitch or extension, the nozzle's height is 1.5 (MainArm) - 1
				// (ThirdArm) + 2.5 = 3, the height of the airplane's IcePos.
				GameObject nozzle = Child(m7.m_FrontArm, "Nozzle", new Vector3(0, 2.5f, 0));
				m7.m_Emitter = nozzle.AddComponent<CS_Emitter>();
				m7.m_Emitter.m_Emitter = nozzle.AddComponent<ParticleEmitter>();
				m7.m_Emitter.m_Emitter.emit = false;
				m7.m_Emitter.m_Emitter.maxEnergy = 2;
				m7.m_Emitter.m_Emitter.maxEmission = 100;	// ten drops a second
				m7.m_Emitter.m_Emitter.localVelocity = new Vector3(0, 0, 10);
				m7.m_Emitter.Ellipsoid = new Vector3(0.2f, 0.2f, 0.2f);
				m7.m_Emitter.prefab = Engine.Prefab(new GameObject("Spray"));
				// Layer 10 is the layer the ice pieces on layer 11 are hit by (IceWingPrefab).
				m7.m_Emitter.prefab.layer = 10;
				m7.m_Emitter.prefab.AddComponent<SphereCollider>().radius = 0.3f;
				// Kinematic, so gravity and hits do not move a spray drop.
				m7.m_Emitter.prefab.AddComponent<Rigidbody>().isKinematic = true;
				m7.m_Emitter.prefab.AddComponent<CS_DetectionParticle>();
				m7.m_MoveAudio = go.AddComponent<AudioSource>();
				m7.m_ShootAudio = go.AddComponent<AudioSource>();
				car.m_2ndLookAt = Child(go.transform, "2ndLookAt", new Vector3(0, 3, 2)).transform;
				break;
		}
		return go;
	}

	// A car's body (CS_CarSystem or CS_CarNPC): its box, wheels, the points its scripts look up, its
	// driver, its switches.
	static T Car<T>(GameObject go, int type) where T : CS_CarSystem
	{
		go.AddComponent<Rigidbody>();
		// The body is 1.6 wide and 2.6 long. The head, headlamp and indicators sit at its front
		// face (z 1.3), the rear lamp at -1.3, and the indicators at its sides (x ±0.8).
		Box(go, new Vector3(1.6f, 1.5f, 2.6f));
		T car = go.AddComponent<T>();
		car.m_Type = type;
		car.m_Head = Child(go.transform, "Head", new Vector3(0, 0, 1.3f)).transform;
		car.m_FrontWheels = new Transform[] { Child(go.transform, "WheelFront", new Vector3(0, 0, 0.9f)).transform };
		car.m_RearWheels = new Transform[] { Child(go.transform, "WheelRearL", new Vector3(-0.7f, 0, -0.9f)).transform, Child(go.transform, "WheelRearR", new Vector3(0.7f, 0, -0.9f)).transform };
		car.m_LookAtPoint = Child(go.transform, "LookAt", new Vector3(0, 1, 0)).transform;
		car.m_DirverPoint = Child(go.transform, "DriverPoint", new Vector3(0, 0.8f, 0.3f)).transform;
		car.m_DriverPrefab = DriverPrefab();
		CarSwitches(go, car);
		return car;
	}

	// The car's lamps (CS_CarLamp: head, rear and indicator lamps with their lights), its beacon
	// (CS_CarFlashLight) and its wiper (CS_Wiper).
	static void CarSwitches(GameObject go, CS_CarSystem car)
	{
		GameObject lamps = Child(go.transform, "Lamps", Vector3.zero);
		lamps.AddComponent<AudioSource>();	// the indicator's ticks
		CS_CarLamp lamp = lamps.AddComponent<CS_CarLamp>();
		lamp.m_White = new Transform[] { Lamp(lamps, "HeadLamp", new Vector3(0, 0.5f, 1.3f)) };
		lamp.m_WhiteBeam = new Transform[] { Lamp(lamps, "HeadBeam", new Vector3(0, 0.5f, 2)) };
		lamp.m_Red = new Transform[] { Lamp(lamps, "RearLamp", new Vector3(0, 0.5f, -1.3f)) };
		lamp.m_YellowLeft = new Transform[] { Lamp(lamps, "LeftIndicator", new Vector3(-0.8f, 0.5f, 1.3f)) };
		lamp.m_YellowRight = new Transform[] { Lamp(lamps, "RightIndicator", new Vector3(0.8f, 0.5f, 1.3f)) };
		lamp.m_WhiteLight = new Light[] { lamp.m_White[0].gameObject.AddComponent<Light>() };
		lamp.m_RedLight = new Light[] { lamp.m_Red[0].gameObject.AddComponent<Light>() };
		lamp.m_YellowLeftLight = new Light[] { lamp.m_YellowLeft[0].gameObject.AddComponent<Light>() };
		lamp.m_YellowRightLight = new Light[] { lamp.m_YellowRight[0].gameObject.AddComponent<Light>() };
		lamp.m_WhiteMat = Materials("white", 2);
		lamp.m_RedMat = Materials("red", 2);
		lamp.m_YellowMat = Materials("yellow", 2);
		lamp.m_IndicateSound = new AudioClip[] { new AudioClip(), new AudioClip() };
		car.m_CarLamp = lamp;

		GameObject beacon = Child(go.transform, "Beacon", new Vector3(0, 1.6f, 0));
		beacon.AddComponent<Animation>()["beacon"].time = 0;
		CS_CarFlashLight flash = beacon.AddComponent<CS_CarFlashLight>();
		flash.m_Light = Lamp(beacon, "BeaconLamp", Vector3.zero);
		flash.m_PointLight = flash.m_Light.gameObject.AddComponent<Light>();
		flash.m_LightMat = Materials("beacon", 2);
		car.m_FlashLight = flash;

		GameObject wipers = Child(go.transform, "Wipers", new Vector3(0, 1.2f, 0.8f));
		CS_Wiper wiper = wipers.AddComponent<CS_Wiper>();
		wiper.m_Wipers = new Transform[] { Child(wipers.transform, "Wiper", Vector3.zero).transform };
		wiper.m_LimitAngle = new float[] { 90 };
		wiper.m_WiperAudio = wipers.AddComponent<AudioSource>();
		car.m_Wiper = wiper;
	}

	static Transform Lamp(GameObject parent, string name, Vector3 local)
	{
		GameObject go = Child(parent.transform, name, local);
		go.AddComponent<MeshRenderer>();
		return go.transform;
	}

	// CS_DollyJoint of the baggage tractor or a dolly: the hitch behind, the front anchor, the cargo's place.
	// The hitches sit as CS_GameMain.CreateDolly spaces the train: 1.45 from the tractor, 1.65 between dollies.
	static CS_DollyJoint DollyJoint(GameObject go, float anchor, float front)
	{
		CS_DollyJoint joint = go.AddComponent<CS_DollyJoint>();
		joint.m_Anchor = Child(go.transform, "Anchor", new Vector3(0, 0, anchor)).transform;
		joint.m_FrontAnchor = Child(go.transform, "FrontAnchor", new Vector3(0, 0, front)).transform;
		joint.m_CargoLPos = Child(go.transform, "CargoPos", new Vector3(0, 1, 0)).transform;
		// GetComponent takes the BoxCollider already on the object, so the box must exist first.
		// Car adds it before the tractor's joint, and Dolly adds it before its own.
		joint.m_MajorCollider = go.GetComponent<BoxCollider>();
		return joint;
	}

	// The cargo: small (a suitcase, 21) and large (a box, 22), by the sizes and types CS_Cargo and CS_Gate use.
	static GameObject m_CargoS;
	static GameObject m_CargoL;

	static void CargoPrefabs()
	{
		m_CargoS = CargoPrefab("CargoS", 21, 1);
		m_CargoL = CargoPrefab("CargoL", 22, 2);
	}

	static GameObject CargoPrefab(string name, int type, int size)
	{
		GameObject go = Engine.Prefab(new GameObject(name));
		CS_Cargo cargo = go.AddComponent<CS_Cargo>();
		cargo.m_CargoType = type;
		cargo.m_CargoSize = size;
		return go;
	}

	// A cargo center (CS_CargoCenter) with its load and unload areas for the baggage tractor, the
	// cameras over them, its cues, and a page for each of its gates' airplanes.
	static CS_CargoCenter CargoCenter(int id, Vector3 position, params int[] gates)
	{
		GameObject go = new GameObject("CargoCenter" + id);
		go.transform.position = position;
		go.AddComponent<AudioSource>();
		CS_CargoCenter center = go.AddComponent<CS_CargoCenter>();
		center.m_ID = id;
		center.m_EnableGateID = gates;
		center.m_AllowOffsetAngle = 45;
		// A (x < 0) keeps the offsets, while B negates their x. LOAD_AREA's 3 becomes -3, putting
		// B's load area at 27 - 3 = 24 and its unload area at 27 + 28 = 55.
		float side = position.x < 0 ? 1 : -1;	// B's areas mirrored east, as B is
		Vector3 load = new Vector3(LOAD_AREA.x * side, LOAD_AREA.y, LOAD_AREA.z);
		Vector3 unload = new Vector3(UNLOAD_AREA.x * side, UNLOAD_AREA.y, UNLOAD_AREA.z);
		center.m_Area = CenterArea(go, "LoadArea", load);
		center.m_UnloadArea = CenterArea(go, "UnloadArea", unload);
		center.m_CuePos_Load = center.m_Area.transform;
		center.m_CuePos_Unload = center.m_UnloadArea.transform;
		// Each camera sits 8 above and 8 south of its area.
		center.m_FixCam = Child(go.transform, "FixCam", load + new Vector3(0, 8, -8)).transform;
		center.m_UnloadFixCam = Child(go.transform, "UnloadFixCam", unload + new Vector3(0, 8, -8)).transform;
		center.m_MachineLight = go.AddComponent<AudioSource>();
		center.m_FinishStep = go.AddComponent<AudioSource>();
		center.m_BG = Texture("cargo_bg", 350, 420);
		center.m_CrossTexture = new Texture2D[] { Texture("cargo_cross", 25, 25), Texture("cargo_cross_hover", 25, 25) };
		center.m_CargoTexture = Textures("cargo_item_", 5, 53, 53);
		center.m_BarButton = new Texture2D[] { Texture("cargo_bar", 350, 30), Texture("cargo_bar_down", 350, 30) };
		center.m_ArrowTex = new Texture2D[] { Texture("cargo_arrow", 29, 29), Texture("cargo_arrow_hover", 29, 29) };
		center.m_UnloadBG = Texture("cargo_unload_bg", 300, 60);
		center.m_Items.onActive.background = Texture("cargo_item_selected", 53, 53);
		center.m_Items.onHover.background = Texture("cargo_item_free", 53, 53);

		center.m_CueSystem = CueSystem(go, CS_CueSystem.CueType.CENTER);
		center.m_CueSystem.m_CargoCenter = center;
		return center;
	}

	static CS_TriggerArea CenterArea(GameObject center, string name, Vector3 local)
	{
		GameObject go = Child(center.transform, name, local);
		Box(go, new Vector3(4, 4, 5), true);
		CS_TriggerArea area = go.AddComponent<CS_TriggerArea>();
		area.m_TargetType = CS_CarBase.TYPE_TRANSPORTER;
		return area;
	}

	static GameObject DollyPrefab()
	{
		GameObject go = Engine.Prefab(new GameObject("Dolly"));
		CS_DollyJoint joint = Dolly(go, 8);
		joint.m_CargoSPrefab = m_CargoS;
		joint.m_CargoLPrefab = m_CargoL;
		return go;
	}

	static CS_DollyJoint Dolly(GameObject go, int layer)
	{
		go.layer = layer;
		go.AddComponent<Rigidbody>().drag = 10;	// left rolling (the tractor backs it by its velocity), it stops within a few centimetres
		Box(go, new Vector3(1.2f, 1, 1.4f));
		// Anchor -1.05 and front 0.6 put 1.05 + 0.6 = 1.65 between dollies. The tractor's anchor
		// -0.85 with a dolly's front 0.6 gives the 0.85 + 0.6 = 1.45 behind the tractor.
		return DollyJoint(go, -1.05f, 0.6f);
	}

	static GameObject DriverPrefab()
	{
		GameObject go = Engine.Prefab(new GameObject("Driver"));
		Child(go.transform, "Body", Vector3.zero).AddComponent<MeshRenderer>();
		return go;
	}

	// The jet bridge (CS_02JB): turns about its anchor at the terminal, its second part slides out
	// along its heading, its front (the cab) turns about its own point.
	static GameObject JetBridgePrefab()
	{
		GameObject go = Engine.Prefab(new GameObject("02JB"));
		CS_02JB jb = go.AddComponent<CS_02JB>();
		jb.m_Type = CS_CarBase.TYPE_BRIDGE;
		jb.m_RotAnchor = Child(go.transform, "RotAnchor", Vector3.zero).transform;
		jb.m_Joystick = Child(go.transform, "Joystick", new Vector3(0, 3, 1)).transform;
		jb.m_SecondBridge = Child(go.transform, "SecondBridge", new Vector3(0, 0, 2)).transform;
		jb.m_SecondBrigdeMaxDis = 6;
		jb.m_MaxAngle = 30;
		jb.m_MaxFrontAngle = 30;
		jb.m_Front = Child(jb.m_SecondBridge, "Front", new Vector3(0, 0, 2)).transform;
		jb.m_Front.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 3, 1);
		jb.m_Front.gameObject.AddComponent<CS_Collision>();
		jb.m_RotFront = jb.m_Front;
		jb.m_RayPoint = jb.m_Front;
		jb.m_Banner = Child(jb.m_SecondBridge, "Banner", new Vector3(0, 3, 0)).transform;
		jb.m_Banner.gameObject.AddComponent<MeshRenderer>();
		jb.m_LoadingBarPos = Child(jb.m_Front, "LoadingBarPos", new Vector3(0, 4, 0)).transform;
		jb.m_LookAtPoint = Child(jb.m_Front, "LookAt", new Vector3(0, 1, 0)).transform;
		jb.m_FirstPersionView = Child(jb.m_Front, "FirstPersonView", new Vector3(0, 2, -0.5f)).transform;
		jb.m_DirverPoint = Child(jb.m_Front, "DriverPoint", new Vector3(0, 1, -0.5f)).transform;
		jb.m_DriverPrefab = DriverPrefab();
		jb.m_LoadingBarPrefab = LoadingBarPrefab();
		return go;
	}

	// CS_LoadingBar: a red plane that the green one fills, and the time left on a 3D text.
	static GameObject LoadingBarPrefab()
	{
		GameObject go = Engine.Prefab(new GameObject("LoadingBar"));
		CS_LoadingBar bar = go.AddComponent<CS_LoadingBar>();
		bar.m_RedPlane = Child(go.transform, "Red", Vector3.zero);
		bar.m_RedPlane.AddComponent<MeshFilter>().mesh.bounds = new Bounds(Vector3.zero, new Vector3(1, 0, 0.2f));
		bar.m_GreenPlane = Child(go.transform, "Green", Vector3.zero);
		bar.m_Text3DObject = Child(go.transform, "Text", new Vector3(0, 0.3f, 0));
		bar.m_Text3D = bar.m_Text3DObject.AddComponent<TextMesh>();
		return go;
	}

	static void Wall(string name, int layer, Vector3 position, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.position = position;
		Box(go, size);
	}

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	// A child object at a local position (its components then belong to its root's prefab, if any).
	static GameObject Child(Transform parent, string name, Vector3 local)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// The parent is set before the local position because assigning transform.parent keeps the
		// world position. A localPosition set first would end up offset by the parent's position.
		go.transform.localPosition = local;
		go.transform.localEulerAngles = Vector3.zero;
		return go;
	}
}
