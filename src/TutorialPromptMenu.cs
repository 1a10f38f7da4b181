using UnityEngine;

/// <summary>
/// A prompt that asks if you've played the last tutorial, giving you the option to load the game or the tutorial.
/// </summary>
public class TutorialPromptMenu : MonoBehaviour 
{
	public static TutorialPromptMenu	m_tutorialPrompt;

	private bool 			m_inTransition;
	
	/// <summary>
	/// 99 means no choice yet; the other codes are 2 for the game, 3 for the tutorial, 6 for the
	/// intro video and 1 for the main menu.
	/// </summary>
	private int				m_levelToLoad = 99;
	
	//Properties
	public bool inTransition
	{
		get{return m_inTransition;}
	}

	void Awake()
	{
		m_tutorialPrompt = this;
		Screen.showCursor = true;
	}
	
	public void PlayButtonClicked()
	{
		if(!m_inTransition)
		{
			m_inTransition = true;
			
			// The intro video is played first if it has never been watched.
			if(PlayerPrefs.GetInt("IntroPlayed") == 0)
			{
				m_levelToLoad = 6;
			}
			else
			{
				m_levelToLoad = 2;
			}
			
	        animation.Play("TutorialPrompt_Outro");
		}
	}
	
	public void TutorialButtonClicked()
	{
		if(!m_inTransition) 
		{
			//Start out transition
			m_inTransition = true;
			
			m_levelToLoad = 3;
	        animation.Play("TutorialPrompt_Outro");
		}
	}
	
	//called in animation
	public void AnimEvent_LoadLevel()
	{
		if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
		{
			if(m_levelToLoad != 99)
			{
				switch(m_levelToLoad)
				{
					case 1:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "MainMenu01";//Main menu doesn't exist and we're using the store on startup
						break;
						
					case 2:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "GameScene01";
						break;
						
					case 3:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "TutorialScene01";
						break;
						
					case 6:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "IntroVideo";						
						break;
					
					default:
						break;
						
				}
						
				Application.LoadLevel("LoadingScene01");
			}
			else
			{
				Debug.Log("no level set to load");
			}
		}
		
		else if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
		{
			if(m_levelToLoad != 99)
			{
				switch(m_levelToLoad)
				{
					case 1:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "MainMenu01_PC";//Main menu doesn't exist and we're using the store on startup
						break;
						
					case 2:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "GameScene01_PC";
						break;
						
					case 3:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "TutorialScene01_PC";
						break;
						
					case 6:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "IntroVideo_PC";
						break;
					
					default:
						break;
						
				}
						
				Application.LoadLevel("LoadingScene01_PC");
			}
			else
			{
				Debug.Log("no level set to load");
			}
		}
	}
}
