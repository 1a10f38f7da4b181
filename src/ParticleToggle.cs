/*
 * Turns emission on or off for one of four groups of legacy ParticleEmitters, picked by an integer
 * index from 0 to 3. Both methods resolve the index the same way, and an index outside that range
 * or a null array leaves every emitter untouched.
 */
using UnityEngine;

public class ParticleToggle : MonoBehaviour
{

    public ParticleEmitter[] m_emitters;
    public ParticleEmitter[] m_emitters01;
    public ParticleEmitter[] m_emitters02;
    public ParticleEmitter[] m_emitters03;
    //======PARTICLE ON AND OFF======
    public void TogglePfxON(int emitterNum)
    {
        ParticleEmitter[] tEmitters = null;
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
        foreach (ParticleEmitter tEmitter in tEmitters)
        {
            // With emit set, the emitter keeps spawning particles every frame until TogglePfxOFF
            // sets it false again.
            tEmitter.emit = true;
        }
    }

    public void TogglePfxOFF(int emitterNum)
    {
        ParticleEmitter[] tEmitters = null;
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

        foreach (ParticleEmitter tEmitter in tEmitters)
        {
            // Only new spawning stops; particles already emitted live out their lifetime.
            tEmitter.emit = false;
        }
    }
}
