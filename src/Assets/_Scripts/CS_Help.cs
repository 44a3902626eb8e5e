/*
 * Runs a paged help sequence through the shared popup system. Start loads the page texts and title
 * from the language data and one texture per page from Resources. Each popup's callback then
 * advances one page. The last text entry gets a close-style popup and the others a next-style one.
 * After the last page, the options menu reopens if the sequence was started with backOption set.
 */
using UnityEngine;

public class CS_Help : MonoBehaviour {
	
	public Texture[] m_Texture;
	public string[] m_String;
	public string m_Title;
	public bool m_BackToOption;
	private int maxPage;
	private int currPage;
	
	public static CS_Help g_Help;
	
	void InitTextures()
	{
		string lang = "English/";
		
		string path = "UI/";
		
		string collection = path + lang;
		
		// Slots load ui_help_00, ui_help_01 and so on from UI/English/, except the last slot,
		// which loads ui_help_04.
		for( int i = 0 ; i < m_Texture.Length ; i++ ){
			
			int sIndex = i;
			if( i == m_Texture.Length - 1 )
				sIndex =4;
			
			string path2 = collection+"ui_help_"+string.Format("{0:00}", sIndex);
			m_Texture[i] = (Texture)Resources.Load( path2 );
		}
	}
	// Use this for initialization
	void Start () {
		g_Help = this;
		// The page count follows the texture array, while ShowHelp's choice of popup style follows
		// the text count.
		maxPage = m_Texture.Length;
		System.Xml.XmlNodeList helpList = CS_GameData.FindLanuageNodeList ("/help/des");
		m_String = new string[helpList.Count];
		for( int i = 0; i < helpList.Count; i++ ){
			m_String[i] = helpList[i].FirstChild.Value;
		}
		
		System.Xml.XmlNode title =  CS_GameData.FindLanuageSingleNode ("/help/title");
		m_Title = title.FirstChild.Value;
		InitTextures();
	}
	
	public void ShowHelp( int i = 0, bool backOption = false )
	{	
		if( i == m_String.Length - 1){
			CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.STYLE.close, m_String[i], this, "PopupCallback",
				m_Texture[i], m_Title );			

		}else{
			CS_PopupSystem.g_PopupSystem.ShowPopup(CS_PopupSystem.STYLE.next, m_String[i], this, "PopupCallback",
			    m_Texture[i], m_Title );			
		}
		currPage = i;
		m_BackToOption = backOption;
	}
	
	public void PopupCallback( int i )
	{
		// The popup's argument is not used; each callback moves one page forward.
		currPage++;
		if( currPage < maxPage ){
			ShowHelp( currPage, m_BackToOption );
		}else{
			if( m_BackToOption )
				CS_GuiOption.g_OptionMenu.ShowOption();
		}
	}
	

}
