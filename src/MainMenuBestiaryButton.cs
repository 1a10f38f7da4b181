/*
 * Outside a transition, puts the main menu into Bestiary mode, shows the optional background panel
 * and the bestiary menu, and hides the main menu.
 */
using UnityEngine;

public class MainMenuBestiaryButton : MonoBehaviour
{
    public GameObject m_mainMenu;
    public GameObject m_bestiaryMenu;
    public GameObject m_backgroundPanel;

    void OnClick()
    {
        if (!MainMenu.m_mainMenu.inTransition)
        {
            MainMenu.m_mainMenu.menuMode = MainMenu.MenuMode.Bestiary;

            // The panel may be left unassigned, in which case it is skipped.
            if (m_backgroundPanel != null)
            {
                m_backgroundPanel.SetActiveRecursively(true);
            }
            m_mainMenu.SetActiveRecursively(false);
            m_bestiaryMenu.SetActiveRecursively(true);
        }
    }
}
