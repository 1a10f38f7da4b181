using UnityEngine;

/// <summary>
/// A class to display text above a character when it or a party member gains a status effect, such as a debuff, buff, or power up
/// </summary>
public class StatusRoll : MonoBehaviour 
{
    /// <summary>
    /// Text to display 
    /// </summary>
    public TextMesh m_textMesh;
    /// <summary>
    /// How long the text has been alive for
    /// </summary>
    float m_lifeTimer = 0;

    /// <summary>
    /// Initiates the text to display. Text is in the form of ___+ or ___-, where ___ is the status effect
    /// Example for a Fighter Power Up would be FTR+ while a poison debuff is POISON- 
    /// </summary>
    /// <param name="text"></param>
    public void Initialize(string text)
    {
        // Initialize only sets the text. The lifetime is counted in Update from the first frame.
        m_textMesh.text = text;
    }

    //Destroys the text once it has existed for a few seconds
    void Update()
    {
        m_lifeTimer += Time.deltaTime;
        // The text is removed once it has lived more than 3 seconds, at the end of that frame.
        if (m_lifeTimer > 3)
        {
            Destroy(this.gameObject);
        }
    }
}
