/*
 * Starts an endless game from the main menu: a click outside a menu transition plays the bounce
 * clip, sets the difficulty to Endless, then hands off to MainMenu.PlayButtonClicked.
 */
using UnityEngine;

public class EndlessButton : MonoBehaviour
{
    DHSave.GameState m_saveState;

    public UILabel m_buttonText;
	public GameObject m_mainMenuObject;

    MainMenu m_mainMenu;

	void Awake()
	{
		if(m_mainMenuObject)
		{
			m_mainMenu = m_mainMenuObject.GetComponent<MainMenu>();
		}
	}

    void OnEnable() {
    }

	void OnClick()
	{
		// Checks the static MainMenu instance, but the click goes to the MainMenu found on
		// m_mainMenuObject in Awake.
		if(!MainMenu.m_mainMenu.inTransition)
		{
            if (animation["ButtonClickBounce01"])
            {
                animation.Play("ButtonClickBounce01");
            }

            SettingsLoader.m_settingsLoader.m_difficulty = SettingsLoader.Difficulty.Endless;
			m_mainMenu.PlayButtonClicked();
		}
	}
}
