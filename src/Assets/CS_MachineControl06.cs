/*
 * Runs a lift with two clips: clip 0 raises the container and clip 1 opens its door. State runs 0
 * (down), 1 (moving), 2 (raised), 3 (door moving), 4 (door open). Up and down keys move the
 * container. Releasing space in state 2 opens the door and spawns a food object that loops along
 * local z in Update. Autoback closes the door, removes the food and lowers the container to 0.
 */
using UnityEngine;

public class CS_MachineControl06 : MonoBehaviour {
	
	/// <summary>
	/// Machine Control 06.
	/// 
	/// Note: the animating object is this control center instead of hook1.
	/// </summary>
	
	public int m_MachineState;	// 0 for Down, 1 for Lifting, 2 for Lift-Finished, 3 for Door-Lift, 4 for Door-Lifted  5 for Close-Finished
	public int m_AniDirection = 1;
	public int m_AniSpeed;
	public int m_AniDefaultSpeed = 1;
	public int m_CurrAni;
	/// <summary>
	/// +1 while opening and -1 while closing; Update adds it to state 3 when the door clip stops,
	/// giving 4 or 2.
	/// </summary>
	public int m_DoorOpen;
	public string[] m_AniName;
	public bool m_Autoback;
	public GameObject m_FoodPrefab;
	public GameObject m_FoodCargo;
	public float m_PrevAniFrame;
	
	public AudioSource m_MachineSound;
	public AudioSource m_MachineLightSound;
	
	public bool m_Loading;
	

	void Start () {
		// Fixed clip names, replacing any inspector value.
		m_AniName = new string[2];
		m_AniName[0] = "ws747";
		m_AniName[1] = "space";
	}
	
	void Update () {
		if( m_Autoback ) {
			AutoPlayback();
			SetInfoValue();
		}
		
		if( m_MachineState == 3 && !animation.isPlaying ) {
			m_MachineState += m_DoorOpen;
			m_MachineLightSound.Stop();
		}
		
		
		// The food moves 2 units per second along local z and jumps back to its start once past 3,
		// about 1.5 s per pass from z 0.
		if( m_MachineState == 4 && m_FoodCargo != null ) {
			m_FoodCargo.transform.localPosition += new Vector3( 0, 0, Time.deltaTime*2 );
			if( m_FoodCargo.transform.localPosition.z > 3 ) {
				m_FoodCargo.transform.localPosition = new Vector3( -0.2f, 2, 0 );
			}
		}
	}
	
	/// <summary>
	/// In state 0, the default clip starts forward and state becomes 1 only if no clip is playing;
	/// otherwise only the speed is set. In state 1, a stopped clip past the midpoint snaps to the
	/// end and sets state 2; otherwise it resumes from the last frame.
	/// </summary>
	void RaiseContainer() {
		if( m_MachineState == 0 ) {
			if( !animation.isPlaying ) {
				PlayAnimation( 0, 1 );
				animation.Play();
				m_MachineState = 1;
			}
			else {
				PlayAnimation( 0, 1 );
			}
		}
		else if( m_MachineState == 1 ) {
			
			if( !animation.isPlaying ) {
				// Finish the rearup animation, if stand in the middle of the animation.
				if( m_PrevAniFrame > animation[m_AniName[0]].length/2 ) {
					m_MachineState = 2;
					
					
					animation.CrossFade( m_AniName[0] );
					animation[m_AniName[0]].time = animation[m_AniName[0]].length;
					
					
					CS_Tutorial.g_Tutorial.TutorialNextStep( CS_Tutorial.T6_RAISE_CATER );

					m_MachineSound.Stop();
				}
				else {
					animation.Play( m_AniName[0] );
					animation[m_AniName[0]].time = m_PrevAniFrame;
					PlayAnimation( 0, 1 );
				}
			}
			else {
				PlayAnimation( 0, 1 );
			}
		}
	}
	
	/// <summary>
	/// In state 1, a stopped clip below the midpoint settles to 0; otherwise lowering resumes. From
	/// state 2, lowering starts only once no clip is playing.
	/// </summary>
	void LowerContainer() {
		if( m_MachineState == 1 ) {
			if( !animation.isPlaying ) {
				// Finish the rearup animation, if stand in the middle of the animation.
				if( m_PrevAniFrame < animation[m_AniName[0]].length/2 ) {
					m_MachineState = 0;

					m_MachineSound.Stop();
				}
				else {
					animation.CrossFade( m_AniName[0] );
					animation[m_AniName[0]].time = m_PrevAniFrame;
					PlayAnimation( 0, -1 );
				}
			}
			else {
				PlayAnimation( 0, -1 );
			}
		}
		else if( m_MachineState == 2 ) {
			if( !animation.isPlaying ) {
				animation.CrossFade( m_AniName[0] );
				animation[m_AniName[0]].time = animation[m_AniName[0]].length;
				
				PlayAnimation( 0, -1 );
				m_MachineState = 1;
			}
		}
	}
	
	/// <summary>
	/// Only from state 2: the door clip plays forward with the light sound, and the food object is
	/// spawned as a child at its start position.
	/// </summary>
	void OpenDoor() {
		if( m_MachineState == 2 ) {
			
			animation.CrossFade( m_AniName[1] );
			
			PlayAnimation( 1, 1 );
			m_MachineState = 3;
			m_DoorOpen = 1;
			m_MachineLightSound.Play();
			
			m_FoodCargo = (GameObject)Instantiate( m_FoodPrefab );
			m_FoodCargo.transform.parent = transform;
			m_FoodCargo.transform.localPosition = new Vector3( -0.2f, 2, 0 );
			
			m_Loading = true;
			
			
		}
	}
	/// <summary>
	/// Only from state 4, and in this class only AutoPlayback calls it. The door clip plays
	/// backward from its end and the food object is destroyed.
	/// </summary>
	void CloseDoor() {
		if( m_MachineState == 4 ) {
			animation.CrossFade( m_AniName[1] );
			
			animation[m_AniName[1]].time = animation[m_AniName[1]].length;
			
			PlayAnimation( 1, -1 );
			m_DoorOpen = -1;
			m_MachineState = 3;
			
			m_MachineLightSound.Play();
			
			Destroy( m_FoodCargo );
			
			m_Loading = false;
		}
	}
	
	/// <summary>
	/// Ignored during autoback. With neither up nor down held, clip 0 is frozen.
	/// </summary>
	public void MachineControl() {
		if( m_Autoback == true ) {
			return;
		}
		
		if( Input.GetKey( "up" ) ) {
			RaiseContainer();
		}
		else if( Input.GetKey( "down" ) ) {
			LowerContainer();
		}
		else {
			PlayAnimation( 0, 0 );
		}
		
		if( Input.GetKeyUp( "space" ) && m_MachineState == 2 ) {
			OpenDoor();
		}
		
		if( animation.isPlaying ) {
			
			m_PrevAniFrame = animation[m_AniName[0]].time;
		}
		
		SetInfoValue();
	}
	
	/// <summary>
	/// Only clip 0 drives the machine sound; the door's light sound is handled in OpenDoor,
	/// CloseDoor and Update. Speed is default speed times dir.
	/// </summary>
	void PlayAnimation( int ani, int dir ) {
		if( ani == 0 ) {
			if( dir != 0 && !m_MachineSound.isPlaying ) {
				m_MachineSound.Play();
			}
			else if( dir == 0 ) {
				m_MachineSound.Stop();
			}
		}
		
		m_CurrAni = ani;
		m_AniSpeed = m_AniDefaultSpeed;
		m_AniDirection = dir;
		
		animation[m_AniName[m_CurrAni]].speed = m_AniSpeed*m_AniDirection;
	}
	
	/// <summary>
	/// Each call moves one step toward state 0: the door closes from state 4, and the container
	/// lowers from state 1 or 2. State 3 waits for Update to finish the door move, and state 0 ends
	/// autoback.
	/// </summary>
	void AutoPlayback() {
		
		if( m_MachineState == 5 ) {
			m_MachineState = 0;
		}
		
		if( m_MachineState == 4 ) {
			CloseDoor();
		}
		else if( m_MachineState == 2 || m_MachineState == 1 ) {
			LowerContainer();
		}
		else if( m_MachineState == 0 ) {
			m_Autoback = false;
		}
		
		if( animation.isPlaying ) {
			
			m_PrevAniFrame = animation[m_AniName[0]].time;
		}
	}
	
	// Index 0 : Value to Display on Meter
	public float GetMinigameValue( int i ) {
		// Meter value from 3 to 7.5. It is 3 when down and 7.5 from state 2 upward; while moving
		// it is 3 plus 4.5 times the clip fraction, so 1 s into a 2 s clip gives 5.25.
		if( i == 0 ) {
			if( m_MachineState == 0 ) {
				return 3.0f;
			}
			else if( m_MachineState == 1 ) {
				return animation[m_AniName[0]].time/
					animation[m_AniName[0]].length*4.5f+3;
			}
			else if( m_MachineState >= 2 ) {
				return 7.5f;
			}
		}
		
		return 0.0f;
	}
	
	/// <summary>
	/// The info board is updated only while the player drives this machine.
	/// </summary>
	void SetInfoValue() {
		if( CS_CarControl.IsPlayerControlling( gameObject ) ) {
			CS_GuiInfoBoard.g_GuiInfoBoard.SetInfo( CS_CarBase.TYPE_CATER, GetMinigameValue( 0 ), 0 );
		}
	}
	
	public void ResetMachine() {
		
	}
}
