/*
 * Exposes shared click, popup, horn and info-light audio through a static instance set in Start.
 */
using UnityEngine;

public class CS_SoundManager : MonoBehaviour
{
	public static CS_SoundManager g_SoundManager;
	public AudioSource				m_Click;
	public AudioSource				m_Popup;
	public AudioSource				m_Horn;
	public AudioSource				m_InfoLight;

	void Start()
	{
		g_SoundManager = this;
	}
}
