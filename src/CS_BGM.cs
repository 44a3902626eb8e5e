/*
 * Keeps background music playing. Whenever the source stops it replays the same clip, except that
 * every eleventh stop plays a randomly chosen clip instead.
 */
using UnityEngine;

public class CS_BGM : MonoBehaviour
{
	public AudioSource m_BGMAudio;
	public AudioClip[] m_BGMClips;
	private int m_BGMCount;
	private int m_MaxBGM;


	private void Start()
	{
		m_MaxBGM=m_BGMClips.Length;
	}

	private void RandomBGM()
	{
		// Random.Range with ints excludes the upper bound, so every clip index is valid.
		int c=Random.Range(0,m_MaxBGM);
		m_BGMAudio.clip=m_BGMClips[c];
		m_BGMAudio.Play();
	}

	private void Repeat()
	{
		m_BGMCount++;
		if(m_BGMCount>10)
		{
			m_BGMCount=0;
			RandomBGM();
		}
		else
		{
			m_BGMAudio.Play();
		}
	}

	private void Update()
	{
		if(!m_BGMAudio.isPlaying)
		{
			Repeat();
		}
	}
}
