/*
 * Hands the box on the locked dolly to a CS_MachineControl03 loader. Releasing up or W offers the
 * box through CargoOnBoard. On success, the dolly releases the box, player control moves to the
 * loader and the tutorial advances. An empty dolly produces a popup instead.
 */
using UnityEngine;
using System.Xml;

public class CS_MachineControl04 : MonoBehaviour {
	
	// Dolly 和 Conveyor都是由小車搬運，但每次就只能鎖定其中一個
	
	
	public Transform m_LockedDolly;
	public Transform m_TargetLoader;
	
	public AudioSource m_MachineSound;
	
	public string m_Popup;

	void MachineControl() {

		if( Input.GetKeyUp( "up" ) ||
		   Input.GetKeyUp( "w" ) ) {
			MoveCargoToLoader();
		}
		else {
			
			// Releasing down or S also shows the popup, but only for a locked dolly without cargo.
			CS_DollyJoint d = m_LockedDolly ? m_LockedDolly.GetComponent<CS_DollyJoint>() : null;
			
			
			if( d != null && d.m_Cargo == null ) {
				if( Input.GetKeyUp( "down" ) ||
				   Input.GetKeyUp( "s" ) ) {
					CS_PopupSystem.g_PopupSystem.ShowPopup( CS_PopupSystem.POPUP_OK, m_Popup,
					                                       this, "CargoEmptyCallback", string.Empty
					                                       );
				}
			}
		}
		
	}
	
	public void CargoEmptyCallback( int i ) {}
	
	void Start() {
		
		// Load Str
		XmlNode node = CS_GameData.FindLanuageSingleNode( "/gamemain/cargoempty" );
		m_Popup = node.FirstChild.Value;
	}
	
	
	/// <summary>
	/// Needs both references; if the loader refuses, the dolly keeps its box.
	/// </summary>
	void MoveCargoToLoader() {
		if( m_LockedDolly == null || m_TargetLoader == null ) {
			return;
		}
		
		CS_DollyJoint d = m_LockedDolly.GetComponent<CS_DollyJoint>();
		CS_MachineControl03 m = m_TargetLoader.GetComponent<CS_MachineControl03>();
		
		if( d == null ) {
			return;
		}
		
		if( d.m_Cargo == null ) {
			
			CS_PopupSystem.g_PopupSystem.ShowPopup( CS_PopupSystem.POPUP_OK, m_Popup,
			                                       this, "CargoEmptyCallback", string.Empty
			                                       );
			
			return;
		}
		
		
		if( m == null ) {
			return;
		}
		
		if( m.CargoOnBoard( d.m_Cargo.transform ) ) {



				d.ReleaseCargo();
				
				CS_CarControl.ChangeControl( m_TargetLoader.gameObject );
				CS_Tutorial.g_Tutorial.TutorialNextStep( CS_Tutorial.T3_CARGO_ONBOARD );
		}
		
	}
	
	public void ResetMachine() {
		
	}
}
