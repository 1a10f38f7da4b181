/*
 * Holds the text meshes of the game-over screen and plays either the victory or the defeat
 * animation when Initialize is called. Nothing in this class writes to the text fields, and Awake
 * is empty.
 */
using UnityEngine;

public class GameOverMenu : MonoBehaviour
{
    public TextMesh m_battlesWonAmount;
    public TextMesh m_battlesWonScore;

    public TextMesh m_highestLevelAmount;
    public TextMesh m_highestLevelScore;

    public TextMesh m_timeAmount;
    public TextMesh m_timeScore;

    public TextMesh m_damageTakenAmount;
    public TextMesh m_damageTakenScore;

    public TextMesh m_comboPointsAmount;
    public TextMesh m_comboPointsScore;
	
	public TextMesh m_finalScore;

    public TextMesh[] m_textMeshes;

    void Awake()
    {
    }

    /// <summary>
    /// True plays the GameOver_Victory clip and false plays GameOver_Lose, both on this object's
    /// Animation component.
    /// </summary>
    public void Initialize(bool doVictory)
    {
        if (doVictory)
        {
            animation.Play("GameOver_Victory");
        }
        else
        {
            animation.Play("GameOver_Lose");
        }
    }
}
