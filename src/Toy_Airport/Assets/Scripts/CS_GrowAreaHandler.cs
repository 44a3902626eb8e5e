/*
 * Shows or hides all mesh renderers under this object as one area and colours them yellow or
 * green. Hiding always resets the colour to yellow.
 */
using UnityEngine;

public class CS_GrowAreaHandler : MonoBehaviour
{
	public bool m_Visible;

	public Material m_Yellow;
	public Material m_Green;

	private GrowAreaColorType m_ColorType;
	MeshRenderer[] m_renderers;

	void Start()
	{
		m_Visible = false;
		// Renderers are cached once in Start, so children added later are not affected.
		m_renderers = transform.GetComponentsInChildren<MeshRenderer>();
	}

	public void ChangeColor( GrowAreaColorType type )
	{
		m_ColorType = type;

		switch( type )
		{
		case GrowAreaColorType.YELLOW:
			foreach(MeshRenderer r in m_renderers)
			{
				r.material = m_Yellow;
			}
			break;
		case GrowAreaColorType.GREEN:
			foreach(MeshRenderer r in m_renderers)
			{
				r.material = m_Green;
			}
			break;
		}
	}

	public void SetVisible( bool flag )
	{
		m_Visible = flag;
		
		foreach(MeshRenderer r in m_renderers)
		{
			r.enabled = flag;
		}

		// Hiding resets to yellow, so the area reappears yellow until ChangeColor is called.
		if( !flag ) ChangeColor( GrowAreaColorType.YELLOW);
	}
}
