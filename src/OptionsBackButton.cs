/*
 * Returns from the options menu to the main menu on a click, or on Escape while the main menu is
 * in Options mode. The mode reset and the background panel are both optional, so it also works
 * without a MainMenu instance or a panel.
 */
using UnityEngine;

public class OptionsBackButton : MonoBehaviour
{
    public GameObject m_mainMenu;
    public GameObject m_optionsMenu;
    public GameObject m_backgroundPanel;

    void OnClick()
    {
        if (MainMenu.m_mainMenu != null)
        {
            MainMenu.m_mainMenu.menuMode = MainMenu.MenuMode.MainMenu;
        }
        m_mainMenu.SetActiveRecursively(true);
        m_optionsMenu.SetActiveRecursively(false);

        if (m_backgroundPanel != null)
        {
            m_backgroundPanel.SetActiveRecursively(false);
        }
    }

    void Update()
    {
        // Escape counts only in Options mode, so it does not fire from other menu modes. OnClick
        // itself has no such check.
        if (Input.GetKeyUp(KeyCode.Escape) && MainMenu.m_mainMenu != null && MainMenu.m_mainMenu.menuMode == MainMenu.MenuMode.Options)
        {
            OnClick();
        }
    }
}
