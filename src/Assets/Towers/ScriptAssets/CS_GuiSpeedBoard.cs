/*
 * Draws the car dashboard in the bottom-right corner: a speed dial with a rotating pointer, six
 * buttons and a status panel. Each OnGUI finds the car through CS_CarControl.g_CarControl, copies
 * its light, flash, indicator and wiper flags into m_IsButtonOn, lets the buttons change them,
 * then Syan writes all six back to CS_CarSystem. Nothing draws while the game is paused; with
 * m_LockGUI set the status panel still draws but the dial and buttons do not, and they are also
 * skipped while GetCarState returns more than 0.
 */
using UnityEngine;

public class CS_GuiSpeedBoard : MonoBehaviour {
  public enum StatusType {NONE=-1,CONNECT, STABILIZE};
  public const int MAX_STATUS = 7;

  /// <summary>
  /// Pointer angles in degrees for speed 0 and for MAX_SPEED; speeds in between map linearly.
  /// </summary>
  public const int MIN_POINTERANGLE = -150 ;
  public const int MAX_POINTERANGLE = 58 ;
  public const int MAX_SPEED = 10 ;
  public Texture m_SpeedBoard;
  public Texture m_SpeedPointer;
  public Texture m_StatusBG;
  public Texture[] m_StatusIcons;
  public Texture[] m_ButtonON ;
  public Texture[] m_ButtonOFF ;
  public bool[] m_IsButtonOn ;
  public Vector2[] m_ButtonsPos ;
  private CS_CarSystem m_CarSystem ;
  public bool m_LockGUI ;
  public int m_ShowStatusIcon ;
  
	void Start () {
	    // Both arrays are sized from m_ButtonON and positions 0 to 5 are written, so at least six
	    // ON textures are needed; DrawButtons loops over m_ButtonOFF, which must not be longer.
	    m_IsButtonOn = new bool[m_ButtonON.Length];
	    m_ButtonsPos = new Vector2[m_ButtonON.Length];
	    m_ButtonsPos[0] = new Vector2 ( 110 , 107 ) ; //light
	    m_ButtonsPos[1] = new Vector2 ( 143 , 107 ) ; //flash
	    m_ButtonsPos[2] = new Vector2 ( 95 , 132 ) ;//left
	    m_ButtonsPos[3] = new Vector2 ( 151 , 132 ) ;//right
	    m_ButtonsPos[4] = new Vector2 ( 102 , 156 ) ;//wiper
	    m_ButtonsPos[5] = new Vector2 ( 136 , 156 ) ;//horn
        // -1 means no status icon is drawn.
        m_ShowStatusIcon = -1 ;
	}
	
	void DrawSpeedPointer (){
	   Matrix4x4 temp = GUI.matrix;
       GUI.BeginGroup ( new Rect (Screen.width-m_SpeedBoard.width , Screen.height - m_SpeedBoard.height , m_SpeedBoard.width , m_SpeedBoard.height) );
	   float xx =  90 + m_SpeedPointer.width /2 ;
	   float yy = 16 + m_SpeedPointer.height /2 ;
	   // Reverse speed shows as its magnitude, capped at the car's current maximum speed.
	   float realSpeed = Mathf.Abs(m_CarSystem.m_CurrSpeed);
	   if ( realSpeed > m_CarSystem.GetCurrMaxSpeed() ) { 
	        realSpeed = m_CarSystem.GetCurrMaxSpeed() ;
	   }    
	   // realSpeed * 1 is a float, so dividing by MAX_SPEED is not truncated. Example: speed 5
	   // gives 0.5 * 208 - 150 = -46 degrees; speed 10 reaches 58.
	   float rotate = realSpeed * 1/MAX_SPEED * ( MAX_POINTERANGLE - MIN_POINTERANGLE ) + MIN_POINTERANGLE; 
	   // The pivot is the centre of the pointer texture drawn at (90, 16) in the group; GUI.matrix
	   // is restored afterwards so later drawing is not rotated.
	   GUIUtility.RotateAroundPivot(rotate, new Vector2 ( xx , yy ) );
	   GUI.DrawTexture ( new Rect ( 90 , 16 , m_SpeedPointer.width , m_SpeedPointer.height ) , m_SpeedPointer ) ;
	   GUI.EndGroup () ;
	   GUI.matrix = temp ;
	}
	
	void DrawButtons () {
	    GUI.BeginGroup ( new Rect (Screen.width-m_SpeedBoard.width , Screen.height - m_SpeedBoard.height , m_SpeedBoard.width , m_SpeedBoard.height) );
        GUIStyle style = new GUIStyle();
        for ( int i = 0 ; i < m_ButtonOFF.Length ; i++ ) {
            Rect rect =  new Rect(m_ButtonsPos[i].x, m_ButtonsPos[i].y, m_ButtonON[i].width , m_ButtonON[i].height );
            // Buttons 0 to 4 flip their flag on each click; button 5 is a hold button, true only
            // while pressed.
            if ( i < 5 ) {
                m_IsButtonOn[i] = ( GUI.Button ( rect , string.Empty , style) ? !m_IsButtonOn[i] : m_IsButtonOn[i] );
            }
            else {
                m_IsButtonOn[i] = GUI.RepeatButton ( rect , string.Empty , style) ;
            }
            if ( i < 5 ) {
                 if (m_IsButtonOn[i]) {
                    GUI.DrawTexture ( rect,  m_ButtonON[i]);
                 }
                 else {
                    GUI.DrawTexture ( rect,  m_ButtonOFF[i]);
                 } 
            }
            else {
               // The hold button's picture follows the car's m_IsHornOn rather than the pressed
               // flag.
               if (m_CarSystem.m_IsHornOn) {
                    GUI.DrawTexture ( rect,  m_ButtonON[i]);
                 }
                 else {
                    GUI.DrawTexture ( rect,  m_ButtonOFF[i]);
                 } 
            }
        }
        GUI.EndGroup () ;
	}
	
	void ShowStatusBoard () {
	    // The icon index comes from the car's CS_CarBase status type each frame; NONE (-1) leaves
	    // only the background. The panel sits at fixed (756, 721), not relative to screen size.
	    ShowStatusIcon ( CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarBase>().m_StatusType ) ;
	    GUI.BeginGroup ( new Rect ( 756 , 721 , m_StatusBG.width , m_StatusBG.height ) ) ;
	    GUI.DrawTexture ( new Rect ( 0 , 0 , m_StatusBG.width , m_StatusBG.height ) , m_StatusBG ) ; 
	    if ( m_ShowStatusIcon >= 0 ) {  
	       GUI.DrawTexture ( new Rect ( 42 , 5 , m_StatusIcons[m_ShowStatusIcon].width , m_StatusIcons[m_ShowStatusIcon].height ), m_StatusIcons[m_ShowStatusIcon] ) ;  
	    }
	    GUI.EndGroup();
	}
	
	/// <summary>
	/// Enum values double as icon indices: CONNECT is 0, STABILIZE is 1.
	/// </summary>
	public void ShowStatusIcon (StatusType type ) {
	    ShowStatusIcon ( (int)type ) ;
	}
	
	public void ShowStatusIcon ( int i ) {
	    m_ShowStatusIcon = i ;
	}
	
	void OnGUI () {
	if(CS_CarControl.g_CarControl == null) {
	    return ;
	}
	if(CS_CarControl.g_CarControl.m_Car == null) {
	    return ;
	}
	if(CS_GameData.g_GamePause ) {
	   return ;
	}
	
	ShowStatusBoard () ;
	if(m_LockGUI) {
	   return ;
	} 
	
	// Fetched every frame from whichever object g_CarControl.m_Car currently holds.
	m_CarSystem = CS_CarControl.g_CarControl.m_Car.GetComponent<CS_CarSystem>();
	if(m_CarSystem == null) {
	    return ;
	}
	if(m_CarSystem.GetCarState() > 0) {
	    return ;
	}
	
	// Copying the car's state first makes changes made outside this UI show on the buttons; flag 5
	// is set only by the hold button.
	m_IsButtonOn [ 0 ] = m_CarSystem.m_IsLightOn ;
	m_IsButtonOn [ 1 ] = m_CarSystem.m_IsFlashOn ; 
	m_IsButtonOn [ 2 ] = m_CarSystem.m_IsLeftOn ; 
	m_IsButtonOn [ 3 ] = m_CarSystem.m_IsRightOn ; 
	m_IsButtonOn [ 4 ] = m_CarSystem.m_IsWiperOn ; 
	Matrix4x4 temp = GUI.matrix; 
	GUI.DrawTexture ( new Rect ( Screen.width - m_SpeedBoard.width , Screen.height - m_SpeedBoard.height , m_SpeedBoard.width,  m_SpeedBoard.height ) , m_SpeedBoard ) ;
	
	DrawSpeedPointer () ;
	DrawButtons () ;
	
	Syan();

	}
	
	/// <summary>
	/// Sends all six flags to the car on every frame the buttons draw, changed or not; the light
	/// and flash use the ByUI switch methods.
	/// </summary>
	public void Syan() {
        m_CarSystem.SwitchLightsByUI ( m_IsButtonOn [ 0 ] ) ; 
        m_CarSystem.SwitchFlashLightByUI ( m_IsButtonOn [ 1 ] ) ;
        m_CarSystem.SwitchLeftLight ( m_IsButtonOn [ 2 ] ) ;
        m_CarSystem.SwitchRightLigjt ( m_IsButtonOn [ 3 ] ) ;
        m_CarSystem.SwitchWiper ( m_IsButtonOn [ 4 ] ) ;
	    m_CarSystem.m_IsUIHorn = m_IsButtonOn [ 5 ] ;
	}

	/// <summary>
	/// Locking hides the dial and buttons and stops Syan, so the car keeps whatever switches were
	/// last sent.
	/// </summary>
	public void LockGUI ( bool isLock ) {
	    m_LockGUI = isLock ;
	}
}
