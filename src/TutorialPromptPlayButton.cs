/*
 * Bounces if the clip exists, turns its hover, pressed and shown sprites red, and asks the prompt
 * to load the game; the prompt's transition flag then blocks further clicks.
 */
using UnityEngine;

public class TutorialPromptPlayButton : MonoBehaviour 
{
	void OnClick()
	{
		if(!TutorialPromptMenu.m_tutorialPrompt.inTransition) 
		{
			if(animation["ButtonClickBounce04"])
			{
				animation.Play("ButtonClickBounce04");
			}	
			
			UIImageButton 			imageButton = base.transform.GetComponent<UIImageButton>();
			imageButton.hoverSprite = "Button_Red01";
	        imageButton.pressedSprite = "Button_Red01";
	        imageButton.target.spriteName = "Button_Red01";
		
			TutorialPromptMenu.m_tutorialPrompt.PlayButtonClicked();
		}
	}
}
