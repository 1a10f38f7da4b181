using UnityEngine;

/// <summary>
/// A class to handle the target of the Archer's special
/// </summary>
public class Target : MonoBehaviour
{
    /// <summary>
    /// Debuff amount of the special
    /// </summary>
    int m_affectAmount;

    /// <summary>
    /// Position of the enemy target
    /// </summary>
    Vector3 m_enemyPos;

    /// <summary>
    /// Timer to see how long the targeted has moved
    /// </summary>
    float m_moveTimer = 0;

    /// <summary>
    /// The type of target it is 
    /// </summary>
    public int m_targetType = 1;

    /// <summary>
    /// Particle played on archer hit
    /// </summary>
    public GameObject m_hitParticle;

    /// <summary>
    /// Sound played on hit
    /// </summary>
    public AudioClip m_audioHit;

    /// <summary>
    /// Sets up the affect amount based on the amount of power the Archer has
    /// </summary>
    void Start()
    {
        // Hit particles spawn 2 units above the first enemy's position as recorded at Start. The
        // position does not follow the enemy afterwards.
        m_enemyPos = PuzzleManager.m_puzzleManager.currentEncounter.enemyList[0].transform.position;
        m_enemyPos.y += 2f;
        foreach (Character ch in PartyManager.m_partyManager.partyList)
        {
            if (ch.myClass == Character.Class.Archer)
            {
                // Integer division rounds down, so the amount is the level divided by 4 and
                // rounded up. For example, level 1 gives 1, level 4 gives 1, level 5 gives 2 and
                // level 8 gives 2. With no Archer in the party it stays 0.
                m_affectAmount = 1 * (((int)ch.internalLevel + 3)/4);
                break;
            }
        }
    }

    /// <summary>
    /// Updates the target, makes the target move around in certain intervals based on the target type
    /// </summary>
    void Update()
    {
        // Type 2 jumps every 1 second with a 0.5 second tween. Type 3 starts a new 3 second tween
        // every 0.5 seconds, so it is retargeted before it arrives. Type 1 only moves in Reset.
        if (m_targetType == 2)
        {
            m_moveTimer += Time.deltaTime;
            if(m_moveTimer >= 1)
            {
                m_moveTimer = 0;
                // X is picked from 0.2 to 7 and z from 3.2 to 7, at y 0. Reset below uses the same
                // box.
                float xPos = UnityEngine.Random.Range(0.2f, 7.0f);
                float zPos = UnityEngine.Random.Range(3.2f, 7.0f);
                Vector3 pos = new Vector3(xPos, 0, zPos);
                iTween.MoveTo(this.gameObject, pos, .5f);
            }
        }
        else if(m_targetType == 3)
        {
            m_moveTimer += Time.deltaTime;
            if(m_moveTimer >= .5f)
            {
                m_moveTimer = 0;
                float xPos = UnityEngine.Random.Range(0.2f, 7.0f);
                float zPos = UnityEngine.Random.Range(3.2f, 7.0f);
                Vector3 pos = new Vector3(xPos, 0, zPos);
                iTween.MoveTo(this.gameObject, pos, 3);
            }
        }
    }

    /// <summary>
    /// Resets the position of the target
    /// </summary>
    void Reset()
    {
        if (m_targetType == 2 || m_targetType == 3)
        {
            // Tweens are stopped first so a tween still in flight does not drag the target away
            // from the new position.
            iTween.Stop(this.gameObject);
            m_moveTimer = 0;
        }
        float xPos = UnityEngine.Random.Range(0.2f, 7.0f);
        float zPos = UnityEngine.Random.Range(3.2f, 7.0f);
        Vector3 pos = new Vector3(xPos, 0, zPos);
        this.transform.position = pos;

        //Reduction size of the target
        Vector3 tempScale = this.transform.localScale;
        // Each hit shrinks x and z by 0.1 while x is over 0.4. For example, 0.6 becomes 0.5, then
        // about 0.4, and then it stops shrinking. Y is never changed.
        if (tempScale.x > 0.4f)
        {
            tempScale.x -= 0.1f;
            tempScale.z -= 0.1f;
            this.transform.localScale = tempScale;
        }

    }

    /// <summary>
    /// Called when the target is hit by a special arrow
    /// </summary>
    /// <param name="other">Objects colliding with the target</param>
    void OnTriggerEnter(Collider other)
    {
        //If a special arrow hits the target
        if (other.gameObject.tag == "SpecialArrow")
        {
            //Hit the enemy
            Instantiate(m_hitParticle, m_enemyPos, m_hitParticle.transform.rotation);
            AudioManager.m_audioManager.PlaySFX(m_audioHit);
            Encounter currentEncounter = PuzzleManager.m_puzzleManager.currentEncounter;
            // The debuff goes to the first alive enemy, which can differ from the enemyList[0]
            // used for the particle position.
            Enemy enemy = currentEncounter.aliveEnemyList[0];
            //Apply the appropriate debuff based on the current target type
            if(m_targetType == 2)
            {
                // Type 2 inflicts poison, type 3 armor pierce and type 1 weak. Other types still
                // play the hit effects but apply nothing.
                enemy.InflictPoison(m_affectAmount);
            }
            else if(m_targetType == 3)
            {
                enemy.InflictArmorPierce(m_affectAmount);
            }
            else if(m_targetType == 1)
            {
                enemy.InflictWeak(m_affectAmount);
            }
            

            //Destroy the arrow itself and reset the target
            Destroy(other.gameObject);
            // The arrow is removed at the end of the frame, then the target is moved and shrunk
            // for the next shot.
            Reset();
        }
    }
}
