/*
 * Main-menu button that opens the leaderboard for a signed-in user and otherwise asks for
 * authentication. It looks grey until a user is signed in. OnEnable chooses the look from the
 * current sign-in state, and a successful authentication callback enables the button.
 */
using UnityEngine;

public class MainMenuLeaderboardsButton : MonoBehaviour
{
	public static MainMenuLeaderboardsButton m_leaderboardsButton;
	
	public UILabel m_buttonText;
	
	bool m_isEnabled = false;
	Color m_mainColor;

	void Awake()
	{
		m_leaderboardsButton = this;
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
		if (!MainMenu.m_mainMenu.inTransition)
		{
			if(DalreDor.Instance.IsUserAuthenticated())
			{
				// Standalone builds use the ButtonClickBounce02 clip and every other platform uses
				// ButtonClickBounce01. This local name hides the inherited animation property, so
				// the component is reached through base.animation.
				string animation = "ButtonClickBounce01";
				
				if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
				{
					animation = "ButtonClickBounce02";
				}
				
				if(base.animation[animation])
				{
					base.animation.Play(animation);
				}
				
				DalreDor.Instance.ShowLeaderboardUI();
			}
			else
			{
				DalreDor.Instance.AuthenticateUser(HandleAuthenticated);
			}
		}
	}

	public void HandleAuthenticated(bool success)
	{
		// Only a success changes anything. A failed sign-in keeps the current look.
		if(success && m_leaderboardsButton != null)
		{
			Enable();
		}
	}

	/// <summary>
	/// Every sprite state turns grey. OnClick does not read m_isEnabled, so clicking the grey
	/// button still starts authentication.
	/// </summary>
	public void Disable()
	{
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
