/*
 * Labels the main menu play button Resume or Play by whether a saved game exists, and forwards
 * clicks to MainMenu.
 */
using UnityEngine;

public class PlayButton : MonoBehaviour 
{
	public GameObject 	m_mainMenuObject;
	public UILabel		m_buttonText;
	
	private MainMenu	m_mainMenu;

	private DHSave.GameState			m_saveState;
	
	void Awake () 
	{
		// The MainMenu is only found when the object is assigned in the inspector.
		if(m_mainMenuObject)
		{
			m_mainMenu = m_mainMenuObject.GetComponent<MainMenu>();
		}	
	}
	void OnEnable()
	{
		// The save state is made once and re-checked on every enable.
		if(m_saveState == null)
		{
			m_saveState = new DHSave.GameState();
		}
		
		if(m_saveState.saveStateExists())
		{
			m_buttonText.text = "Resume";
		}
		
		else
		{
			m_buttonText.text = "Play";
		}
	}
	
	
	void OnClick()
	{
		if(!MainMenu.m_mainMenu.inTransition) 
		{
			if(animation["ButtonClickBounce01"])
			{
				animation.Play("ButtonClickBounce01");
			}
			
			m_mainMenu.PlayButtonClicked();
		}
	}
}
