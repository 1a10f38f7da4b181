using UnityEngine;

public class PlayAnim : MonoBehaviour
{
    public AnimationClip m_anim;
    public Animation m_animation;
    public float m_animSpeed;
    public bool m_playReverse;

    public void AnimEvent_PlayAnim()
    {
        if (m_playReverse)
        {
            // The stored speed is made negative, so every call with m_playReverse set plays
            // backwards.
            m_animSpeed = -Mathf.Abs(m_animSpeed);
            // Starting at the clip's end lets a negative speed play it backwards.
            m_animation[m_anim.name].time = m_animation[m_anim.name].length;

        }

        m_animation[m_anim.name].speed = m_animSpeed;
        m_animation.Play(m_anim.name);
    }
}
