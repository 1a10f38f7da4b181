/*
 * Shows one store upgrade as either a priced button or an Owned one, and buys it with XP.
 * Ownership comes from SettingsLoader.progress, where slot 0 holds XP and m_arrayPlace holds this
 * upgrade's level.
 */
using UnityEngine;

public class StoreUpgradeButton : MonoBehaviour 
{
	public enum State
	{
		Enabled,
		Disabled
	};
	
	public UILabel			m_buttonText;
	
	public int 				m_upgradePrice;
	public int				m_arrayPlace;
	public int				m_bonus;
	
	private StoreUpgradeButton.State 	m_buttonState;
	
	// Use this for initialization
	void OnEnable () 
	{
		bool disabled = false;

		int arrayPlace = SettingsLoader.m_settingsLoader.progress[m_arrayPlace];
		
		// Owned once the stored level reaches the bonus: bonus 2 against stored 2 disables the
		// button.
		if(m_bonus <= arrayPlace)
		{
			disabled = true;
		}
		
		if(disabled)
		{
			Disable();
		}
		else
		{
			Enable();
		}
	}
	
	void OnClick()
	{
		//Only if we're enabled and have enough XP
		if(m_buttonState == State.Enabled && SettingsLoader.m_settingsLoader.progress[0] >= m_upgradePrice)
		{
			int [] progressArray = SettingsLoader.m_settingsLoader.progress;
			
			progressArray[m_arrayPlace] = m_bonus;
			
			//subtract from XP
			int xpValue = progressArray[0];
			xpValue = xpValue - m_upgradePrice;
			
			progressArray[0] = xpValue;
			
			// The array is assigned back through the property before the XP label refreshes from
			// slot 0.
			SettingsLoader.m_settingsLoader.progress = progressArray;
			
			XPGUI.m_XPGUI.UpdateXP();
			
			Disable();
		}
	}
	
	void Enable()
	{
		UIImageButton		imageButton = base.transform.GetComponent<UIImageButton>();
		
		// On iOS hover keeps the red sprite and press shows purple; elsewhere hover is purple and
		// press grey.
		if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
		{
			imageButton.normalSprite = "Button_Red01";
	        imageButton.hoverSprite = "Button_Red01";
	        imageButton.pressedSprite = "Button_Purple01";
	        
			imageButton.target.spriteName = "Button_Red01";
		}
		else
		{
			imageButton.normalSprite = "Button_Red01";
	        imageButton.hoverSprite = "Button_Purple01";
	        imageButton.pressedSprite = "Button_Grey01";
	        
			imageButton.target.spriteName = "Button_Red01";
		}
        m_buttonState = StoreUpgradeButton.State.Enabled;
		
		string stringText = m_upgradePrice.ToString() + " XP";
		m_buttonText.text = stringText;
	}
	
	void Disable()
	{
		UIImageButton		imageButton = base.transform.GetComponent<UIImageButton>();
		
		imageButton.normalSprite = "Button_Grey01";
        imageButton.hoverSprite = "Button_Grey01";
        imageButton.pressedSprite = "Button_Grey01";
        
		imageButton.target.spriteName = "Button_Grey01";
		
        m_buttonState = StoreUpgradeButton.State.Disabled;
		m_buttonText.text = "Owned";
	}
}
