/*
 * Returns the game or tutorial manager to the state it had before pausing; only the non-tutorial
 * path waits for the menu transition.
 */
using UnityEngine;

public class ResumeGameplayButton : MonoBehaviour 
{
	public bool 		m_isTutorial;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	void OnClick () 
	{
		if(!m_isTutorial && !MenuManager.m_menuManager.inTransition)
		{
			GameManager.m_gameManager.ChangeGameState(GameManager.m_gameManager.m_prePauseState);
		}
		
		else if(m_isTutorial)
		{
			TutorialManager.m_gameManager.ChangeGameState(TutorialManager.m_gameManager.m_prePauseState);
		}
	}
}
