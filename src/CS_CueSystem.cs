/*
 * Places guide markers (cues) where the currently controlled vehicle should park, either at a
 * gate's connected airplane or at a cargo center, chosen by m_CueType. Init must run first to
 * allocate the cue slots, and myUpdate must then be called from outside, since there is no Update
 * here. Each call reads the car from CS_CarControl, picks target transforms by car type and state,
 * and then instantiates, moves or destroys cue prefabs to match. Finally it sets their Arrow and
 * GrowArea materials to index 1 when the car is parked correctly and to index 0 otherwise.
 * De-icers can show several cues; other cars use slot 0.
 */
using UnityEngine;

public class CS_CueSystem : MonoBehaviour
{
    public enum CueType
    {
        GATE,
        CENTER
    }

    public CueType m_CueType;

    public GameObject m_CuePrefab;
    public CS_Gate m_Gate;
    public CS_CargoCenter m_CargoCenter;
    public Material[] m_GrowMat;
    public Material[] m_ArrowMat;

    /// <summary>
    /// Up to four cue instances, allocated by Init; de-icer cues use one slot per position, and all
    /// other cues use slot 0.
    /// </summary>
    GameObject[] m_Cue;

    CS_CarBase m_Car;
    /// <summary>
    /// Material index last applied to the cues, shared by all slots; -1 forces the next
    /// ChangeCueColor to apply its materials.
    /// </summary>
    int m_CurrMatIndex;
    /// <summary>
    /// Car type seen on the previous myUpdate, or 0 when no car was controlled; NormalCue compares
    /// against it to rebuild cues after a car switch.
    /// </summary>
    int m_PrevCarType;



    void CreateCue(Transform trm, int i = 0)
    {
        // Out-of-range indexes are ignored, so de-icer positions beyond the fourth get no cue.
        if (((i < 0) || (i >= m_Cue.Length)))
            return;

        if (m_Cue[i] == null)
        {
            m_Cue[i] = (GameObject)Instantiate(m_CuePrefab);
            // A fresh instance still has its prefab materials, so the cache is reset to make the
            // next color change apply.
            m_CurrMatIndex = -1;
        }
        // Runs on every call, reparenting an existing cue and zeroing its local transform so it
        // sits exactly on the current target.
        m_Cue[i].transform.parent = trm;
        m_Cue[i].transform.localPosition = Vector3.zero;
        m_Cue[i].transform.localEulerAngles = Vector3.zero;
        m_Cue[i].transform.localScale = Vector3.one;
    }

    void DestroyCue(int i = -1)
    {
        // A negative index, which is the default, clears every slot; otherwise only that slot is
        // cleared, if it holds a cue.
        if (i < 0)
        {
            for (int j = 0; j < m_Cue.Length; j++)
            {
                if (m_Cue[j] != null)
                {
                    Destroy(m_Cue[j]);
                    m_Cue[j] = null;
                }
            }
        }
        else
        {
            if (((i < m_Cue.Length) && (m_Cue[i])))
            {
                Destroy(m_Cue[i]);
                m_Cue[i] = null;
            }
        }
    }

    void CheckControl()
    {
        // Assumes CS_CarControl.g_CarControl exists; m_Car becomes null when nothing is
        // controlled.
        if (CS_CarControl.g_CarControl.m_Car)
        {
            m_Car = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarBase>();
        }
        else
        {
            m_Car = null;
        }
    }


    Transform GetPushbackCue()
    {
        if (m_Gate.m_ConnectedAirplane)
        {
            if (m_Gate.m_ConnectedAirplane.m_MinigameTiggers[0] == null)
            {
                return null;
            }
            CS_Minigame01 minigame = m_Gate.m_ConnectedAirplane.m_MinigameTiggers[0].GetComponent<CS_Minigame01>();

            // Two stages: before a machine is on minigame 01, the cue marks the hook-up point for
            // a detached pushback. Once a machine is there and the car is attached, the cue moves
            // to the gate's pushback position.
            if (minigame.m_Machine == null)
            {
                if (m_Car.m_CarState == CS_CarBase.CAR_STATE_DETACH)
                {
                    return minigame.m_CuePos;
                }
            }
            else
            {
                if (m_Car.m_CarState == CS_CarBase.CAR_STATE_ATTACH)
                {
                    return m_Gate.m_CuePos_PushBack;
                }
            }
        }

        return null;
    }

    Transform GetCargoLoaderCue()
    {
        if (m_Gate.m_ConnectedAirplane)
        {
            if (m_Gate.m_ConnectedAirplane.m_MinigameTiggers[2] == null)
            {
                return null;
            }
            CS_Minigame03 minigame = m_Gate.m_ConnectedAirplane.m_MinigameTiggers[2].GetComponent<CS_Minigame03>();
            // Shown only while no machine occupies minigame 03, the loader is detached and the
            // minigame is unfinished; the oil and catering cues below follow the same rule.
            if ((minigame.m_Machine == null) && (m_Car.m_CarState == CS_CarBase.CAR_STATE_DETACH) && (minigame.m_IsMinigameFinish == false))
            {
                return minigame.m_CuePos;
            }
        }

        return null;
    }

    bool IsLoadCargoNeedCue()
    {
        CS_DollyJoint dolly = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_DollyJoint>();
        // True when any dolly in the train carries cargo addressed to this gate's ID.
        foreach (CS_DollyJoint connected in dolly.m_ConnectedDollys)
        {
            if (connected.m_Cargo)
            {
                CS_Cargo cargo = connected.m_Cargo.GetComponent<CS_Cargo>();
                if (cargo.m_To == m_Gate.m_GateID)
                    return true;
            }
        }

        return false;
    }

    bool IsUnloadCargoNeedCue()
    {
        CS_DollyJoint dolly = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_DollyJoint>();
        foreach (CS_DollyJoint connected in dolly.m_ConnectedDollys)
        {
            // The tractor's own joint is excluded; any other empty dolly means there is room to
            // unload.
            if (connected.m_Cargo == null && connected != dolly)
                return true;
        }
        return false;
    }

    bool IsTransporterNeedCue()
    {
        // TO_CENTER logistics means cargo leaves the airplane, so the transporter needs empty
        // dollies; otherwise it must be bringing cargo for this gate.
        if (m_Gate.m_ConnectedAirplane.m_TasksList.m_LogisticType == CS_Cargo.LogistcType.TO_CENTER)
        {
            return IsUnloadCargoNeedCue();
        }
        else
        {
            return IsLoadCargoNeedCue();
        }
    }

    Transform GetTransporterCue()
    {
        if (m_Gate.m_ConnectedAirplane)
        {
            if (m_Gate.m_ConnectedAirplane.m_MinigameTiggers[2] == null)
            {
                return null;
            }
            CS_Minigame03 minigame = m_Gate.m_ConnectedAirplane.m_MinigameTiggers[2].GetComponent<CS_Minigame03>();
            if (minigame == null)
            {
                return null;
            }

            // The transporter cue appears only after a cargo loader occupies minigame 03. It then
            // points at that loader's minigame 04 spot, as long as no transporter is parked there.
            if (minigame.m_Machine)
            {
                CS_Minigame04 miniWc = minigame.m_Machine.m_Minigame04;
                if (miniWc.m_Machine == null)
                {
                    if (IsTransporterNeedCue())
                        return miniWc.m_CuePos;
                }
            }
        }
        return null;
    }

    Transform GetOilPumpCue()
    {
        if (m_Gate.m_ConnectedAirplane)
        {
            // No cue for airplanes whose task list has zero oil tasks.
            if (m_Gate.m_ConnectedAirplane.m_TasksList.m_Tasks[CS_Task.OIL] == 0)
            {
                return null;
            }

            if (m_Gate.m_ConnectedAirplane.m_MinigameTiggers[3] == null)
            {
                return null;
            }
            CS_Minigame05 minigame = m_Gate.m_ConnectedAirplane.m_MinigameTiggers[3].GetComponent<CS_Minigame05>();
            if ((minigame.m_Machine == null) && (m_Car.m_CarState == CS_CarBase.CAR_STATE_DETACH) && (minigame.m_IsMinigameFinish == false))
            {
                return minigame.m_CuePos;
            }
        }

        return null;
    }

    Transform GetCaterCue()
    {
        if (m_Gate.m_ConnectedAirplane)
        {
            if (m_Gate.m_ConnectedAirplane.m_MinigameTiggers[4] == null)
            {
                return null;
            }
            CS_Minigame06 minigame = m_Gate.m_ConnectedAirplane.m_MinigameTiggers[4].GetComponent<CS_Minigame06>();
            if ((minigame.m_Machine == null) && (m_Car.m_CarState == CS_CarBase.CAR_STATE_DETACH) && (minigame.m_IsMinigameFinish == false))
            {
                return minigame.m_CuePos;
            }
        }

        return null;
    }

    Transform GetNormalCueTransform()
    {
        if (m_Car == null)
        {
            return null;
        }
        if (m_Gate.m_ConnectedAirplane == null)
        {
            return null;
        }

        // Bridges and de-icers get no cue here; MultiCue handles de-icers instead.
        switch (m_Car.m_Type)
        {
        case CS_CarBase.TYPE_PUSHBACK:
            return GetPushbackCue();
        case CS_CarBase.TYPE_BRIDGE:
            break;
        case CS_CarBase.TYPE_LOADER:
            return GetCargoLoaderCue();
        case CS_CarBase.TYPE_TRANSPORTER:
            return GetTransporterCue();
		case CS_CarBase.TYPE_OILPUMPER:
            return GetOilPumpCue();
        case CS_CarBase.TYPE_CATER:
            return GetCaterCue();
        case CS_CarBase.TYPE_DEICER:
            break;
        }

        return null;
    }


    Transform GetCargoCenterCue()
    {
        // Only transporters get a center cue; dollies flagged as driver are left out of both
        // counts.
        if (m_Car.m_Type == CS_CarBase.TYPE_TRANSPORTER)
        {
            CS_DollyJoint dolly = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_DollyJoint>();
            
            int numLoaded = 0;
            int numConnected = 0;

            foreach (CS_DollyJoint connected in dolly.m_ConnectedDollys)
            {
                if (connected.m_IsDriver)
                    continue;

                numConnected++;

                if (connected.m_Cargo)
                {
                    numLoaded++;
                    CS_Cargo cargo = connected.m_Cargo.GetComponent<CS_Cargo>();
                    if (cargo.m_LogistcType == CS_Cargo.LogistcType.TO_CENTER)
                    {
						// Unloading takes priority: the first loaded dolly with TO_CENTER cargo
						// addressed to this center returns the unload position.
						if(cargo.m_To == m_CargoCenter.m_ID)
							return m_CargoCenter.m_CuePos_Unload;
                    }
                }
            }

            // Example: three trailing dollies, two of them loaded with gate cargo, give 2 < 3, so
            // the load cue shows if the center has pages and SomethingCanTake agrees.
            if ((numLoaded < numConnected) && (m_CargoCenter.m_Pages.Count > 0))
            {
                if (m_CargoCenter.SomethingCanTake())
                    return m_CargoCenter.m_CuePos_Load;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Returns one cue position per CS_Minigame07 under trigger 5 for a detached de-icer at an
    /// airplane with pending, uncompleted de-ice tasks; returns null otherwise.
    /// </summary>
    Transform[] GetDeiceTransform()
    {
        if (m_Car.m_Type != CS_CarBase.TYPE_DEICER)
        {
            return null;
        }
        if (m_Car.m_CarState == CS_CarBase.CAR_STATE_ATTACH)
        {
            return null;
        }
        if (m_Gate.m_ConnectedAirplane == null)
        {
            return null;
        }

        if (m_Gate.m_ConnectedAirplane.m_TasksList.m_Completed[CS_Task.DEICE])
        {
            return null;
        }

        if (m_Gate.m_ConnectedAirplane.m_TasksList.m_Tasks[CS_Task.DEICE] > 0)
        {
            if (m_Gate.m_ConnectedAirplane.m_MinigameTiggers[5] == null)
            {
                return null;
            }
            CS_Minigame07[] arrMinigame07 = m_Gate.m_ConnectedAirplane.m_MinigameTiggers[5].GetComponentsInChildren<CS_Minigame07>();
            Transform[] arrTrm = new Transform[arrMinigame07.Length];
            for (int i = 0; i < arrMinigame07.Length; i++)
            {
                arrTrm[i] = arrMinigame07[i].m_CuePos;
            }
            return arrTrm;
        }

        return null;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public void Init()
    {
        // Must run before myUpdate; every other method indexes this array.
        m_Cue = new GameObject[4];
    }

    /// <summary>
    /// 일반적인 큐 업데이트
    /// </summary>
    void NormalCue()
    {
        Transform trm = GetNormalCueTransform();
        if (trm)
        {
            // If the car type differs from the last update, the old cues are destroyed first, so a
            // fresh instance with a reset material cache is created.
            if (m_PrevCarType != m_Car.m_Type)
                DestroyCue();


            CreateCue(trm);
            UpdateArrowVisible();
        }
        else
        {
            DestroyCue();
        }

        // The color is set even when no cue exists; the cache it updates is reset again when
        // CreateCue makes a new instance.
        if (CheckConnection() == true)
        {
            ChangeCueColor(true);
        }
        else
        {
            ChangeCueColor(false);
        }
    }

    /// <summary>
    /// 다중 큐 업데이트
    /// </summary>
    void MultiCue()
    {
        // Slot i follows position i, so each de-ice spot keeps its own cue between updates.
        Transform[] trmArr = GetDeiceTransform();

        int connectedCueIndex = -1;

        if (trmArr != null)
        {
            for (int i = 0; i < trmArr.Length; i++)
            {
                CreateCue(trmArr[i], i);
            }
        }
        else
        {
            DestroyCue();
        }

        // Accepts null and returns -1 for it, so the cues fall back to index 0 materials.
        connectedCueIndex = CheckDeiceConnection(trmArr);

        if (connectedCueIndex >= 0)
        {
            // Only the matched slot is recolored; for example, a car parked at position 2 gives
            // slot 2 the index 1 materials while the other slots keep theirs.
            ChangeCueColor(true, connectedCueIndex);
        }
        else
        {
            ChangeCueColor(false);
        }
    }

    int CheckDeiceConnection(Transform[] trm)
    {
        if (m_Car.m_ConnectTarget == null)
        {
            return -1;
        }
        if (trm == null)
        {
            return -1;
        }

        for (int i = 0; i < trm.Length; i++)
        {
            // The minigame comes from the car's connect target. Index i matches when that minigame
            // reports a correct park, its area matched this car, and its cue position is trm[i].
            CS_Minigame minigame = m_Car.m_ConnectTarget.GetComponent<CS_Minigame>();
            if (minigame == null)
            {
                return -1;
            }

            if (minigame.IsParkCorrently() && minigame.m_Area.m_MatchedTarget.gameObject == m_Car.gameObject && (trm[i] == minigame.m_CuePos))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// 게이트 큐 업데이트
    /// </summary>
    void GateCueUpdate()
    {
        if (m_Car.m_Type == CS_CarBase.TYPE_DEICER)
        {
            MultiCue();
        }
        else
        {
            NormalCue();
        }
    }
    

    bool CheckDollyConnection()
    {
        if (m_Car.m_ConnectTarget == null)
        {
            return false;
        }
        // For transporters at a gate, the target must be a minigame 04, and any connected dolly
        // parked correctly in it counts.
        CS_Minigame04 minigame = m_Car.m_ConnectTarget.GetComponent<CS_Minigame04>();
        if (minigame == null)
        {
            return false;
        }

        CS_DollyJoint dolly = m_Car.GetComponent<CS_DollyJoint>();
        foreach (CS_DollyJoint connected in dolly.m_ConnectedDollys)
        {
            if (minigame.IsParkCorrectly(connected))
                return true;
        }

        return false;
    }

    bool CheckCenterConnection()
    {
        // Connected when the car's connect target is this center's own object.
        if (m_CargoCenter.gameObject == m_Car.m_ConnectTarget)
            return true;

        return false;
    }

    bool CheckConnection()
    {
        // Bridges never show the connected color.
        if (m_Car.m_Type == CS_CarBase.TYPE_BRIDGE)
        {
            return false;
        }
        // Every car except the pushback must be in CAR_STATUS_MOVEMENT to count as connected.
        if (!(m_Car.m_StatusType == CS_CarBase.CAR_STATUS_MOVEMENT) && m_Car.m_Type != CS_CarBase.TYPE_PUSHBACK)
        {
            return false;
        }
        
        if (m_Car.m_Type == CS_CarBase.TYPE_TRANSPORTER)
        {
            if (m_CueType == CueType.GATE)
            {
                return CheckDollyConnection();
            }
            else
            {
                return CheckCenterConnection();
            }
        }
        else if (m_Car.m_Type == CS_CarBase.TYPE_PUSHBACK && m_Car.m_CarState == CS_CarBase.CAR_STATE_ATTACH)
        {
            // An attached pushback counts once the gate's pushback end area reports it parked; a
            // detached pushback falls through to the generic minigame check below.
            if (m_Gate == null)
            {
                return false;
            }
            CS_TriggerArea_Pushback area = m_Gate.m_PushBackEndArea.GetComponent<CS_TriggerArea_Pushback>();
            if (area == null)
            {
                return false;
            }
            if (area.m_ParkAlready == true)
            {
                return true;
            }
        }
        else
        {
            if (m_Car.m_ConnectTarget)
            {
                // Other cars count when the CS_Minigame on their connect target reports them
                // parked correctly.
                CS_Minigame minigame = m_Car.m_ConnectTarget.GetComponent<CS_Minigame>();
                if (minigame == null)
                {
                    return false;
                }
                if (minigame.IsParkCorrently(m_Car.gameObject))
                {
                    return true;
                }
            }
        }

        return false;
    }

    void CenterCueUpdate()
    {
        Transform trm = GetCargoCenterCue();
        if (trm)
            CreateCue(trm);
        else
            DestroyCue();

        if (CheckConnection() == true)
        {
            ChangeCueColor(true);
        }
        else
        {
            ChangeCueColor(false);
        }
    }

    /// <summary>
    /// Entry point, called from outside; the car type is recorded after the update so NormalCue can
    /// compare against the previous call's type.
    /// </summary>
    public void myUpdate()
    {
        CheckControl();
        if (m_Car)
        {
            if (m_CueType == CueType.CENTER)
            {
                CenterCueUpdate();
            }
            else
            {
                GateCueUpdate();
            }
            m_PrevCarType = m_Car.m_Type;
        }
        else
        {
            // With no car, the remembered type resets to 0 and every cue is removed.
            m_PrevCarType = 0;
            DestroyCue();
        }
    }
    
    void UpdateArrowVisible()
    {
        // Pushback cues hide their arrow renderer and keep only the grow area; the prefab must
        // have a child named Arrow.
        if (m_Car.m_Type == CS_CarBase.TYPE_PUSHBACK)
        {
            foreach (GameObject go in m_Cue)
            {
                Transform trmCue;
                if (go)
                {
                    trmCue = go.transform.FindChild("Arrow");
                    MeshRenderer arrow = trmCue.GetComponentInChildren<MeshRenderer>();
                    arrow.enabled = false;
                }
            }
        }
    }

    void ChangeCueColor(bool green, int i = -1)
    {
        // Index 1 is used for the connected state, so m_GrowMat and m_ArrowMat need at least two
        // entries each.
        int colorIndex = green ? 1 : 0;
        // Returns early when the cached index already matches; this cache is shared by all slots
        // rather than kept per cue.
        if (m_CurrMatIndex == colorIndex)
        {
            return;
        }

        // A negative index recolors every existing cue; otherwise only slot i is recolored, and it
        // must hold an instance.
        if (i < 0)
        {
            foreach (GameObject go in m_Cue)
            {
                if (go == null)
                {
                    continue;
                }
                Transform trmCue;
                MeshRenderer arrow;
                MeshRenderer grow;

                trmCue = go.transform.FindChild("Arrow");
                arrow = trmCue.GetComponentInChildren<MeshRenderer>();
                arrow.material = m_ArrowMat[colorIndex];

                trmCue = go.transform.FindChild("GrowArea");
                grow = trmCue.GetComponentInChildren<MeshRenderer>();
                grow.material = m_GrowMat[colorIndex];
            }
        }
        else
        {
            Transform trmCue = m_Cue[i].transform.FindChild("Arrow");
            MeshRenderer arrow = trmCue.GetComponentInChildren<MeshRenderer>();

            arrow.material = m_ArrowMat[colorIndex];

            trmCue = m_Cue[i].transform.FindChild("GrowArea");
            MeshRenderer grow = trmCue.GetComponentInChildren<MeshRenderer>();

            grow.material = m_GrowMat[colorIndex];
        }
        m_CurrMatIndex = colorIndex;
    }
}
