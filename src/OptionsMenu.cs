/*
 * Registers itself as the static m_optionsMenu and saves all player prefs whenever it is disabled,
 * so option changes that were only set are written to disk.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
    public static OptionsMenu m_optionsMenu;

    void Awake()
    {
        m_optionsMenu = this;
    }

    void OnEnable()
    {
        
    }

    void OnDisable()
    {
        PlayerPrefs.Save();
    }
}
