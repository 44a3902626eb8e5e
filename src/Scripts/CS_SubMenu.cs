/*
 * Draws a three-tab submenu (missions, car asset upgrades, trophies) with Unity's immediate-mode
 * GUI, rebuilding every control on each OnGUI call. Start loads mission icons, reads localized
 * strings through CS_GameData, refreshes score and trophy state, builds the runtime GUIStyles, and
 * opens the mission tab on the page of the last unlocked stage. Each OnGUI pass draws the
 * background, the money and options bar, and the tab bar. It then draws a strip holding all three
 * panels side by side, which slides horizontally through m_ContentX as iTween animates it, and
 * finally the paging arrows. All panels share m_CurrTab and m_CurrPage, and they read and write
 * the game-wide static state in CS_GameData.
 */
using UnityEngine;
using System.Xml;

public class CS_SubMenu : MonoBehaviour {
	
	public Rect test;
	public GUISkin m_Skin;
	public Texture m_MoneyTexture;
	public GUIStyle m_Option;
	public Texture m_BG;
	public Texture m_TitleBarLeft;
	public Texture m_TitleBG;
	public Texture m_TopBG;
	public Texture m_ContentBG;
	public Texture m_ContentLv;
	public Texture m_ContentLv_Locked;
	/// <summary>
	/// One-based page within the current tab. On the asset tab, page p shows asset p-1, and
	/// PageControl keeps it at 2 or more.
	/// </summary>
	public int m_CurrPage = 1;
	/// <summary>
	/// Both icon arrays are replaced at runtime by LoadMissionIcon, so values assigned in the
	/// inspector are discarded.
	/// </summary>
	public Texture[] m_MissionIcon;
	public Texture[] m_MissionTutIcon;
	public Texture[] m_TrophyTextures;
	public Texture m_BackTex;
	public Texture m_IconMission;
	public Texture m_IconAsset;
	public Texture m_IconTrophy;
	public Texture m_Upgrade;
	public Texture[] m_UpgradeBtn;
	public Texture[] m_AssetLvBar;
	public Texture m_AssetBG;
	public Font m_AssetTitleFont;
	public Font m_DigiFont;
	public Font m_NormalFont;
	public GUIStyle m_TopButton;
	public GUIStyle m_ImageBox;
	public GUIStyle m_ContentTitle;
	public GUIStyle m_ContentButton;
	public GUIStyle m_Allow;
	public GUIStyle m_PageNum;
	public GUIStyle m_MissionTitle;
	public GUIStyle m_MissionText;
	public GUIStyle m_MissionDes;
	public GUIStyle m_TrophyTitle;
	public GUIStyle m_TrophyDes;
	public GUIStyle m_TrophyHeader;
	public GUIStyle m_AssetMessenge;
	public GUIStyle m_MissionTextSmall;
	
	public string[] m_MissionStatus;
	public string[] m_MissionSubTitle;
	public string[] m_PageName;
	public string[] m_PageDes;
	public string[] m_TrophyHeaderString;
	public string[] m_AssetUpgradeName;
	public string[] m_CarNames;
	
	public string m_AssetUpgrade;
	public string m_DollarSign;
	public string m_Play;
	public string m_account;
	
	/// <summary>
	/// Used as the number of level segments, as the upgrade level cap, and as the level passed to
	/// GetAssetValue to get each stat's maximum.
	/// </summary>
	public const int MAX_CONTENT_LEVEL = 5;
	/// <summary>
	/// Item counts per tab. With PageControl's items per page {4, 1, 3} they give 7, 8 and 10 pages
	/// (26/4 = 6.5, rounded up to 7).
	/// </summary>
	public const int MAX_MISSION = 26;
	public const int MAX_ASSET = 8;
	public const int MAX_TROPHY = 30;
	
	/// <summary>
	/// Horizontal offset of the three-panel strip. iTween drives it toward -m_CurrTab *
	/// (Screen.width - 311), so the selected panel lands at x = 0.
	/// </summary>
	public float m_ContentX;
	/// <summary>
	/// Offset of the row of car textures inside the asset panel, eased each frame toward the
	/// current page's car.
	/// </summary>
	public float m_AssetX;
	public int m_CurrTab;
	/// <summary>
	/// Recomputed inside PageControl after the page label is drawn, so the label shows the value
	/// from the previous frame; on the first frame that value is 0.
	/// </summary>
	public int m_PageCount;
	public Rect rect;
	
	private GUIStyle m_AssetTitleStyle;
	private GUIStyle m_UpgradeBtnStyle;
	private GUIStyle m_CostStyle;
	private GUIStyle m_AssetQtyStyle;
	private GUIStyle m_AssetTypeStyle;
	
	/// <summary>
	/// Loads 20 mission icons and 7 tutorial icons from Resources using two-digit one-based
	/// suffixes. For example, i = 0 loads "..._img_01" and "..._img_tut01", and the tutorial array
	/// is filled only while i &lt; 7.
	/// </summary>
	private void LoadMissionIcon (){
		m_MissionTutIcon = new Texture[7];
		m_MissionIcon = new Texture[20];
		for(int i = 0; i < m_MissionIcon.Length; i++){
			if(i < m_MissionTutIcon.Length){
				m_MissionTutIcon[i] = (Texture)Resources.Load("Submenu/MissionIcon/ui_mission_img_tut" + string.Format("{0:00}", i+1));
			}
			m_MissionIcon[i] = (Texture)Resources.Load("Submenu/MissionIcon/ui_mission_img_" + string.Format("{0:00}", i+1));
			}
	}
	
	private void Start (){
		m_CurrTab = 0;
		m_CurrPage = 1;
		LoadMissionIcon();
		// Application.LoadLevel does not end this method, so the rest of Start still runs when
		// g_GameData is missing.
		if(!CS_GameData.g_GameData){
			Application.LoadLevel("MainMenu");
		}
		Localization();
		
		// UpdateTrophy runs before ShowAwardPopup, which reads m_NewAward.
		CS_GameData.UpdateHighestScore();
		CS_GameData.g_TrophyConsts.UpdateTrophy();
		ShowAwardPopup();
		
		m_AssetTitleStyle = new GUIStyle();
		m_AssetTitleStyle.font = m_AssetTitleFont;
		m_AssetTitleStyle.alignment = TextAnchor.MiddleLeft;
		m_AssetTitleStyle.fontSize = 18;
		m_AssetTitleStyle.fontStyle = FontStyle.Bold;
		m_AssetTitleStyle.normal.textColor = Color.black;
		
		m_UpgradeBtnStyle = new GUIStyle();
		// m_UpgradeBtn needs at least two entries that are Texture2D; index 0 is the normal state
		// and index 1 the pressed state.
		m_UpgradeBtnStyle.normal.background = (Texture2D)m_UpgradeBtn[0];
		m_UpgradeBtnStyle.active.background = (Texture2D)m_UpgradeBtn[1];
		m_UpgradeBtnStyle.normal.textColor = Color.white;
		m_UpgradeBtnStyle.active.textColor = Color.white;
		m_UpgradeBtnStyle.alignment = TextAnchor.MiddleCenter;
		m_UpgradeBtnStyle.font = m_AssetTitleFont;
		m_UpgradeBtnStyle.fontStyle = FontStyle.Bold;
		m_UpgradeBtnStyle.fontSize = 12;
		
		m_CostStyle = new GUIStyle();
		m_CostStyle.normal.textColor = Color.white;
		m_CostStyle.alignment = TextAnchor.MiddleCenter;
		m_CostStyle.font = m_AssetTitleFont;
		m_CostStyle.fontSize = 18;
		m_CostStyle.fontStyle = FontStyle.Bold;
		
		m_AssetQtyStyle = new GUIStyle();
		m_AssetQtyStyle.fontStyle = FontStyle.Bold;
		m_AssetQtyStyle.font = m_AssetTitleFont;
		m_AssetQtyStyle.normal.textColor = Color.white;
		m_AssetQtyStyle.alignment = TextAnchor.MiddleLeft;
		m_AssetQtyStyle.fontSize = 16;
		
		m_AssetTypeStyle = new GUIStyle();
		m_AssetTypeStyle.normal.textColor = new Color(0.78f, 0.78f, 0.78f);
		m_AssetTypeStyle.font = m_AssetTitleFont;
		m_AssetTypeStyle.alignment = TextAnchor.MiddleLeft;
		m_AssetTypeStyle.fontSize = 12;
		m_AssetTypeStyle.fontStyle = FontStyle.Bold;
		
		// Overwrites any inspector value with a copy of m_MissionText's colour, font, style and
		// alignment, at a fixed size of 20.
		m_MissionTextSmall = new GUIStyle();
		m_MissionTextSmall.normal.textColor = m_MissionText.normal.textColor;
		m_MissionTextSmall.font = m_MissionText.font;
		m_MissionTextSmall.fontStyle = m_MissionText.fontStyle;
		m_MissionTextSmall.fontSize = 20;
		m_MissionTextSmall.alignment = m_MissionText.alignment;
		
		// These assignments change the inspector-assigned style objects themselves.
		m_TopButton.normal.textColor = Color.yellow;
		m_MissionTitle.normal.textColor = Color.yellow;
		
		m_ContentButton.normal.background = (Texture2D)m_UpgradeBtn[0];
		m_ContentButton.hover.background = (Texture2D)m_UpgradeBtn[0];
		m_ContentButton.active.background = (Texture2D)m_UpgradeBtn[1];
		test = new Rect();
		
		// Replaces the page 1 set at the top of Start with the page that holds the last unlocked
		// stage.
		m_CurrPage = GetLastMissionPage();
	}
	
	/// <summary>
	/// Shows a popup for the first entry in m_NewAward, using its trophy texture. The callback is
	/// passed as this component plus the method name "AwardPopupCallback".
	/// </summary>
	private void ShowAwardPopup (){
		if(CS_GameData.g_TrophyConsts.m_NewAward.Count > 0){
			int trophyIndex = CS_GameData.g_TrophyConsts.m_NewAward[0];
			CS_PopupSystem.g_PopupSystem.ShowPopup(1,
			CS_GameData.g_TrophyConsts.GetAwardPopupString(),
			this,
			"AwardPopupCallback",
			m_TrophyTextures[CS_GameData.g_TrophyConsts.GetTexture(trophyIndex)],
			string.Empty);
		}
	}
	/// <summary>
	/// Every node read here is dereferenced through FirstChild.Value without a null check, so a
	/// missing node or an empty element throws. Page names and descriptions are stored in document
	/// order, and m_CurrTab indexes them directly. The id attribute only selects which extra
	/// strings each page supplies.
	/// </summary>
	private void Localization (){
		
		XmlNode node = CS_GameData.FindLanuageSingleNode("/submenu/cash");
		m_account = node.FirstChild.Value;
		
		XmlNodeList carNameNodeList = CS_GameData.FindLanuageNodeList("/gamemain/carname");
		m_CarNames = new string[carNameNodeList.Count];
		for(int i = 0; i < carNameNodeList.Count; i++){
			m_CarNames[i] = carNameNodeList[i].FirstChild.Value;
		}

		XmlNodeList pageList = CS_GameData.FindLanuageNodeList("/submenu/page");
		m_PageName = new string[pageList.Count];
		m_PageDes = new string[pageList.Count];
		for(int i = 0; i < pageList.Count; i++){
			m_PageName[i] = pageList.Item(i).Attributes["name"].Value;
			m_PageDes[i] = pageList.Item(i).SelectSingleNode("des").FirstChild.Value;
			
			int id =  int.Parse(pageList.Item(i).Attributes["id"].Value);
			switch(id){
			// Mission page: the column subtitles (ShowMission reads five of them) and the play
			// button label.
			case 1:
				XmlNodeList missionSub = pageList.Item(i).SelectNodes("subtitle");
				m_MissionSubTitle = new string[missionSub.Count];
				XmlNode btnMission = pageList.Item(i).SelectSingleNode("button");
				m_Play = btnMission.FirstChild.Value;
				
				for(int j = 0; j < missionSub.Count; j++){
					m_MissionSubTitle[j] = missionSub.Item(j).FirstChild.Value;
				}
				break;
			// Asset page: the upgrade button label and the four stat names that ShowAsset reads by
			// index 0 to 3.
			case 2:
				XmlNode btnAsset = pageList.Item(i).SelectSingleNode("button");
				m_AssetUpgrade = btnAsset.FirstChild.Value;
				
				XmlNodeList assetSub = pageList.Item(i).SelectNodes("upgrade");
				m_AssetUpgradeName = new string[assetSub.Count];
				
				for(int j = 0; j < assetSub.Count; j++){
					m_AssetUpgradeName[j] = assetSub[j].FirstChild.Value;
				}
				
				break;
			// Trophy page: the three header prefixes that ShowTrophy joins to the score, finish
			// count and trophy count.
			case 3:
				XmlNodeList trophyHeader = pageList.Item(i).SelectNodes("header");
				m_TrophyHeaderString = new string[trophyHeader.Count];
				
				for(int j = 0; j < trophyHeader.Count; j++){
					m_TrophyHeaderString[j] = trophyHeader.Item(j).FirstChild.Value;
				}
				
				break;
			}
		}

		XmlNode dollarNode = CS_GameData.FindLanuageSingleNode("/dollarsign");
		m_DollarSign = dollarNode.FirstChild.Value;
	}

	/// <summary>
	/// Calls Reset on the trophy data and then ShowAwardPopup again, so a further popup appears
	/// while m_NewAward still has entries after the reset.
	/// </summary>
	public void AwardPopupCallback (int cb){
		CS_GameData.g_TrophyConsts.Reset();
		ShowAwardPopup();
	}
	
	/// <summary>
	/// True when money is at least cost; for example, 500 against 500 is true.
	/// </summary>
	private bool CanUpgrade (int cost){
		if(CS_GameData.g_PlayerMoney >= cost){
			return true;
		} else {
			return false;
		}
	}

	private void TitleBar (string title){
		GUI.Label(new Rect(149.0f, 5.0f, 516.0f, 33.0f), title, m_ContentTitle);
	}
	
	/// <summary>
	/// Coordinates are relative to the enclosing GUI group. The mission tab places the box at x
	/// 145; every other tab uses x 51.
	/// </summary>
	private void ImageBox (Texture item){
		float x;
		float y;
		if(m_CurrTab == 0){	
			x = 145.0f;
			y = 6.0f;
		}else{
			x = 51.0f;
			y = 4.0f;
		}
		GUI.Box(new Rect(x, y, 96.0f, 96.0f), item, m_ImageBox);
	}
	
	/// <summary>
	/// Fills the level slots from right to left at x = 149 + 63 * i. Below the maximum level, slot
	/// 5 is skipped and a locked texture is drawn mirrored by its negative width, ending at x 449.
	/// For example, lv 3 draws that mirrored piece, slot 4 locked, and slots 3, 2 and 1 filled.
	/// </summary>
	private void LevelBar (int lv){
		if(lv < MAX_CONTENT_LEVEL){
			int lockedBarX = 449 + m_ContentLv_Locked.width;
			GUI.DrawTexture(new Rect(lockedBarX, 69.0f, -m_ContentLv_Locked.width, m_ContentLv_Locked.height), m_ContentLv_Locked);
		}
		for(int i = MAX_CONTENT_LEVEL; i > 0; i--){
			if(i == MAX_CONTENT_LEVEL && lv < MAX_CONTENT_LEVEL) continue;
			Rect barRect = new Rect(149 + i * 63, 69.0f, m_ContentLv.width, m_ContentLv.height);
			GUI.DrawTexture(barRect, i <= lv ? m_ContentLv: m_ContentLv_Locked);
		}
	}
	
	private void ShowAssetUnlockMessage (int i){
		print("Draw messenge");
		GUI.DrawTexture(new Rect(476.0f, 28.0f, 180.0f, 55.0f), m_ContentBG);
		// Builds text such as "$300 / $500" from a literal "$", not from m_DollarSign.
		string cost = "$" + CS_GameData.g_PlayerMoney + " / $" + CS_GameData.g_AssetConsts.m_Assets[i].GetCost();
		GUI.Label(new Rect(476.0f, 28.0f, 180.0f, 55.0f), cost, m_AssetMessenge);
	}
	
	/// <summary>
	/// While the game is paused the button is always disabled. Afterwards GUI.enabled is set to
	/// !g_GamePause, so whatever enabled state the caller had before is overwritten.
	/// </summary>
	private bool ContentButton (bool enable, string text, string tooltip = ""){
		GUI.enabled = (CS_GameData.g_GamePause)? false: enable;
		bool ret = GUI.Button(new Rect(560.0f, 69.0f, 80.0f, 35.0f), 
		new GUIContent(text, tooltip), 
		m_ContentButton);
		GUI.enabled = !CS_GameData.g_GamePause;
		return ret;
	}
	
	private void PageControl(){
		// The minimum page is 2 on the asset tab because page 1 would show asset index 0, which
		// the asset panel never draws.
		int max = 0;
		int min = 1;
		switch(m_CurrTab){
		case 0:
			max = MAX_MISSION;
			break;
		case 1:
			max = MAX_ASSET;
			min = 2;
			break;
		case 2:
			max = MAX_TROPHY;
			break;
		}
		Rect leftArrow = new Rect(345.0f, 716.0f, 31.0f, 31.0f);
		Rect rightArrow = new Rect(966.0f, 716.0f, 31.0f, 31.0f);
		// The asset tab moves both arrows to the sides of the car display and hides the page
		// number label.
		if(m_CurrTab == 1){
			leftArrow.x = 385;
			leftArrow.y = 384.0f;
			rightArrow.x = 986.0f;
			rightArrow.y = 384.0f;
		}
		if(m_CurrTab != 1){
			GUI.Label(new Rect(345.0f, 716.0f, 645.0f, 31.0f), 
				m_CurrPage.ToString() + " / " + m_PageCount.ToString(), 
				m_PageNum);
		}
		float[] itemsPerPage = {4, 1, 3};
		m_PageCount = Mathf.CeilToInt((float)max / itemsPerPage[m_CurrTab]);
		if(GUI.Button(leftArrow, string.Empty, m_Allow)){
			CS_SoundManager.g_SoundManager.m_Click.Play();
			m_CurrPage--;
		}
		// This clamp runs every frame, not only on a click. It is what turns the page 1 set on
		// switching to the asset tab into page 2.
		if(m_CurrPage < min)
			m_CurrPage = min;
		// The right arrow reuses the left arrow style, rotated 180 degrees about a point 15 px in
		// from its corner. The matrix is restored afterwards so later drawing is not rotated.
		Matrix4x4 matrixBackup = GUI.matrix;
		GUIUtility.RotateAroundPivot (180, new Vector2(rightArrow.x + 15, rightArrow.y + 15));  
		
		if(GUI.Button(rightArrow, string.Empty, m_Allow)){
			CS_SoundManager.g_SoundManager.m_Click.Play();
			m_CurrPage++;
			if(m_CurrPage > m_PageCount)
				m_CurrPage = m_PageCount;
		}
		GUI.matrix = matrixBackup;
	}

	
	/// <summary>
	/// Page p lists missions (p-1)*4 up to, but not including, min(p*4, 26). For example, page 7
	/// shows missions 24 and 25 only.
	/// </summary>
	private void ShowMission (){
	
		int lower = (m_CurrPage - 1) * 4;
		int upper = lower + 4;
		if(upper > MAX_MISSION)
			upper = MAX_MISSION;
		// Column x positions in panel coordinates. Each row group starts at x 51, so 51 is
		// subtracted inside it.
		int[] offset = {97, 293, 396, 500, 605};

		for(int i = 0; i < 5; i++){
			GUI.Label(new Rect(offset[i], 2, 100, 34), m_MissionSubTitle[i], m_MissionTitle);
		}

		// Each row is 108 px tall and rows are 112 px apart, with the first row at y 36 below the
		// subtitles.
		for(int i = lower, j = 0; i < upper; i++, j++){
			GUI.BeginGroup(new Rect(51.0f, j * 112 + 36, 670.0f, 108), m_ContentBG);
				GUI.Label(new Rect(offset[1] - 51, 2, 100, 34), CS_GameData.g_MissionConsts.GetStatus(i), m_MissionText);
				GUI.Label(new Rect(offset[0] - 51, 2, 100, 100), CS_GameData.g_MissionConsts.GetNumOfGate(i), m_MissionText);
				GUI.Label(new Rect(offset[2] - 51, 2, 100, 34), CS_GameData.g_MissionConsts.GetTimeString(i), m_MissionText);
				GUI.Label(new Rect(offset[3] - 51, 2, 100, 34), m_DollarSign + CS_GameData.g_MissionConsts.GetProfit(i), m_MissionText);
				GUI.Label(new Rect(offset[1] - 45, 58, 300, 60), CS_GameData.g_MissionConsts.GetDescription(i), m_MissionDes);
				
				string score = "-";
				int highScore = 0;
				int missionLv = CS_GameData.g_MissionConsts.m_Missions[i].m_Level;
				int tutLv = CS_GameData.g_MissionConsts.m_Missions[i].m_TutorialLv;

				
				// A mission with a tutorial level always shows "-" and uses its tutorial icon. Any
				// other mission indexes its high score and icon by its one-based m_Level, and is
				// graded with CS_STATIC.GetGrade against its target profit.
				if(tutLv > 0){
					if(CS_GameData.g_HighScoreTut[tutLv-1] > 0){
						score = "-";
					}else{
						score = "-";
					}
					ImageBox(m_MissionTutIcon[tutLv-1]);
				}else{
					highScore = CS_GameData.g_HighScoreMission[missionLv-1];
					score = CS_STATIC.GetGrade(CS_GameData.g_HighScoreMission[missionLv-1], CS_GameData.g_MissionConsts.m_Missions[i].m_TargetProfit);
					ImageBox(m_MissionIcon[missionLv-1]);
				}
				
				GUI.Label(new Rect(offset[4] - 51, 2, 100, 34), score, m_MissionTextSmall);
				if(highScore > 0){
					GUI.Label(new Rect(offset[4] - 51, 34, 100, 34), highScore.ToString(), m_MissionTextSmall);
				}
				
				// The button is enabled only for unlocked missions. A click goes to
				// CS_GameData.SetupLevel, not to the SetupLevel method in this class.
				if(ContentButton(CS_GameData.g_MissionConsts.IsUnlocked(i), m_Play)){
					
					CS_SoundManager.g_SoundManager.m_Click.Play();
					CS_GameData.SetupLevel(i);
				}
				// Restores the pause-based enabled state before the next row.
				GUI.enabled = !CS_GameData.g_GamePause;
			GUI.EndGroup();
		}
	}

	private float[] GetFloatArray (float a, float b, float c, float d){
		return new float[]{a, b, c, d};
	}

	/// <summary>
	/// Returns which of the four stat slots shows the upgrade marker for asset i at level lv. For
	/// example, i = 1 and lv = 2 give 0, the top-left slot. It returns -1 at the maximum level or
	/// for an asset outside 1 to 7.
	/// </summary>
	private int GetShowUpgradeIconIndex (int i, int lv){
		if(lv >= MAX_CONTENT_LEVEL) return -1;
		switch(i){
		case 1:
			int[] n1 = {0, 1, 0, 1, 3};
			return n1[lv];
		case 2:
			int[] n2 = {2, 2, 3, 2, 2};
			return n2[lv];
		case 3:
			int[] n3 = {1, 3, 3, 1, 3};
			return n3[lv];
		case 4:
			int[] n4 = {1, 0, 0, 0, 1};
			return n4[lv];
		case 5:
			int[] n5 = {1, 2, 0, 2, 3};
			return n5[lv];
		case 6:
			int[] n6 = {0, 1, 0, 2, 3};
			return n6[lv];
		case 7:
			int[] n7 = {1, 0, 2, 3, 3};
			return n7[lv];
		default:
			return -1;
		}
	}
	
	/// <summary>
	/// Returns the four displayed stat values for asset i at level lv from 0 to 5, in slot order
	/// top-left, top-right, bottom-right, bottom-left. Any other i or lv returns all zeros. For
	/// example, i = 2 and lv = 3 give {1, 30, 120, 150}.
	/// </summary>
	private float[] GetAssetValue (int i, int lv){
		switch(i){
		case 1:
			if(lv == 0){
				return GetFloatArray(1, 40, 100, 1000);
			} else
			if(lv == 1){
				return GetFloatArray(2, 40, 100, 1000);
			} else
			if(lv == 2){
				return GetFloatArray(2, 50, 100, 1000);
			} else
			if(lv == 3){
				return GetFloatArray(3, 50, 100, 1000);
			} else
			if(lv == 4){
				return GetFloatArray(3, 60, 100, 1000);
			} else
			if(lv == 5){
				return GetFloatArray(3, 60, 100, 1100);
			}
			break;
		case 2:
			if(lv == 0){
				return GetFloatArray(1, 30, 100, 100);
			} else
			if(lv == 1){
				return GetFloatArray(1, 30, 110, 100);
			} else
			if(lv == 2){
				return GetFloatArray(1, 30, 120, 100);
			} else
			if(lv == 3){
				return GetFloatArray(1, 30, 120, 150);
			} else
			if(lv == 4){
				return GetFloatArray(1, 30, 130, 150);
			} else
			if(lv == 5){
				return GetFloatArray(1, 30, 150, 150);
			}
			break;
		case 3:
			if(lv == 0){
				return GetFloatArray(4, 40, 100, 100);
			} else
			if(lv == 1){
				return GetFloatArray(4, 50, 100, 100);
			} else
			if(lv == 2){
				return GetFloatArray(4, 50, 100, 120);
			} else
			if(lv == 3){
				return GetFloatArray(4, 50, 100, 140);
			} else
			if(lv == 4){
				return GetFloatArray(4, 60, 100, 140);
			} else
			if(lv == 5){
				return GetFloatArray(4, 60, 100, 150);
			}
			break;
		case 4:
			if(lv == 0){
				return GetFloatArray(1, 50, 100, 0);
			} else
			if(lv == 1){
				return GetFloatArray(1, 55, 100, 0);
			} else
			if(lv == 2){
				return GetFloatArray(2, 55, 100, 0);
			} else
			if(lv == 3){
				return GetFloatArray(3, 55, 100, 0);
			} else
			if(lv == 4){
				return GetFloatArray(4, 55, 100, 0);
			} else
			if(lv == 5){
				return GetFloatArray(4, 60, 100, 0);
			}
			break;
		case 5:
			if(lv == 0){
				return GetFloatArray(1, 50, 100, 100);
			} else
			if(lv == 1){
				return GetFloatArray(1, 60, 100, 100);
			} else
			if(lv == 2){
				return GetFloatArray(1, 60, 110, 100);
			} else
			if(lv == 3){
				return GetFloatArray(2, 60, 110, 100);
			} else
			if(lv == 4){
				return GetFloatArray(2, 60, 120, 100);
			} else
			if(lv == 5){
				return GetFloatArray(2, 60, 120, 150);
			}
			break;
		case 6:
			if(lv == 0){
				return GetFloatArray(1, 50, 100, 100);
			} else
			if(lv == 1){
				return GetFloatArray(2, 50, 100, 100);
			} else
			if(lv == 2){
				return GetFloatArray(2, 60, 100, 100);
			} else
			if(lv == 3){
				return GetFloatArray(3, 60, 100, 100);
			} else
			if(lv == 4){
				return GetFloatArray(3, 60, 110, 100);
			} else
			if(lv == 5){
				return GetFloatArray(3, 60, 110, 150);
			}
			break;
		case 7:
			if(lv == 0){
				return GetFloatArray(1, 50, 100, 100);
			} else
			if(lv == 1){
				return GetFloatArray(1, 60, 100, 100);
			} else
			if(lv == 2){
				return GetFloatArray(2, 60, 100, 100);
			} else
			if(lv == 3){
				return GetFloatArray(2, 60, 110, 100);
			} else
			if(lv == 4){
				return GetFloatArray(2, 60, 110, 120);
			} else
			if(lv == 5){
				return GetFloatArray(2, 60, 110, 150);
			}
			break;
		}
		return GetFloatArray(0, 0, 0, 0);
	}
	
	/// <summary>
	/// Returns, for example, "LV 3 " followed by the car name at index i-1. It returns an empty
	/// string when i is outside 1 to the number of car names.
	/// </summary>
	private string GetAssetTitle (int i, int lv){
		if(i < 1 || i > m_CarNames.Length) return string.Empty;
		string str = m_CarNames[i-1];
		return "LV " + lv + " " + str;
	}
	
	/// <summary>
	/// Eases m_AssetX toward -(page-1) * panel width each frame. Car i is drawn at i * width +
	/// m_AssetX, so on page 2 (target -width) car 1 sits centred in view. When another tab is
	/// active only the background is drawn, which keeps the panel visible while the strip slides.
	/// </summary>
	private void ShowAsset (){
		GUI.BeginGroup(new Rect(65.0f, 0, m_AssetBG.width, m_AssetBG.height), m_AssetBG);
		if(m_CurrTab == 1){
			m_AssetX = iTween.FloatUpdate(m_AssetX, (m_CurrPage - 1) * m_AssetBG.width * -1, 3);
		}
		if(m_CurrTab != 1){
			GUI.EndGroup();
			return;
		}
		for(int i = 1; i < MAX_ASSET; i++){
			Texture tex = CS_GameData.g_AssetConsts.m_Assets[i].GetTexture();
			float pivotOffset = m_AssetX + i * m_AssetBG.width;
			float x = pivotOffset + m_AssetBG.width / 2 - tex.width / 2;
			float y = 50;
			GUI.DrawTexture( new Rect(x, y, tex.width, tex.height), tex);
		}
		
		GUI.Label(new Rect(15, 0, 599, 48), GetAssetTitle(m_CurrPage - 1, CS_GameData.g_AssetLevel[m_CurrPage - 1]), m_AssetTitleStyle);
		GUI.Label(new Rect(68, 394, 200, 23), m_AssetUpgradeName[0], m_AssetTypeStyle);
		GUI.Label(new Rect(293, 396, 200, 23), m_AssetUpgradeName[1], m_AssetTypeStyle);
		GUI.Label(new Rect(68, 440, 200, 23), m_AssetUpgradeName[2], m_AssetTypeStyle);
		GUI.Label(new Rect(293, 440, 200, 23), m_AssetUpgradeName[3], m_AssetTypeStyle);
		
		// Slot positions in the same order as GetAssetValue's results and the markers below: 0
		// top-left, 1 top-right, 2 bottom-right, 3 bottom-left.
		float[] x_offset = {38, 268, 268, 38};
		float[] y_offset = {417, 419, 462, 462};
		float[] maxStatus = GetAssetValue(m_CurrPage - 1, MAX_CONTENT_LEVEL);
		float[] currentStatus = GetAssetValue(m_CurrPage - 1, CS_GameData.g_AssetLevel[m_CurrPage - 1]);
		int itemIndex = GetShowUpgradeIconIndex(m_CurrPage - 1, CS_GameData.g_AssetLevel[m_CurrPage - 1]);
		GUI.Label(new Rect(190, 410, 60, 32), currentStatus[0].ToString(), m_AssetQtyStyle);
		GUI.Label(new Rect(420, 410, 60, 32), currentStatus[1].ToString(), m_AssetQtyStyle);
		GUI.Label(new Rect(420, 455, 60, 32), currentStatus[2].ToString(), m_AssetQtyStyle);
		GUI.Label(new Rect(190, 455, 60, 32), currentStatus[3].ToString(), m_AssetQtyStyle);
		
		if(itemIndex == 0){
			GUI.DrawTexture(new Rect(235, 414, m_Upgrade.width, m_Upgrade.height), m_Upgrade);
		}
		if(itemIndex == 1){
			GUI.DrawTexture(new Rect(460, 414, m_Upgrade.width, m_Upgrade.height), m_Upgrade);
		}
		if(itemIndex == 2){
			GUI.DrawTexture(new Rect(460, 460, m_Upgrade.width, m_Upgrade.height), m_Upgrade);
		}
		if(itemIndex == 3){
			GUI.DrawTexture(new Rect(235, 460, m_Upgrade.width, m_Upgrade.height), m_Upgrade);
		}

		for(int i = 0; i < 4; i++){
			// Bar count is floor(current / max * 4). For example, asset 1 at level 2 has a second
			// stat of 50 against a maximum of 60, giving 3.33 and so 3 bars. Bar j uses
			// m_AssetLvBar[j], so that array needs four entries for a full stat.
			int barCount = Mathf.FloorToInt(currentStatus[i] / maxStatus[i] * 4);
			for(int j = 0; j < barCount; j++){
				float x = x_offset[i] + j * m_AssetLvBar[j].width;
				float y = y_offset[i];
				GUI.DrawTexture(new Rect(x, y, m_AssetLvBar[j].width, m_AssetLvBar[j].height), m_AssetLvBar[j]);
			}
		}
		int cost = CS_GameData.g_AssetConsts.GetCurrAssetCost(m_CurrPage - 1);
		GUI.Label(new Rect(501, 412, 130, 44), m_DollarSign + cost, m_CostStyle);

		// The asset's own CanUpgrade decides whether the button is enabled. A click upgrades
		// through CS_GameData and also plays this object's AudioSource.
		GUI.enabled = CS_GameData.g_AssetConsts.m_Assets[m_CurrPage - 1].CanUpgrade();
		if(GUI.Button(new Rect(510, 456, m_UpgradeBtn[0].width, m_UpgradeBtn[0].height),
				m_AssetUpgrade, 
				m_UpgradeBtnStyle)){
			CS_SoundManager.g_SoundManager.m_Click.Play();
			CS_GameData.Upgrade(m_CurrPage - 1);
			audio.Play();
		}
		// Resets to enabled regardless of the pause state.
		GUI.enabled = true;
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Shows three trophies per page, so page 10 shows indices 27 to 29, beneath a header box with
	/// the highest score, finished missions and trophy count.
	/// </summary>
	private void ShowTrophy (){
		int lower = (m_CurrPage - 1) * 3;
		int upper = lower + 3;
		if(upper > MAX_TROPHY)
			upper = MAX_TROPHY;
		
		GUI.BeginGroup(new Rect(108, 0, 605, 119), m_ContentBG);
			GUI.Label(new Rect(16.0f ,6, 605, 91), m_TrophyHeaderString[0] + CS_GameData.g_HighestScore, m_TrophyHeader);
			GUI.Label(new Rect(16.0f ,36, 605, 91), m_TrophyHeaderString[1] + CS_GameData.g_MissionFinishCount, m_TrophyHeader);
			GUI.Label(new Rect(16.0f ,66, 605, 91), m_TrophyHeaderString[2] + CS_GameData.g_TrophyCount, m_TrophyHeader);
		GUI.EndGroup();
		
		GUI.BeginGroup(new Rect(108, 110, 605, 403));
		int j = 0;
		for(int i = lower; i < upper; i++, j++){
			GUI.BeginGroup(new Rect(0, j * 134, 605, 104));
			GUI.DrawTexture(new Rect(143, 14, 462, 76), m_ContentBG);
			// A trophy whose g_Trophy entry is 0 shows texture 0 in place of its own.
			if(CS_GameData.g_Trophy[i] == 0){
				ImageBox(m_TrophyTextures[0]);
			} else {
				ImageBox(m_TrophyTextures[CS_GameData.g_TrophyConsts.GetTexture(i)]);
			}
			GUIContent objText = new GUIContent(CS_GameData.g_TrophyConsts.GetTitle(i));
			Vector2 titleSize = m_TrophyTitle.CalcSize(objText);
			int fontSize = m_TrophyTitle.fontSize;
			// Shrinks the shared title style one point at a time until the title fits in 452 px.
			// The original size is restored after the row so the next title starts from it.
			while(titleSize.x > 452){
				m_TrophyTitle.fontSize = m_TrophyTitle.fontSize - 1;
				titleSize = m_TrophyTitle.CalcSize(objText);
			}
			
			GUI.Label(new Rect(147, 16, 452, 40), CS_GameData.g_TrophyConsts.GetTitle(i), m_TrophyTitle);
			GUI.Label(new Rect(147, 56, 462, 20), CS_GameData.g_TrophyConsts.GetDescription(i), m_TrophyDes);
			GUI.EndGroup();
			
			
			
			m_TrophyTitle.fontSize = fontSize;
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// The outer group clips content to the area right of x 311 and below y 198. Panel k sits at
	/// m_ContentX + k * unit. PageControl runs outside the groups, so its rectangles are in screen
	/// coordinates.
	/// </summary>
	private void ShowContent(){
		GUI.BeginGroup(new Rect(311.0f, 198, Screen.width - 311.0f, Screen.height - 198));	
			float unit = Screen.width - 311.0f;
			GUI.BeginGroup(new Rect(m_ContentX, 0, Screen.width - 311.0f, Screen.height - 198));
				ShowMission();
			GUI.EndGroup();
			GUI.BeginGroup(new Rect(m_ContentX + unit, 0, Screen.width - 311.0f, Screen.height - 198));
				ShowAsset();
			GUI.EndGroup();
			GUI.BeginGroup(new Rect(m_ContentX + unit * 2.0f, 0, Screen.width - 311.0f, Screen.height - 198));
				ShowTrophy();
			GUI.EndGroup();
		GUI.EndGroup();
		PageControl();
	}
	
	/// <summary>
	/// The selected tab's button is 367 px wide and shows its name, while the others are 58 px and
	/// icon only. When the tab changes this sets the starting page and starts the slide tween.
	/// </summary>
	private void ShowTopTitle (){
		
		int barX1 = (m_CurrTab == 0)? 367: 367 - 309; 
		int barX2 = (m_CurrTab == 1)? 367: 367 - 309;
		int barX3 = (m_CurrTab == 2)? 367: 367 - 309;
		int prevTab = m_CurrTab;
		
		string barString1 = (m_CurrTab == 0)? m_PageName[0]: string.Empty;
		string barString2 = (m_CurrTab == 1)? m_PageName[1]: string.Empty;
		string barString3 = (m_CurrTab == 2)? m_PageName[2]: string.Empty;
		
		GUI.DrawTexture(new Rect(364.0f, 0f, m_TopBG.width, m_TopBG.height), m_TopBG);
		
		// The back texture is drawn first and then covered by an invisible button of the same
		// size. Returning after LoadLevel skips the rest of this pass.
		GUI.DrawTexture(	new Rect(412, 84, m_BackTex.width, m_BackTex.height), m_BackTex );
		if(GUI.Button( new Rect(412, 84, m_BackTex.width, m_BackTex.height), "", new GUIStyle())){
			CS_SoundManager.g_SoundManager.m_Click.Play();
			Application.LoadLevel("MainMenu");
			return;
		}
		
		GUILayout.BeginArea(new Rect(492, 72, m_TopBG.width - 128, 68));
		GUILayout.BeginHorizontal();
		
		int tabTmp = m_CurrTab;
		
		// Each button keeps m_CurrTab unless it was clicked, so a click on any of the three
		// selects that tab.
		m_CurrTab = (GUILayout.Button(new GUIContent(barString1,m_IconMission), m_TopButton,
										GUILayout.Width( barX1 ),
										GUILayout.Height( 68)))? 0: m_CurrTab;
		m_CurrTab = (GUILayout.Button(new GUIContent(barString2,m_IconAsset), m_TopButton,
										GUILayout.Width( barX2 ),
										GUILayout.Height( 68 )))? 1: m_CurrTab;
		m_CurrTab = (GUILayout.Button(new GUIContent(barString3,m_IconTrophy), m_TopButton,
										GUILayout.Width( barX3 ),
										GUILayout.Height( 68 )))? 2: m_CurrTab;
		
		if(tabTmp != m_CurrTab){
			CS_SoundManager.g_SoundManager.m_Click.Play();
		}
		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		
		// The mission tab reopens on the last unlocked stage's page; the other tabs start at page
		// 1. The asset tab also snaps its car row back to 0.
		if(prevTab != m_CurrTab){
			if(m_CurrTab == 0){
				m_CurrPage = GetLastMissionPage();
			} else {
				m_CurrPage = 1;
			}		
			if(m_CurrTab == 1){
				m_AssetX = 0;
			}
			
			// Animates m_ContentX over one second with an overshooting ease. iTween calls
			// iTweenContentXUpdate by name with each new value.
			iTween.ValueTo (gameObject, iTween.Hash("from", m_ContentX,
			                                        "to", - m_CurrTab * (Screen.width - 311), 
			                                        "time", 1,
			                                        "onupdate", "iTweenContentXUpdate",
			                                        "easetype", iTween.EaseType.easeOutBack ));
		}
		
		
	}

	private void iTweenContentXUpdate (float f){
		m_ContentX = f;
	}
	
	private void ShowPageDescription (){
		// The description array is indexed by tab, so it follows the page order in the language
		// XML.
		GUI.Label(new Rect(89, 643, 216, 97), m_PageDes[m_CurrTab]);
	}
	
	/// <summary>
	/// The bar height comes from the height of the active skin's box background. The label colour
	/// is set to yellow for the money text and back to white afterwards because the change is made
	/// on the skin's shared label style. Setting GUI.skin to null at the end returns later drawing
	/// to the default skin.
	/// </summary>
	private void ShowTopBar (){
		if(m_Skin){
			GUI.skin = m_Skin;
		}
		Texture topBar  = GUI.skin.box.normal.background;
		GUI.Box(new Rect(0, 0, Screen.width, topBar.height), string.Empty);

		// Money is rounded up for display, so 12.1 shows as 13.
		string money = Mathf.Ceil(CS_GameData.g_PlayerMoney).ToString();
		GUI.DrawTexture(new Rect(Screen.width - 224, 0 , m_MoneyTexture.width, m_MoneyTexture.height), m_MoneyTexture);
		GUI.skin.label.normal.textColor = Color.yellow;
		GUI.Label(new Rect(Screen.width - 224 + m_MoneyTexture.width, 0, 75, topBar.height), money);
		
		GUI.Label(new Rect(Screen.width - 224 - 120, 0, 150, topBar.height), m_account);
		GUI.skin.label.normal.textColor = Color.white;
		
		if(GUI.Button(new Rect(Screen.width - topBar.height, 0, topBar.height, topBar.height), string.Empty, m_Option)){
			CS_SoundManager.g_SoundManager.m_Click.Play();
			CS_GuiOption.g_OptionMenu.m_ShowOption = true;
			CS_GuiOption.g_OptionMenu.enabled = true;
		}
		GUI.skin = null;
	}

	void OnGUI () {
		
		GUI.DrawTexture(new Rect(0, 0, m_BG.width, m_BG.height), m_BG);
		GUI.DrawTexture(new Rect(270, 183, m_TitleBG.width, m_TitleBG.height), m_TitleBG);
		
		ShowTopBar();
		// ShowTopBar is called before this check. When paused, GUI.enabled is cleared before the
		// tab bar, content and description are drawn.
		if(CS_GameData.g_GamePause){
			GUI.enabled = false;
		}
		ShowTopTitle();
		ShowContent ();
		ShowPageDescription();
		
	}
	
	/// <summary>
	/// Copies mission i's settings into CS_GameData globals with a fixed gate count of 4. It zeroes
	/// the per-run money, time, gate and airplane counters, starts the remaining time at the time
	/// limit, and loads the game scene.
	/// </summary>
	private void SetupLevel (int i){
		CS_GameData.g_CurrMissionIndex = i;
		CS_GameData.g_Level = CS_GameData.g_MissionConsts.m_Missions[i].m_Level;
		CS_GameData.g_TutorialLv = CS_GameData.g_MissionConsts.m_Missions[i].m_TutorialLv;
		CS_GameData.g_TimeLimited = CS_GameData.g_MissionConsts.m_Missions[i].m_TimeSec;
		CS_GameData.g_TargetMoney = CS_GameData.g_MissionConsts.m_Missions[i].m_TargetProfit;
		CS_GameData.g_TimeBounsRatio = CS_GameData.g_MissionConsts.m_Missions[i].m_BounsRatio;
		CS_GameData.g_Weather = CS_GameData.g_MissionConsts.m_Missions[i].m_Weather;
		CS_GameData.g_NumOfGate = 4;
print("CS_GameData.g_NumOfGate = " + CS_GameData.g_NumOfGate);
		
		CS_GameData.g_NumOfPlayerAirplane = CS_GameData.g_MissionConsts.m_Missions[i].m_NumOfAircraft;
		CS_GameData.g_LevelMoney = 0;
		CS_GameData.g_TimeUsed = 0;
		CS_GameData.g_PlayerGateUsed = 0;
		CS_GameData.g_PlayerAirplaneCount = 0;
		CS_GameData.g_TimeRemind = CS_GameData.g_TimeLimited;
		CS_GameData.g_LevelIndex = i;
		Application.LoadLevel("GameMain");
		
	}
	
	/// <summary>
	/// Clamps the unlocked stage to 26 and returns stage / 4 + 1, using integer division. For
	/// example, stage 9 gives page 3, which lists missions 8 to 11, and stage 26 gives page 7.
	/// </summary>
	private int GetLastMissionPage (){
		int lastStage = CS_GameData.g_UnlockStage;
		if(lastStage >= MAX_MISSION){
			lastStage = MAX_MISSION;
		}
		return (Mathf.FloorToInt(lastStage / 4) + 1);
	}

	private void Update () {
		// Releasing Escape opens the options menu, the same as the options button in the top bar.
		if(Input.GetKeyUp("escape")){
			CS_GuiOption.g_OptionMenu.m_ShowOption = true;
			CS_GuiOption.g_OptionMenu.enabled = true;
		}
	}

}
