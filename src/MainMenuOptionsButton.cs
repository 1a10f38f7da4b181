/*
 * Opens the options menu and hides the main menu. When a MainMenu instance exists, it first checks
 * for a transition, sets Options mode and shows the background panel.
 */
using UnityEngine;

public class MainMenuOptionsButton : MonoBehaviour
{
    public GameObject m_mainMenu;
    public GameObject m_optionsMenu;
    public GameObject m_backgroundPanel;

    void OnClick()
    {
        // Without a MainMenu instance there is no mode or transition to check. The menus swap at
        // once and the background panel is not touched.
        if (MainMenu.m_mainMenu != null)
        {
            if (!MainMenu.m_mainMenu.inTransition)
            {
                MainMenu.m_mainMenu.menuMode = MainMenu.MenuMode.Options;

                m_backgroundPanel.SetActiveRecursively(true);

                m_optionsMenu.SetActiveRecursively(true);
                m_mainMenu.SetActiveRecursively(false);
            }
        }
        else
        {
            m_optionsMenu.SetActiveRecursively(true);
            m_mainMenu.SetActiveRecursively(false);
        }
    }
}
