/*
 * Each frame copies the global music and sound volumes, on a 0 to 100 scale, onto the listed audio
 * sources.
 */
using UnityEngine;
using System.Collections.Generic;

public class CS_SimpleSoundControl : MonoBehaviour
{
	public List<AudioSource> 		m_BGMs;
	public List<AudioSource> 		m_Sounds;

	void SetVolume(AudioSource[] audio, float volume)
	{
		for(int i=0;i < audio.Length; i++)
		{
			if(volume == 0)
			{
				if(audio[i])
					audio[i].volume = 0;
			}
			else
			{
				// A setting of 50 gives 0.5, clamped to 0 to 1. Null entries are skipped.
				float a = volume / 100;
				if(a > 1)
					a = 1;
				if(a < 0)
					a = 0;
				if(audio[i])
					audio[i].volume = a;
			}
		}
	}

	void Update()
	{
		SetVolume(m_BGMs.ToArray(), CS_GameData.g_MusicVolume);
		SetVolume(m_Sounds.ToArray(), CS_GameData.g_SoundVolume);
	}
}
