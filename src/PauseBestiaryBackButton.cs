/*
 * Returns from the bestiary opened in the pause menu to the pause menu itself, and Escape does the
 * same while the pause sub-menu is Bestiary.
 */
using UnityEngine;

public class PauseBestiaryBackButton : MonoBehaviour {
    public GameObject m_mainMenu;
    public GameObject m_bestiaryMenu;
    public GameObject m_backgroundPanel;

    void OnClick()
    {
        GameManager.m_gameManager.pauseMenu = GameManager.PauseMenu.Pause;
        m_mainMenu.SetActiveRecursively(true);
        m_bestiaryMenu.SetActiveRecursively(false);

        if(m_backgroundPanel != null)
        {
            m_backgroundPanel.SetActiveRecursively(false);
        }
    }

    void Update()
    {
        if(Input.GetKeyUp(KeyCode.Escape) && GameManager.m_gameManager.pauseMenu == GameManager.PauseMenu.Bestiary)
        {
            OnClick();
        }
    }
}
