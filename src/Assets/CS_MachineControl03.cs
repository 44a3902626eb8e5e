/*
 * Drives a two-stage loader platform. Each stage is one clip of a legacy Animation whose speed is
 * set to +1, -1 or 0 to raise, lower or hold it. m_MachineState tracks progress from 0 (down) to 4
 * (rear stage fully raised). Up and down keys move the rear stage and WASD slides up to two cargo
 * boxes across it. Cargo arrives from a dolly through CargoOnBoard, which locks input while a
 * tween carries the box, or from an airplane through PassCargoFromAirplane. Autoback lowers both
 * stages one step at a time and then returns the car to its normal state.
 */
using UnityEngine;
using System.Xml;

public class CS_MachineControl03 : MonoBehaviour {
	
	public int m_MachineState;				// 0 for Down, 1 for Frontup, 2 for Front-Finished, 3 for Rear, 4 for Rear-Finished
	/// <summary>
	/// Step of +1 or -1 that Update adds to state 1 when the front clip stops, so raising ends in
	/// state 2 and lowering ends in state 0.
	/// </summary>
	public int m_FrontRaiseup;
	public int m_CurrAni;
	
	/// <summary>
	/// Sum of the CS_Cargo sizes held in m_Cargo, with a capacity of 2 units: one size-2 box or two
	/// size-1 boxes.
	/// </summary>
	public int m_CargoSizeUsed;
	public Transform[] m_Cargo;
	
	public Transform m_RearBoard;
	
	public Transform m_CargoOnBoardPos;
	public float m_AniDefaultSpeed = 1;
	public float m_MaxCargoDistance = 0.64f;
	
	public CS_Minigame04 m_Minigame04;
	public CS_TriggerArea_Dolly m_DollyTrigger;
	public CS_CarSystem m_CarSystem;
	/// <summary>
	/// Rear clip time, recorded on frames where the animation is playing; once the clip stops, it
	/// is compared with half the clip length to choose between snapping to an end and resuming.
	/// </summary>
	public float m_PrevAniFrame;
	public bool m_Autoback;
	/// <summary>
	/// Set while a box is tweening onto the board; MachineControl ignores all input until
	/// OnCargoOnBoardComplete clears it.
	/// </summary>
	public bool m_LockMachine;
	
	public string[] m_AniName;
	public Animation m_Animation;
	public AudioSource m_MachineSound;
	public AudioSource m_FinishSound;
	public AudioSource m_MachineLightSound;
	
	// Minigame 3 曾經取走過貨物
	public CS_Minigame03 m_ConnectedMinigame03;
	string m_PopupIncorrect;
	
	void Start () {
		m_Cargo = new Transform[2];
		
		// Load Str
		XmlNode node = CS_GameData.FindLanuageSingleNode( "/gamemain/cargoincorrect" );
		m_PopupIncorrect = node.FirstChild.Value;
	}
	
	
	/// <summary>
	/// When the player is not driving this machine, the current clip is frozen: the rear clip every
	/// frame, the front clip only once it has stopped, so a front move already under way can
	/// finish.
	/// </summary>
	void Update () {
		if( m_Autoback ) {
			AutoPlayback();
		}
		else {
			if( !CS_CarControl.IsPlayerControlling( gameObject ) ) {
				if( m_CurrAni == 1 ) {
					PlayAnimation( m_CurrAni, 0 );
				}
				else if( !m_Animation.isPlaying ) {
					PlayAnimation( m_CurrAni, 0 );
				}
			}
		}

		if( m_MachineState == 1 && !m_Animation.isPlaying ) {
			m_MachineState += m_FrontRaiseup;
		}
		
	}
	
	
	
	/// <summary>
	/// Only from state 0; Update sets state 2 when the clip ends.
	/// </summary>
	public void FrontRaiseup() {
		if( m_MachineState == 0 ) {
			m_FrontRaiseup = 1;
			m_MachineState = 1;
			
			m_Animation.CrossFade( m_AniName[0] );
			
			PlayAnimation( 0, 1 );
		}
	}
	
	/// <summary>
	/// Only from state 2: the front clip plays backward from its end, and Update sets state 0 when
	/// it stops.
	/// </summary>
	void FrontLowdown() {
		if( m_MachineState == 2 ) {
			m_FrontRaiseup = -1;
			m_MachineState = 1;
			
			m_Animation.CrossFade( m_AniName[0] );
			m_Animation[m_AniName[0]].time = m_Animation[m_AniName[0]].length;
			
			PlayAnimation( 0, -1 );
		}
	}
	
	/// <summary>
	/// From state 2 this starts the rear clip forward. In state 3 it keeps the clip moving, and
	/// once the clip has stopped it judges by the last frame. With a 2 s clip, a frame of 1.2 is
	/// past the 1 s midpoint, so the clip snaps to its end, is held, and state becomes 4. A frame
	/// of 0.8 resumes raising from that frame.
	/// </summary>
	void RearRaiseup() {
		if( m_MachineState == 2 ) {
			m_Animation.CrossFade( m_AniName[1] );
			
			PlayAnimation( 1, 1 );
			m_MachineState = 3;
		}
		else if( m_MachineState == 3 ) {
			if( !m_Animation.isPlaying ) {
				
				// Finish the rearup animation, if stand in the middle of the animation.
				if( m_PrevAniFrame > m_Animation[m_AniName[1]].length/2 ) {
					m_MachineState = 4;
					
					
					m_Animation.Play( m_AniName[1] );
					m_Animation[m_AniName[1]].time = m_Animation[m_AniName[1]].length;

					CS_Tutorial.g_Tutorial.TutorialNextStep( CS_Tutorial.T3_PLATFORM_RAISE );
					
					PlayAnimation( 1, 0 );
				}
				else {
					m_Animation.Play( m_AniName[1] );
					m_Animation[m_AniName[1]].time = m_PrevAniFrame;
					PlayAnimation( 1, 1 );
				}
			}
			else {
				PlayAnimation( 1, 1 );
			}
		}
	}
	
	/// <summary>
	/// Mirrors RearRaiseup. State 4 plays the rear clip backward from its end. A stopped clip in
	/// state 3 settles to state 2 below the midpoint, or else resumes lowering.
	/// </summary>
	void RearLowdown() {
		

		// Any box above local height 0.5 blocks lowering, autoback included, until the box is
		// moved down.
		for( int i = 0; i < m_Cargo.Length; i++ ) {
			if( m_Cargo[i] ) {
				print( "Cargo["+i+"].localPosition.y = " + m_Cargo[i].localPosition.y );
				
				if( m_Cargo[i].localPosition.y > 0.5f ) {
					return;
				}
			}
		}
		
		
		
		if( m_MachineState == 3 ) {
			if( !m_Animation.isPlaying ) {
				
				// Finish the rearup animation, if stand in the middle of the animation.
				if( m_PrevAniFrame < m_Animation[m_AniName[1]].length/2 ) {
					m_MachineState = 2;
					
					PlayAnimation( 1, 0 );
				}
				else {
					m_Animation.CrossFade( m_AniName[1] );
					m_Animation[m_AniName[1]].time = m_PrevAniFrame;
					PlayAnimation( 1, -1 );
				}
			}
			else {
				PlayAnimation( 1, -1 );
			}
		}
		else if( m_MachineState == 4 ) {
			m_Animation.CrossFade( m_AniName[1] );
			m_Animation[m_AniName[1]].time = m_Animation[m_AniName[1]].length;
			
			PlayAnimation( 1, -1 );
			m_MachineState = 3;
		}
	}
	
	/// <summary>
	/// Speed is dir times m_AniDefaultSpeed, so dir 0 freezes the clip in place; the machine sound
	/// runs only while dir is nonzero.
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
	/// Only in state 2. The first box slid below local height -0.4 is offered to the matched
	/// target; a successful attach frees its slot and ends the loop, so at most one box leaves per
	/// call.
	/// </summary>
	public void CargoMoveOnDolly() {
		
		
		if( m_MachineState != 2 ) {
			return;
		}
		
		
		for( int i = 0; i < m_Cargo.Length; i++ ) {
			if( m_Cargo[i] ) {
				if( m_Cargo[i].localPosition.y < -0.4f ) {
					
					if( m_Minigame04.m_Area.m_MatchedTarget == null ) {
						continue;
					}
					
					if( m_Minigame04.m_Area.m_MatchedTarget.AttachCargo( m_Cargo[i].gameObject,false,
					                                                    m_Minigame04.gameObject ) ) {

						CargoRelease( m_Cargo[i] );
						break;
					}
				}
			}
		}
	}
	
	// 裝卸貨物時，標記貨物已被取走
	public void CargoRelease( Transform cargo ) {
		// Matches by reference, so a box in neither slot changes nothing.
		for( int i = 0; i < m_Cargo.Length; i++ ) {
			if( m_Cargo[i] == cargo ) {

				CS_Cargo c = cargo.GetComponent<CS_Cargo>();
				
				m_Cargo[i] = null;
				m_CargoSizeUsed -= c.m_CargoSize;
				m_FinishSound.Play();
				
				break;
			}
		}
	}
	public bool IsFull() {
		if( m_CargoSizeUsed >= 2 ) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Only with the rear stage fully raised, and only into the first free slot. For example, with
	/// 1 unit used, a size-2 box gives 3 &gt; 2 and is refused.
	/// </summary>
	public bool PassCargoFromAirplane( Transform cargo ) {
		

		
		if( m_MachineState != 4 ) {
			return false;
		}
		
		for( int i = 0; i < m_Cargo.Length; i++ ) {
			if( m_Cargo[i] == null ) {
				
				CS_Cargo c = cargo.GetComponent<CS_Cargo>();
				
				if( m_CargoSizeUsed + c.m_CargoSize > 2 ) {
					return false;
				}
				
				m_Cargo[i] = cargo;
				m_Cargo[i].parent = m_CargoOnBoardPos.parent;
				m_CargoSizeUsed += c.m_CargoSize;
				
				return true;
			}
		}
		
		
		return false;
		
		
		
	}
	
	
	
	/// <summary>
	/// Completion callback named in CargoOnBoard's tween.
	/// </summary>
	public void OnCargoOnBoardComplete() {
		m_LockMachine = false;
		
		m_Minigame04.ReleaseMachine();
		m_MachineLightSound.Stop();
	}
	
	public void PopupIncorrectCb(int i){}
	/// <summary>
	/// A box from a dolly is taken only in state 2 and within capacity. Its destination must also
	/// equal the gate ID of the connected airplane; otherwise a popup is shown.
	/// </summary>
	public bool CargoOnBoard( Transform cargo ) {
		
		if( m_MachineState != 2 ) {
			return false;
		}
		
		CS_Cargo c = cargo.GetComponent<CS_Cargo>();
		
		if( m_CargoSizeUsed + c.m_CargoSize > 2 ) {
			return false;
		}
		
		if( c.m_To != m_CarSystem.m_ConnectedAirplane.m_ConnectedGate.m_GateID ) {

			CS_PopupSystem.g_PopupSystem.ShowPopup( CS_PopupSystem.POPUP_OK, m_PopupIncorrect,
			                                       this, "PopupIncorrectCb", string.Empty );
			
			return false;
		}
		

		
		// 先到先上，此存貨存在 -> 乾脆直接false
		int slot = m_Cargo[0] ? 1 : 0;
		// The new box goes to slot 0 if that is free, else slot 1. A box already aboard must first
		// be pushed to local height 0.4 or higher.
		if( m_CargoSizeUsed > 0 ) {
			if( m_Cargo[1 - slot].localPosition.y < 0.4f ) {
				return false;
			}


		}
		
		m_LockMachine = true;
		
		m_Cargo[slot] = cargo;
		
		iTween.MoveTo( m_Cargo[slot].gameObject,
		              iTween.Hash(
		"position", m_CargoOnBoardPos.position,
		"time", 3,
		"oncomplete", "OnCargoOnBoardComplete",
		"oncompletetarget", gameObject,
		"easetype", iTween.EaseType.linear
		)																			 );
		
		m_MachineLightSound.Play();
		
		m_Cargo[slot].parent = m_RearBoard;
		m_CargoSizeUsed += c.m_CargoSize;

		return true;
	}
	
	/// <summary>
	/// Moves each box by the input axes scaled by frame time. Height is kept between -0.4 and 2.
	/// Going above 0.4 needs state 4 and is never allowed for TO_CENTER cargo. Horizontal input
	/// stops once a box is more than 0.05 off centre in the direction it moves, and a positive axis
	/// lowers local x.
	/// </summary>
	void CargoMoving() {
		for( int i = 0; i < m_Cargo.Length; i++ ) {
			float x = Input.GetAxis( CS_KeyCodeSetting.GetHorizontal() );
			float y = Input.GetAxis( CS_KeyCodeSetting.GetVertical() );
			
			if( m_Cargo[i] ) {
				
					if( y > 0.0f ) {
						if( m_Cargo[i].localPosition.y > 0.4f ) {
							if( m_MachineState < 4 ) {
								y = 0;
								
								CS_Tutorial.g_Tutorial.TutorialNextStep( CS_Tutorial.T3_CARGO_MOVING );
							}
							
							CS_Cargo c = m_Cargo[i].GetComponent<CS_Cargo>();
							if( c.m_LogistcType == CS_Cargo.LogistcType.TO_CENTER ) {
								y = 0;
							}
						}
					}


				
				if( y > 0.0f ) {
					if( m_Cargo[i].localPosition.y > 2 ) {
						y = 0;
					}
				}
				if( y < 0.0f ) {
					if( m_Cargo[i].localPosition.y < -0.4f ) {
						y = 0;
					}
				}
				
				if( x > 0.0f ) {
					if( m_Cargo[i].localPosition.x < -0.05f ) {
						x = 0;
					}
				}
				if( x < 0.0f ) {
					if( m_Cargo[i].localPosition.x > 0.05f ) {
						x = 0;
					}
				}

				
				// The vertical step is tried, the world distance between the boxes measured, and
				// the box put back. The step is cancelled if the boxes would end closer than
				// m_MaxCargoDistance without their gap growing: at 0.5 apart, a step to 0.49 is
				// blocked but a step to 0.51 is allowed.
				if( m_Cargo[0] && m_Cargo[1] ) {
					// 以前的距離為何
					float lastDistance = Vector3.Distance( m_Cargo[0].position,
					                                      m_Cargo[1].position
					                                      );
					
					// 如果現在的距離比較大的話，可以往那個方向移動。同方向的話，會左右箱子移動。
					Vector3 lastPos = m_Cargo[i].localPosition;
					Vector3 newPos = m_Cargo[i].localPosition;
					newPos.y += y*Time.deltaTime;
					m_Cargo[i].localPosition = newPos;
					
					// 現在箱子移動後，位置
					float nextDistance = Vector3.Distance( m_Cargo[0].position,
					                                      m_Cargo[1].position );
					
					// 還原原來箱子位置
					m_Cargo[i].localPosition = lastPos;
					
					// 如果下一次的箱子距離已經越拉越開，或是大於一定範圍
					// 那就不讓箱子往那個方向移動
					if( nextDistance < m_MaxCargoDistance &&
					    nextDistance <= lastDistance ) {
						
						y = 0;
					}
					
					
					
				}
				
				
				if( y != 0.0f || x != 0.0f ) {
					if( !m_MachineLightSound.isPlaying ) {
						m_MachineLightSound.Play();
					}
				}
				else {
					ResetLightSound();
				}
				
				
				
				Vector3 newvec = m_Cargo[i].localPosition;
				newvec.y += y*Time.deltaTime;
				newvec.x += -x*Time.deltaTime;
				m_Cargo[i].localPosition = newvec;
			}
		}
		
		if( m_Cargo[0] == null && m_Cargo[1] == null ) {
			ResetLightSound();
		}
	}
	
	/// <summary>
	/// Input works only from state 2 upward and never while a box is tweening. In tutorial level 3,
	/// up and down act only at the platform-raise step, and a down or S release never hands cargo
	/// to the dolly.
	/// </summary>
	void MachineControl() {
		
		if( m_LockMachine == true ) {
			return;
		}
		
		if( m_Autoback ) {
			AutoPlayback();
			return;
		}
		
		if( m_MachineState >= 2 ) {

			if( Input.GetKey( "up" ) ) {

				if( CS_GameData.g_TutorialLv == 3 && CS_Tutorial.g_Tutorial.m_Step != CS_Tutorial.T3_PLATFORM_RAISE ) {
					return;
				}
				
				RearRaiseup();
				ResetLightSound();
			}
			else if( Input.GetKey( "down" ) ) {
				if( CS_GameData.g_TutorialLv == 3 && CS_Tutorial.g_Tutorial.m_Step != CS_Tutorial.T3_PLATFORM_RAISE ) {
					return;
				}
				
				RearLowdown();
				ResetLightSound();
			}
			else if( Input.GetKey( "w" ) ||
			        Input.GetKey( "s" ) ||
			        Input.GetKey( "a" ) ||
			        Input.GetKey( "d" ) ) {
				CargoMoving();
				
				m_MachineSound.Stop();
				PlayAnimation( m_CurrAni, 0 );
			}
			else if( Input.GetKeyUp( "down" ) ||
			        Input.GetKeyUp( "s" ) ) {
				
				ResetLightSound();
				if( CS_GameData.g_TutorialLv == 3 ) {
					return;
				}
				
				
				CargoMoveOnDolly();
			}
			else {
				ResetLightSound();

				PlayAnimation( m_CurrAni, 0 );
			}
			
			if( m_Animation.isPlaying ) {
				
				m_PrevAniFrame = m_Animation[m_AniName[1]].time;
			}
		}
	}
	
	void ResetLightSound() {
		m_MachineLightSound.Stop();
	}
	
	/// <summary>
	/// Each call moves one step toward state 0: the rear stage first, then the front. State 1 needs
	/// no action because Update settles it.
	/// </summary>
	public void AutoPlayback() {
		if( m_MachineState == 4 || m_MachineState == 3 ) {
			RearLowdown();
		}
		else if( m_MachineState == 2 ) {
			FrontLowdown();
		}
		else if( m_MachineState == 0 ) {
			
			m_Autoback = false;
			
			m_CarSystem.ChangeState( CS_CarSystem.CAR_STATE.NORMAL );
			
			CS_Tutorial.g_Tutorial.TutorialNextStep( CS_Tutorial.T3_PASS_TO_AIRPLANE );


			
			m_MachineSound.Stop();
			ResetLightSound();

		}
		
		if( m_Animation.isPlaying ) {
			
			m_PrevAniFrame = m_Animation[m_AniName[1]].time;
		}
		
	}
	
	// Index 0 : Value to Display on Meter
	public float GetMinigameValue( int i ) {
		// Meter value from 0 to 5.2 for the rear stage. It is 0 in state 2 and 5.2 in state 4; in
		// state 3 it is the clip fraction times 5.2, so 1 s into a 2 s clip gives 2.6.
		if( i == 0 ) {
			if( m_MachineState == 2 ) {
				return 0.0f;
			}
			else if( m_MachineState == 3 ) {
				return m_Animation[m_AniName[1]].time/
					m_Animation[m_AniName[1]].length*5.2f;
			}
			else if( m_MachineState == 4 ) {
				return 5.2f;
			}
		}
		
		return 0.0f;
	}
	
	
	public void ResetMachine() {
		
	}
}
