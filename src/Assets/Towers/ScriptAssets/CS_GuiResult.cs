/*
 * Shows the end-of-level result panel: ShowResult pauses the game, plays the sound and computes
 * the score once, after which Update and OnGUI run while m_ShowGUI is set. Scores come from static
 * CS_GameData values; high score and best time are written back, and the unlock stage advances on
 * a pass. m_UpdateIndex drives a count-up: steps 0 to 2 raise the displayed time used, time
 * remaining and total toward their targets, step 3 reveals the grade, and at 4 a click banks the
 * total into the player's money and loads the Submenu scene. A click during steps 0 to 3 jumps
 * every displayed figure to its target.
 */
using UnityEngine;
using System;

public class CS_GuiResult : MonoBehaviour {
    /// <summary>
    /// Indices into m_ResultTexts, which follows the order of the /gamemain/result nodes in the
    /// language XML, so at least eight nodes are needed.
    /// </summary>
    public const int RESULT_TITLE = 0;
    public const int RESULT_BARCODE = 1;
    public const int RESULT_TUSED = 2;
    public const int RESULT_TBONUS = 3;
    public const int RESULT_PROFIT = 4;
    public const int RESULT_RANK = 5;
    public const int RESULT_NEWRECORD = 6;
    public const int RESULT_FAILED = 7;

    public String[] m_ResultTexts ; 
    public String m_ResultChar ;
	public bool m_ShowGUI ;
	public bool m_ShowResult ;
	public bool m_IsNewRecord ;
	public Texture m_BarCode ;
	public Texture m_Line ;
	public GUIStyle m_BGStyle ;
	public GUIStyle m_BlueText ;
	public GUIStyle m_ScoreText ;
	public GUIStyle m_NewRecord ;
	public GUIStyle m_ResultStyle ;
	public GUIStyle m_ResultTextStyle ;
	public float m_ShowTimeUsed ;
	public float m_ShowTimeRemained ;
	public float m_ShowTotal ;
	public float m_TimeUsed  ;
	public float m_TimeLimited   ;
	public float m_TimeRemained ;
	public float m_TimeBounsScore ;
	public float m_BounsRatio ;
	public float m_TotalScore ; 
	public int m_BestTime ;
	public int m_HighScore ;
	public int m_Result ;
	/// <summary>
	/// Step of the count-up: 0 time used, 1 time remaining, 2 total, 3 reveal grade, 4 done and
	/// waiting for a click.
	/// </summary>
	public int m_UpdateIndex ;
	public AudioSource m_ResultSound ;
	
	void Start () {
	    System.Xml.XmlNodeList xnl = CS_GameData.FindLanuageNodeList("/gamemain/result");
  		m_ResultTexts = new String[xnl.Count];
		for(int i=0;i<xnl.Count;i++) {
		    m_ResultTexts[i] = xnl[i].FirstChild.Value;
		}
        m_BlueText.normal.textColor = Color.yellow ;
	}
	
	void CaulateScore () {
	    m_TimeLimited = CS_GameData.g_TimeLimited ;
	    m_BounsRatio = CS_GameData.g_TimeBounsRatio ;
	    m_TimeUsed = CS_GameData.g_TimeUsed  ;
	    m_HighScore = CS_GameData.GetHighScore();
	    m_BestTime = CS_GameData.GetBestTime() ;
	    
	    // Example: limit 300, used 240 and ratio 2 give 60 remaining, a bonus of 120, and with 500
	    // level money a total of 620.
	    m_TimeRemained = m_TimeLimited - m_TimeUsed ;
	    m_TimeBounsScore = m_TimeRemained * m_BounsRatio ;
	    m_TotalScore = CS_GameData.g_LevelMoney + m_TimeBounsScore ;
        // Tutorial levels (g_TutorialLv above 0) score 0 and are never marked failed, so they can
        // still set a best time and unlock the next stage.
        if (CS_GameData.g_TutorialLv > 0) {
            m_TotalScore = 0 ;
        }
	    bool isFailed = false ;
	    // Running out of time (0 or less remaining) fails a normal level; a failed level writes no
	    // record, gets grade F and unlocks nothing.
	    if ( m_TimeRemained <= 0 && CS_GameData.g_TutorialLv == 0 ) { 
	        isFailed = true ;
	    }
        if ( !isFailed) {
        if ( m_TotalScore > m_HighScore )
	    {
	       m_IsNewRecord = true ;
	       // CeilToInt rounds up, so 620.2 is stored as 621.
	       CS_GameData.SetHighScore(Mathf.CeilToInt(m_TotalScore) ) ;
	    }
	    // A stored best time of 0 counts as no record yet, so the first passed run always sets
	    // one.
	    if ( m_TimeUsed < m_BestTime || m_BestTime == 0 )
	    {
	       CS_GameData.SetBestTime(Mathf.CeilToInt(m_TimeUsed));
	    }
	    }
	   m_ResultChar = CS_STATIC.GetGrade ( Mathf.CeilToInt(m_TotalScore) , CS_GameData.g_TargetMoney ) ;
	    if ( isFailed ){
	        m_ResultChar = "F" ; 
	    }
        else if ( CS_GameData.g_LevelIndex == CS_GameData.g_UnlockStage ){
            CS_GameData.g_UnlockStage++ ;
        }

	}
	
	void Update(){
	    if (!m_ShowGUI ) {
            return ;
        }
        
        UpdateScore () ;
        // Money is added only when time remained, so failed runs bank nothing; setting
        // g_CurrMissionIndex to -1 hides the option window's restart button.
        if(m_UpdateIndex == 4 && Input.GetMouseButtonDown(0)) { 
	        if (m_TimeRemained > 0 ) {  
            CS_GameData.g_PlayerMoney += m_TotalScore ;
            CS_GameData.g_PlayerMoney = Mathf.Ceil( CS_GameData.g_PlayerMoney );
            }
	        CS_GameData.g_GamePause = false ;
	        CS_GameData.g_CurrMissionIndex = -1 ;
            
            CS_GameData.g_MissionConsts.UpdateStatus();
	        Application.LoadLevel("Submenu");
	      }
	}
	
	void UpdateScore () {
	    if ( Input.GetMouseButtonDown(0) ) {
	        Skip () ;
	    }
        switch ( m_UpdateIndex ) {
	    case 0 :
	        m_ShowTimeUsed = ReachPoint ( m_ShowTimeUsed , m_TimeUsed ) ;   
	        break ;
	    case 1 :
	        m_ShowTimeRemained = ReachPoint ( m_ShowTimeRemained , m_TimeRemained ) ;
	        break ;
	    case 2 :
	        m_ShowTotal = ReachPoint ( m_ShowTotal , m_TotalScore ) ;
	        break ; 
	    case 3 :
	        m_ShowResult = true ;
	        m_UpdateIndex++ ;
	        break ;
	    }
	}
	
	void Skip () {
	    if ( m_UpdateIndex  > 3 ) {
            return ;
        }
        m_ShowTimeUsed = m_TimeUsed ;
	    m_ShowTimeRemained = m_TimeRemained ;
	    m_ShowTotal = m_TotalScore ;
	}
	
	/// <summary>
	/// Moves the shown value up by the target per second, so a positive target is reached in about
	/// one second; on reaching or passing it the value clamps and the next step starts. Example:
	/// target 60 at 0.02 s per frame adds 1.2 per frame and ends after 50 frames.
	/// </summary>
	float ReachPoint ( float show , float target ) {
	     show += target * Time.deltaTime ;
        if ( show >= target ) {
            show = target;
            m_UpdateIndex++ ; 
        }
        return show ;
	}
	
	/// <summary>
	/// CaulateScore runs once here, so every figure on the panel is fixed when this is called.
	/// </summary>
	public void ShowResult ()
	{
	    m_ShowGUI = true ;
        CS_GameData.g_GamePause = true ;
        m_ResultSound.Play();
        CaulateScore() ;
	}
	
	void OnGUI ()
	{
	    if(!m_ShowGUI) {
	        return ;
	    }
	    
	    // The panel uses fixed pixel positions, 1024x325 starting 191 px down, rather than values
	    // scaled to Screen size.
	    GUI.BeginGroup ( new Rect ( 0 , 191 , 1024 , 325 ) ) ;
	    GUI.Box( new Rect ( 0 , 0 , 1024 , 325 ) ,string.Empty, m_BGStyle ) ;
        // The failed heading depends on g_TimeRemind being exactly 0 on a non-tutorial level.
        if ( CS_GameData.g_TimeRemind == 0 &&  CS_GameData.g_TutorialLv == 0 ) {
            GUI.Box(new Rect ( 0 , 0 , 1024 , 50 ),m_ResultTexts[RESULT_FAILED] , m_BGStyle ) ;
        }
        else
	        GUI.Box(new Rect ( 0 , 0 , 1024 , 50 ),m_ResultTexts[RESULT_TITLE] , m_BGStyle ) ;


		// The barcode caption is rotated 270 degrees about the centre of its measured text; saving
		// and restoring GUI.matrix keeps the labels that follow upright.
		Matrix4x4 temp = GUI.matrix;
		Rect r = new Rect(250,260,200,20);
		Vector2 size  = m_ResultTextStyle.CalcSize(new GUIContent(m_ResultTexts[RESULT_BARCODE]));
		GUIUtility.RotateAroundPivot(270.0f,new Vector2(r.x+size.x/2.0f,r.y+size.y/2.0f));
		GUI.Label(r,m_ResultTexts[RESULT_BARCODE],m_ResultTextStyle);
		GUI.matrix = temp;

	    GUI.Label ( new Rect( 380 , 87 , 100 , 20 ) ,m_ResultTexts[RESULT_TUSED] , m_BlueText ) ;
	    GUI.Label ( new Rect( 380 , 151 , 100 , 20 ) ,m_ResultTexts[RESULT_TBONUS] , m_BlueText ) ;
	    GUI.Label ( new Rect( 380 , 215 , 100 , 20 ) ,m_ResultTexts[RESULT_PROFIT] , m_BlueText ) ;
	    GUI.Label ( new Rect( 721 , 151 , 100 , 20 ) ,m_ResultTexts[RESULT_RANK] , m_BlueText ) ;
	    
	    GUI.Label ( new Rect ( 420 , 109 , 200 , 50 ), GetTimeUsedText () , m_ScoreText ) ;
	    GUI.Label ( new Rect ( 420 , 173 , 200 , 50 ) , GetTimeBounsText () , m_ScoreText ) ;
	    GUI.Label ( new Rect ( 420 , 237 , 200 , 50 ) , GetTotalScoreText () , m_ScoreText ) ;
	    
	    if ( m_ShowResult )
	    {
	        GUI.Label ( new Rect ( 739 , 170 , 200 , 70 ) , m_ResultChar , m_ResultStyle ) ;
		    if ( m_IsNewRecord ) {
                GUI.Label ( new Rect ( 724 , 253 , 100 , 20 ) , m_ResultTexts[RESULT_NEWRECORD] , m_NewRecord ) ;
		    }
	    }
	    
	    GUI.DrawTexture ( new Rect ( 284 , 81 , m_BarCode.width, m_BarCode.height ) , m_BarCode ) ;
	    GUI.DrawTexture ( new Rect ( 691 , 76 , m_Line.width , m_Line.height ) , m_Line ) ;
	    
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Zero-pads to seven digits, so 620 becomes 0000620; totals with seven or more digits are left
	/// unchanged.
	/// </summary>
	string GetTotalScoreText () {
	    string totalScore = Mathf.CeilToInt(m_ShowTotal).ToString() ;
        int len = totalScore.Length ;
		for(int i=len;i<7;i++) {
		    totalScore = "0"+totalScore ;
		}
		return totalScore;  
	}
	
	/// <summary>
	/// Remaining seconds as formatted by CS_STATIC.GetTimeString, followed by the bonus multiplier,
	/// such as the time string for 60 then X 2.
	/// </summary>
	string GetTimeBounsText () {
	    string scoreBouns = CS_STATIC.GetTimeString( Mathf.CeilToInt(m_ShowTimeRemained) ) ;
	    string bounsText = scoreBouns + " X " + m_BounsRatio ;
	    return bounsText ;
	}
	
	/// <summary>
	/// Counts the used time up against the fixed limit, both rounded up to whole seconds.
	/// </summary>
	string GetTimeUsedText () {
	    string showTimeUsed = CS_STATIC.GetTimeString ( Mathf.CeilToInt (m_ShowTimeUsed) ) ;
	    string timeLimited = CS_STATIC.GetTimeString ( Mathf.CeilToInt ( m_TimeLimited ) ) ;
	    string timeUsed = showTimeUsed + " / " + timeLimited ;
	    return timeUsed ;
	}
        
}
