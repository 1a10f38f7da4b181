/*
 * Toggles the colour-blind setting, saved as 0 or 1 under "ColorBlind", and passes it to
 * PuzzleManager and UIManager when the PuzzleManager instance exists. OnEnable restores the saved
 * state without playing the bounce, and OnClick plays the bounce and flips the state. The on state
 * shows purple sprites and the off state red, with hover and pressed sprites chosen per platform.
 * Update steps the bounce by real time while Time.timeScale is 0.
 */
using UnityEngine;

public class OptionsColorBlindButton : MonoBehaviour
{
    public UILabel m_buttonText;
    private bool m_colorBlindOn;

    private bool m_animPlaying;
    private float m_animTime;

    void OnEnable()
    {
        // A missing key reads as 0, so colour-blind mode starts off.
        if (PlayerPrefs.GetInt("ColorBlind") == 0)
        {
            SetColorBlindOffState();
        }
        else
        {
            SetColorBlindOnState();
        }

    }

    void OnClick()
    {
        if(base.animation["ButtonClickBounce02"])
		{
			base.animation.Play("ButtonClickBounce02");
            // Real-time stepping is armed only while time is frozen. At a normal time scale the
            // clip plays on its own.
            if (Time.timeScale == 0.0f)
            {
                m_animPlaying = true;
                m_animTime = Time.realtimeSinceStartup;
            }
		}
		
        if (!m_colorBlindOn)
        {
            SetColorBlindOnState();
        }
        else
        {
            SetColorBlindOffState();
        }
    }

    private void SetColorBlindOnState()
    {
        m_buttonText.text = "ColorBlind: On";
        UIImageButton button = transform.GetComponent<UIImageButton>();
        
		button.normalSprite = "Button_Purple01";
       	

		// On iOS the on state hovers purple and presses red. Other platforms hover red and press
		// grey.
		if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
		{
        	button.hoverSprite = "Button_Purple01";
        	button.pressedSprite = "Button_Red01";
		}
		else
		{
        	button.hoverSprite = "Button_Red01";
        	button.pressedSprite = "Button_Grey01";
		}
        button.target.spriteName = "Button_Purple01";
        m_colorBlindOn = true;
        // The preference is set but not saved here. OptionsMenu saves player prefs when it is
        // disabled.
        PlayerPrefs.SetInt("ColorBlind", 1);
        // UIManager is updated only when PuzzleManager exists. Otherwise only the preference
        // changes.
        if (PuzzleManager.m_puzzleManager != null)
        {
            PuzzleManager.m_puzzleManager.SetColorBlind(true);
            UIManager.m_UIManager.SetColorBlind(true);
        }        
    }

    private void SetColorBlindOffState()
    {
        m_buttonText.text = "ColorBlind: Off";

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
		
        m_colorBlindOn = false;
        PlayerPrefs.SetInt("ColorBlind", 0);
        if (PuzzleManager.m_puzzleManager != null)
        {
            PuzzleManager.m_puzzleManager.SetColorBlind(false);
            UIManager.m_UIManager.SetColorBlind(false);
        }
    }
	
	void Update()
    {
        if (m_animPlaying)
        {
            // Adds the real time since the last frame, for example 0.02 s, then holds the clip at
            // its length and stops it once it ends.
            float dt = Time.realtimeSinceStartup - m_animTime;
            
            base.animation["ButtonClickBounce02"].time += dt;
            m_animTime = Time.realtimeSinceStartup;
            if (base.animation["ButtonClickBounce02"].time >= base.animation["ButtonClickBounce02"].length)
            {
                base.animation["ButtonClickBounce02"].time = base.animation["ButtonClickBounce02"].length;
                base.animation.Stop();
                m_animPlaying = false;
            }
        }
    }
}
