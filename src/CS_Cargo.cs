/*
 * Holds one cargo item's data: its type and size codes, the route between a gate and a center,
 * repair details, and the dolly point it is fixed to. GetTaskCargoType maps it to the task cargo
 * codes, and GetInfo builds a short route label.
 */
using UnityEngine;

public class CS_Cargo : MonoBehaviour {

    public static class CargoType
    { 
        public const int SMALL = 0;
        public const int LARGE = 1;
        public const int TYPE1 = CS_Task.CARGO_S, TYPE2 = CS_Task.CARGO_L, TYPE5 = CS_Task.RECOVER;
    };

    public enum LogistcType
    {
        TO_CENTER = 1,
        TO_GATE,
    }

    public enum RepairType
    {
        NONE = 0,
        ENGINE,
        PARTS,
        WHEEL,
    }

    public int m_CargoType = 0;
    public int m_CargoSize = 0;
    public int m_CargoState = 0;

    public LogistcType m_LogistcType = LogistcType.TO_CENTER;
    public int m_From;
    public int m_To;

    public RepairType m_RepairType = RepairType.NONE;
    public int m_RepairIndex = 0;

    // fixed position
    public Transform m_Collider;
    public Transform m_FixPos;
    public bool m_IsOnDolly = false;

    public bool m_IsRepairItem = false;

    /// <summary>
    /// Stores the dolly point the cargo should stay fixed to; GetOff clears it.
    /// </summary>
    public void PutOnDolly(Transform pos)
    {
        m_FixPos = pos;
        m_IsOnDolly = true;
    }

    public void GetOff()
    {
        m_FixPos = null;
        m_IsOnDolly = false;
    }

    /// <summary>
    /// Repair items win over size. A size of 1 or 2 maps to a task cargo code, and any other size
    /// returns 0.
    /// </summary>
    public int GetTaskCargoType()
    {
        if(m_IsRepairItem)
            return CargoType.TYPE5;

        if (m_CargoSize == 1)
            return CargoType.TYPE1;
        else if (m_CargoSize == 2)
            return CargoType.TYPE2;

        return 0;
    }

    /// <summary>
    /// Center 1 is "A" and center 2 is "B"; any other value gives an empty string.
    /// </summary>
    public string GetCenterName(int i)
    {
        if (i == 1)
            return "A";
        else if (i == 2)
            return "B";

         return string.Empty;
    }

    /// <summary>
    /// For example, TO_GATE from 1 to 3 gives "A&gt;G3", and TO_CENTER from 3 to 2 gives "G3&gt;B".
    /// </summary>
    public string GetInfo()
    {
        string s = string.Empty;
        if (m_LogistcType == LogistcType.TO_GATE)
        {
            s = GetCenterName(m_From) + ">G"+m_To;
        }
        else
        {
            s = "G" + m_From+ ">" + GetCenterName(m_To);
        }
        return s;
    }
	
	
}
