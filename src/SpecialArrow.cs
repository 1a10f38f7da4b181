using UnityEngine;

/// <summary>
/// A class to control the special arrow an archer fires
/// </summary>
public class SpecialArrow : MonoBehaviour
{
    /// <summary>
    /// How long the arrow has been alive for
    /// </summary>
    float m_lifeTimer = 0;

    /// <summary>
    /// The speed of the arrow
    /// </summary>
    float m_speed = 30;

    /// <summary>
    /// Debuff the special inflicts on the enemy
    /// </summary>
    int m_statusEffectAmount = 0;

    /// <summary>
    /// Property for the debuff amount
    /// </summary>
    public int statusEffectAmount
    {
        get { return m_statusEffectAmount; }
    }

    /// <summary>
    /// Initialize the arrow settings
    /// </summary>
    /// <param name="dir"></param>
    /// <param name="amount"></param>
    public void Initialize(Vector3 dir, int amount)
    {
        // LookAt aims forward along dir, which Update then uses as the flight direction.
        m_statusEffectAmount = amount;
        //Rotate the arrow in the correct direction
        this.transform.LookAt(this.transform.position + dir);
    }

    /// <summary>
    /// Update the special arrow
    /// </summary>
    void Update()
    {
        //Destroy if it has been alive for too long
        m_lifeTimer += Time.deltaTime;
        // The arrow lives 2 seconds, which at speed 30 is about 60 units of travel. Destroy is
        // deferred, so the arrow still moves on this frame.
        if (m_lifeTimer >= 2)
        {
            Destroy(this.gameObject);
        }
        //Move the arrow in the direction it is facing
        this.transform.Translate(Vector3.forward * m_speed * Time.deltaTime);

    }
}
