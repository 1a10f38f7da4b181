/*
 * Bounces and forwards clicks to the main menu's tutorial handler unless it is mid-transition.
 */
using UnityEngine;

public class OptionsTutorialButton : MonoBehaviour 
{	
	void OnClick()
	{
		if(!MainMenu.m_mainMenu.inTransition) 
		{
			if(animation["ButtonClickBounce01"])
			{
				animation.Play("ButtonClickBounce01");
			}
			
			MainMenu.m_mainMenu.TutorialButtonClicked();
		}
	}
}
