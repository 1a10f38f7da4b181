/*
 * On a click, or on Escape while the shared menu mode is Credits, sets that mode to Options and
 * swaps which menu objects are active.
 */
using UnityEngine;

public class CreditsBackButton : MonoBehaviour {
	public GameObject m_mainMenu;
	public GameObject m_optionsMenu;
	public GameObject m_backgroundPanel;
	
	void OnClick () {
		MainMenu.m_mainMenu.menuMode = MainMenu.MenuMode.Options;
		m_mainMenu.SetActiveRecursively(true);
		m_optionsMenu.SetActiveRecursively(false);
		
		// The panel is optional, so a missing one is skipped.
		if (m_backgroundPanel != null) {
			m_backgroundPanel.SetActiveRecursively (false);	
		}
	}
	
	void Update() {
		// credits menu navigation
		if(Input.GetKeyUp(KeyCode.Escape) && MainMenu.m_mainMenu.menuMode == MainMenu.MenuMode.Credits) {
			OnClick();
		}
	}
}
