/*
 * Tutorial advance button with three states. Wait shows an unclickable purple "Wait" button. Next
 * makes it clickable as "Next" and passes each click to TutorialManager. Disabled hides the button
 * object. The static m_interactionButton points to the last instance woken, so other code can call
 * ChangeState on it. Update moves the click bounce forward by real time while Time.timeScale is 0,
 * so the bounce still plays during a pause.
 */
using UnityEngine;

public class InteractionButton : MonoBehaviour
{
    public static InteractionButton m_interactionButton;
    public UILabel m_label;

    public GameObject m_buttonOBJ;

    /// <summary>
    /// Defaults to Wait, the first enum value, so the Disabled check in the first ChangeState call
    /// does not fire.
    /// </summary>
    private ButtonState m_buttonState;
    private UIImageButton m_thisButton;

    private bool m_animPlaying;
    private float m_animTime;

    public enum ButtonState
    {
        Wait, Next, Disabled
    }

    void Awake()
    {
        m_interactionButton = this;
        // Cached because ChangeState restyles the sprites on every state change.
        m_thisButton = transform.GetComponent<UIImageButton>();
        ChangeState(ButtonState.Wait);
        
    }

    void OnClick()
    {
        // Only the Next state reacts to clicks. Wait and Disabled also switch the collider off.
        if (m_buttonState == ButtonState.Next)
        {
			if(base.animation != null && base.animation["ButtonClickBounce02"])
			{
				base.animation.Play("ButtonClickBounce02");
				// The flag and timestamp let Update advance the clip by hand when time is frozen.
				m_animPlaying = true;
                m_animTime = Time.realtimeSinceStartup;
			}
			
            TutorialManager.m_gameManager.ButtonClicked();
        }
    }

    void Update()
    {
        if (m_animPlaying)
        {
            if (base.animation.isPlaying)
            {
                // An Animation follows scaled time, so with timeScale 0 the real time since the
                // last frame is added by hand. For example, 0.016 s between frames moves the clip
                // 0.016 s.
                if (Time.timeScale == 0.0f)
                {
                    float dt = Time.realtimeSinceStartup - m_animTime;
                    base.animation["ButtonClickBounce02"].time += dt;
                }
                // The timestamp is refreshed every frame, even while time runs, so a later pause
                // does not add a large gap all at once.
                m_animTime = Time.realtimeSinceStartup;
            }
            else if (!base.animation.isPlaying && m_animPlaying)
            {
                // Stops tracking once the clip has finished.
                m_animPlaying = false;
            }
        }
    }

    public void ChangeState(ButtonState newState)
    {
        // Leaving Disabled first reactivates the button object that this state hid. The check
        // reads the old state, so it must come before the assignment.
        if (m_buttonState == ButtonState.Disabled)
        {
            m_buttonOBJ.SetActiveRecursively(true);
        }    

        m_buttonState = newState;

        if (newState == ButtonState.Wait)
        {
            // With the collider off, the button cannot be clicked while waiting.
            collider.enabled = false;
            m_label.text = "Wait";
            m_thisButton.normalSprite = "Button_Purple01";
            m_thisButton.hoverSprite = "Button_Purple01";
            m_thisButton.pressedSprite = "Button_Purple01";
            m_thisButton.target.spriteName = "Button_Purple01";
        }
        else if (newState == ButtonState.Next)
        {
            collider.enabled = true;
            m_label.text = "Next";

			// On iOS hover matches normal and pressing shows purple. Other platforms hover purple
			// and press grey.
			if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
			{
	            m_thisButton.normalSprite = "Button_Red01";
	            m_thisButton.hoverSprite = "Button_Red01";
	            m_thisButton.pressedSprite = "Button_Purple01";
	            m_thisButton.target.spriteName = "Button_Red01";
			}
			else
			{
	            m_thisButton.normalSprite = "Button_Red01";
	            m_thisButton.hoverSprite = "Button_Purple01";
	            m_thisButton.pressedSprite = "Button_Grey01";
	            m_thisButton.target.spriteName = "Button_Red01";
			}
        }
        else if (newState == ButtonState.Disabled)
        {
            collider.enabled = false;
            // Hides the whole button object and clears the label text.
            m_buttonOBJ.SetActiveRecursively(false);
            m_label.text = "";
        }
    }
}
