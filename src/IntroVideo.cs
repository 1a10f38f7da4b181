/*
 * On Standalone, plays the intro movie with its audio centred on screen, shrinking it to the
 * screen width when it is wider. When the movie ends or the mouse is clicked, it loads the PC game
 * scene through the loading scene. Awake marks the intro as played in player prefs, and
 * LoadLevelButton reads that flag to send a later request for level 6 to level 2.
 */
using UnityEngine;

public class IntroVideo : MonoBehaviour
{
    private bool m_isVideoPlaying;
    public MovieTexture m_introVideo;

    void Awake()
    {
        // Hides the mouse cursor while the intro plays.
        Screen.showCursor = false;
        PlayerPrefs.SetInt("IntroPlayed", 1);
        PlayerPrefs.Save();
    }

    void Update()
    {
        if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
        {
            // Leaves once the movie has started and then stopped, or on a left mouse button
            // release, which skips the rest.
            if ((m_isVideoPlaying && !m_introVideo.isPlaying) || Input.GetMouseButtonUp(0))
            {
                SettingsLoader.m_settingsLoader.m_levelToLoad = "GameScene01_PC";

                Application.LoadLevel("LoadingScene01_PC");
            }
        }
    }

    void OnGUI()
    {
        if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
        {
            // m_isVideoPlaying keeps the movie and its sound from starting more than once. OnGUI
            // sets it, so the end check in Update applies only after playback has begun.
            if (!m_introVideo.isPlaying && !m_isVideoPlaying)
            {
                m_isVideoPlaying = true;
                m_introVideo.Play();
                audio.Play();
            }

            // Integer halves centre the rectangle. For example, a 1280-wide movie on a 1920-wide
            // screen gets x = 960 - 640 = 320.
            Rect movieRect = new Rect(Screen.width / 2 - m_introVideo.width / 2,
                                     Screen.height / 2 - m_introVideo.height / 2,
                                     m_introVideo.width, m_introVideo.height);

            // The movie is only shrunk, never enlarged. Its width becomes the screen width and its
            // height keeps the aspect ratio. For example, 1920x1080 on a 1280-wide screen gives a
            // ratio of 0.667 and a height of 720.
            if (m_introVideo.width > Screen.width)
            {
                float ratio = (float)Screen.width / (float)m_introVideo.width;
                Debug.Log(ratio);

                movieRect.width = Screen.width;
                movieRect.x = Screen.width / 2 - movieRect.width / 2;

                movieRect.height = m_introVideo.height * ratio;
                movieRect.y = Screen.height / 2 - movieRect.height / 2;
            }

            GUI.Box(movieRect, m_introVideo);
        }
    }
}
