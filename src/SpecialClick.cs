using UnityEngine;

/// <summary>
/// Passes this button's index to the special ability handler when one exists.
/// </summary>
public class SpecialClick : MonoBehaviour 
{
	[HideInInspector]
	public int	m_buttonNum;
	
	void OnClick()
	{
		if(SpecialAbility.m_specialAbility != null)
		{
			SpecialAbility.m_specialAbility.SpecialButtonClick(m_buttonNum);
		}
	}
}
