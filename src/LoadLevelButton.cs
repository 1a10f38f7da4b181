/*
 * Menu button that starts a transition to m_levelToLoad. Before that it can save stats, save the
 * game or clear the saved game. With m_requireConfirm set, the first click only changes the label
 * to "Confirm" and resets the buttons listed in m_resetButtons, and a second click does the load.
 * OnEnable greys the button out in cases where saving is refused, and OnDisable cancels any
 * pending confirmation. Update steps the click bounce by real time while the game is paused.
 */
using UnityEngine;

public class LoadLevelButton : MonoBehaviour
{
    public int m_levelToLoad;
    public bool m_requireConfirm;
    public bool m_saveGameStats;
    public bool m_saveGame;
    public bool m_clearSaveGame;
    public UILabel m_label;
    public LoadLevelButton[] m_resetButtons;
    /// <summary>
    /// Keeps the label's original text so DisableConfirm can restore it. It is captured only when
    /// confirmation is required.
    /// </summary>
    private string m_text = "null";
    private bool m_didConfirm;
    private bool m_animPlaying;
	private bool m_isDisabled;
    private float m_animTime;

    void Awake()
    {
        if (m_requireConfirm)
        {
            m_text = m_label.text;
        }
    }

    void OnClick()
    {
        // The action runs when no confirmation is needed, or after an earlier click has armed the
        // confirmation.
        if (!m_requireConfirm || m_didConfirm == true)
        {
            // Ignored during a menu transition or after OnEnable has disabled the button.
            if (!MenuManager.m_menuManager.inTransition && !m_isDisabled)
            {
                if(base.animation != null && base.animation["ButtonClickBounce03"])
				{
					base.animation.Play("ButtonClickBounce03");
                    // The real-time stepping in Update is armed only when time is frozen. At a
                    // normal time scale the clip plays on its own.
                    if (Time.timeScale == 0.0f)
                    {
                        m_animPlaying = true;
                        m_animTime = Time.realtimeSinceStartup;
                    }
				}
				
                // The saving steps run before the transition starts. If both m_saveGame and
                // m_clearSaveGame are set, the game is saved first and then cleared.
                if (m_saveGameStats)
                    GameStats.SaveStats();

                if (m_saveGame)
                {
                    Debug.Log("Saving");
                    new DHSave.GameState().saveState();
                }

                if (m_clearSaveGame)
                {
                    Debug.Log("Clearing Save");
                    new DHSave.GameState().clearState();
                }

                // Once the intro has played, a request for level 6 goes to level 2 instead. The
                // field itself is overwritten, so later clicks keep the change.
                if(m_levelToLoad == 6 && PlayerPrefs.GetInt("IntroPlayed") == 1)
                {
                    m_levelToLoad = 2;
                }

                MenuManager.m_menuManager.StartOutroTransition(m_levelToLoad);
            }
        }
        else if (m_requireConfirm && m_didConfirm == false && !m_isDisabled)
		{
            // A first click on a confirm button plays the bounce and arms the confirmation. A
            // disabled button does nothing.
            if(base.animation != null && base.animation["ButtonClickBounce03"])
			{
				base.animation.Play("ButtonClickBounce03");
                if (Time.timeScale == 0.0f)
                {
                    m_animPlaying = true;
                    m_animTime = Time.realtimeSinceStartup;
                }
			}
            EnableConfirm();
        }
    }
	
	private void EnableConfirm()
	{
        m_didConfirm = true; 
		m_label.text = "Confirm";

        UIImageButton button = transform.GetComponent<UIImageButton>();

        button.normalSprite = "Button_Purple01";
        button.hoverSprite = "Button_Purple01";
        button.target.spriteName = "Button_Purple01";

        // Each listed button with a pending Confirm goes back to its original label and red
        // sprites.
        foreach (LoadLevelButton resetButton in m_resetButtons)
        {
            resetButton.DisableConfirm();
        }
	}

    public void DisableConfirm()
    {
        // Acts only when a confirmation is pending, so an idle button is left as it is.
        if (m_didConfirm == true)
        {
            m_didConfirm = false;
            m_label.text = m_text;
            UIImageButton button = transform.GetComponent<UIImageButton>();
            button.normalSprite = "Button_Red01";
            button.hoverSprite = "Button_Red01";
            button.target.spriteName = "Button_Red01";
        }
    }
	
	void Update()
	{
        if (m_animPlaying)
        {
            // Adds the real time since the last frame. When the clip reaches its length it is held
            // there and stopped.
            float dt = Time.realtimeSinceStartup - m_animTime;
            
            base.animation["ButtonClickBounce03"].time += dt;
            m_animTime = Time.realtimeSinceStartup;
            if (base.animation["ButtonClickBounce03"].time >= base.animation["ButtonClickBounce03"].length)
            {
                base.animation["ButtonClickBounce03"].time = base.animation["ButtonClickBounce03"].length;
                base.animation.Stop();
                m_animPlaying = false;
            }
        }
	}
	
	void OnEnable()
	{
		// Save buttons are disabled in Endless difficulty. They are also disabled at encounter 23
		// when the puzzle is in the NoTokens state with no current special. Nothing here sets
		// m_isDisabled back to false.
		if((SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless && m_saveGame) ||
            (m_saveGame && PuzzleManager.m_puzzleManager.encounterNum == 23 && PuzzleManager.m_puzzleManager.m_puzzleState == PuzzleManager.PuzzleState.NoTokens && PuzzleManager.m_puzzleManager.currentSpecial == null))
		{
			m_isDisabled = true;
			m_label.text = "Disabled";
			m_label.color = Color.gray;
			
			UIImageButton button = transform.GetComponent<UIImageButton>();
			
			button.normalSprite = "Button_Grey01";
			button.hoverSprite = "Button_Grey01";
			button.target.spriteName = "Button_Grey01";
		}
	}
	
	void OnDisable()
	{
		// Leaving the menu cancels a pending confirmation, so the next visit starts again from the
		// first click.
		DisableConfirm();
	}
}
