/*
 * Declares a static field for sharing a restore button instance.
 */
using UnityEngine;

public class StoreRestoreButton : MonoBehaviour 
{
	public static StoreRestoreButton m_restoreButton;
}
