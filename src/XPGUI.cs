using UnityEngine;

public class XPGUI : MonoBehaviour 
{
	public static XPGUI		m_XPGUI;
	
	void Awake () 
	{
		m_XPGUI = this;
	}
	
	// Use this for initialization
	void Start () 
 	{

	}
	
	void OnEnable()
	{
		UILabel label = (UILabel)GetComponent("UILabel");
		
		// Shows progress[0], the XP balance.
		label.text = SettingsLoader.m_settingsLoader.progress[0].ToString();
	}
	
	#region - OnFunctions
	
	/// <summary>
	/// This must be called after XP changes, because otherwise the label only refreshes when the
	/// object is enabled.
	/// </summary>
	public void UpdateXP()
	{	
		//Used when XP is earned ingame or if it is used in the store

		UILabel label = (UILabel)GetComponent("UILabel");
		
		label.text = SettingsLoader.m_settingsLoader.progress[0].ToString();
	}
	
	#endregion
}
