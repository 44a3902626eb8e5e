/*
 * Draws a left-edge IMGUI column with one button per car type and a sliding sub-list of that
 * type's cars. It switches the controlled car on a click or on a number key. Awake sizes the
 * per-type arrays and reads the names from the language data. InitGui then wraps the seven lists
 * in m_Cars; OnGUI and Update do nothing until that has run. AddCar and RemoveCar keep the lists
 * and sub-list widths current. m_CarIndex remembers the selected car of each type, and
 * m_ShowSubListIndex marks the open sub-list, or -1 for none.
 */
using UnityEngine;
using System.Collections;

public class CS_GuiChangeCar : MonoBehaviour 
{
	public Texture2D m_HoverBG;
	public Texture2D[] m_ButtonTex;
	public Texture[] m_Colors;
	
	// Button
	public Rect[] m_CurrRect;
	public Rect[] m_TargetRect;
	public string[] m_CarNames;
	public int m_CarTypeNum;
	
	public int m_ShowSubListIndex;
	public int m_ShowSubListFlag;
	public int m_UnlockIndex;

	public float m_ButtonRadius;
	public float m_ButtonSpace;
	public float m_ButtonY;
	
	public bool m_ShowSubList;
	public bool m_LockGUI;
	public bool[] m_ButtonLock;

	public ArrayList m_Cars;
	public int[] m_CarIndex;

	public System.Collections.Generic.List<Transform> m_CarType1;
	public System.Collections.Generic.List<Transform> m_CarType2;
	public System.Collections.Generic.List<Transform> m_CarType3;
	public System.Collections.Generic.List<Transform> m_CarType4;
	public System.Collections.Generic.List<Transform> m_CarType5;
	public System.Collections.Generic.List<Transform> m_CarType6;
	public System.Collections.Generic.List<Transform> m_CarType7;
	
	// new
	public GUIStyle m_ButtonStyle;

	void Awake()
	{
		int typeofCars = CS_GameData.MAX_CARTYPE;
		
		m_CarType1 = new System.Collections.Generic.List<Transform>();
		m_CarType2 = new System.Collections.Generic.List<Transform>();
		m_CarType3 = new System.Collections.Generic.List<Transform>();
		m_CarType4 = new System.Collections.Generic.List<Transform>();
		m_CarType5 = new System.Collections.Generic.List<Transform>();
		m_CarType6 = new System.Collections.Generic.List<Transform>();
		m_CarType7 = new System.Collections.Generic.List<Transform>();

		// These arrays have MAX_CARTYPE entries, so the language data must not list more car names
		// than that.
		m_CurrRect = new Rect[ typeofCars ];
		m_TargetRect = new Rect[ typeofCars ];
		m_ButtonLock = new bool[ typeofCars ];
		
		m_ButtonY = 160;

		// init names and target-pos
		System.Xml.XmlNodeList nodelist = CS_GameData.FindLanuageNodeList( "/gamemain/carname" );
		m_CarNames = new string[ nodelist.Count ];
		for( int i = 0, j = 1 ; i < m_CarNames.Length ; i++,j++ )
		{
			m_CarNames[i] = j.ToString() + ". " + nodelist[i].FirstChild.Value;
			
			// Each sub-list starts hidden to the left at x = -width, one row per type at 160 +
			// i*61, matching the main button rows.
			m_TargetRect[i] = new Rect( -m_ButtonTex[0].width,
										m_ButtonY+i*61,
										m_ButtonTex[0].width,
										m_ButtonTex[0].height );
		}
	}
		
	public void InitGui()
	{
		m_Cars = new ArrayList();
		m_Cars.Add( m_CarType1 );
		m_Cars.Add( m_CarType2 );
		m_Cars.Add( m_CarType3 );
		m_Cars.Add( m_CarType4 );
		m_Cars.Add( m_CarType5 );
		m_Cars.Add( m_CarType6 );
		m_Cars.Add( m_CarType7 );
		
		m_CarIndex = new int[ m_Cars.Count ];
		
		m_ShowSubListIndex = -1;
	}
	
	public void AddCar( Transform cartrm )
	{
		CS_CarBase cb = cartrm.GetComponent<CS_CarBase>();
		
		if( cb )
		{
			// Add car to array
			switch( cb.m_Type )
			{
				case 1:	m_CarType1.Add( cartrm );	break;
				case 2:	m_CarType2.Add( cartrm );	break;
				case 3:	m_CarType3.Add( cartrm );	break;
				case 4:	m_CarType4.Add( cartrm );	break;
				case 5:	m_CarType5.Add( cartrm );	break;
				case 6:	m_CarType6.Add( cartrm );	break;
				case 7:	m_CarType7.Add( cartrm );	break;
				default:						break;
			}
			
			UpdateSubListWidth( cb.m_Type-1 );
		}
	}
	
	
	public void RemoveCar( Transform cartrm )
	{
		CS_CarBase cb = cartrm.GetComponent<CS_CarBase>();
		
		if( cb )
		{
			// Remove car from array
			switch( cb.m_Type )
			{
				case 1:	m_CarType1.Remove( cartrm );	break;
				case 2:	m_CarType2.Remove( cartrm );	break;
				case 3:	m_CarType3.Remove( cartrm );	break;
				case 4:	m_CarType4.Remove( cartrm );	break;
				case 5:	m_CarType5.Remove( cartrm );	break;
				case 6:	m_CarType6.Remove( cartrm );	break;
				case 7:	m_CarType7.Remove( cartrm );	break;
				default:						break;
			}
			// When the removed car leaves the remembered index past the end of the list, selection
			// goes back to the first car.
			if( m_CarIndex[cb.m_Type-1] > ((System.Collections.Generic.List<Transform>)m_Cars[cb.m_Type-1]).Count-1 ) m_CarIndex[cb.m_Type-1] = 0;

			UpdateSubListWidth( cb.m_Type-1 );
		}
	}
	
	private void ShiftCar( int i )
	{
		System.Collections.Generic.List<Transform> ary = (System.Collections.Generic.List<Transform>)m_Cars[i];
		m_CarIndex[i]++;
		
		// Cycles around the list; with 3 cars, index 2 steps to 3 and wraps to 0.
		if( m_CarIndex[i] > ary.Count-1 ) m_CarIndex[i] = 0;
		
		CS_CarControl.ChangeControl( ary[m_CarIndex[i]].gameObject );
	}
	
	private void UpdateSubListWidth( int i )
	{
		System.Collections.Generic.List<Transform> ary;
		
		switch( i+1 )
		{
			case 1:	ary = m_CarType1;	break;
			case 2:	ary = m_CarType2;	break;
			case 3:	ary = m_CarType3;	break;
			case 4:	ary = m_CarType4;	break;
			case 5:	ary = m_CarType5;	break;
			case 6:	ary = m_CarType6;	break;
			case 7:	ary = m_CarType7;	break;
			default:					return;
		}
		
		// Matches the sub-list layout: 77 pixels before the first car button and 35 per car. For
		// example, 4 cars need 217 pixels. A name whose widest size is 150 becomes 250 after the
		// 100 added below, so the width becomes 272.
		float fixWidth = 77 + (ary.Count * 35);
		
		float varWidth_min, varWidth_max;
		m_ButtonStyle.CalcMinMaxWidth( new GUIContent( m_CarNames[i] ), out varWidth_min, out varWidth_max );
		
		varWidth_min += 100f;
		varWidth_max += 100f;
		
		float varWidth = Mathf.Max( varWidth_max, fixWidth );
		
		m_TargetRect[i].width = varWidth + 22f;
	}
	
	private void UpdateSubListX( int i )
	{	
		if( m_ShowSubListIndex == i )
		{
			// The open sub-list slides to x = 0 and all others slide back fully off-screen;
			// ShowSubList eases toward this target.
			m_TargetRect[i].x = 0;
		}
		else
		{
			m_TargetRect[i].x = -m_TargetRect[i].width;
		}
	}
	
	private void ShowButton( int i )
	{
		System.Collections.Generic.List<Transform> ary = (System.Collections.Generic.List<Transform>)m_Cars[i];
		// An empty or locked type is drawn greyed out and cannot be clicked.
		if( ( ary.Count<=0 ) || m_ButtonLock[i] )
		{
			GUI.enabled = false;	
		}
		else
		{
			GUI.enabled = true;
		}
		
		// The tooltip is cleared so that "hoverMain" below reflects only this button's hover.
		GUI.tooltip = string.Empty;

		// The sub-list is drawn before its main button so the button stays on top of it.
		ShowSubList( i );
		
		Texture ico = CS_ResManager.g_ResManager.GetAssetIcon( i+1, CS_GameData.g_AssetLevel[i+1] );

		if( GUI.Button( new Rect( 0, m_ButtonY+i*61, m_ButtonTex[0].width, m_ButtonTex[0].height ),
						  new GUIContent( ico, "hoverMain" ),
						  m_ButtonStyle ) )
		{
			// change car here
			ChangeCar( i );
		}
		
		if( GUI.tooltip == "hoverMain" && !CS_GameData.g_GamePause )	// Here to show SubList
		{
			// Hovering opens this type's sub-list only when it has cars and is not disabled;
			// otherwise any open sub-list closes.
			if( GUI.enabled && ary.Count>0 )
			{
				m_ShowSubListIndex = i;
			}
			else
			{
				m_ShowSubListIndex = -1;
			}
		}
		
		GUI.DrawTexture( new Rect( 0, m_ButtonY+i*61, m_Colors[i].width, m_Colors[i].height ), m_Colors[i] );
		UpdateSubListX( i );
	}
	
	private void ShowSubList( int i )
	{
		// Eases the drawn rect toward the target each GUI pass, which makes the sub-list slide in
		// and out.
		m_CurrRect[i] = iTween.RectUpdate( m_CurrRect[i], m_TargetRect[i], 2 );
		
		// Child rects inside the group are relative to the sliding rect and clipped to it.
		GUI.BeginGroup( m_CurrRect[i] );
		
		GUI.DrawTexture( new Rect( 0, 0, m_CurrRect[i].width, m_CurrRect[i].height ), m_HoverBG );
		GUI.Label( new Rect( 78, 2, Mathf.Max( 201, m_CurrRect[i].width ) + 22, 20 ), m_CarNames[i] );

		Texture ico = CS_ResManager.g_ResManager.GetAssetIcon( i+1, CS_GameData.g_AssetLevel[i+1] );
		
		System.Collections.Generic.List<Transform> ary = (System.Collections.Generic.List<Transform>)m_Cars[i];

		for( int j = 0 ; j < ary.Count ; j++ )
		{
			GUI.tooltip = string.Empty;

			if( GUI.Button( new Rect( 77+j*35, 23, 35, ico.height/12 ),
							new GUIContent( ico, "hoverSub" ) ) )
			{
				CS_SoundManager.g_SoundManager.m_Click.Play();
				
				// Picking a car here also becomes the remembered index, so the next main-button
				// press starts from it.
				m_CarIndex[i] = j;
				CS_CarControl.ChangeControl( ary[j].gameObject );
				
				m_ShowSubListIndex = -1;
				
				CS_GuiInfoBoard.g_GuiInfoBoard.SetInfo( i+1, 0,0 );
			}
			
			if( GUI.tooltip == "hoverSub" )
			{
				// Hovering a car's sub-button marks that car on the map.
				CS_GUIMap.ChangeCircle( ary[j] );
			}
		}
		
		GUI.EndGroup();
	}
	
	void OnGUI()
	{
		// This is reset every pass because ShowButton may have left GUI.enabled false for the last
		// type drawn.
		GUI.enabled = true;
		
		if( m_Cars == null ) return;

		for( int i = 0 ; i < m_Cars.Count ; i++ )
		{
			ShowButton( i );
		}
		
		// Moving the mouse past the left quarter of the screen closes any open sub-list, and the
		// map marker is then cleared.
		if( Input.mousePosition.x > Screen.width/4 )
		{
			m_ShowSubListIndex = -1;
		}
		
		if( m_ShowSubListIndex<0 ) CS_GUIMap.ChangeCircle( null );
	}
	
	// KeyBoard Event
	void Update()
	{
		// Switch Control Hotkeys
		if( m_Cars == null ) return;
		
		for( int i = 0 ; i < m_Cars.Count ; i++ )
		{
			// Keys "1" to "7" map to type indices 0 to 6; locked types are skipped.
			if( Input.GetKeyUp ( (i+1).ToString() ) )
			{
				// LOCK CAR
				if( m_ButtonLock[i] ) continue;
				
				ChangeCar( i );
			}
		}
	}
	
	private void ChangeCar( int i )
	{
		System.Collections.Generic.List<Transform> ary = (System.Collections.Generic.List<Transform>)m_Cars[i];
		if( ary.Count == 0 ) return;
		
		// With no car controlled, the remembered car of this type is taken. Pressing the type
		// already in control cycles to its next car, and any other type switches to its remembered
		// car.
		if( CS_CarControl.g_CarControl.m_Car == null )
		{
			CS_CarControl.ChangeControl( ary[m_CarIndex[i]].gameObject );
		}
		else
		{
			int t = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarBase>().m_Type;
			
			if( t == i+1 )
			{
				ShiftCar( i );
			}
			else
			{
				CS_CarControl.ChangeControl( ary[m_CarIndex[i]].gameObject );
			}
		}
		
		CS_GuiManager.g_GuiManager.m_GuiSpeedBoard.ShowStatusIcon( -1 );
		CS_GuiInfoBoard.g_GuiInfoBoard.SetInfo( i+1, 0,0 );
	}
	
	// For TUTORIAL
	public void LockGUI( bool isLock, int without = 0 )
	{
		for( int i = 0 ; i < CS_GameData.MAX_CARTYPE ; i++ )
		{
			// The type given in without gets the opposite lock state; the default of 0 matches no
			// type, so all types follow isLock.
			if( i+1 == without )
			{
				LockCar( i+1, !isLock );
			}
			else
			{
				LockCar( i+1, isLock );
			}
		}
		
		m_LockGUI = isLock;
		m_UnlockIndex = without;
	}
	
	public void LockCar( int type, bool flag )
	{
		// The type is 1-based, so type 1 locks button 0.
		m_ButtonLock[type-1] = flag;
	}
}
