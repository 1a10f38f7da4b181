/*
 * Plays the attack-combo presentation: PlayCombo shows one portrait per combo character over a
 * background and starts the portrait clip. PlaySlashCombo flashes a white background and spawns
 * slash effects over the first enemy, one character at a time. Both clips are advanced by hand in
 * Update from real time, not by Unity's own clock. While the game is paused the timer is moved to
 * the current time every frame, so the paused time is never added to a clip. The static field
 * holds the last instance that ran Awake, so other code can reach it without a reference.
 */
using UnityEngine;
using System.Collections.Generic;

//This class is for the portraits peeking up when an attack combo is performed
public class AttackComboPortraits : MonoBehaviour 
{
    public UISprite[] m_portraits;
    public GameObject m_BG;
    public GameObject m_BGWhite;

    public GameObject m_slash;
    public Material[] m_slashMaterials;

    public AudioClip[] m_audio;
    public AudioClip[] m_slashAudio;

    /// <summary>
    /// Set in Awake; if there is more than one instance, this holds whichever woke last.
    /// </summary>
    public static AttackComboPortraits m_attackComboPortraits;

    bool m_animPlaying = false;
    bool m_slashAnimPlaying = false;

    float m_animTimer = 0f;
    float m_slashAnimTimer = 0f;
    /// <summary>
    /// Counts up from the start of a slash combo. From 0.1 s on, Update takes the next queued
    /// character on each frame until m_chars is empty, because this timer is only reset when the
    /// whole slash cycle ends.
    /// </summary>
    float m_newSlashTimer = 0f;

    List<GameObject> m_slashes = new List<GameObject>();
    /// <summary>
    /// This is the caller's own list, not a copy, so removing from it also empties the list passed
    /// to PlaySlashCombo.
    /// </summary>
    List<Character> m_chars;

	void Awake () 
    {
        m_attackComboPortraits = this;

        // A speed of zero keeps Unity from advancing these clips; Update moves their time forward
        // by hand from real time instead.
        animation["AttackComboPortraits"].speed = 0;
        animation["AttackComboSlash"].speed = 0;
	}
	
	void Update () 
    {
        if (GameManager.m_gameManager.gameState != GameManager.GameState.Paused)
        {
            if (m_animPlaying)
            {
                // Real time since the last anchor. For example, an anchor of 10.00 and a current
                // time of 10.02 add 0.02 s to the clip.
                float delta = Time.realtimeSinceStartup - m_animTimer;
                animation["AttackComboPortraits"].time += delta;
                m_animTimer = Time.realtimeSinceStartup;
                if (animation["AttackComboPortraits"].time >= animation["AttackComboPortraits"].length)
                {
                    AnimEvent_AnimEnd();
                }
            }
            else if(m_slashAnimPlaying)
            {
                if (m_BGWhite.activeSelf)
                {
                    float delta = Time.realtimeSinceStartup - m_animTimer;
                    animation["AttackComboSlash"].time += delta;
                    m_animTimer = Time.realtimeSinceStartup;
                    if (animation["AttackComboSlash"].time >= animation["AttackComboSlash"].length)
                    {
                        // Animation.Stop stops every clip on this object, not only the slash clip.
                        animation["AttackComboSlash"].time = 0f;
                        animation.Stop();
                        m_BGWhite.SetActive(false);
                    } 
                }

                // Length in seconds of one slash cycle. It drives the scale fade below and the
                // cleanup once the cycle is over.
                float nextTime = 0.5f;
                m_slashAnimTimer += Time.deltaTime;
                m_newSlashTimer += Time.deltaTime;

                if (m_newSlashTimer >= 0.1f && m_chars.Count > 0)
                {
                    Character currentChar = m_chars[0];
                    m_chars.RemoveAt(0);

                    // Index 0 covers Fighter and any other class, 1 is Mage, 2 is Healer and 3 is
                    // Archer, so the array needs at least four materials.
                    Material slashMat = m_slashMaterials[0];
                    if (currentChar.myClass == Character.Class.Mage)
                    {
                        slashMat = m_slashMaterials[1];
                    }
                    else if (currentChar.myClass == Character.Class.Healer)
                    {
                        slashMat = m_slashMaterials[2];
                    }
                    else if (currentChar.myClass == Character.Class.Archer)
                    {
                        slashMat = m_slashMaterials[3];
                    }

                    // Two slashes for each character, placed around the first enemy. If that slot
                    // is null, no slashes are spawned, but the sound still plays.
                    for (int j = 0; j < 2; j++)
                    {
                        if(PuzzleManager.m_puzzleManager.currentEncounter.enemyList[0] != null)
                        {
                            Vector3 slashPosition = PuzzleManager.m_puzzleManager.currentEncounter.enemyList[0].transform.position;
                            slashPosition.x += Random.Range(-1f, 1f);
                            slashPosition.z += Random.Range(0f,3f);

                            Vector3 slashAngle = m_slash.transform.eulerAngles;
                            slashAngle.y = Random.Range(0,360);

                            GameObject slash = (GameObject)Instantiate(m_slash, slashPosition, m_slash.transform.rotation);
                            slash.transform.eulerAngles = slashAngle;
                            slash.renderer.material = slashMat;
                            m_slashes.Add(slash);
                        }
                    }

                    foreach (AudioClip clip in m_slashAudio)
                    {
                        AudioManager.m_audioManager.PlaySFX(clip);
                    }
                }
                

                foreach (GameObject slash in m_slashes)
                {
                    Vector3 newScale = slash.transform.localScale;
                    // Every slash shares one timer, so slashes spawned later start thinner. At
                    // 0.25 s of 0.5 the x scale is 0.205.
                    newScale.x = Mathf.Lerp(.4f, .01f, m_slashAnimTimer/nextTime);
                    slash.transform.localScale = newScale;
                }

                // After 0.5 s all slashes are destroyed and the flag is cleared. Characters still
                // left in m_chars are never shown.
                if (m_slashAnimTimer > nextTime)
                {
                    m_newSlashTimer = 0f;
                    m_slashAnimTimer = 0f;
                    foreach (GameObject slash in m_slashes)
                    {
                        Destroy(slash);
                    }
                    m_slashes.Clear();
                    m_slashAnimPlaying = false;
                }
            }
        }
        else if (GameManager.m_gameManager.gameState == GameManager.GameState.Paused)
        {
            if (m_animPlaying || m_slashAnimPlaying)
            {
                // Moving the anchor to now on every paused frame means the first frame after
                // unpausing adds only one frame of time.
                m_animTimer = Time.realtimeSinceStartup;
            }
        }
	}

    public void PlayCombo(List<Character> comboChars)
    {
        m_BG.SetActive(true);
        for (int i = 0; i < m_portraits.Length; i++)
        {
            UISprite portrait = m_portraits[i];
            // Portraits past the number of combo characters are left as they are here;
            // AnimEvent_AnimEnd hides all of them later. A class not in the switch keeps the
            // sprite it had before.
            if (i < comboChars.Count)
            {
                portrait.gameObject.SetActive(true);
                Character currentChar = comboChars[i];

                switch (currentChar.myClass)
                {
                    case Character.Class.Fighter:
                        portrait.spriteName = "Portrait_Fighter";
                        break;
                    case Character.Class.Mage:
                        portrait.spriteName = "Portrait_Mage";
                        break;
                    case Character.Class.Healer:
                        portrait.spriteName = "Portrait_Healer";
                        break;
                    case Character.Class.Archer:
                        portrait.spriteName = "Portrait_Archer";
                        break;
                }
            }
        }

        // Plays the component's default clip. Its time is then advanced by Update, because its
        // speed was set to zero in Awake.
        animation.Play();

        m_animPlaying = true;
        m_animTimer = Time.realtimeSinceStartup;

        foreach (AudioClip clip in m_audio)
        {
            AudioManager.m_audioManager.PlaySFX(clip);
        }
    }

    public void ScreenShake()
    {
        // Looks up CameraShake on this same object by its type name; the call throws if the
        // component is missing.
        CameraShake _shake = (CameraShake)GetComponent("CameraShake");
        _shake.ShakeCamera(.2f);
    }

    /// <summary>
    /// The list must not be empty: the first character is taken at once, so index 0 must exist.
    /// </summary>
    public void PlaySlashCombo(List<Character> comboChars)
    {
        m_BGWhite.SetActive(true);
        animation.Play("AttackComboSlash");

        m_animTimer = Time.realtimeSinceStartup;

        m_chars = comboChars;
        m_slashAnimPlaying = true;

        Character currentChar = m_chars[0];
        m_chars.RemoveAt(0);

        Material slashMat = m_slashMaterials[0];
        if (currentChar.myClass == Character.Class.Mage)
        {
            slashMat = m_slashMaterials[1];
        }
        else if (currentChar.myClass == Character.Class.Healer)
        {
            slashMat = m_slashMaterials[2];
        }
        else if (currentChar.myClass == Character.Class.Archer)
        {
            slashMat = m_slashMaterials[3];
        }

        for (int j = 0; j < 2; j++)
        {
            if(PuzzleManager.m_puzzleManager.currentEncounter.enemyList[0] != null)
            {
                Vector3 slashPosition = PuzzleManager.m_puzzleManager.currentEncounter.enemyList[0].transform.position;
                slashPosition.x += Random.Range(-1f, 1f);
                slashPosition.z += Random.Range(0f,3f);

                Vector3 slashAngle = m_slash.transform.eulerAngles;
                slashAngle.y = Random.Range(0,360);

                GameObject slash = (GameObject)Instantiate(m_slash, slashPosition, m_slash.transform.rotation);
                slash.transform.eulerAngles = slashAngle;
                slash.renderer.material = slashMat;
                m_slashes.Add(slash);
            }
        }

        foreach (AudioClip clip in m_slashAudio)
        {
            AudioManager.m_audioManager.PlaySFX(clip);
        }

        CameraShake _shake = (CameraShake)GetComponent("CameraShake");
        _shake.ShakeCamera(.2f);
    }

    public void AnimEvent_AnimEnd()
    {
        // Rewinding to zero lets the next PlayCombo start from the beginning. Hiding the portraits
        // and background returns the view to its idle state.
        animation["AttackComboPortraits"].time = 0f;
        animation.Stop();

        m_animPlaying = false;

        foreach (UISprite portrait in m_portraits)
        {
            portrait.gameObject.SetActive(false);
        }

        m_BG.SetActive(false);
    }
}
