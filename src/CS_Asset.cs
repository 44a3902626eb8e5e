/*
 * Builds upgradeable asset entries from language XML. CS_AssetConst turns each /asset/type node
 * into a CS_Asset, using its position as the type index, its name node as the label and its des
 * nodes as the per-level descriptions. It then attaches a cost table and reads the current level
 * from CS_GameData.g_AssetLevel. Cost and description are looked up by that level. The icon comes
 * from the resource manager and is fetched again whenever it is missing.
 */
using UnityEngine;

public class CS_Asset
{
	public Texture m_Texture;
	public string m_TypeName;
	public string m_Title;
	public string[] m_Des;
	public int[] m_Cost;
	public int m_Type;
	public int m_Level;

	public CS_Asset(int type,string TypeName)
	{
		m_Type=type;
		m_TypeName=TypeName;
	}

	public void SetAssetDes(string[] des)
	{
		m_Des=des;
	}

	public void SetCost(int[] cost)
	{
		m_Cost=cost;
	}

	public void UpdateAsset()
	{
		m_Level=CS_GameData.g_AssetLevel[m_Type];
		// For example, a type named "Fuel" at level 2 gets the title "Fuel Lv 2".
		m_Title=m_TypeName+" Lv "+m_Level;
		ReloadTexture();
	}

	public void ReloadTexture()
	{
		if(CS_ResManager.g_ResManager)
		{
			m_Texture=CS_ResManager.g_ResManager.GetAssetIcon(m_Type,m_Level);
		}	
	}

	public Texture GetTexture()
	{
		if(m_Texture)
			return m_Texture;

		ReloadTexture();
		return m_Texture;
	}

	public int GetCost()
	{
		// An out-of-range level returns 99999 instead of throwing.
		if(m_Level<0 || m_Level>=m_Cost.Length)
			return 99999;
		return m_Cost[m_Level];
	}

	public string GetDescription()
	{
		if(m_Level<0 || m_Level>=m_Des.Length)
			return string.Empty;
		return m_Des[m_Level];
	}

	public bool CanUpgrade()
	{
		// Indexes m_Cost without a range check. A zero cost, as at level 5 in the table, blocks
		// upgrading.
		if(m_Cost[m_Level]==0)
			return false;

		if(CS_GameData.g_PlayerMoney>=m_Cost[m_Level] && m_Level<5)
			return true;
		else
			return false;
	}
}

public class CS_AssetConst
{
	public CS_Asset[] m_Assets;

	public CS_AssetConst()
	{
		System.Xml.XmlNodeList assets=CS_GameData.FindLanuageNodeList("/asset/type");

		m_Assets=new CS_Asset[assets.Count];
		for(int i=0;i<assets.Count;i++)
		{
			System.Xml.XmlNode node=assets.Item(i).SelectSingleNode("name");
			m_Assets[i]=new CS_Asset(i,node.FirstChild.Value);

			System.Xml.XmlNodeList descriptions=assets.Item(i).SelectNodes("des");
			string[] des=new string[descriptions.Count];
			for(int j=0;j<descriptions.Count;j++)
			{
				// A des node with no child leaves its entry null.
				if(descriptions.Item(j).FirstChild!=null)
				{
					des[j]=descriptions.Item(j).FirstChild.Value;
				}
			}
			
			m_Assets[i].SetAssetDes(des);
			m_Assets[i].SetCost(GetAssetCost(i));
			
			m_Assets[i].UpdateAsset();
		}
	}

	public int GetCurrAssetCost(int i)
	{
		return m_Assets[i].GetCost();
	}

	private int[] GetAssetCost(int i)
	{
		// Every type receives the same table, whatever i is.
		return new int[]{0,1250,2500,3500,5500,0};
	}
}
