/*
 * Toggles between fullscreen and windowed mode, then reloads the PC main menu through the loading
 * scene. The saved value is inverted: "Fullscreen" 1 means windowed, and 0 or a missing key means
 * fullscreen. OnEnable passes false, so it only restores the label and sprites, without changing
 * the screen or reloading.
 */
using UnityEngine;

public class OptionsFullscreenButton : MonoBehaviour
{
    public UILabel m_buttonText;
    private bool m_fullScreenOn;

    void OnEnable()
    {
        // A missing key reads as 0, so the button shows fullscreen on.
        if (PlayerPrefs.GetInt("Fullscreen") == 1)
        {
            SetFullscreenOffState(false);
        }
        else
        {
            SetFullscreenOnState(false);
        }

    }

    void OnClick()
    {
        if (m_fullScreenOn)
        {
            SetFullscreenOffState(true);
        }
        else
        {
            SetFullscreenOnState(true);
        }
    }

    private void SetFullscreenOnState(bool setScreen)
    {
        m_buttonText.text = "Fullscreen: On";

        UIImageButton button = transform.GetComponent<UIImageButton>();
        button.normalSprite = "Button_Red01";
        button.hoverSprite = "Button_Purple01";
        button.pressedSprite = "Button_Grey01";
        button.target.spriteName = "Button_Red01";
        m_fullScreenOn = true;

        // Only a click passes true. The preference is saved before the reload, so the reloaded
        // menu's OnEnable shows the new state.
        if (setScreen)
        {
            PlayerPrefs.SetInt("Fullscreen", 0);
            PlayerPrefs.Save();
            // Keeps the current display resolution and refresh rate and changes only the
            // fullscreen flag.
            Resolution resolution = Screen.currentResolution;
            Screen.SetResolution(resolution.width, resolution.height, true, resolution.refreshRate);
            SettingsLoader.m_settingsLoader.m_levelToLoad = "MainMenu01_PC";
            Application.LoadLevel("LoadingScene01_PC");
        }
    }

    private void SetFullscreenOffState(bool setScreen)
    {
        m_buttonText.text = "Fullscreen: Off";

        UIImageButton button = transform.GetComponent<UIImageButton>();
        button.normalSprite = "Button_Purple01";
        button.hoverSprite = "Button_Red01";
        button.pressedSprite = "Button_Grey01";
        button.target.spriteName = "Button_Purple01";
        m_fullScreenOn = false;

        if (setScreen)
        {
            // Stores 1 for windowed, the inverse of the button's on state.
            PlayerPrefs.SetInt("Fullscreen", 1);
            PlayerPrefs.Save();
            Resolution resolution = Screen.currentResolution;
            Screen.SetResolution(resolution.width, resolution.height, false, resolution.refreshRate);
            SettingsLoader.m_settingsLoader.m_levelToLoad = "MainMenu01_PC";
            Application.LoadLevel("LoadingScene01_PC");
        }
    }
}
