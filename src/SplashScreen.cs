/*
 * Runs the splash screen: it waits for a released touch or click, then fades both logos over one
 * second and loads the menu through a loading scene. Until then the two wizards are kept looping
 * on idle, while SummonAnim, HexAnim and ShowLogo play other clips and swap logos. On standalone
 * builds Awake applies the saved fullscreen choice and Start hides the cursor.
 */
using UnityEngine;

/// <summary>
/// The Starting screen for the game, with wizards on the left and right hand side.
/// Any input fades the logos out and goes through the loading screen to the main menu
/// </summary>
public class SplashScreen : MonoBehaviour {
	
	public GameObject 	m_torvovikLogo;
	public GameObject 	m_alleRixLogo;
	public GameObject	m_poofParticle;
	
	public GameObject 	m_transition;
	public Animation	m_wizard01;
	public Animation	m_wizard02;
	public AudioClip	m_audioSummon;
	
	public Texture2D	m_cursorIcon;
	
	public bool			m_isStandalone;
	
	private bool		m_transitionStarted;
	private float		m_transitionTimer = 0;
	
	void Awake()
	{
		//Cap our framerate
		Application.targetFrameRate = 60;
		
		//If we're playing on Standalone, start the game in fullscreen
		//if we've set it correctly
		if(m_isStandalone)
		{
			// A missing key is stored as 0 and keeps fullscreen; only a stored 1 turns it off
			// before the current resolution is reapplied.
			bool fullscreen = true;
			if(!PlayerPrefs.HasKey("Fullscreen"))
			{
				PlayerPrefs.SetInt("Fullscreen", 0);
				PlayerPrefs.Save();
			}
			else if(PlayerPrefs.GetInt("Fullscreen") == 1)
			{
				fullscreen = false;
			}
			
			Resolution resolution = Screen.currentResolution;
			
			Screen.SetResolution(resolution.width, resolution.height, fullscreen, resolution.refreshRate);
		}
	}
	
	void Start()
	{
		if(m_isStandalone)
		{
			Screen.showCursor = false;
		}
	}
	
	void Update () 
	{
		if(!m_transitionStarted)
		{
			InputManager.ThisTouch thisTouch = InputManager.m_inputManager.GetInput();
		
			if(thisTouch.touchPhase == InputManager.ThisTouch.Phase.Released)
			{
				// Setting the flag first makes further input ignored, so this branch runs once.
				m_transitionStarted = true;
				m_transition.SetActiveRecursively(true);
			}
		
			// Restarts idle whenever another clip, such as attack or hex, finishes.
			if(!m_wizard01.isPlaying)
			{
				m_wizard01.Play("idle");
			}
		
			if(!m_wizard02.isPlaying)
			{
				m_wizard02.Play("idle");
			}
		}
		
		else if(m_transitionStarted)
		{
			m_transitionTimer += Time.deltaTime;
			m_transitionTimer = Mathf.Clamp(m_transitionTimer, 0, 1.0f);
			
			// Alpha falls linearly: after 0.25 s it is 0.75, and the clamp makes it exactly 0 at
			// one second.
			float alpha = Mathf.Lerp(1, 0, m_transitionTimer/1.0f);
			
			if(m_torvovikLogo.active)
			{
				m_torvovikLogo.GetComponent<UISprite>().alpha = alpha;
			}
			
			if(m_alleRixLogo.active)
			{
				m_alleRixLogo.GetComponent<UISprite>().alpha = alpha;
			}
			
			if(alpha == 0)
			{
				// Clearing the flag keeps the fade branch from calling LoadLevel again.
				m_transitionStarted = false;
				LoadLevel();
			}
		}
	}
	
	public void SummonAnim()
	{
		m_wizard01.Play("attack");
		m_wizard02.Play("attack");
	}
	
	public void HexAnim()
	{
		m_wizard01.Play("hex");
		m_wizard02.Play("hex");
	}
	
	/// <summary>
	/// Every call spawns the poof and plays the sound; a value outside 0 to 2 changes no logo.
	/// </summary>
	public void ShowLogo(int numLogo)//0=first logo, 1 = second logo, 2 = neither
	{
		Instantiate(m_poofParticle, m_poofParticle.transform.position, m_poofParticle.transform.rotation);
		audio.PlayOneShot(m_audioSummon);
		
		if(numLogo == 0)
		{
			m_torvovikLogo.SetActiveRecursively(true);
		}
		
		else if(numLogo == 1)
		{
			m_torvovikLogo.SetActiveRecursively(false);
			m_alleRixLogo.SetActiveRecursively(true);
		}
		
		else if(numLogo == 2)
		{
			m_torvovikLogo.SetActiveRecursively(false);
			m_alleRixLogo.SetActiveRecursively(false);
		}
	}
	
	public void LoadLevel()
	{
		// The target scene name is stored on SettingsLoader before the matching loading scene
		// loads; standalone builds use the _PC scenes.
		if(!m_isStandalone)
		{
			SettingsLoader.m_settingsLoader.m_levelToLoad = "MainMenu01";
			Application.LoadLevel("LoadingScene01");
		}
		else
		{
			SettingsLoader.m_settingsLoader.m_levelToLoad = "MainMenu01_PC";
			Application.LoadLevel("LoadingScene01_PC");
		}
	}
}
