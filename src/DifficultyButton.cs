/*
 * Cycles the game difficulty through Normal, Hard and Easy, one step per click, and writes each
 * choice to the shared SettingsLoader and to the "Difficulty" player preference. OnEnable restores
 * the saved choice and sets the button sprites for the platform. SetDifficultyMode is the one
 * place where the two flags, the label, the settings value and the saved int change together.
 */
using UnityEngine;

public class DifficultyButton : MonoBehaviour
{
    public UILabel m_buttonText;
    /// <summary>
    /// The two flags encode the mode: Hard sets only m_hardModeOn, Easy sets only m_easyModeOn, and
    /// Normal clears both.
    /// </summary>
    private bool m_hardModeOn;
    private bool m_easyModeOn;

    void OnEnable()
    {
        // The mode argument equals the stored int: 0 is Normal, 1 is Hard and 2 is Easy. Any
        // stored value other than 0 or 2 selects Hard. A missing key reads as 0, so a first run
        // starts on Normal.
        if (PlayerPrefs.GetInt("Difficulty") == 0)
        {
            SetDifficultyMode(0);
        }
        else if (PlayerPrefs.GetInt("Difficulty") == 2)
        {
            SetDifficultyMode(2);
        }
        else
        {
            SetDifficultyMode(1);
        }
        
        UIImageButton button = transform.GetComponent<UIImageButton>();
		
		button.normalSprite = "Button_Purple01";
		
		// On iOS the hover sprite matches the normal sprite and pressing shows red. Other
		// platforms hover red and press grey. The sprites are set only here, so they stay the same
		// across clicks.
		if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
		{
        	button.hoverSprite = "Button_Purple01";
        	button.pressedSprite = "Button_Red01";
		}
		else
		{
        	button.hoverSprite = "Button_Red01";
        	button.pressedSprite = "Button_Grey01";
		}
		
        button.target.spriteName = "Button_Purple01";
    }

    void OnClick()
    {
        if(base.animation["ButtonClickBounce01"])
		{
			base.animation.Play("ButtonClickBounce01");
		}
		
        // The order runs Normal to Hard to Easy and back to Normal. For example, with Hard on the
        // click passes 2 and selects Easy.
        if (m_hardModeOn)
        {
            SetDifficultyMode(2);
        }
        else if (m_easyModeOn)
        {
            SetDifficultyMode(0);
        }
        else
        {
            SetDifficultyMode(1);
        }
    }

    private void SetDifficultyMode(int mode)
    {
        if (mode == 1)
        {
            m_hardModeOn = true;
            m_easyModeOn = false;
            m_buttonText.text = "Hard";
            SettingsLoader.m_settingsLoader.m_difficulty = SettingsLoader.Difficulty.Hard;
            PlayerPrefs.SetInt("Difficulty", 1);
        }
        else if (mode == 2)
        {
            m_easyModeOn = true;
            m_hardModeOn = false;
            m_buttonText.text = "Easy";
            SettingsLoader.m_settingsLoader.m_difficulty = SettingsLoader.Difficulty.Easy;
            PlayerPrefs.SetInt("Difficulty", 2);
        }
        else
        {
            m_hardModeOn = false;
            m_easyModeOn = false;
            m_buttonText.text = "Normal";
            SettingsLoader.m_settingsLoader.m_difficulty = SettingsLoader.Difficulty.Normal;
            PlayerPrefs.SetInt("Difficulty", 0);
        }
        // Writes the preferences to disk right away, so the choice is kept even if the game stops
        // without a normal exit.
        PlayerPrefs.Save();
    }
}
