/*
 * Plays a clip through AudioManager's shared instance, picked either at random or by index.
 */
using UnityEngine;

public class PlayAudioClip : MonoBehaviour {
	 
	public AudioClip[] m_audioClips;
	
	public bool random;
	
	public void PlayClip (int numClip) {
		
        if (random)
        {
            // The integer Random.Range excludes its upper bound, so the result runs from 0 to
            // Length-1.
            int rand = Random.Range(0, m_audioClips.Length);
            AudioManager.m_audioManager.PlaySFX(m_audioClips[rand]);
        }
		
        else if (numClip < m_audioClips.Length)
        {
            AudioManager.m_audioManager.PlaySFX(m_audioClips[numClip]);
        }
    }
}
