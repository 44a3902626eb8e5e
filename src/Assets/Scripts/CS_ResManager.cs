/*
 * Holds inspector-sized texture arrays for tutorials, asset icons and cars, and returns entries by
 * type, level or index. Awake destroys this object when CS_GameData is inited and its object
 * already has children. Otherwise Awake loads the tutorial frames from Resources, publishes
 * g_ResManager and reparents itself under the game data object, so any later copy finds a child
 * and removes itself. Lookups return null instead of throwing for unknown types or missing
 * entries.
 */
using UnityEngine;

public class CS_ResManager : MonoBehaviour
{
	public static CS_ResManager g_ResManager;
	public Texture[]	m_Tutorial_1;
	public Texture[]	m_Tutorial_2;
	public Texture[]	m_Tutorial_3;
	public Texture[]	m_Tutorial_4;
	public Texture[]	m_Tutorial_5;
	public Texture[]	m_Tutorial_6;
	public Texture[]	m_Tutorial_7;
public Texture[]	m_AssetIcon_0;
public Texture[]	m_AssetIcon_1;
public Texture[]	m_AssetIcon_2;
public Texture[]	m_AssetIcon_3;
public Texture[]	m_AssetIcon_4;
public Texture[]	m_AssetIcon_5;
public Texture[]	m_AssetIcon_6;
public Texture[]	m_AssetIcon_7;

	public Texture[]	m_Car_1;
	public Texture[]	m_Car_2;
	public Texture[]	m_Car_3;
	public Texture[]	m_Car_4;
	public Texture[]	m_Car_5;
	public Texture[]	m_Car_6;
	public Texture[]	m_Car_7;

	void Awake()
	{
		if(CS_GameData.g_Inited && CS_GameData.g_GameData.gameObject.transform.childCount > 0)
		{
			Destroy(gameObject);
			return;
		}
		InitTextures();
		g_ResManager = this;
	}

	private void InitTextures()
	{
		// Paths look like "Tutorial/English/01PB/ui_tut_01PB_00". The index is padded to two
		// digits, so i = 7 gives "07". Each array's inspector length sets how many frames are
		// loaded.
		string lang = "English" + "/";
		string imgPath = "Tutorial/" + lang;
		for(int i=0;i < m_Tutorial_1.Length; i++)
		{
			string path = imgPath + "01PB/" + "ui_tut_01PB_" + string.Format("{0:00}", i);
			// Resources.Load returns null for a missing asset, leaving that slot null.
			m_Tutorial_1[i] = (Texture)Resources.Load(path);
		}
		for(int i=0;i < m_Tutorial_2.Length; i++)
		{
			string path = imgPath + "02JB/" + "ui_tut_02JB_" + string.Format("{0:00}", i);
			m_Tutorial_2[i] = (Texture)Resources.Load(path);
		}
		for(int i=0;i < m_Tutorial_3.Length; i++)
		{
			string path = imgPath + "04CPT/" + "ui_tut_04CPT_" + string.Format("{0:00}", i);
			m_Tutorial_3[i] = (Texture)Resources.Load(path);
		}

		for(int i=0;i < m_Tutorial_5.Length; i++)
		{
			string path = imgPath + "05Oil/" + "ui_tut_05Oil_" + string.Format("{0:00}", i);
			m_Tutorial_5[i] = (Texture)Resources.Load(path);
		}

		for(int i=0;i < m_Tutorial_6.Length; i++)
		{
			string path = imgPath + "06FD/" + "ui_tut_06FD_" + string.Format("{0:00}", i);
			m_Tutorial_6[i] = (Texture)Resources.Load(path);
		}

		for(int i=0;i < m_Tutorial_7.Length; i++)
		{
			string path = imgPath + "07DI/" + "ui_tut_07DI_" + string.Format("{0:00}", i);
			m_Tutorial_7[i] = (Texture)Resources.Load(path);
		}

		// Parenting under the game data object is what the childCount check in Awake detects.
		transform.parent = CS_GameData.g_GameData.gameObject.transform;
	}

	/// <summary>
	/// Types 1 to 7 pick a car array and lv indexes into it. Any other type gives null.
	/// </summary>
	public Texture GetCarTexture(int type, int lv)
	{
		switch(type)
		{
			case 1:
				return GetTexture(m_Car_1, lv);
			case 2:
				return GetTexture(m_Car_2, lv);
			case 3:
				return GetTexture(m_Car_3, lv);
			case 4:
				return GetTexture(m_Car_4, lv);
			case 5:
				return GetTexture(m_Car_5, lv);
			case 6:
				return GetTexture(m_Car_6, lv);
			case 7:
				return GetTexture(m_Car_7, lv);
			default:
				return null;
		}
	}

/// <summary>
/// Types 0 to 7 pick an icon array. Any other type gives null.
/// </summary>
public Texture GetAssetIcon(int type, int lv)
{
switch(type)
{
case 0:
return GetTexture(m_AssetIcon_0, lv);
case 1:
return GetTexture(m_AssetIcon_1, lv);
case 2:
return GetTexture(m_AssetIcon_2, lv);
case 3:
return GetTexture(m_AssetIcon_3, lv);
case 4:
return GetTexture(m_AssetIcon_4, lv);
case 5:
return GetTexture(m_AssetIcon_5, lv);
case 6:
return GetTexture(m_AssetIcon_6, lv);
case 7:
return GetTexture(m_AssetIcon_7, lv);
default:
return null;
}
}
/// <summary>
/// The array is chosen by the global CS_GameData.g_TutorialLv, not by a parameter. A negative index
/// or an unknown level gives null.
/// </summary>
public Texture GetTutorialTexture(int index)
	{
		if(index < 0)
			return null;
		switch(CS_GameData.g_TutorialLv)
		{
			case 1:
				return GetTexture(m_Tutorial_1, index);
			case 2:
				return GetTexture(m_Tutorial_2, index);
			case 3:
				return GetTexture(m_Tutorial_3, index);
			case 4:
				return GetTexture(m_Tutorial_4, index);
			case 5:
				return GetTexture(m_Tutorial_5, index);
			case 6:
				return GetTexture(m_Tutorial_6, index);
			case 7:
				return GetTexture(m_Tutorial_7, index);

		}
		return null;
	}

	/// <summary>
	/// Returns null for a null or empty array or an index at or past the end. Otherwise it returns
	/// the element.
	/// </summary>
	public Texture GetTexture(Texture[] texs, int i)
	{
		if(texs == null) return null;
		if(texs.Length == 0) return null;
		if(i >= texs.Length) return null;
		return texs[i];
	}
}
