/*
 * Tracks the dolly colliders inside a trigger volume and picks one dolly whose car matches
 * m_TargetType. OnTriggerEnter records a dolly's major collider in two lists that share indexes.
 * When a loader car is set, it does this only while that car is LOCKING. OnTriggerStay logs each
 * entry once and retries the match. OnTriggerExit removes the entry, shifts the stored match index
 * and clears the match when the matched collider leaves. m_EnteredCollider and m_StayShown must
 * always be added to and removed from together.
 */
using UnityEngine;

public class CS_TriggerArea_Dolly : MonoBehaviour {

	public string m_TargetTypeName = null;
	public int m_TargetType = 0;
	public int m_MatchedTargetIndex = -1;
	public Collider m_MatchedCollider;
	public CS_DollyJoint m_MatchedTarget;
	public CS_CarSystem m_ControllingCar;
	public CS_CarSystem m_LoaderCarSystem;
	public System.Collections.Generic.List<bool> m_StayShown;
	public System.Collections.Generic.List<Collider> m_EnteredCollider;

	// Use this for initialization
	void  Start (){
		m_MatchedTargetIndex = -1;
		m_EnteredCollider = new System.Collections.Generic.List<Collider>();
		m_StayShown = new System.Collections.Generic.List<bool>();
		  
		// The type name is looked up only for positive type values; 0 leaves it null.
		if (m_TargetType > 0)
			m_TargetTypeName = CS_STATIC.GetTypeName(m_TargetType);
	}

	void  CheckMatched (Collider other){
		// Once a dolly is matched it is kept, and later colliders are not checked until the
		// matched one exits.
		if (m_MatchedTarget == null) {
			CS_DollyJoint dolly=other.transform.GetComponent<CS_DollyJoint>();
			if (dolly == null) {
				dolly = other.transform.root.GetComponent<CS_DollyJoint>();
			}
			if (dolly == null) {
				print ("Dolly Joint Null");
				return;
			}
			
			// The car type is read from the dolly's driver object; dollies flagged as the driver
			// itself are rejected.
			CS_CarSystem carSystem = dolly.m_Driver.GetComponent<CS_CarSystem>();
			if (carSystem != null) {
				if (dolly.m_IsDriver) {
					print ("Is Driver");
					return;
				} else {
					if (carSystem.m_Type == m_TargetType) {
						m_ControllingCar = carSystem;
						m_MatchedTarget = dolly;
						// The match index points into m_EnteredCollider so OnTriggerExit can keep
						// it in step when earlier entries are removed.
						m_MatchedTargetIndex = GetIndex(other);
						m_MatchedCollider = other;
					} else {
						
						print ("Car Type not match:"+carSystem.m_Type + "/" + m_TargetType);
					}
				}
			} else {
				print ("Car null");
			}
		}
		
	}
	
	void  OnTriggerEnter (Collider other){
		if (GetIndex (other) < 0) {
			// With a loader car assigned, new entries are accepted only while that car is in the
			// LOCKING state.
			if (m_LoaderCarSystem && m_LoaderCarSystem.GetCarState() != CS_CarSystem.CAR_STATE.LOCKING ) return;
			CS_DollyJoint dolly=other.transform.root.GetComponent<CS_DollyJoint>();
			if (dolly == null) {
				return;
			}
			// Only the dolly's major collider is recorded, so a dolly with several colliders adds
			// one entry.
			if (dolly.m_MajorCollider != other)
				return;
			m_EnteredCollider.Add (other);
			m_StayShown.Add (false);
			CheckMatched(other);
		}
		print("Trigger Area - " + other.name + " is Enter " + transform.name);
	}
	
	void  OnTriggerStay (Collider other){
		int i = GetIndex(other);
		if (i >= 0) {
			if (!m_StayShown [i]) {
				print ("Trigger Area - " + other.name + " is Staying in the " + transform.name + "area");
				m_StayShown [i] = true;
			}
			CheckMatched (other);

		}
	}
	
	void  OnTriggerExit (Collider other){
		int i = GetIndex(other);
		if (i >= 0){
			m_EnteredCollider.RemoveAt(i);
			m_StayShown.RemoveAt(i);
			// Example: the entries are [a,b,c] and c is matched at index 2. When b exits at index
			// 1, c's index becomes 1.
			if (i < m_MatchedTargetIndex) m_MatchedTargetIndex--;
			if (other == m_MatchedCollider){
				m_MatchedTargetIndex = -1;
				m_MatchedTarget = null;
				m_ControllingCar = null;
				m_MatchedCollider = null;
			}
			print("Trigger Area - " + other.name + " is Exit from " + transform.name);
		}
	}

	
	/// <summary>
	/// Linear search by reference; returns -1 when the collider is not recorded.
	/// </summary>
	int GetIndex (Collider other){
		for (int i = 0 ; i < m_EnteredCollider.Count; i ++){
			if (m_EnteredCollider[i] == other){
				return i;
			}
		}
		return -1;
	}
}
