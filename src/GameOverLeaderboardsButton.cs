/*
 * Game-over button that opens the leaderboard for a signed-in user and otherwise starts
 * authentication. It looks grey while no user is signed in. The static m_gameOverLeaderboards
 * holds the last instance that ran Awake, and the authentication callback acts on that instance.
 * On success the callback enables the button, shows the achievement banner and reports the menu
 * score unless it is -1. On failure it greys the button out.
 */
using UnityEngine;

public class GameOverLeaderboardsButton : MonoBehaviour
{
    public static GameOverLeaderboardsButton m_gameOverLeaderboards;
    public UILabel m_buttonText;
	
	/// <summary>
	/// Records whether Enable or Disable ran last, so the callback restyles only when the state
	/// changes.
	/// </summary>
	bool m_isEnabled = false;
	Color m_mainColor;

    void Awake()
    {
        m_gameOverLeaderboards = this;
		// The colour is captured before Disable can set the text to gray, so Enable can restore it
		// later.
		m_mainColor = m_buttonText.color;
    }

    void OnClick()
    {
        // Clicks during a menu transition are ignored.
        if (!MenuManager.m_menuManager.inTransition)
        {
		    if (DalreDor.Instance.IsUserAuthenticated())
		    {
                // The bounce plays only when an Animation component exists and has this clip.
                if(base.animation != null && base.animation["ButtonClickBounce03"])
                {
			        base.animation.Play("ButtonClickBounce03");
                }
			    DalreDor.Instance.ShowLeaderboardUI();
		    }
		    else
		    {
			    DalreDor.Instance.AuthenticateUser(HandleAuthenticated);
		    }
        }
    }
	
	void OnEnable()
	{
		if(!DalreDor.Instance.IsUserAuthenticated())
		{
			Disable();
		}
		else
		{
			Enable();
		}
	}

	public void Disable()
	{
		m_isEnabled = false;
		m_buttonText.color = Color.gray;
		
		UIImageButton button = transform.GetComponent<UIImageButton>();
		
		button.normalSprite = "Button_Grey01";
		button.hoverSprite = "Button_Grey01";
		button.target.spriteName = "Button_Grey01";
	}

	public void Enable()
	{
		m_isEnabled = true;
		m_buttonText.color = m_mainColor;
		
		UIImageButton button = transform.GetComponent<UIImageButton>();
		
		button.normalSprite = "Button_Red01";
		button.hoverSprite = "Button_Purple01";
		button.target.spriteName = "Button_Red01";
	}

	private void HandleAuthenticated(bool success)
	{
		if(success && m_gameOverLeaderboards != null)
		{
			Debug.Log("successfully authenticated");
			DalreDor.Instance.ShowDefaultAchievementCompletionBanner(true);
			
			if(!m_gameOverLeaderboards.m_isEnabled)
				m_gameOverLeaderboards.Enable();
			
			// Reporting is skipped when the menu score is -1.
			if(MenuManager.m_menuManager.score != -1)
				GameManager.m_gameManager.ReportScore(MenuManager.m_menuManager.score);
		}
		else if(!success && m_gameOverLeaderboards != null && m_gameOverLeaderboards.m_isEnabled)
		{
			// A failed attempt greys the button only if it was enabled. A failure while it is
			// already grey changes nothing.
			m_gameOverLeaderboards.Disable();
		}
	}
}
