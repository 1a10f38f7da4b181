/*
 * Leaves the bestiary for the main menu: it sets the menu mode, shows the main menu and hides the
 * bestiary and its optional background.
 */
using UnityEngine;

public class BestiaryBackButton : MonoBehaviour {
    public GameObject m_mainMenu;
    public GameObject m_bestiaryMenu;
    public GameObject m_backgroundPanel;

    void OnClick() {
        MainMenu.m_mainMenu.menuMode = MainMenu.MenuMode.MainMenu;
        m_mainMenu.SetActiveRecursively(true);
        m_bestiaryMenu.SetActiveRecursively(false);

        if(m_backgroundPanel != null) {
            m_backgroundPanel.SetActiveRecursively(false);
        }
    }

    void Update() {
        // Escape works only while the menu mode is Bestiary, so the key is ignored on other
        // screens.
        if(Input.GetKeyUp(KeyCode.Escape) && MainMenu.m_mainMenu.menuMode == MainMenu.MenuMode.Bestiary) {
            OnClick();
        }
    }
}
