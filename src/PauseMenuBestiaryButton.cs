/*
 * Switches the pause menu to the bestiary: records it on GameManager, hides the main panel and
 * shows an optional background.
 */
using UnityEngine;

public class PauseMenuBestiaryButton : MonoBehaviour 
{
	public GameObject 	m_mainMenu;
	public GameObject 	m_bestiaryMenu;
	public GameObject	m_backgroundPanel;
	
	void OnClick()
	{
		if(m_backgroundPanel != null)
		{
			m_backgroundPanel.SetActiveRecursively(true);
		}
		GameManager.m_gameManager.pauseMenu = GameManager.PauseMenu.Bestiary;
		
		m_mainMenu.SetActiveRecursively(false);
		
		m_bestiaryMenu.SetActiveRecursively(true);
	}
}
