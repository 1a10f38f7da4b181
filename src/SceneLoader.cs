using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A class to load a scene asynchronously and display a loading animation/text while loading
/// </summary>
public class SceneLoader : MonoBehaviour
{
    /// <summary>
    /// How long to keep the loading screen before starting to load the next level
    /// </summary>
    float m_loadTimer = 0;

    /// <summary>
    /// If loading has started
    /// </summary>
    bool m_loadStarted = false;

    /// <summary>
    /// An animation to display that the game is loading
    /// </summary>
    public Animation m_loadingIcon;

    /// <summary>
    /// The text on a loading screen that gets set to a random help text when the scene starts
    /// </summary>
    public UILabel m_text;

    /// <summary>
    /// The list of random help text to display on a loading screen
    /// </summary>
    List<string> m_helpText = new List<string>();

    /// <summary>
    /// Level to load
    /// </summary>
    string levelToLoad = "MainMenu01";

    /// <summary>
    /// If the executable is the standalone version
    /// </summary>
    public bool m_isStandalone = false;

    /// <summary>
    /// Called when the scene loader has loaded
    /// </summary>
    void Awake()
    {
        //Initialize the random help text list
        m_helpText.Add("Easy, Normal, and Hard difficulties are available.");
        m_helpText.Add("Each hero in the combo greatly boosts the damage multiplier.");
        m_helpText.Add("Use the Archer's Skills to debuff the enemy.");
        m_helpText.Add("Use the Healer's Skills to remove Hexes and revive heroes.");
        m_helpText.Add("Fatestream speed increases if you take too long to defeat the enemy.");
        m_helpText.Add("Visit the Bestiary to learn about each enemy the heroes defeat.");
        m_helpText.Add("Combine 3 matching Strikers to create a Super Striker.");
        m_helpText.Add("Use Skills to clear the Fatestream if things get tough.");
        m_helpText.Add("A new soundtrack is unlocked each time you beat the game.");
        m_helpText.Add("Switch between soundtracks in the Options menu.");
        m_helpText.Add("You can move any non square Rune, even enemy Runes!");
    }

    /// <summary>
    /// Called when the scene loader has loaded
    /// </summary>
    void Start()
    {
        //If there is text, set the help text to a random entry
        if (m_text != null)
        {
            // Awake always fills the list before Start runs, so Count is never zero here. The int
            // overload of Random.Range excludes the max, so the index stays within 0..Count-1.
            m_text.text = m_helpText[Random.Range(0, m_helpText.Count)];
        }

        //If it is the standalone version, set the cursor to be invisible
        if (m_isStandalone)
        {
            // The standalone build hides the cursor and defaults to the PC main menu. The settings
            // loader check below still overrides this level when it exists.
            Screen.showCursor = false;
            levelToLoad = "MainMenu01_PC";
        }
        //If the settings loader is present, use the level to load from the loader
        if (SettingsLoader.m_settingsLoader != null)
        {
            // The hand-off value is taken and then cleared, so a later loading screen does not
            // reuse this target.
            levelToLoad = SettingsLoader.m_settingsLoader.m_levelToLoad;
            SettingsLoader.m_settingsLoader.m_levelToLoad = null;
        }
        //Start the animation that there is loading
        m_loadingIcon.Play("SceneLoading");
    }

    /// <summary>
    /// Updates the scene loader
    /// </summary>
    void Update()
    {
        //If loading has not started
        if (!m_loadStarted)
        {
            //Update loading timer
            m_loadTimer += Time.deltaTime;
            // The loading screen stays up for at least 2 seconds of scaled time. m_loadStarted
            // makes sure LoadLevelAsync is called only once.
            if (m_loadTimer >= 2)
            {
                //Start loading
                m_loadStarted = true;
                Application.LoadLevelAsync(levelToLoad);
            }
        }
    }
}
