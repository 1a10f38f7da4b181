/*
 * On enable, sets this object's audio volume to the saved SFX volume, except on Standalone.
 */
using UnityEngine;

public class VolumeChecker : MonoBehaviour
{

	void Start ()
	{
	
	}

	void OnEnable ()
	{
		if (SettingsLoader.m_settingsLoader != null &&
		audio != null &&
		    SettingsLoader.m_settingsLoader.m_platform != SettingsLoader.Platform.Standalone)
		{
			audio.volume = SettingsLoader.m_settingsLoader.m_SFXVolume;
		}
	}
}
