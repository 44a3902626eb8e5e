/*
 * Holds one page of 15 slots, each with an added index and a selection flag. It is either a repair
 * page with no gate or a page for one gate.
 */
using UnityEngine;

public class CS_CargoCenterPage {

    public int [] m_AddedIndex;
    public bool[] m_Selected;
    public bool m_RepairPage = false;
    public CS_Gate m_Gate;

    public CS_CargoCenterPage()
    {
        m_Gate = null;
        m_AddedIndex = new int[15];
        m_Selected = new bool[15];

        Reset();
        m_RepairPage = true;
    }

    public CS_CargoCenterPage(CS_Gate gate)
    {
        m_Gate = gate;
        m_AddedIndex = new int[15];
        m_Selected = new bool[15];
        Reset();

        m_RepairPage = false;
    }

    /// <summary>
    /// A slot index of -1 marks it as empty, and every selection is cleared.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < 15; i++)
        {
            m_AddedIndex[i] = -1;
            m_Selected[i] = false;
        }
    }
}
