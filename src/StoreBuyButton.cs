/*
 * Caches the label's starting colour and registers itself as the static instance StoreBackButton
 * checks for a purchase in progress.
 */
using UnityEngine;

public class StoreBuyButton : MonoBehaviour 
{
	public static StoreBuyButton	m_storeButton;

	public UILabel			m_buttonText;
	
	public bool				m_purchaseInProcess;
	
	private Color			m_mainColor;

	private bool 			m_isEnabled = true;
	private string 			m_price = "-1";
	
    void Awake()
	{
		m_mainColor = m_buttonText.color;
		
		m_storeButton = this;
	}
}
