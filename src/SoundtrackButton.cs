using UnityEngine;

/// <summary>
/// A script for each of the generic soundtrack buttons
/// 
/// On click changes the music and deselects the other buttons; a soundtrack that is not unlocked stays 'locked'
/// </summary>
public class SoundtrackButton : MonoBehaviour 
{
	/// <summary>
	/// Locked buttons keep their sprite untouched; only Selected and Unselected buttons are swapped
	/// between the two sprites.
	/// </summary>
	public enum SelectState
	{
		Locked,
		Selected,
		Unselected
	};
	
	///The group of buttons to which 'this' belongs
	public GameObject 			m_soundtrackButtonGroup;
	
	///The unselected sprite name
	public string 				m_unselectedSprite;
	///The selected sprite name
	public string 				m_selectedSprite;
	
	/// <summary>
	/// The kind of soundtrack 'this' belongs to
	/// </summary>
	public AudioManager.SoundtrackType 	m_soundtrackType;
	
	public MainMenu				m_mainMenu;
	
	/// <summary>
	/// Defaults to Locked, the first enum value, so a track whose unlock flag is false stays Locked
	/// after Start.
	/// </summary>
	private SoundtrackButton.SelectState 	m_state;

	private SettingsLoader	m_settings;
	private UIImageButton 	m_imageButton;
	
	//Properties
	public SoundtrackButton.SelectState state
	{
		set{m_state = value;}
		get{return m_state;}
	}
	
	void Start () 
	{
		m_imageButton = this.gameObject.GetComponentInChildren<UIImageButton>();
		
		m_settings = SettingsLoader.m_settingsLoader;
		// Slots 0 to 3 hold GlitchHop, Chiptune, Rock and Metal in that order; the array must have
		// at least four entries or Start throws.
		bool [] unlockedSTArray = ArrayPrefs2.GetBoolArray("UnlockedST");
		//Figure out whether the soundtrack should be locked or not
		switch(m_soundtrackType)
		{
			// Original has no unlock flag and is never Locked.
			case AudioManager.SoundtrackType.Original:
				if(SettingsLoader.m_settingsLoader.soundtrackType == AudioManager.SoundtrackType.Original)
				{
					m_state = SoundtrackButton.SelectState.Selected;
				}
				else
				{
					m_state = SoundtrackButton.SelectState.Unselected;
				}
				break;
			
			case AudioManager.SoundtrackType.GlitchHop:
				if(unlockedSTArray[0])
				{
					if(m_settings.soundtrackType == AudioManager.SoundtrackType.GlitchHop)
					{
						m_state = SoundtrackButton.SelectState.Selected;
					}
					else
					{
						m_state = SoundtrackButton.SelectState.Unselected;
					}
				}
				break;			
				
			case AudioManager.SoundtrackType.Chiptune:
				if(unlockedSTArray[1])
				{
					if(m_settings.soundtrackType == AudioManager.SoundtrackType.Chiptune)
					{
						m_state = SoundtrackButton.SelectState.Selected;
					}
					else
					{
						m_state = SoundtrackButton.SelectState.Unselected;
					}
				}
				break;	
				
			case AudioManager.SoundtrackType.Rock:
				if(unlockedSTArray[2])
				{
					if(m_settings.soundtrackType == AudioManager.SoundtrackType.Rock)
					{
						m_state = SoundtrackButton.SelectState.Selected;
					}
					else
					{
						m_state = SoundtrackButton.SelectState.Unselected;
					}
				}
				break;
				
			case AudioManager.SoundtrackType.Metal:
				if(unlockedSTArray[3])
				{
					if(m_settings.soundtrackType == AudioManager.SoundtrackType.Metal)
					{
						m_state = SoundtrackButton.SelectState.Selected;
					}
					else
					{
						m_state = SoundtrackButton.SelectState.Unselected;
					}
				}
				break;
			
		}
	
		//Set the appropriate button type
		if(m_state == SoundtrackButton.SelectState.Unselected)
		{
			Deselect();
		}
		
		else if(m_state == SoundtrackButton.SelectState.Selected)
		{
			Select();
		}
		
	}
	
	void OnEnable()
	{	
		
	}
	
	void OnClick()
	{
		//Only if we're already not enabled
		if(m_settings.soundtrackType != m_soundtrackType && m_state != SoundtrackButton.SelectState.Locked)
		{
			Select();
			
			//set our songTrack and playerpref
			m_settings.soundtrackType = m_soundtrackType;
			
			// ActiveST numbering is 0 Original, 1 GlitchHop, 2 Rock, 3 Chiptune, 4 Metal; this
			// differs from the UnlockedST slot order, so the two tables must not be swapped.
			int storedIndex = 0; //easier to store integer values

			switch(m_soundtrackType)
			{						
				case AudioManager.SoundtrackType.GlitchHop:
					storedIndex = 1;
					break;
					
				case AudioManager.SoundtrackType.Rock:
					storedIndex = 2;
					break;
					
				case AudioManager.SoundtrackType.Chiptune:
					storedIndex = 3;
					break;
					
				case AudioManager.SoundtrackType.Metal:
					storedIndex = 4;
					break;
					
				default:
					break;
					
			}
			
			//See if the main menu logo has it's managers active
			if(MainMenu.m_mainMenu != null)
			{
				MainMenu.m_mainMenu.SetMusic(storedIndex);
			}
			
			//Otherwise we're in game
			else
			{
				AudioManager.m_audioManager.SetSoundtrack(storedIndex);
			}
			
			// Writes only when the stored value differs.
			if(PlayerPrefs.GetInt("ActiveST") != storedIndex)
				PlayerPrefs.SetInt("ActiveST", storedIndex);
			
			
			//Deselect our other buttons
			SoundtrackButton [] buttonList = m_soundtrackButtonGroup.GetComponentsInChildren<SoundtrackButton>();
			
			// Locked buttons are skipped so they keep their locked look.
			foreach(SoundtrackButton soundtrackButton in buttonList)
			{
				if(soundtrackButton != this && soundtrackButton.state != SoundtrackButton.SelectState.Locked)
				{
					soundtrackButton.Deselect();
				}
			}
		}
	}
	
	/// <summary>
	/// Pressed shows the other sprite, so pressing flips the look for as long as the press lasts.
	/// </summary>
	public void Deselect()
	{
		m_imageButton.normalSprite = m_unselectedSprite;
		m_imageButton.hoverSprite = m_unselectedSprite;
		m_imageButton.pressedSprite = m_selectedSprite;
		
		m_imageButton.target.spriteName = m_unselectedSprite;
	}
	
	public void Select()
	{
		m_imageButton.normalSprite = m_selectedSprite;
		m_imageButton.hoverSprite = m_selectedSprite;
		m_imageButton.pressedSprite = m_unselectedSprite;
		
		m_imageButton.target.spriteName = m_selectedSprite;
	}
}
