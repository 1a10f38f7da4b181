/*
 * Drives the archer character: it registers the instance in a static field, spawns plain and
 * special arrow prefabs, switches the special-attack animations and face state, and plays skill
 * and firing sounds. SpawnSpecialArrow derives damage from the inherited spirit and level values
 * and hands it to the arrow's SpecialArrow component. Special brackets the attack with its start
 * and end animations.
 */
using UnityEngine;

public class Archer : Character
{
    public GameObject m_arrow;
    public GameObject m_specialArrow;
    public AudioClip m_audioSkill1;
    public AudioClip m_audioSkill2;
    public AudioClip m_audioSkill3;
    public AudioClip[] m_audioFireSpecialArrow;

    /// <summary>
    /// Set in Awake, so it points at the Archer that awoke most recently.
    /// </summary>
    public static Archer m_archer;

    void Awake()
    {
        m_archer = this;
        m_class = Class.Archer;
        // The special start animation runs at double speed.
        animation["specialStart"].speed = 2.0f;
    }

    public void SpawnArrow()
    {
        Instantiate(m_arrow, m_arrow.transform.position, m_arrow.transform.rotation);
    }

    public void SpawnSpecialArrow(Vector3 direction)
    {
        // Damage is spirit times level times 0.2, truncated by the int cast: spirit 7 at level 3
        // gives 4.2, which is passed on as 4.
        float damage = (float)m_spirit * (float)m_level * 0.2f;
        GameObject go = (GameObject)Instantiate(m_specialArrow, m_specialArrow.transform.position, m_specialArrow.transform.rotation);
        SpecialArrow specialArrow = go.GetComponent<SpecialArrow>();
        specialArrow.Initialize(direction, (int)damage);

        m_animation.Stop();
        m_animation.Play("fireSpecial");

        // Random.Range with ints excludes its upper bound, so any clip in the array can be picked.
        int audioIndex = Random.Range(0, m_audioFireSpecialArrow.Length);
        AudioClip specialFireSound = m_audioFireSpecialArrow[audioIndex];
        audio.clip = specialFireSound;
        audio.Play();
    }

    public void Special(bool doStart)
    {
        if(doStart)
        {
            ChangeFaceState(FaceState.Attack);
            m_returnToIdle = false;
            m_animation.Stop();
            m_animation.Play("specialStart");
        }
        else
        {
            ChangeFaceState(FaceState.KO);
            m_returnToIdle = true;
            m_animation.Stop();
            m_animation.Play("specialEnd");
        }
    }

    public void PlaySkillAudio(int skillNum)
    {
        // Skill numbers other than 1, 2 or 3 change nothing.
        switch (skillNum)
        {
            case 1:
                audio.clip = m_audioSkill1;
                audio.Play();
                break;
            case 2:
                audio.clip = m_audioSkill2;
                audio.Play();
                break;
            case 3:
                audio.clip = m_audioSkill3;
                audio.Play();
                break;
        }
    }
}
