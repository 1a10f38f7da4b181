using UnityEngine;

///<summary> A script for setting the volume for the middle section in the main menu </summary>
public class VolumeSlider : MonoBehaviour 
{
	/// <summary>
	/// The audiosource that should have it's volume changed. Needed for the Music slider and SFX slider
	/// </summary>
	public AudioSource []	m_audioSources;
	
	/// <summary>
	/// 0 is Master, 1 is Music, 2 is SFX; any other value makes every handler do nothing.
	/// </summary>
	public int	m_volumeType;
	
	/// <summary>
	/// The slider on this object, taken in Awake.
	/// </summary>
	private UISlider	m_volumeSlider;
	
	private float		m_currentVolume;

	// Use this for initialization
	void Awake () 
	{
		//UISliders have an update function for controls, storing it here to be used
		m_volumeSlider = (UISlider)GetComponent("UISlider");
		
	}
	
	/// <summary>
	/// The slider is reloaded from the settings each time the panel opens, so it shows values
	/// changed somewhere else.
	/// </summary>
	void OnEnable()
	{
		if(m_volumeSlider != null)
		{
			if(m_volumeType == 0)
			{
				m_currentVolume = SettingsLoader.m_settingsLoader.m_masterVolume;
				m_volumeSlider.sliderValue = m_currentVolume;
			}
			
			else if(m_volumeType == 1)
			{
				m_currentVolume = SettingsLoader.m_settingsLoader.m_musicVolume;
				m_volumeSlider.sliderValue = m_currentVolume;
			}
			
			else if(m_volumeType == 2)
			{
				m_currentVolume = SettingsLoader.m_settingsLoader.m_SFXVolume;
				m_volumeSlider.sliderValue = m_currentVolume;
			}
		}
	}
	
	/// <summary>
	/// PlayerPrefs is written only here, so a change made while the panel is open is saved only
	/// when it closes.
	/// </summary>
	void OnDisable()
	{
		//Whenever we open the menu, the Options mode will be closed
		//We save the volume options then
	
		if(m_volumeType == 0)
		{
			PlayerPrefs.SetFloat("Volume", m_currentVolume);
		}
		
		else if(m_volumeType == 1)
		{
			PlayerPrefs.SetFloat("MusicVolume", m_currentVolume);
		}
		
		else if(m_volumeType == 2)
		{
			PlayerPrefs.SetFloat("SFXVolume", m_currentVolume);
		}
	}
	
	public void OnSliderChange(float newValue)
	{
		
		//So the slider doesn't go all the way down to zero
		if(newValue < 0.001f)
		{
			// Volume is floored at 0.001, so a setting of exactly zero is never stored.
			newValue = 0.001f;
		}
		// Equal values are skipped, which also stops the sliderValue set in OnEnable from sending
		// the same value back out.
		if(newValue != m_currentVolume)
		{
			m_currentVolume = newValue;
			
			if(m_volumeType == 0)
			{
				SettingsLoader.m_settingsLoader.m_masterVolume = m_currentVolume;
				// Master volume goes straight to the global listener; music and SFX go through a
				// manager instead.
				AudioListener.volume = m_currentVolume;
			}
			
			else if(m_volumeType == 1)
			{
				SettingsLoader.m_settingsLoader.m_musicVolume = m_currentVolume;
				
				//Only one set of managers will be active at one time
				if(AudioManager.m_audioManager != null)
				{
					AudioManager.m_audioManager.SetMusicVolume(m_currentVolume);
				}
				
				else if(MainMenu.m_mainMenu != null)
				{
					MainMenu.m_mainMenu.SetMusicVolume(m_currentVolume);
				}			
			}
			
			else if(m_volumeType == 2)
			{
				SettingsLoader.m_settingsLoader.m_SFXVolume = m_currentVolume;
				
				//Only one set of managers will be active at one time
				if(AudioManager.m_audioManager != null)
				{
					AudioManager.m_audioManager.SetSFXVolume(m_currentVolume);
				}
				
				else if(MainMenu.m_mainMenu != null)
				{
					MainMenu.m_mainMenu.SetSFXVolume(m_currentVolume);
				}			
			}
		}
	}
}
