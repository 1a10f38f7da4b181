/*
 * Turns on emission for every legacy ParticleEmitter in the assigned array whenever EmitParticle
 * is called.
 */
using UnityEngine;

public class AnimEventEmitParticle : MonoBehaviour
{
    public ParticleEmitter[] m_emitters;

    //======PARTICLE======
    public void EmitParticle()
    {
        if (m_emitters.Length > 0)
        {
            foreach (ParticleEmitter tEmitter in m_emitters)
            {
                tEmitter.emit = true;
            }
        }
    }
}
