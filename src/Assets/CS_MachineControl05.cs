/*
 * Raises and lowers a single platform with one clip, tracking state 0 (down), 1 (moving) and 2
 * (raised); at state 3 or higher, control only stops the sound. Held up and down keys drive the
 * clip. A stopped clip in state 1 settles toward the end its last frame is nearer. ResetMachine
 * starts autoback, which lowers the platform back to 0.
 */
using UnityEngine;

public class CS_MachineControl05 : MonoBehaviour {
	
	public int m_MachineState;// 0 for Down, 1 for Frontup, 2 for Front-Finished, 3 for Rear, 4 for Rear-Finished
	public int m_CurrAni;
	public float m_AniDefaultSpeed = 1;
	public float m_PrevAniFrame;
	public bool m_Autoback;
	
	public string[] m_AniName;
	public Animation m_Animation;
	public AudioSource m_MachineSound;
	public AudioSource m_FinishSound;

	
	
	
	void Start () {
	}
	
	
	void Update () {
		
		
		// Autoback runs here only while this object is not the car being driven.
		if( m_Autoback && CS_CarControl.g_CarControl.m_Car != this.gameObject ) {
			MachineControl();
		}
		
	}
	
	void SetInfoValue() {
		if( CS_CarControl.IsPlayerControlling( gameObject ) ) {
			CS_GuiInfoBoard.g_GuiInfoBoard.SetInfo( CS_CarBase.TYPE_OILPUMPER, GetMinigameValue( 0 ), 0 );
		}
	}
	
	void MachineControl() {
		
		if( m_MachineState >= 3 ) {
			m_MachineSound.Stop();
			return;
		}
		
		
		if( m_Autoback ) {
			AutoPlayback();
			
			SetInfoValue();
			
			return;
		}
		
		if( Input.GetKey( "up" ) ) {
			FrontRaiseup();
		}
		else if( Input.GetKey( "down" ) ) {
			FrontLowdown(  );
		}
		else {
			PlayAnimation( m_CurrAni, 0 );
		}
		if( m_Animation.isPlaying ) {
			
			m_PrevAniFrame = m_Animation[m_AniName[m_CurrAni]].time;
		}
		
		SetInfoValue();
	}
	
	/// <summary>
	/// From state 0 this starts the clip forward. In state 1, once the clip stops, a last frame
	/// past the midpoint snaps to the end and sets state 2; otherwise raising resumes from that
	/// frame.
	/// </summary>
	void FrontRaiseup() {
		if( m_MachineState == 0 ) {
			m_Animation.CrossFade( m_AniName[0] );
			
			PlayAnimation( 0, 1 );
			m_MachineState = 1;
		}
		else if( m_MachineState == 1 ) {
			if( !m_Animation.isPlaying ) {
				
				// Finish the Front animation, if stand in the middle of the animation.
				if( m_PrevAniFrame > m_Animation[m_AniName[0]].length/2 ) {
					m_MachineState = 2;
					
					
					m_Animation.Play( m_AniName[0] );
					m_Animation[m_AniName[0]].time = m_Animation[m_AniName[0]].length;
					
					CS_Tutorial.g_Tutorial.TutorialNextStep( CS_Tutorial.T5_RAISE_PLATFORM );
				}
				else {
					m_Animation.Play( m_AniName[0] );
					m_Animation[m_AniName[0]].time = m_PrevAniFrame;
					PlayAnimation( 0, 1 );
				}
			}
			else {
				PlayAnimation( 0, 1 );
			}
		}
	}
	
	/// <summary>
	/// From state 2 the clip plays backward from its end. In state 1, a stopped clip below the
	/// midpoint settles to 0; otherwise lowering resumes.
	/// </summary>
	void FrontLowdown() {
		if( m_MachineState == 1 ) {
			if( !m_Animation.isPlaying ) {
				
				// Finish the front animation, if stand in the middle of the animation.
				if( m_PrevAniFrame < m_Animation[m_AniName[0]].length/2 ) {
					m_MachineState = 0;
				}
				else {
					m_Animation.CrossFade( m_AniName[0] );
					m_Animation[m_AniName[0]].time = m_PrevAniFrame;
					PlayAnimation( 0, -1 );
				}
			}
			else {
				PlayAnimation( 0, -1 );
			}
		}
		else if( m_MachineState == 2 ) {
			m_Animation.CrossFade( m_AniName[0] );
			m_Animation[m_AniName[0]].time = m_Animation[m_AniName[0]].length;
			
			PlayAnimation( 0, -1 );
			m_MachineState = 1;
		}
	}
	
	/// <summary>
	/// Speed is dir times m_AniDefaultSpeed, so dir 0 freezes the clip and stops the machine sound.
	/// </summary>
	void PlayAnimation( int ani, int dir ) {
		if( dir != 0 ) {
			if( !m_MachineSound.isPlaying ) {
				m_MachineSound.Play();
			}
		}
		else {
			m_MachineSound.Stop();
		}
		
		m_CurrAni = ani;
		m_Animation[m_AniName[m_CurrAni]].speed = dir*m_AniDefaultSpeed;
	}
	
	
	/// <summary>
	/// Plays the finish sound and starts autoback, which Update then drives.
	/// </summary>
	public void ResetMachine() {
		m_Autoback = true;
		m_FinishSound.Play();
	}
	
	
	/// <summary>
	/// Lowers one step per call. In any state other than 1 or 2, autoback ends and the sound stops.
	/// </summary>
	public void AutoPlayback() {
		if( m_MachineState == 2 ) {
			FrontLowdown();
		}
		else if( m_MachineState == 1 ) {
			FrontLowdown();
		}
		else {
			m_Autoback = false;
			m_MachineSound.Stop();
		}
		
		if( m_Animation.isPlaying ) {
			
			m_PrevAniFrame = m_Animation[m_AniName[m_CurrAni]].time;
		}
	}
	
	// Index 0 : Value to Display on Meter
	public float GetMinigameValue( int i ) {
		// Meter value from 2 to 5. It is 2 when down and 5 from state 2 upward; while moving it is
		// 2 plus three times the clip fraction, so 0.5 s into a 2 s clip gives 2.75.
		if( i == 0 ) {
			if( m_MachineState == 0 ) {
				return 2.0f;
			}
			else if( m_MachineState == 1 ) {
				return m_Animation[m_AniName[0]].time/
					m_Animation[m_AniName[0]].length*3f+2;
			}
			else if( m_MachineState >= 2 ) {
				return 5.0f;
			}
		}
		
		return 0.0f;
	}
}
