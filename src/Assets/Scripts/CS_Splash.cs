/*
 * Shows logos one at a time, centered. Each one fades in, holds for m_WaitTime, fades out and then
 * pauses before the next. Update advances the state machine and OnGUI draws the current logo with
 * m_alpha. The object survives scene loads. Once the last logo finishes fading in, the "Serials"
 * scene loads, and after that logo fades out the object destroys itself.
 */
using UnityEngine;

public enum SplashState
{
	FADE_IN = 0,
	FADE_OUT,
	FADE_WAIT,
	FADE_NEXT
}

public class CS_Splash:MonoBehaviour
{
	public Texture[]		m_Logos;
	public float				m_FadeTime;
	public float				m_WaitTime;
	public float				m_NextPageInterval;
	
	private Rect[]			m_Position;
	private float				m_alpha;
	private float				m_color;
	private float				m_Timer;
	private float				m_next;
	private float				m_FadeSpeed;
	private int					m_MaxPage;
	private int					m_CurrPage;
	private SplashState	m_State;
	
	// Use this for initialization
	void Start ()
	{
		m_MaxPage = m_Logos.Length;
		m_Position = new Rect[m_MaxPage];
		m_CurrPage = 0;
		m_alpha = 0;
		m_State = SplashState.FADE_IN;
		// Alpha moves 0 to 1 over m_FadeTime seconds; 2 s gives 0.5 per second.
		m_FadeSpeed = 1/m_FadeTime;
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Recomputed every frame so logos stay centered after a resize.
		for(int i=0;i < m_MaxPage; i++)
		{
			int xx = Screen.width/2 - m_Logos[i].width/2;
			int yy = Screen.height/2 - m_Logos[i].height/2;
			int width = m_Logos[i].width;
			int height = m_Logos[i].height;
			m_Position[i] = new Rect(xx, yy, width, height);
		}
		if(m_State == SplashState.FADE_IN)
		{
			FadeIn();
		}
		else if(m_State == SplashState.FADE_OUT)
		{
			FadeOut();
		}
		else if(m_State == SplashState.FADE_NEXT)
		{
			FadeNext();
		}
		else
		{
			FadeWait();
		}
		print (m_alpha);
	}
	
	void NextPage()
	{
		m_CurrPage ++;
		if(m_CurrPage < m_MaxPage)
		{
			m_State = SplashState.FADE_NEXT;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	void FadeNext()
	{
		m_next += Time.deltaTime;
		if(m_next >= m_NextPageInterval)
		{
			m_next = 0;
			m_State = SplashState.FADE_IN;
		}
	}
	
	void FadeOut()
	{
		float dt = Time.deltaTime * m_FadeSpeed;
		m_alpha -= dt;
		// Fade-out ends at 0.1 and snaps to 0.
		if(m_alpha < 0.1f)
		{
			m_alpha = 0;
			NextPage();
		}
	}
	
	void FadeWait()
	{
		m_Timer += Time.deltaTime;
		if(m_Timer >= m_WaitTime)
		{
			m_Timer = 0;
			m_State = SplashState.FADE_OUT;
		}
	}
	
	void FadeIn()
	{
		float dt = Time.deltaTime * m_FadeSpeed;
		m_alpha += dt;
		if(m_alpha >= 1)
		{
			m_alpha = 1;
			m_State = SplashState.FADE_WAIT;
			// The next scene loads while the last logo is fully visible. DontDestroyOnLoad keeps
			// it drawing over that scene until it fades out.
			if(m_CurrPage + 1 >= m_MaxPage)
				Application.LoadLevel("Serials");
		}
	}
	
	void OnGUI()
	{
		GUI.depth = 0;
		// The alpha tints the texture and is reset afterwards so other GUI is drawn opaque.
		GUI.color = new Color(1,1,1,m_alpha);
		if(m_CurrPage < m_MaxPage)
		{
			GUI.DrawTexture(m_Position[m_CurrPage], m_Logos[m_CurrPage]);

		}
		GUI.color = new Color(1,1,1,1);
	}
}
