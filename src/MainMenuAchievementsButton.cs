/*
 * Main-menu button that opens the achievements UI for a signed-in user and otherwise asks for
 * authentication. It looks grey until a user is signed in. OnEnable picks the enabled or disabled
 * look from the current sign-in state. The authentication callback enables the button only on
 * success and leaves it unchanged on failure.
 */
using UnityEngine;

public class MainMenuAchievementsButton : MonoBehaviour
{
	public static MainMenuAchievementsButton m_achievementsButton;
	
	public UILabel m_buttonText;
	
	bool m_isEnabled = false;
	Color m_mainColor;

	void Awake()
	{
		m_achievementsButton = this;
		// Stored before Disable can set gray, so Enable can restore the original colour.
		m_mainColor = m_buttonText.color;
	}
	
	void OnEnable()
	{
		if(DalreDor.Instance.IsUserAuthenticated())
			Enable();
		else
			Disable();
	}

	void OnClick()
	{
		// Clicks during a main-menu transition are ignored.
		if (!MainMenu.m_mainMenu.inTransition)
		{
			if(DalreDor.Instance.IsUserAuthenticated())
			{
				if(base.animation["ButtonClickBounce02"])
				{
					base.animation.Play("ButtonClickBounce02");
				}
				
				DalreDor.Instance.ShowAchievementsUI();
			}
			else
			{
				DalreDor.Instance.AuthenticateUser(HandleAuthenticated);
			}
		}
	}

	public void HandleAuthenticated(bool success)
	{
		// The check uses the static instance, but Enable restyles this one.
		if(success && m_achievementsButton != null)
		{
			Enable();
		}
	}

	public void Disable()
	{
		// Every sprite state turns grey. OnClick does not read m_isEnabled, so clicking the grey
		// button still starts authentication.
		m_isEnabled = false;
		m_buttonText.color = Color.gray;
		
		UIImageButton button = transform.GetComponent<UIImageButton>();
		
		button.normalSprite = "Button_Grey01";
		button.hoverSprite = "Button_Grey01";
		button.pressedSprite = "Button_Grey01";
		button.target.spriteName = "Button_Grey01";
	}

	public void Enable()
	{
		m_isEnabled = true;
		m_buttonText.color = m_mainColor;
		
		UIImageButton button = transform.GetComponent<UIImageButton>();
		
		
		// On iOS hover matches normal and pressing shows purple. Other platforms hover purple and
		// press grey.
		if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
		{
			button.normalSprite = "Button_Red01";
			button.hoverSprite = "Button_Red01";
			button.pressedSprite = "Button_Purple01";
			button.target.spriteName = "Button_Red01";
		}
		else
		{
			button.normalSprite = "Button_Red01";
			button.hoverSprite = "Button_Purple01";
			button.pressedSprite = "Button_Grey01";
			button.target.spriteName = "Button_Red01";
		}		
	}


}
