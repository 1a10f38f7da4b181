/*
 * Starts or stops one of four groups of ParticleSystems, chosen by an integer index from 0 to 3.
 * Both public methods map the index to an array the same way, and any other index or a null array
 * makes the call do nothing.
 */
using UnityEngine;

public class ParticleNewToggle : MonoBehaviour
{

    public ParticleSystem[] m_emitters;
    public ParticleSystem[] m_emitters01;
    public ParticleSystem[] m_emitters02;
    public ParticleSystem[] m_emitters03;
    //======PARTICLE ON AND OFF======
    public void TogglePfxON(int emitterNum)
    {
        ParticleSystem[] tEmitters = null;
        if (emitterNum == 0)
        {
            tEmitters = m_emitters;
        }
        else if (emitterNum == 1)
        {
            tEmitters = m_emitters01;
        }
        else if (emitterNum == 2)
        {
            tEmitters = m_emitters02;
        }
        else if (emitterNum == 3)
        {
            tEmitters = m_emitters03;
        }
        if (tEmitters == null)
        {
            return;
        }
        foreach (ParticleSystem tEmitter in tEmitters)
		{
			// By default Play also starts any child particle systems of each entry.
			tEmitter.Play();
		}
    }

    public void TogglePfxOFF(int emitterNum)
    {
        ParticleSystem[] tEmitters = null;
        if (emitterNum == 0)
        {
            tEmitters = m_emitters;
        }
        else if (emitterNum == 1)
        {
            tEmitters = m_emitters01;
        }
        else if (emitterNum == 2)
        {
            tEmitters = m_emitters02;
        }
        else if (emitterNum == 3)
        {
            tEmitters = m_emitters03;
        }
        if (tEmitters == null)
        {
            return;
        }

        foreach (ParticleSystem tEmitter in tEmitters)
		{
			// Stop ends new emission; particles already alive finish their lifetime.
			tEmitter.Stop();
		}
    }
}
