/*
 * Closes the store and returns to the main menu, from a click or the Escape key, unless an iOS
 * purchase is in progress.
 */
using UnityEngine;

public class StoreBackButton : MonoBehaviour 
{	
	public GameObject 	m_mainMenu;
	public GameObject 	m_optionsMenu;
	public GameObject	m_backgroundPanel;
	
	void OnClick()
	{
		bool nope = false;
		
		if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS && StoreBuyButton.m_storeButton.m_purchaseInProcess)
		{
			nope = true;
		}
		
		if(!nope)
		{
			MainMenu.m_mainMenu.menuMode = MainMenu.MenuMode.MainMenu;
			m_mainMenu.SetActiveRecursively(true);
			
			m_optionsMenu.SetActiveRecursively(false);	

			if(m_backgroundPanel != null)
			{
				m_backgroundPanel.SetActiveRecursively(false);
			}
		}
	}
	
	void Update()
	{
		// Escape only acts while the menu is in Store mode.
		if( Input.GetKeyUp(KeyCode.Escape) && MainMenu.m_mainMenu.menuMode == MainMenu.MenuMode.Store)
		{
			OnClick();
		}
	}
}
