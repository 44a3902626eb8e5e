/*
 * Shows texture tex at its own pixel size from the top-left corner, fading it in, waiting for a
 * left click that loads the "Submenu" scene, then fading it out and destroying its object. Update
 * runs one step per frame chosen by m_state (0 fade in, 1 wait, 2 fade out), and OnGUI draws tex
 * with m_alpha as its opacity.
 */
using UnityEngine;

public class CS_Thanks : MonoBehaviour {

	float m_alpha;
	float m_speed;
	int m_state;
	
	public  Texture tex;

	void Start () {
	
		m_alpha = 0.0f;
		m_speed = 0.5f;
		m_state = 0;
		
		// Keeps the object alive across the "Submenu" load so the fade-out in state 2 can still
		// run.
		DontDestroyOnLoad(gameObject);
	}
	
	
	void  FadeIn(){
		
		m_alpha += Time.deltaTime*m_speed;
		if(m_alpha >= 1.0f)
		{
			m_alpha = 1.0f;
			m_state = 1;
		}
		if(Input.GetMouseButtonDown(0))
		{
			m_alpha = 1.0f;
			m_state = 1;
		}
	}
	
	void Wait()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Application.LoadLevel("Submenu");
				
			m_state = 2;
		}
	}
	
	void FadeOut()
	{
		m_alpha -= Time.deltaTime*m_speed;
		if(m_alpha < 0.1f)
		{
			m_alpha = 0.0f;
			Destroy(this.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		switch(m_state)
		{
		case 0:
			FadeIn();
			break;
		case 1:
			Wait();
			break;
		case 2:
			FadeOut();
			break;
		}
	}

	void OnGUI()
	{
		GUI.depth = 0;
		
		GUI.color = new Color(1.0f,1.0f,1.0f,m_alpha);
		GUI.DrawTexture(new Rect (0.0f,0.0f, tex.width, tex.height),tex);
	
		GUI.color = new Color(1.0f,1.0f,1.0f,1.0f);
	}
}
