/*
 * Plays a bounce clip when a bestiary tab button is clicked and passes the click to the bestiary's
 * button group.
 */
using UnityEngine;

public class BestiaryModeButton : MonoBehaviour {
    public GameObject m_bestiaryMenu;
    BestiaryButtonGroup m_buttonGroup;
    bool m_animPlaying;
    float m_animTime;
    
    void Start() {
        m_buttonGroup = m_bestiaryMenu.GetComponent<BestiaryButtonGroup>();
    }

    void OnClick() {
        if(animation["ButtonClickBounce03"]) {
            animation.Play("ButtonClickBounce03");

            // At a time scale of zero Unity does not advance the clip, so Update moves it forward
            // by real time and stops it at its full length.
            if(Time.timeScale == 0) {
                m_animPlaying = true;
                m_animTime = Time.realtimeSinceStartup;
            }
        }

        m_buttonGroup.ButtonClicked(gameObject);
    }

    void Update() {
        if(m_animPlaying) {
            float delta = Time.realtimeSinceStartup - m_animTime;
            animation["ButtonClickBounce03"].time += delta;
            m_animTime = Time.realtimeSinceStartup;
            if(animation["ButtonClickBounce03"].time >= animation["ButtonClickBounce03"].length) {
                animation["ButtonClickBounce03"].time = animation["ButtonClickBounce03"].length;
                animation.Stop();
                m_animPlaying = false;
            }
        }
    }
}
