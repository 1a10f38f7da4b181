/*
 * Outside a transition, puts the main menu into Store mode, shows the background panel and the
 * store menu, and hides the main menu. There is no null check on the panel here.
 */
using UnityEngine;

public class MainMenuStoreButton : MonoBehaviour
{
    public GameObject m_mainMenu;
    public GameObject m_storeMenu;
    public GameObject m_backgroundPanel;

    void OnClick()
    {
        if (!MainMenu.m_mainMenu.inTransition)
        {
            MainMenu.m_mainMenu.menuMode = MainMenu.MenuMode.Store;

            m_backgroundPanel.SetActiveRecursively(true);
            m_mainMenu.SetActiveRecursively(false);
            m_storeMenu.SetActiveRecursively(true);
        }
    }
}
