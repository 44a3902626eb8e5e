/*
 * Collects this object's children as path points and hides their renderers. When m_SortByName is
 * set, the points are ordered by child name. GetPoints and GetPointByID run Init again if the
 * array is empty, so they also work before Start.
 */
using UnityEngine;


public class CS_TransformPath : MonoBehaviour {
	
	public Transform[] m_Points;
	public bool m_SortByName = false;
	
	void Start () {
		Init();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void Init()
	{
		m_Points = new Transform[transform.childCount];
		System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
		
		for(int i=0;i<m_Points.Length;i++)
		{
			m_Points[i] = transform.GetChild(i);
			// Every child needs a renderer component, because this line reads it directly.
			m_Points[i].renderer.enabled = false;
			if(m_SortByName)
			{
				names.Add( transform.GetChild(i).name );
			}
		}
		if(m_SortByName)
		{
			names.Sort();
			for(int i=0;i<names.Count;i++)
			{
				// Transform.FindChild returns the first child with the name, so two children
				// sharing a name fill both sorted slots with the same transform.
				m_Points[i] = transform.FindChild(names[i]);
			}
		}
	}
	
	public Transform[] GetPoints()
	{
		if(m_Points.Length == 0)
		{
			Init();
		}
		return m_Points;
	}
	
	/// <summary>
	/// Returns the first point whose CS_NPCPoint has this id, or null if no point matches.
	/// </summary>
	public CS_NPCPoint GetPointByID(int id)
	{
		if(m_Points.Length == 0)
		{
			Init();
		}
		for(int i=0;i<m_Points.Length;i++)
		{
			CS_NPCPoint cp = m_Points[i].GetComponent<CS_NPCPoint>();
			if(cp && cp.id == id)
			{
			return cp;
			}
		}
		return null;
	}
}
