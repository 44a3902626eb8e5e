/*
 * Drives a four-part machine arm from the keyboard: the main arm yaws about world up, the second
 * arm pitches, the third arm slides along its local y to extend, and the front arm turns against
 * each pitch step. Before each move, the contact lists that CS_Collision keeps on the second,
 * third and front arms are checked, so the arm won't push further into what it touches unless
 * m_AutoBack is set. MachineControl picks auto return, tutorial or normal handling, then plays or
 * stops the move sound from m_PlayMachineSound, which the movement steps set.
 */
using UnityEngine;

public class CS_MachineControl07 : MonoBehaviour {

	//public vars
	public Transform m_MainArm;
	public Transform m_SecondArm;
	public Transform m_ThirdArm;
	public Transform m_FrontArm;

	public Transform m_Collider;
	
	public CS_Emitter m_Emitter;
	//machine vars
	public float m_MaxExtend;
	public float m_MinExtend;
	public float m_MaxPitch;
	public float m_MinPitch;
	public float m_YawSpeed;
	public float m_PitchSpeed;
	public float m_ExtendSpeed;
	/// <summary>
	/// Pump level: 0 when idle, otherwise between 50 and 109.
	/// </summary>
	public float m_EmitPumping;
	public bool m_ShowGUI = false;
	public bool m_AutoBack = false;
	public bool m_PlayMachineSound;
	
	//machine state
	public int m_MainArmState; // 0: bot 1: normal 2: top
	public int m_SecondArmState; // 0: min 1: normal 2: max
	
	public Collider[] m_Colliders;
	
	public AudioSource m_MoveAudio;
	public AudioSource m_ShootAudio;
	
	//--------------- Funcitons -----------------//
	void Start () {
		// Gathered once; IgnoreCollision reuses this list, including when SwitchToMachine calls
		// it.
		m_Colliders = transform.GetComponentsInChildren<Collider>();
		
		IgnoreCollision();
	}
	
	void IgnoreCollision()
	{
		//ignore collision to avoid blocking
		for(int i=0; i<m_Colliders.Length; i++)
		{
			// Each pair is visited in both orders, so 4 colliders make 12 calls.
			foreach(Collider col in m_Colliders)
			{
				if(col == m_Colliders[i])
					continue;
				
				Physics.IgnoreCollision(m_Colliders[i], col);
			}
		}
	}
	
	void SwitchToMachine()
	{
		// Unity sends collision events only when a Rigidbody is involved, and FreezeAll keeps
		// physics from moving parts this script positions itself.
		m_SecondArm.gameObject.AddComponent<Rigidbody>();
		m_ThirdArm.gameObject.AddComponent<Rigidbody>();
		m_FrontArm.gameObject.AddComponent<Rigidbody>();
		
		m_SecondArm.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		m_ThirdArm.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		m_FrontArm.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		
		IgnoreCollision();
	}
	
	/// <summary>
	/// The contact lists are emptied because the Enable checks refuse moves while any list holds
	/// entries, so old contacts would block the next session.
	/// </summary>
	public void SwitchBackCarControl()
	{
		Destroy(m_SecondArm.rigidbody);
		Destroy(m_ThirdArm.rigidbody);
		Destroy(m_FrontArm.rigidbody);
		
		CS_Collision secondCollide = m_SecondArm.GetComponent<CS_Collision>();
		CS_Collision thirdCollide = m_ThirdArm.GetComponent<CS_Collision>();
		CS_Collision frontCollide = m_FrontArm.GetComponent<CS_Collision>();
		
		secondCollide.m_CollidedGO.Clear();
		secondCollide.m_CollidedObjects.Clear();
		
		thirdCollide.m_CollidedGO.Clear();
		thirdCollide.m_CollidedObjects.Clear();
		
		frontCollide.m_CollidedGO.Clear();
		frontCollide.m_CollidedObjects.Clear();
	}
	
	void TutorialHandle()
	{
		// The axis values give direction and size, but a move only happens while the matching raw
		// key is held.
		float v = Input.GetAxis(CS_KeyCodeSetting.GetVertical());
		float arrowV = Input.GetAxis(CS_KeyCodeSetting.GetArrowVertical());
		float h = Input.GetAxis(CS_KeyCodeSetting.GetHorizontal());
		
		//Yaw
		if(Input.GetKey("a") || Input.GetKey("d"))
			MainArmYaw(h);

		// Pitch and extension unlock one tutorial step at a time, and each step advances once its
		// state reaches 2 (top or full extension).
		switch(CS_Tutorial.g_Tutorial.m_Step)
		{
			case CS_Tutorial.T7_CONTROL_PLATFORM:
				if(Input.GetKey("w") || Input.GetKey("s"))
					MainArmPitch(v);
				
				if(m_MainArmState == 2)
					CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T7_CONTROL_PLATFORM);
				break;
			case CS_Tutorial.T7_EXTEND_PLATFORM:
				//Extend
				if(Input.GetKey("up") || Input.GetKey("down"))
					SecondArmExtend(arrowV);
				
				if(m_SecondArmState == 2)
					CS_Tutorial.g_Tutorial.TutorialNextStep(CS_Tutorial.T7_EXTEND_PLATFORM);
				break;
			case CS_Tutorial.T7_SHOOT_DEICE:
			case CS_Tutorial.T7_DEICE_20:
				NormalHandle();
				break;
			default:
				m_Emitter.SwitchEmmit(false);
				if(m_ShootAudio) m_ShootAudio.Stop();
				break;
		}
	}
	
	void NormalHandle()
	{
		float v = Input.GetAxis(CS_KeyCodeSetting.GetVertical());
		float arrowV = Input.GetAxis(CS_KeyCodeSetting.GetArrowVertical());
		float h = Input.GetAxis(CS_KeyCodeSetting.GetHorizontal());
		
		//Yaw
		if(Input.GetKey("a") || Input.GetKey("d"))
			MainArmYaw(h);
	
		//Pitch
		if(Input.GetKey("w") || Input.GetKey("s"))
			MainArmPitch(v);
		
		//Extend
		if(Input.GetKey("up") || Input.GetKey("down"))
			SecondArmExtend(arrowV);

		//Emit & Pumping
		if(Input.GetKey("left ctrl") || Input.GetKey("right ctrl"))
		{
			// Example: from 0 a press gives 1, raised to 50; holding climbs by one per call up to
			// the 109 cap.
			m_EmitPumping ++;
			
			if(m_EmitPumping > 109)
				m_EmitPumping = 109.0f;

			if(m_EmitPumping < 50.0f) 
				m_EmitPumping = 50.0f;
			
			SwitchEmmit(true);
		}
		else
		{
			// Example: on release 50 becomes 49, which drops straight to 0.
			m_EmitPumping -= 1;
			
			if(m_EmitPumping < 50.0f) 
				m_EmitPumping = 0f;
			
			SwitchEmmit(false);
		}
	}
	
	public void SwitchEmmit(bool flag)
	{
		m_Emitter.SwitchEmmit(flag);
		
		if(m_ShootAudio)
		{
			if(flag)
			{	
				// Checking isPlaying keeps a held key from restarting the shot sound on every
				// call.
				if(!m_ShootAudio.isPlaying)
					m_ShootAudio.Play();
			}
			else
				m_ShootAudio.Stop();
		}
	}
	
	void MachineControl()
	{
		// Cleared first so only moves made during this call keep the move sound going.
		m_PlayMachineSound = false;
			
		if(m_AutoBack)
		{
			AutoPlayBack();
			
			m_Emitter.SwitchEmmit(false);
			if(m_ShootAudio) m_ShootAudio.Stop();
			
		}else if(CS_GameData.g_TutorialLv == 7)
		{
			TutorialHandle();
		}
		else
		{
			NormalHandle();
		}
		
		if(m_MoveAudio)
		{
			if(m_PlayMachineSound)
			{
				if(!m_MoveAudio.isPlaying)
					m_MoveAudio.Play();
			}
			else
				m_MoveAudio.Stop();
		}
	}
	
	/// <summary>
	/// Refuses yaw toward a touched point, judged by the y of the cross product of the
	/// second-to-third arm direction and the direction to the first contact. Example: arm along +z,
	/// contact along +x gives (0,1,0), so positive h, which turns toward +x, is refused and
	/// negative h allowed.
	/// </summary>
	bool EnableMainArmRotate(float h)
	{
		CS_Collision secondCollide = m_SecondArm.GetComponent<CS_Collision>();
		CS_Collision thirdCollide = m_ThirdArm.GetComponent<CS_Collision>();
		CS_Collision frontCollide = m_FrontArm.GetComponent<CS_Collision>();
		
		// Missing components or no contacts leave nothing to block.
		if(secondCollide == null || thirdCollide == null || frontCollide == null )
			return true;
		
		if(secondCollide.m_CollidedGO.Count == 0 && thirdCollide.m_CollidedGO.Count == 0 && frontCollide.m_CollidedGO.Count == 0)
			return true;
			
		CS_Collision[] collides = new CS_Collision[3];
		collides[0] = secondCollide;
		collides[1] = thirdCollide;
		collides[2] = frontCollide;
		
		Vector3 thirdDir = Vector3.Normalize(m_ThirdArm.position - m_SecondArm.position);
		Debug.DrawLine(m_SecondArm.position, m_SecondArm.position + thirdDir * 10,Color.red);
		for(int i=0; i<3; i++)
		{
			foreach(Collision collideObj in collides[i].m_CollidedObjects)
			{
				Vector3 collideDir = Vector3.Normalize(collideObj.contacts[0].point - m_SecondArm.position);
					
				Debug.DrawLine(m_SecondArm.position, m_SecondArm.position + collideDir * 10,Color.blue);
					
				Vector3 dir = Vector3.Cross(thirdDir, collideDir);
				
				if(dir.y > 0.0f && h > 0.0f)
					return false;
					
				if(dir.y < 0.0f && h < 0.0f)
					return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// With any front-arm contact only negative v, a retraction, passes; zero or positive v is
	/// refused.
	/// </summary>
	bool EnableExtend(float v)
	{
		CS_Collision frontCollide = m_FrontArm.GetComponent<CS_Collision>();
		
		if(frontCollide == null )
			return true;
		
		if(frontCollide.m_CollidedGO.Count == 0)
			return true;
			
		if(v < 0.0f)
			return true;
		
		return false;
	}
	
	bool EnablePitch(float v)
	{
		CS_Collision secondCollide = m_SecondArm.GetComponent<CS_Collision>();
		CS_Collision thirdCollide = m_ThirdArm.GetComponent<CS_Collision>();
		CS_Collision frontCollide = m_FrontArm.GetComponent<CS_Collision>();
		
		if(secondCollide == null || thirdCollide == null || frontCollide == null )
			return true;
		
		if(secondCollide.m_CollidedGO.Count == 0 && thirdCollide.m_CollidedGO.Count == 0 && frontCollide.m_CollidedGO.Count == 0)
			return true;
	
		CS_Collision[] collides = new CS_Collision[3];
		collides[0] = secondCollide;
		collides[1] = thirdCollide;
		collides[2] = frontCollide;
		
		for(int i=0; i<3; i++)
		{
			foreach(Collision collideObj in collides[i].m_CollidedObjects)
			{
				Vector3 collisionPoint = collideObj.contacts[0].point; //get the first relative contact point
				// Measured from the touching part itself: a contact above refuses positive v,
				// which raises toward state 2, and one below refuses negative v.
				Vector3 collideDir = Vector3.Normalize(collisionPoint - collides[i].transform.position);
			
				if(collideDir.y < 0.0f && v < 0.0f)
					return false;
				
				if(collideDir.y > 0.0f && v > 0.0f)
					return false;
			}
		}	
		return true;
	}
	
	void MainArmYaw(float h)
	{
		// m_AutoBack bypasses the contact check so the return sequence isn't held up.
		if(EnableMainArmRotate(h) || m_AutoBack)
		{
			//rotate arm
			m_MainArm.RotateAround(m_MainArm.position,Vector3.up,h*m_YawSpeed*Time.deltaTime);
			m_PlayMachineSound = true;	
		}
	}
	
	void MainArmPitch(float v)
	{

		if(!EnablePitch(v) && !m_AutoBack)
			return;
		
		// Reset to 1 on each call that passes the contact check, so the state reflects only the
		// latest pitch call.
		m_MainArmState = 1;
		
		// Limits test the angle before this step, so the arm can pass one by up to a step.
		// Example: m_MaxPitch 60 stops raising once the converted x angle is below -60.
		if(v > 0.0f)
		{
			//safety: avoid power out of range
			if(CS_STATIC.ConvertDegTo180(m_SecondArm.localEulerAngles.x) < -m_MaxPitch)
			{
				v = 0;
				m_MainArmState = 2;
			}
		}
		
		if(v < 0.0f)
		{
			//safety: avoid power out of range
			if(CS_STATIC.ConvertDegTo180(m_SecondArm.localEulerAngles.x) > -m_MinPitch)
			{
				v = 0;
				m_MainArmState = 0;
			}
		}
		
		if(v != 0)
			m_PlayMachineSound = true;	
		
		m_SecondArm.RotateAroundLocal(Vector3.left,v*m_PitchSpeed*Time.deltaTime);
		
		FrontKeepVertical(v);
	}
	
	/// <summary>
	/// Positive v moves the third arm toward negative local y and the limits test the absolute
	/// value. Example: with m_MaxExtend 5, y = -5.2 stops extension (state 2).
	/// </summary>
	void SecondArmExtend(float v)
	{
		if(!EnableExtend(v) && !m_AutoBack)
			return;
		
		m_SecondArmState = 1;
		
		if(v < 0.0f)
		{
			//safety: avoid power out of range
			if(Mathf.Abs(m_ThirdArm.localPosition.y) < m_MinExtend)
			{
				v = 0;
				m_SecondArmState = 0;
			}
		}
		
		if(v > 0)
		{
			//safety: avoid power out of range
			if(Mathf.Abs(m_ThirdArm.localPosition.y) > m_MaxExtend)
			{
				v = 0;
				m_SecondArmState = 2;
			}
		}
		
		if(v != 0)
			m_PlayMachineSound = true;
		
		m_ThirdArm.localPosition += new Vector3(0,1,0) * -v * m_ExtendSpeed * Time.deltaTime;
		
	}
	
	void FrontKeepVertical(float v)
	{
		m_FrontArm.RotateAroundLocal(Vector3.left,-v*m_PitchSpeed*Time.deltaTime);
	}
	
	/// <summary>
	/// One step per call, in strict order: retract until the extend state is 0, centre the yaw,
	/// lower until the pitch state is 0, then clear m_AutoBack and set the car to NORMAL.
	/// </summary>
	public void AutoPlayBack()
	{
		if(m_SecondArmState > 0)
		{
			SecondArmExtend(-1.0f);
		}
		else if(m_MainArm.localEulerAngles.y != 0)
		{
			MainArmAutoYaw();
			
		}else if(m_MainArmState > 0)
		{
			MainArmPitch(-1.0f);
		}else
		{
			m_AutoBack = false;
			transform.GetComponent<CS_CarSystem>().ChangeState(CS_CarSystem.CAR_STATE.NORMAL);
		}
	}
	
	/// <summary>
	/// Snapping to exactly 0 when a step crosses zero lets the != 0 test in AutoPlayBack move on.
	/// Example: at 2 degrees with a 3 degree step, sDir is -1, the angle lands at -1 and is set to
	/// 0.
	/// </summary>
	void MainArmAutoYaw()
	{		
		float deg = CS_STATIC.ConvertDegTo180(m_MainArm.localEulerAngles.y);
		float sDir = deg>0?-1:deg<0?1:0;

		MainArmYaw(sDir);
		
		if(CS_STATIC.ConvertDegTo180(m_MainArm.localEulerAngles.y) > 0 && sDir > 0)
			m_MainArm.localEulerAngles = new Vector3(m_MainArm.localEulerAngles.x,0,m_MainArm.localEulerAngles.z);
		
		if(CS_STATIC.ConvertDegTo180(m_MainArm.localEulerAngles.y) < 0 && sDir < 0)
			m_MainArm.localEulerAngles = new Vector3(m_MainArm.localEulerAngles.x,0,m_MainArm.localEulerAngles.z);
		
	}
	
	public float GetMinigameValue(int i)
	{
		// Only index 1 has a value, and only while the emitter is emitting.
		if(i == 1)
		{
			if(m_Emitter.Emit)
				return m_EmitPumping;
			else
				return 0;
		}
		return 0;
	}
	
	/// <summary>
	/// Arm pose, states and m_AutoBack are left as they are.
	/// </summary>
	public void ResetMachine()
	{
		SwitchEmmit(false);

		if(m_MoveAudio)
			m_MoveAudio.Stop();
	}
	
	public void SetMachineAutoBack()
	{
		m_AutoBack = true;
	}
}
