using UnityEngine;

public class CS_Wiper : MonoBehaviour {

	public Transform[] m_Wipers;
	public float [] m_LimitAngle;
	public bool m_WiperOn;
	public bool m_Moving;
	public int m_CompleteCount = 0;
	public AudioSource m_WiperAudio;

	public void  Start (){
		// find Sound controller of the car
		CS_SimpleSoundControl control = this.transform.root.GetComponent<CS_SimpleSoundControl>();
		
		// if ssc found, add wiper audio into its list
		// so ssc will manage wipe audio stop/play;
		if (control == null || m_WiperAudio == null){
			return;
		}
		// there might be some sound don't need to be controlled by ssc
		// all the sound added into control's list will be set as 
		// silence when there is no player in ssc controlled car
		control.m_Sounds.Add(m_WiperAudio);
	}

	public void  SwitchWiperOn (){
		m_WiperOn = !m_WiperOn;
		
		if (m_WiperOn){
			MoveWiper();

		}
		
		
	}

	/// <summary>
	/// The m_Moving guard stops a second sweep from starting mid-cycle. A cycle in progress reads
	/// m_WiperOn when it ends, so switching off lets the wipers finish and return to 0.
	/// </summary>
	void  MoveWiper (){
		if (!m_Moving){
			m_Moving = true;
			m_CompleteCount = 0;
			int i = 0;
			// m_LimitAngle needs at least as many entries as m_Wipers.
			foreach( Transform wiper in m_Wipers ){
				// use RotateTo to let the wiper animating smoothly. so dosenot use keyframe
				iTween.RotateTo(wiper.gameObject, iTween.Hash("z", m_LimitAngle[i], "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.linear,"oncomplete","OnMoveupComplete","oncompletetarget",gameObject));
				i ++;
			}

			// playing sounds
			if (CS_CarControl.IsPlayerControlling(transform.root.gameObject) && m_WiperAudio){
				m_WiperAudio.Play();

			}
		}

		
	}

	public void  OnMoveupComplete ()
	{

		foreach( Transform wiper in m_Wipers){
			iTween.RotateTo(wiper.gameObject, iTween.Hash("z", 0, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.linear,"oncomplete","OnMovedownComplete","oncompletetarget",gameObject));
		}
	}

	public void OnMovedownComplete ()
	{
		// The cycle ends once completions reach the wiper count. It then restarts only if the
		// wipers are still switched on.
		m_CompleteCount ++;
		if (m_CompleteCount >= m_Wipers.Length){
			m_Moving = false;
			
			if (m_WiperOn){
				MoveWiper();
			}
		}
	}
}
