/*
 * Switches the main menu into Credits mode and replaces the options menu with the credits menu. It
 * does not check for a transition first.
 */
using UnityEngine;

public class OptionsCreditsButton : MonoBehaviour
{
    public GameObject m_optionsMenu;
    public GameObject m_creditsMenu;

    void OnClick()
    {
        MainMenu.m_mainMenu.menuMode = MainMenu.MenuMode.Credits;
        m_creditsMenu.SetActiveRecursively(true);
        m_optionsMenu.SetActiveRecursively(false);
    }
}
