/*
 * Runs one drivable vehicle, either player-driven or NPC. Update refreshes the heading, spins the
 * wheel meshes by how far each wheel's parent moved, and stops a car whose speed is zero. It also
 * updates connected dollies for the transporter type and sets engine pitch and volume. InputHandle
 * reads the keys and axes and passes them to CarDriving, which steers, yaws the body, accelerates,
 * brakes or coasts m_CurrSpeed, then writes that speed into the rigidbody velocity along the
 * heading. ChangeState switches between driving and the locked machine mode, swapping the visible
 * driver and the rigidbody constraints. Init must run first because it fills the previous wheel
 * positions, the max speeds and the front wheel rest angle.
 */
using System;
using UnityEngine;

public class CS_CarSystem : CS_CarBase
{
    /// <summary>
    /// States compared against m_CarState: NORMAL lets the input axes drive the car, while LOCKING
    /// freezes the rigidbody and hands control to the MachineControl message.
    /// </summary>
    public static class CAR_STATE { public const int NORMAL = 0, LOCKING = 1; }
    public static class CarState { public const int Normal = 0, Timer = 2; }
    public Material m_MainMat;
    public Transform m_Head;
    public Transform m_Back;
    public Transform[] m_Wheels;
    public Transform[] m_FrontWheels;
    public Transform[] m_RearWheels;
    public Transform[] m_WheelsRoll;
    public Transform m_LoadingBarPoint;
    public CS_DollyJoint m_DollyJoint;
    /// <summary>
    /// Index into m_MaxSpeed. UpdateMaxSpeed builds that array with three entries, so gears 0 to 2
    /// are valid for it.
    /// </summary>
    public int m_Gear;
    public bool m_IsBreak;
    public bool m_IsNPC;
    public bool m_IsTurning;
    public bool m_IsKeyHorn;
    public bool m_IsUIHorn;
    public bool m_IsLightOn;
    public bool m_IsHornOn;
    public bool m_IsFlashOn;
    public bool m_IsLeftOn;
    public bool m_IsRightOn;
    public bool m_IsWiperOn;
    public Vector3 m_PrevEulerAngle;
    public Vector3 m_PrevVelocity;
    public Vector3 m_CurrVelocity;
    public Vector3 m_CurrLook;
    /// <summary>
    /// Last world position of each m_WheelsRoll parent, one slot per rolling wheel. WheelsRolling
    /// measures each frame's travel from it.
    /// </summary>
    public Vector3[] m_PrevWheelsPos;
    public float m_CarLength;
    public float m_RollTimer;
    /// <summary>
    /// Signed speed along the heading; negative means reversing. Accelerate keeps it within plus or
    /// minus m_MaxSpeed[m_Gear], and Inertia decays it toward zero.
    /// </summary>
    public float m_CurrSpeed;
    /// <summary>
    /// Acceleration per second applied by Accelerate. Init resets it to 1.
    /// </summary>
    public float m_Speed;
    public float[] m_MaxSpeed;
    public float m_MaxWheelAngle;
    /// <summary>
    /// Last steering input, in the input-axis range; it scales the yaw applied by CarTurning.
    /// </summary>
    public float m_FrontWheelDirection;
    public float m_FrontWheelDefaultLocalAngle;
    /// <summary>
    /// Steering angle scale used by CarTurning. WheelTurning reduces it as speed rises.
    /// </summary>
    public float m_CarTurnAngle;
    private Transform m_CurrDriver;
    public AudioSource m_StartEngine;
    public AudioSource m_EngineRunning;
    public AudioSource m_Revers;
    public AudioSource m_Break;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        MonoBehaviour.print(name + " CarSystem Init");
        
        // Allocated here because WheelsRolling indexes this array for every rolling wheel from the
        // first Update.
        m_PrevWheelsPos = new Vector3[m_WheelsRoll.Length];
        for (int i = 0; i < m_WheelsRoll.Length; i++)
        {
            m_PrevWheelsPos[i] = m_WheelsRoll[i].parent.position;
        }

        // Get Car Name
        m_TypeName = CS_STATIC.GetCarName(m_Type);

        if (m_CurrLookAt == null)
        {
            m_CurrLookAt = m_LookAtPoint;
        }

        // Only when the inspector left the array empty: a start of 3 gives gears {3, 6, 7}.
        if (m_MaxSpeed.Length == 0)
        {
            UpdateMaxSpeed(3, "CarSystem Init()");
        }
        m_Speed = 1;
        // Player cars then take their per-type speed from the game data, which replaces the array
        // set above.
        if (!m_IsNPC)
            ApplySpeedByAssetLevel();

        // Zero is treated as unset, so the steering scale falls back to 45.
        if (m_MaxWheelAngle == 0)
            m_MaxWheelAngle = 45;

        m_StatusType = CS_GuiSpeedBoard.StatusType.NONE;
        // Stores the first front wheel's rest yaw; WheelTurning adds the steering angle on top of
        // it so the wheels keep their modelled offset. At least one front wheel is required here.
        m_FrontWheelDefaultLocalAngle = m_FrontWheels[0].localEulerAngles.y;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only the car currently under control raises warnings, so NPC collisions show nothing.
        if (CS_CarControl.g_CarControl.m_Car == this.gameObject)
        {
            if (collision.gameObject.layer == 8) // Crash
            {
                Debug.DrawLine(collision.contacts[0].point, collision.contacts[0].point + Vector3.up * 10);
                CS_GuiWarning.g_GuiWarning.ShowWarning(CS_GuiWarning.WarningType.CRASH);
            }

            if (collision.gameObject.layer == (int)LAYER.BARRIER) // Outsite
            {
                CS_GuiWarning.g_GuiWarning.ShowWarning(CS_GuiWarning.WarningType.OUTSIDE);
            }
        }
    }

    void OnCollisionExit(Collision collision)
    {
        // Mirrors OnCollisionEnter, closing the same warning types when contact ends, for the
        // controlled car only.
        if (CS_CarControl.g_CarControl.m_Car == this.gameObject)
        {
            if (collision.gameObject.layer == 8) // Crash
            {
                CS_GuiWarning.g_GuiWarning.CloseWarning(CS_GuiWarning.WarningType.CRASH);
            }

            if (collision.gameObject.layer == (int)LAYER.BARRIER) // Outsite
            {
                CS_GuiWarning.g_GuiWarning.CloseWarning(CS_GuiWarning.WarningType.OUTSIDE);
            }
        }
    }

    /// <summary>
    /// Replaces the array with three gears derived from start, for example 3 gives {3, 6, 7},
    /// discarding any earlier values. fromS is only used in the log line.
    /// </summary>
    public void UpdateMaxSpeed(float start, string fromS)
    {
        m_MaxSpeed = new float[3];
        m_MaxSpeed[0] = start;
        m_MaxSpeed[1] = start * 2;
        m_MaxSpeed[2] = start * 2 + 1;

        MonoBehaviour.print("Update Max Speed by " + fromS);
    }

    void ApplySpeedByAssetLevel()
    {
        // Does nothing until the game data is initialised or when m_Type is outside the speed
        // table, so the previous max speeds stay in place.
        if (CS_GameData.g_Inited && m_Type < CS_GameData.g_CarsSpeed.Length)
            UpdateMaxSpeed(CS_GameData.g_CarsSpeed[m_Type], "ApplySpeedByAssetLevel()");
    }

    protected void UpdateLook()
    {
        m_CurrLook = CS_STATIC.GetLook(transform.eulerAngles.y);
    }

    void PlayEngineSound(bool flag)
    {
        if (flag)
        {
            if (!m_EngineRunning.isPlaying)
                m_EngineRunning.Play();
        }
        else
        {
            m_EngineRunning.Stop();
        }
    }

    /// <summary>
    /// Pitch is 1 plus |speed| / m_MaxSpeed[0]; for example speed 4.5 with a first gear of 3 gives
    /// pitch 2.5. Volume is g_SoundVolume / 100, or 0 when that is not positive.
    /// </summary>
    void UpdateEngineSound()
    {
        if (m_EngineRunning)
        {
            // Only the car under control keeps its engine loop playing; every other car's loop is
            // stopped.
            if (CS_CarControl.g_CarControl.m_Car == this.gameObject)
                PlayEngineSound(true);
            else
                PlayEngineSound(false);

            if (m_EngineRunning.isPlaying)
            {
                float v = 0;
                if (Mathf.Abs(m_CurrSpeed) > 0)
                    v = Mathf.Abs(m_CurrSpeed) / m_MaxSpeed[0];

                float vol = 0;
                if (CS_GameData.g_SoundVolume > 0)
                    vol = CS_GameData.g_SoundVolume / 100;

                float pit = v * 1f + 1f;
                m_EngineRunning.volume = vol;
                m_EngineRunning.pitch = pit;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateLook();

        WheelsRolling();

        if (rigidbody)
        {
            // A stopped car has its whole velocity cleared, vertical part included, so physics
            // forces cannot drift it while SetVelocity is skipping zero speed.
            if (m_CurrSpeed == 0)
            {
                rigidbody.velocity = Vector3.zero;
            }
        }
        else
        {
            m_CurrVelocity = Vector3.zero;
        }


        // update 2nd dolly position
        if (m_Type == TYPE_TRANSPORTER)
        {
            foreach (CS_DollyJoint dolly in m_DollyJoint.m_ConnectedDollys)
            {
                dolly.myUpdate();
            }
        }

        UpdateEngineSound();
    }


    /// <summary>
    /// Overwrites the rigidbody velocity with the heading times speed, keeping the current vertical
    /// velocity so falling continues. Zero speed returns early, leaving the stop to Update. When a
    /// dolly joint is attached, negative speed is ignored, so such a car cannot be driven backward.
    /// </summary>
    protected void SetVelocity(float speed)
    {
        if (Mathf.Abs(speed) == 0)
            return;

        if (m_DollyJoint && speed < 0) // fork-lift backward control on board
            return;

        Vector3 look = CS_STATIC.GetLook(transform.eulerAngles.y);
        Vector3 vel = look * speed;
        vel.y += transform.rigidbody.velocity.y;
        transform.rigidbody.velocity = vel;
        m_PrevVelocity = vel;

        Debug.DrawLine(transform.position, transform.position + look * 10, Color.red);
    }

    protected void Accelerate(int dir)
    {
        // Input against the current motion brakes at twice the rate and sets m_IsBreak, which
        // InputHandle uses for the red lamp. For example, m_Speed 1, speed -2, dir 1 and deltaTime
        // 0.02 give -1.96.
        if ((m_CurrSpeed < 0 && dir == 1) || (m_CurrSpeed > 0 && dir == -1))
        {
            m_IsBreak = true;
            m_CurrSpeed += m_Speed * dir * 2 * Time.deltaTime;
        }
        else
        {
            m_IsBreak = false;
            m_CurrSpeed += m_Speed * dir * Time.deltaTime;
        }
 
        // Clamps when either the rigidbody speed, which includes vertical motion, or |m_CurrSpeed|
        // exceeds the gear's maximum. The sign of m_CurrSpeed is kept.
        if (rigidbody.velocity.magnitude > m_MaxSpeed[m_Gear])
        {
            int sign = 0;
            if (m_CurrSpeed > 0)
                sign = 1;
            else
                sign = -1;
            m_CurrSpeed = m_MaxSpeed[m_Gear] * sign;
        }
        else if (Mathf.Abs(m_CurrSpeed) > m_MaxSpeed[m_Gear])
        {
            int sign = 0;
            if (m_CurrSpeed > 0)
                sign = 1;
            else
                sign = -1;
            m_CurrSpeed = m_MaxSpeed[m_Gear] * sign;
        }

        float vel = m_CurrSpeed;
        // m_IsTurning was set by CarTurning earlier in the same CarDriving call. Only NPCs of
        // types above MAX_CARTYPE are halved while turning.
        if (m_IsTurning)
        {
            if (m_Type > CS_GameData.MAX_CARTYPE && m_IsNPC)
                vel *= 0.5f;
        }

        SetVelocity(vel);
    }

    public void MoveForward()
    {
        Accelerate(1);
    }

    protected void MoveBackward()
    {
        Accelerate(-1);
    }

    /// <summary>
    /// Yaws the car by m_CarTurnAngle × steering × speed × deltaTime degrees, with player cars of
    /// types up to MAX_CARTYPE using 45% of speed. For example, 45 × 1 × 2 × 0.02 = 1.8°, which
    /// becomes 0.81° for such a player car. Negative speed reverses the turn direction.
    /// </summary>
    protected void CarTurning()
    {
        m_IsTurning = false;
        if (rigidbody.velocity.magnitude > 0.1f)
        {
            float v = m_CurrSpeed;
            if (!m_IsNPC && m_Type <= CS_GameData.MAX_CARTYPE)
                v *= 0.45f;

            float turnAngle = m_CarTurnAngle;
            float r = turnAngle * m_FrontWheelDirection * v * Time.deltaTime;

            if (r == 0)
                return;

            // Rotates about the car's up axis through the point given by the sum of the first two
            // rear wheels' local positions, so at least two rear wheels are required.
            transform.RotateAround(transform.TransformPoint(m_RearWheels[0].localPosition + m_RearWheels[1].localPosition), transform.TransformDirection(Vector3.up), r);
            if (Mathf.Abs(m_FrontWheelDirection) > 0)
            {
                m_IsTurning = true;
            }
        }
    }

    /// <summary>
    /// Coasting removes 5% of speed per call, not scaled by frame time, and snaps below 0.01 to
    /// zero. Starting from 1, this takes about 90 calls.
    /// </summary>
    protected void Inertia()
    {
        if (Mathf.Abs(m_CurrSpeed) > 0)
            m_CurrSpeed *= 0.95f;

        if (Mathf.Abs(m_CurrSpeed) < 0.01f)
            m_CurrSpeed = 0;

        SetVelocity(m_CurrSpeed);
    }

    /// <summary>
    /// Keeps only the yaw, putting the car back on its wheels, and restarts the tip timer.
    /// </summary>
    protected void AutoRollBack()
    {
        m_RollTimer = 0;
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
    }

    /// <summary>
    /// Angles are converted to the -180 to 180 range first, so an x of 320 reads as -40 and does
    /// not count; 45° or more of pitch or roll does.
    /// </summary>
    protected bool CheckRoll()
    {
        if (CS_STATIC.ConvertDegTo180(transform.eulerAngles.x) >= 45 || CS_STATIC.ConvertDegTo180(transform.eulerAngles.x) <= -45)
        {
            return true;
        }

        if (CS_STATIC.ConvertDegTo180(transform.eulerAngles.z) >= 45 || CS_STATIC.ConvertDegTo180(transform.eulerAngles.z) <= -45)
        {
            return true;
        }

        return false;
    }

    public void CarDriving(float v, float h, bool rotWheel = true)
    {
        WheelTurning(h, rotWheel);
        CarTurning();

        // While tipped, no drive input is applied. The timer is only reset by AutoRollBack, so
        // time tipped adds up across separate tips until it passes 2 seconds.
        if (CheckRoll())
        {
            m_RollTimer += Time.deltaTime;
            if (m_RollTimer > 2)
                AutoRollBack();
            return;
        }

        if (v > 0)
        {
            MoveForward();
        }
        else if (v < 0)
        {
            MoveBackward();
        }
        else
        {
            Inertia();
        }

        // The reverse beep plays while speed is below -0.1 and stops otherwise.
        if (m_Revers)
        {
            if (m_CurrSpeed < -0.1f)
            {
                if (!m_Revers.isPlaying)
                    m_Revers.Play();
            }
            else
            {
                m_Revers.Stop();
            }
        }
    }

    public void StopReversSound()
    {
        if (m_Revers)
            m_Revers.Stop();
    }

    /// <summary>
    /// Sets the turn scale m_MaxWheelAngle − min(|speed|/4, 1) × m_MaxWheelAngle/2. With 45 and
    /// speed 2 that gives 33.75, and at speed 4 or more it gives 22.5. The visible wheel angle is h
    /// × 45 regardless of the maximum, and rotWheel false skips only the visuals.
    /// </summary>
    public void WheelTurning(float h, bool rotWheel = true)
    {
        m_FrontWheelDirection = h;
        float rate = Mathf.Abs(m_CurrSpeed) / 4;
        if (rate > 1)
            rate = 1;

        float red = rate * (m_MaxWheelAngle / 2);
        m_CarTurnAngle = m_MaxWheelAngle - red;

        if (!rotWheel)
            return;

        float angle = h * 45;
        for (int i = 0; i < m_FrontWheels.Length; i++)
        {
            m_FrontWheels[i].localEulerAngles = new Vector3(0, m_FrontWheelDefaultLocalAngle + angle, 0);
        }

        // A pushback in LOCKING turns its second steering wheel instead of the main one.
        if (m_Type == TYPE_PUSHBACK && m_CarState == CAR_STATE.LOCKING) // 2nd wheel handle
        {
            WheelHandlerRotate(m_2ndWheelHandler, angle);
        }
        else
        {
            WheelHandlerRotate(m_WheelHandler, angle);
        }
    }

    void WheelHandlerRotate(Transform trm, float angle)
    {
        if (trm)
            trm.localEulerAngles = new Vector3(trm.localEulerAngles.x, trm.localEulerAngles.y, angle);
    }

    /// <summary>
    /// Each wheel's spin is derived from its parent's travel: angle = movement / (π × diameter) ×
    /// 360. A diameter of 1 and a movement of 0.5 give about 57.3°. The diameter is the mesh
    /// bounds' x extent times the car's x scale, and the wheel spins backward when travel is more
    /// than 90° from the heading.
    /// </summary>
    public void WheelsRolling()
    {
        for (int i = 0; i < m_WheelsRoll.Length; i++)
        {
            int dirSign = 1;

            // compute direction
            Vector3 look = CS_STATIC.GetLook(m_WheelsRoll[i].parent.eulerAngles.y);
            Vector3 dir = Vector3.Normalize(m_WheelsRoll[i].parent.position - m_PrevWheelsPos[i]);
            float movement = Vector3.Distance(m_WheelsRoll[i].parent.position, m_PrevWheelsPos[i]);

            // A wheel that did not move is skipped; its stored position is already current.
            if (movement <= 0)
                continue;
            
            float angle = Vector3.Angle(look, dir);

            if (angle > 90)
                dirSign = -1;

            // The mesh filter is looked up on the wheel first, then on its children; a wheel with
            // neither throws at the mesh access below.
            MeshFilter mf = (MeshFilter)m_WheelsRoll[i].GetComponent("MeshFilter");
            if (mf == null)
            {
                mf = m_WheelsRoll[i].GetComponentInChildren<MeshFilter>();
            }

            Mesh msh = mf.mesh;
            Vector3 mshMin = msh.bounds.min;
            Vector3 mshMax = msh.bounds.max;
            float diameter = (mshMax.x - mshMin.x) * Mathf.Abs(transform.localScale.x);


            float ringLength = diameter * Mathf.PI;

            float ratio = movement / ringLength;
            float xAngle = ratio * 360.0f;

            m_WheelsRoll[i].Rotate(xAngle * dirSign, 0f, 0f);

            m_PrevWheelsPos[i] = m_WheelsRoll[i].parent.position;
        }
    }

    public void RigibodyFreezeAll()
    {
        // Locks all movement and rotation, as used while locked or without a driver in a
        // non-normal state.
        this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
    }

    public void RigibodyFreezeNormal()
    {
        // Idle constraints allow yaw and horizontal movement from collisions while keeping the car
        // level and at its height.
        this.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
    }

    public void RigibodyFreezeDriving()
    {
        // While driving, physics may not rotate the car at all; yaw changes only through
        // CarTurning's RotateAround.
        this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
    }

    /// <summary>
    /// iTween completion callback that reparents the look-at object under the target's parent once
    /// the move has finished.
    /// </summary>
    void ChangedLookAt(Transform target)
    {
        m_CurrLookAt.parent = target.parent;
    }

    /// <summary>
    /// Speed is zeroed and the state stored before ChangeDriver, which reads m_CarState to pick the
    /// visible driver. A deicer also moves its look-at point over 1 second and sends a
    /// control-switch message. Unknown states freeze the rigidbody.
    /// </summary>
    public void ChangeState(int state)
    {
        m_CarState = state;
        m_CurrSpeed = 0;

        ChangeDriver();

        switch (state)
        {
            case CAR_STATE.NORMAL:

                if (m_Type == TYPE_DEICER)
                {
                    iTween.MoveTo(m_CurrLookAt.gameObject, iTween.Hash("time", 1, "position", m_LookAtPoint.position, "oncomplete", "ChangedLookAt", "oncompleteparams", m_LookAtPoint, "oncompletetarget", this.gameObject));
                    SendMessage("SwitchBackCarControl");
                }
                // Only the car under control gets the driving constraints; others keep idle
                // physics.
                if (CS_CarControl.g_CarControl.m_Car == this.gameObject)
                    RigibodyFreezeDriving();
                else
                    RigibodyFreezeNormal();
                break;
            case CAR_STATE.LOCKING:

                if (m_Type == TYPE_DEICER)
                {
                    iTween.MoveTo(m_CurrLookAt.gameObject, iTween.Hash("time", 1, "position", m_2ndLookAt.position, "oncomplete", "ChangedLookAt", "oncompleteparams", m_2ndLookAt, "oncompletetarget", this.gameObject));
                    SendMessage("SwitchToMachine");
                }
                if (m_Break)
                {
                    m_Break.Play();
                }
                RigibodyFreezeAll();
                break;
            default:
                RigibodyFreezeAll();
                break;
        }
    }

    public void InputHandle()
    {
        if (m_CarState == CAR_STATE.NORMAL)
        {
            float v = Input.GetAxis(CS_KeyCodeSetting.GetVertical());
            float h = Input.GetAxis(CS_KeyCodeSetting.GetHorizontal());

            CarDriving(v, h);
        }
        else if (m_CarState == CAR_STATE.LOCKING)
        {
            // Locked mode re-freezes every frame and routes input through the MachineControl
            // message, silencing the reverse beep.
            RigibodyFreezeAll();
            SendMessage("MachineControl");
            if (m_Revers)
            {
                m_Revers.Stop();
            }
        }

        // Light, flash, turn-signal and wiper keys act on key release, so holding a key toggles
        // only once; the horn follows N while it is held.
        if (Input.GetKeyUp(KeyCode.Z))
        {
            if (m_CarLamp)
            {
                m_CarLamp.SwitchLights();
                m_IsLightOn = !m_IsLightOn;
            }
        }

        if (Input.GetKeyUp(KeyCode.X))
        {
            if (m_FlashLight)
            {
                SwitchFlashLightByUI(!m_FlashLight.m_IsLightOn);
            }
        }

        if (Input.GetKeyUp(KeyCode.C))
        {
            SwitchLeftLight(!m_IsLeftOn);
        }

        if (Input.GetKeyUp(KeyCode.V))
        {
            SwitchRightLigjt(!m_IsRightOn);
        }

        if (Input.GetKeyUp(KeyCode.B))
        {
            SwitchWiper(!m_IsWiperOn);
        }

        if (Input.GetKey(KeyCode.N))
        {
            m_IsKeyHorn = true;
        }
        else
        {
            m_IsKeyHorn = false;
        }

        HornHandle();

        // Camera mode 1 hides the current driver's mesh; every other mode shows it.
        if (CS_CameraControl.g_CameraControl.m_CameraMode == 1)
        {
            SetDriverVisible(m_CurrDriver, false);
        }
        else
        {
            SetDriverVisible(m_CurrDriver, true);
        }

        if (m_CarLamp)
        {
            // The red lamp lights while braking. When not braking it is turned off only if the
            // headlights are off, so headlights keep it on.
            if (m_IsBreak)
            {
                m_CarLamp.SetRedLightOn(true);
            }
            else
            {
                if(!m_IsLightOn)
                    m_CarLamp.SetRedLightOn(false);
            }
        }
    }
    

    /// <summary>
    /// The lamp call toggles its light, so it runs only when the flag actually changes, keeping
    /// m_IsLeftOn in step with the lamp.
    /// </summary>
    public void SwitchLeftLight(bool flag)
    {
        if (m_CarLamp && m_IsLeftOn != flag)
        {
            m_IsLeftOn = flag;
            m_CarLamp.SwitchLeftLight();
        }
    }

    public void SwitchRightLigjt(bool flag)
    {
        if (m_CarLamp && m_IsRightOn != flag)
        {
            m_IsRightOn = flag;
            m_CarLamp.SwitchRightLight();
        }
    }

    public void SwitchWiper(bool flag)
    {
        if (m_Wiper && m_IsWiperOn != flag)
        {
            m_IsWiperOn = flag;
            m_Wiper.SwitchWiperOn();
        }
    }

    /// <summary>
    /// Unlike the toggles above, the flash light receives the flag directly, so repeated calls are
    /// harmless.
    /// </summary>
    public void SwitchFlashLightByUI(bool flag)
    {
        if (m_FlashLight)
        {
            m_FlashLight.SwitchLight(flag);
            m_IsFlashOn = flag;
        }
    }

    public void SwitchLightsByUI(bool flag)
    {
        if (m_CarLamp && m_IsLightOn != flag)
        {
            m_IsLightOn = !m_IsLightOn;
            m_CarLamp.SwitchLights();
        }

    }

    /// <summary>
    /// The horn sounds while either the N key or the UI button holds it, and is paused on release.
    /// </summary>
    public void HornHandle()
    {
        if (m_IsKeyHorn || m_IsUIHorn)
        {
            m_IsHornOn = true;
            if(!CS_SoundManager.g_SoundManager.m_Horn.isPlaying)
                CS_SoundManager.g_SoundManager.m_Horn.Play();
        }
        else
        {
            m_IsHornOn = false;
            if(CS_SoundManager.g_SoundManager.m_Horn.isPlaying)
                CS_SoundManager.g_SoundManager.m_Horn.Pause();
        }
    }

    /// <summary>
    /// Each driver is instantiated only once, placed at its point and parented to that point's
    /// parent. ChangeDriver then picks the visible one, and the constraints follow the state.
    /// </summary>
    public void CreateDriver()
    {
        if (m_2ndDriverPrefab != null && m_2ndDriver == null)
        {
            m_2ndDriver = (GameObject)Instantiate(m_2ndDriverPrefab);
            m_2ndDriver.transform.position = m_2ndDirverPt.position;
            m_2ndDriver.transform.rotation = m_2ndDirverPt.rotation;
            m_2ndDriver.transform.parent = m_2ndDirverPt.parent;
        }

        if(m_Driver == null)
        {
            m_Driver = (GameObject)Instantiate(m_DriverPrefab);
            m_Driver.transform.position = m_DirverPoint.position;
            m_Driver.transform.rotation = m_DirverPoint.rotation;
            m_Driver.transform.parent = m_DirverPoint.parent;
        }
        
        ChangeDriver();

        if (m_CarState == CAR_STATE.NORMAL)
        {
            RigibodyFreezeDriving();
        }
        else
        {
            RigibodyFreezeAll();
        }
    }

    /// <summary>
    /// Only the first MeshRenderer found under the driver is toggled; a null driver is logged and
    /// ignored.
    /// </summary>
    public void SetDriverVisible(Transform driver, bool visible)
    {
        if (driver == null)
        {
            Debug.LogError("Driver is NULL !!");
            return;
        }
        MeshRenderer mr = driver.GetComponentInChildren<MeshRenderer>();
        mr.enabled = visible;
    }

    

    /// <summary>
    /// With a second driver, LOCKING shows the second one and any other state shows the main one
    /// and plays the engine start. m_Driver must exist whenever m_2ndDriver does.
    /// </summary>
    public void ChangeDriver()
    {
        if (m_2ndDriver)
        {
            if (m_CarState == CAR_STATE.LOCKING)
            {
                m_CurrDriver = m_2ndDriver.transform;
                SetDriverVisible(m_2ndDriver.transform, true);
                SetDriverVisible(m_Driver.transform, false);
            }
            else
            {
                m_CurrDriver = m_Driver.transform;
                SetDriverVisible(m_2ndDriver.transform, false);
                SetDriverVisible(m_Driver.transform, true);
                if (m_StartEngine)
                {
                    m_StartEngine.Play();
                }
            }
        }
        else if (m_Driver)
        {
            m_CurrDriver = m_Driver.transform;
            if (m_StartEngine && m_CarState == CAR_STATE.NORMAL)
            {
                m_StartEngine.Play();
            }
        }
    }
 
    /// <summary>
    /// Besides removing both drivers, this clears speed, horn flags and sound, the crash warning
    /// and the reverse beep, so a vacated car leaves no active feedback.
    /// </summary>
    public void DestroyDriver()
    {
        if (m_Driver)
        {
            Destroy(m_Driver);
            m_Driver = null;
        }

        if (m_2ndDriver)
        {
            Destroy(m_2ndDriver);
            m_2ndDriver = null;
        }
        
        if (m_CarState == CAR_STATE.NORMAL)
        {
            RigibodyFreezeNormal();
        }
        else
        {
            RigibodyFreezeAll();
        }

        m_CurrSpeed = 0;
        m_IsKeyHorn = false;
        m_IsUIHorn = false;
        m_IsHornOn = false;
        if(CS_SoundManager.g_SoundManager.m_Horn.isPlaying)
            CS_SoundManager.g_SoundManager.m_Horn.Stop();
        CS_GuiWarning.g_GuiWarning.CloseWarning(CS_GuiWarning.WarningType.CRASH);

        StopReversSound();
    }

    public float GetCurrSpeed()
    {
        return m_CurrSpeed;
    }

    public float GetCurrMaxSpeed()
    {
        return m_MaxSpeed[m_Gear];
    }

    /// <summary>
    /// Signed, so reversing gives a negative ratio; for example, speed -3 with a gear maximum of 6
    /// gives -0.5.
    /// </summary>
    public float GetCurrSpeedRatio()
    {
        return m_CurrSpeed / m_MaxSpeed[m_Gear];
    }
}
