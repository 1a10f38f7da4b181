/*
 * Runs the main menu scene. Awake registers the static instance and makes sure a SettingsLoader
 * exists. It then writes defaults for any missing PlayerPrefs keys, spawns the saved background
 * and menu character, loads the saved soundtrack into SettingsLoader and starts its menu clip.
 * Start and Update handle the standalone cursor, stored volumes and Escape-to-quit. The Play and
 * Tutorial buttons set inTransition and play a leaving animation whose events play a sound, fade
 * the menu music and finally call AnimEventLoadLevel. That method reloads the soundtrack if the
 * choice changed, stores the target level name in SettingsLoader and opens a loading scene.
 */
using UnityEngine;
using System.Collections;

public class MainMenu: MonoBehaviour 
{
    //main menu program
    
    //used by ui buttons
    public static MainMenu m_mainMenu;
    //parent of all ui to pause
    public GameObject m_uiRootObject;
   
    //store all bgm
    public AudioSource m_menuMusic;
    //object the stores a single settig, carried throughout the game
    public GameObject m_settingsLoaderOBJ;
    
    //where the menu character will initially spawn
    public Transform m_menuCharSpawn;
    //stores each menu character prefab that we might load
    public GameObject[] m_menuChars;
    
    /// <summary>
    /// Indexed by the buttonNum passed from animation events to AnimEvent_ButtonBounce; each entry
    /// is activated and bounced when its event fires.
    /// </summary>
    public GameObject[] m_menuButtons;
    

    /// <summary>
    /// Played once through this object's own audio component, so the menu music fade does not
    /// affect it.
    /// </summary>
    public AudioClip m_audioTransition;
    /// <summary>
    /// Applied as the cursor every frame on standalone; Awake may swap in m_handPoint2x before the
    /// first frame.
    /// </summary>
    public Texture2D m_handPoint;
    public Texture2D m_handPoint2x;
    /// <summary>
    /// Holds -1 until Awake copies ActiveST into it; AnimEventLoadLevel compares it with ActiveST
    /// to see whether the soundtrack choice changed while on the menu.
    /// </summary>
    private int m_currentSoundtrack = -1;
    /// <summary>
    /// Set to true by PlayButtonClicked and TutorialButtonClicked and never set back to false in
    /// this class; outside code reads it through inTransition.
    /// </summary>
    private bool m_inTransition;

    /// <summary>
    /// Within this class only MainMenu is tested, so Escape quits the application only in that
    /// mode; the menuMode setter is how the mode is changed.
    /// </summary>
    public enum MenuMode
    {
        MainMenu,
        Store,
        Options,
        Achievements,
        Leaderboards,
        Bestiary,
        Play,
        Credits
    }
    
    private MenuMode m_menuMode;
    
    public bool inTransition
    {
        get { return m_inTransition; }
    }

    public MenuMode menuMode
    {
        set { m_menuMode = value; }
        get { return m_menuMode; }
    }

    enum bestiaryMode
    {
        Characters,
        Beasts,
        Tokens
    }

    /// <summary>
    /// Order matters here: SettingsLoader must exist before its platform and volume are read, and
    /// the PlayerPrefs defaults must be written before LastBG, MenuChar and ActiveST are used to
    /// spawn and load content.
    /// </summary>
    void Awake()
    {
        //singleton pattern
        m_mainMenu = this;

		// Caps the frame rate at 60 for the whole application, not only this scene.
		UnityEngine.Application.targetFrameRate = 60;
        //some standard kit, moved here to notice slowdsown for debugging
        if (SettingsLoader.m_settingsLoader == null)
        {
            // The lines below read SettingsLoader.m_settingsLoader straight away, so the
            // instantiated prefab has to set that static as soon as it is created.
            Instantiate(m_settingsLoaderOBJ, Vector3.zero, Quaternion.identity);
        }
        //fix links
        m_settingsLoaderOBJ = null;

        //Use high resolution hand pointer if the window width is >= 1600 pixels
        //Always use lower resolution version for mobile
        if (Screen.width >= 1600 && m_handPoint2x != null &&
            SettingsLoader.m_settingsLoader.m_platform != SettingsLoader.Platform.iOS)
        {
            // Example: a standalone window 1920 pixels wide uses the 2x texture, while one 1280
            // wide, or any iOS screen, keeps the normal one.
            m_handPoint = m_handPoint2x;
        }

        //detect back for fresh playerprefs
        int lastBG = 0;
        // Both indices default to 0, so a fresh install spawns background 0 and menu character 0.
        int lastMenuChar = 0;
        // Set whenever a missing key gets a default, so PlayerPrefs.Save runs only when at least
        // one key was written, normally on the first launch.
        bool dataDirty = false;
        if (PlayerPrefs.HasKey("LastBG"))
        {
            lastBG = PlayerPrefs.GetInt("LastBG");
        }
        else
        {
            PlayerPrefs.SetInt("LastBG", 0);
            dataDirty = true;
        }

        if (!PlayerPrefs.HasKey("FirstPlay"))
        {
            PlayerPrefs.SetInt("FirstPlay", 0);
            dataDirty = true;
        }
        if (PlayerPrefs.HasKey("MenuChar"))
        {
            lastMenuChar = PlayerPrefs.GetInt("MenuChar");
        }
        else
        {
            PlayerPrefs.SetInt("MenuChar", 0);
            dataDirty = true;
        }
        if (!PlayerPrefs.HasKey("EnemiesUnlocked"))
        {
            PlayerPrefs.SetInt("EnemiesUnlocked", 0);
            dataDirty = true;
        }
        if (!PlayerPrefs.HasKey("ActiveST"))
        {
            PlayerPrefs.SetInt("ActiveST", 0);
            dataDirty = true;
        }
        if (!PlayerPrefs.HasKey("UnlockedST"))
        {
            // Builds a four-entry array of false and writes it back, so the unlock flags start
            // stored as all locked.
            bool[] UnlockedST = ArrayPrefs2.GetBoolArray("UnlockedST", false, 4);
            ArrayPrefs2.SetBoolArray("UnlockedST", UnlockedST);
            dataDirty = true;
        }
        if (!PlayerPrefs.HasKey("ColorBlind"))
        {
            PlayerPrefs.SetInt("ColorBlind", 0);
            dataDirty = true;
        }
        if (!PlayerPrefs.HasKey("IntroPlayed"))
        {
            PlayerPrefs.SetInt("IntroPlayed", 0);
            dataDirty = true;
        }
        //save for fresh playerprefs
        if (dataDirty)
        {
            // One Save covers all of the defaults written above, rather than saving after each
            // key.
            PlayerPrefs.Save();
        }

        // Background and character are spawned from the saved indices; values outside the cases in
        // LoadBG and LoadMenuChar spawn nothing.
        LoadBG(lastBG);
        LoadMenuChar(lastMenuChar);

        // Applies the stored master volume to every sound through the global listener.
        AudioListener.volume = SettingsLoader.m_settingsLoader.m_masterVolume;

        // The same ActiveST index chooses both the full soundtrack stored in SettingsLoader and
        // the menu clip played now, so the two stay matched.
        m_currentSoundtrack = PlayerPrefs.GetInt("ActiveST");
        LoadSoundtrack(m_currentSoundtrack);
        SetMusic(m_currentSoundtrack);
    }

	// Use this for initialization
	void Start () 
    {
        //standalone platform
        if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
        {
            // Only the standalone build shows the cursor; Update then keeps the custom hand
            // texture applied.
            UnityEngine.Screen.showCursor = true;
		}
		
		//authenticate the player with the social back end

        if (!DalreDor.Instance.IsUserAuthenticated())
            DalreDor.Instance.AuthenticateUser(HandleAuthenticated);

        // Runs in Start, after Awake has spawned the background and character, so SetSFXVolume
        // also reaches AudioSources created by those spawns.
        if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
        {
            //consolidate audio settings
            SetMusicVolume(SettingsLoader.m_settingsLoader.m_musicVolume);
            SetSFXVolume(SettingsLoader.m_settingsLoader.m_SFXVolume);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {		
        if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
        {
            // Re-applied every frame with the hotspot at (0,16) pixels from the texture's
            // top-left, using the mode picked by GetPlatformCursorMode.
            Cursor.SetCursor(m_handPoint, new Vector2(0, 16), GetPlatformCursorMode());
        }

        // Escape is checked on key release; in any mode other than MainMenu it does nothing here.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (m_menuMode == MenuMode.MainMenu)
            {
                Debug.Log("Quit");
                Application.Quit();
            }
        }
	}

	/// <summary>
	/// Callback passed to AuthenticateUser in Start when the user is not already authenticated; on
	/// success it turns on the achievement banner and enables the leaderboards button.
	/// </summary>
	public void HandleAuthenticated (bool success)
	{
		if (success)
		{
			Debug.Log ("successfully authenticated");
			DalreDor.Instance.ShowDefaultAchievementCompletionBanner(true);
            // The leaderboards button's static reference may not be set yet, so it is enabled only
            // when present.
            if (MainMenuLeaderboardsButton.m_leaderboardsButton != null)
            {
                MainMenuLeaderboardsButton.m_leaderboardsButton.Enable();
            }
		}
		else
		{
			Debug.Log ("unsuccessfully authenticated");
		}
	}

	private void HandleAchievementReset(bool success)
	{
	}


    #region load into scene

    /// <summary>
    /// Maps index 0 to 9 to a background prefab: iOS loads plain resource names, while standalone
    /// loads the matching prefab from the Standalone folder with a _PC suffix. Any other platform
    /// or index leaves newBG null, and nothing is spawned.
    /// </summary>
    void LoadBG(int BG)
    {
        GameObject newBG = null;
        if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
        {
	        switch (BG)
	        {
	            case 0:
	                newBG = (GameObject)Resources.Load("BG_Planes");
	                break;
	            case 1:
	                newBG = (GameObject)Resources.Load("BG_Mountains");
	                break;
	            case 2:
	                newBG = (GameObject)Resources.Load("BG_Forest_Dark");
	                break;
	            case 3:
	                newBG = (GameObject)Resources.Load("BG_Cave_Mouth");
	                break;
	            case 4:
	                newBG = (GameObject)Resources.Load("BG_Cave_Jagged");
	                break;
	            case 5:
	                newBG = (GameObject)Resources.Load("BG_Lava_Tubes");
	                break;
	            case 6:
	                newBG = (GameObject)Resources.Load("BG_Dungeon");
	                break;
	            case 7:
	                newBG = (GameObject)Resources.Load("BG_Crystal");
	                break;
                case 8:
                    newBG = (GameObject)Resources.Load("BG_Yggdra");
                    break;
                case 9:
                    newBG = (GameObject)Resources.Load("BG_Chaos");
                    break;
	        }
        }
        else if (SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
        {
            switch (BG)
            {
                case 0:
                    newBG = (GameObject)Resources.Load("Standalone/BG_Planes_PC");
                    break;
                case 1:
                    newBG = (GameObject)Resources.Load("Standalone/BG_Mountains_PC");
                    break;
                case 2:
                    newBG = (GameObject)Resources.Load("Standalone/BG_Forest_Dark_PC");
                    break;
                case 3:
                    newBG = (GameObject)Resources.Load("Standalone/BG_Cave_Mouth_PC");
                    break;
                case 4:
                    newBG = (GameObject)Resources.Load("Standalone/BG_Cave_Jagged_PC");
                    break;
                case 5:
                    newBG = (GameObject)Resources.Load("Standalone/BG_Lava_Tubes_PC");
                    break;
                case 6:
                    newBG = (GameObject)Resources.Load("Standalone/BG_Dungeon_PC");
                    break;
                case 7:
                    newBG = (GameObject)Resources.Load("Standalone/BG_Crystal_PC");
                    break;
                case 8:
                    newBG = (GameObject)Resources.Load("Standalone/BG_Yggdra_PC");
                    break;
                case 9:
                    newBG = (GameObject)Resources.Load("Standalone/BG_Chaos_PC");
                    break;
            }
        }

        if (newBG != null)
        {
            // Spawned at the prefab's own position and rotation; the prefab must carry a
            // Background component because StartMenuScrolling is called on it without a null
            // check.
            GameObject newObject = (GameObject)GameObject.Instantiate(newBG, newBG.transform.position, newBG.transform.rotation);
            Background bgScript = newObject.GetComponent(typeof(Background)) as Background;
            bgScript.StartMenuScrolling();
        }
    }

    /// <summary>
    /// Index 0 to 3 picks an entry from m_menuChars, which must then hold at least that many
    /// prefabs; other values spawn nothing. The character appears at m_menuCharSpawn's position
    /// with the prefab's own rotation.
    /// </summary>
    void LoadMenuChar(int menuChar)
    {
        GameObject newMenuChar = null;
        switch (menuChar)
        {
            case 0:
                newMenuChar = m_menuChars[0];
                break;

            case 1:
                newMenuChar = m_menuChars[1];
                break;
            case 2:
                newMenuChar = m_menuChars[2];
                break;
            case 3:
                newMenuChar = m_menuChars[3];
                break;
        }

        if (newMenuChar != null)
        {
            GameObject.Instantiate(newMenuChar, m_menuCharSpawn.position, newMenuChar.transform.rotation);
        }

        // After this line m_menuChars is null, so this method serves only its single call from
        // Awake.
        m_menuChars = null;
    }

    /// <summary>
    /// Builds a Soundtrack for index 0 to 4: a menu clip, three layers plus an interlude and a boss
    /// clip for each of three levels, a boss interlude, game over and victory. It stores that in
    /// SettingsLoader with the matching SoundtrackType. Any other index changes nothing.
    /// </summary>
    public void LoadSoundtrack(int thisST)
    {
        AudioManager.Soundtrack newST = new AudioManager.Soundtrack();
        if (thisST == 0)
        {
            newST.m_menu = (AudioClip)Resources.Load("SE_Scarlet In Pitch Black");
            newST.m_Level1_Layer1 = (AudioClip)Resources.Load("SE_Varmint Hunters Var1");
            newST.m_Level1_Layer2 = (AudioClip)Resources.Load("SE_Varmint Hunters Var2");
            newST.m_Level1_Layer3 = (AudioClip)Resources.Load("SE_Varmint Hunters Var3");
            newST.m_Level1_Interlude = (AudioClip)Resources.Load("SE_Varmint Hunters LVL UP");
            newST.m_Level1_Boss = (AudioClip)Resources.Load("SE_Troublesome Foe");

            newST.m_Level2_Layer1 = (AudioClip)Resources.Load("SE_Beast Bruisers Var1");
            newST.m_Level2_Layer2 = (AudioClip)Resources.Load("SE_Beast Bruisers Var2");
            newST.m_Level2_Layer3 = (AudioClip)Resources.Load("SE_Beast Bruisers Var3");
            newST.m_Level2_Interlude = (AudioClip)Resources.Load("SE_Beast Bruisers LVL UP");
            newST.m_Level2_Boss = (AudioClip)Resources.Load("SE_Troublesome Foe");

            newST.m_Level3_Layer1 = (AudioClip)Resources.Load("SE_Demon Slayers Var1");
            newST.m_Level3_Layer2 = (AudioClip)Resources.Load("SE_Demon Slayers Var2");
            newST.m_Level3_Layer3 = (AudioClip)Resources.Load("SE_Demon Slayers Var3");
            newST.m_Level3_Interlude = (AudioClip)Resources.Load("SE_Demon Slayers LVL UP");
            newST.m_Level3_Boss = (AudioClip)Resources.Load("SE_Troublesome Foe");


            newST.m_Boss_Interlude = (AudioClip)Resources.Load("SE_Progress");
            // Only soundtrack 0 assigns m_finalBossIntro and m_finalBossLoop; the other branches
            // never set them.
            newST.m_finalBossIntro = (AudioClip)Resources.Load("SE_Defying The Dark One_Intro");
            newST.m_finalBossLoop = (AudioClip)Resources.Load("SE_Defying The Dark One_Loop");
            newST.m_gameOver = (AudioClip)Resources.Load("SE_Collapse");
            newST.m_victory = (AudioClip)Resources.Load("SE_Overcome");

            SettingsLoader.m_settingsLoader.m_currentSoundtrack = newST;
            SettingsLoader.m_settingsLoader.soundtrackType = AudioManager.SoundtrackType.Original;
        }
        else if (thisST == 1)
        {
            newST.m_menu = (AudioClip)Resources.Load("PP_Battle1_interlude");
            newST.m_Level1_Layer1 = (AudioClip)Resources.Load("PP_Battle1_main");
            // Soundtracks 1 to 4 reuse one loaded clip for all three layers of each level, and
            // share the level 1 boss clip with levels 2 and 3.
            newST.m_Level1_Layer2 = newST.m_Level1_Layer1;
            newST.m_Level1_Layer3 = newST.m_Level1_Layer1;
            // Soundtrack 1 uses its menu clip again as the level 1 interlude.
            newST.m_Level1_Interlude = newST.m_menu;
            newST.m_Level1_Boss = (AudioClip)Resources.Load("PP_Boss");

            newST.m_Level2_Layer1 = (AudioClip)Resources.Load("PP_Battle2");
            newST.m_Level2_Layer2 = newST.m_Level2_Layer1;
            newST.m_Level2_Layer3 = newST.m_Level2_Layer1;
            newST.m_Level2_Interlude = (AudioClip)Resources.Load("PP_Battle2_interlude");
            newST.m_Level2_Boss = newST.m_Level1_Boss;

            newST.m_Level3_Layer1 = (AudioClip)Resources.Load("PP_Battle3");
            newST.m_Level3_Layer2 = newST.m_Level3_Layer1;
            newST.m_Level3_Layer3 = newST.m_Level3_Layer1;
            newST.m_Level3_Interlude = (AudioClip)Resources.Load("PP_Battle3_interlude");
            newST.m_Level3_Boss = newST.m_Level1_Boss;


            newST.m_Boss_Interlude = (AudioClip)Resources.Load("PP_Boss_Win");
            newST.m_gameOver = (AudioClip)Resources.Load("PP_Game_Over");
            newST.m_victory = (AudioClip)Resources.Load("PP_Final_Boss_Win");

            SettingsLoader.m_settingsLoader.m_currentSoundtrack = newST;
            SettingsLoader.m_settingsLoader.soundtrackType = AudioManager.SoundtrackType.GlitchHop;
        }
        else if (thisST == 2)
        {
            newST.m_menu = (AudioClip)Resources.Load("CN_YOUNG HORIZON LOOP");
            // Soundtrack 2 uses its menu loop for all three level 1 layers.
            newST.m_Level1_Layer1 = newST.m_menu;
            newST.m_Level1_Layer2 = newST.m_menu;
            newST.m_Level1_Layer3 = newST.m_menu;
            newST.m_Level1_Interlude = (AudioClip)Resources.Load("CN_YOUNG HORIZON INTERLUDE");
            newST.m_Level1_Boss = (AudioClip)Resources.Load("CN_On Wings of Aggression LOOP");

            newST.m_Level2_Layer1 = (AudioClip)Resources.Load("CN_Fortune Favours the Brave LOOP");
            newST.m_Level2_Layer2 = newST.m_Level2_Layer1;
            newST.m_Level2_Layer3 = newST.m_Level2_Layer1;
            newST.m_Level2_Interlude = (AudioClip)Resources.Load("CN_Fortune Favours the Brave INTERLUDE");
            newST.m_Level2_Boss = newST.m_Level1_Boss;

            newST.m_Level3_Layer1 = (AudioClip)Resources.Load("CN_SuperNOVA LOOP");
            newST.m_Level3_Layer2 = newST.m_Level3_Layer1;
            newST.m_Level3_Layer3 = newST.m_Level3_Layer1;
            newST.m_Level3_Interlude = (AudioClip)Resources.Load("CN_SuperNOVA Interlude LOOP");
            newST.m_Level3_Boss = newST.m_Level1_Boss;


            newST.m_Boss_Interlude = (AudioClip)Resources.Load("CN_Boss_Win");
            newST.m_gameOver = (AudioClip)Resources.Load("CN_Game_Over");
            newST.m_victory = (AudioClip)Resources.Load("CN_Final_Boss_Win");

            SettingsLoader.m_settingsLoader.m_currentSoundtrack = newST;
            SettingsLoader.m_settingsLoader.soundtrackType = AudioManager.SoundtrackType.Rock;
        }
        else if (thisST == 3)
        {
            newST.m_menu = (AudioClip)Resources.Load("BK_It's Chip to be Square_loop");
            newST.m_Level1_Layer1 = (AudioClip)Resources.Load("BK_Plodding(loop)");
            newST.m_Level1_Layer2 = newST.m_Level1_Layer1;
            newST.m_Level1_Layer3 = newST.m_Level1_Layer1;
            newST.m_Level1_Interlude = (AudioClip)Resources.Load("BK_Plodding_Interlude");
            newST.m_Level1_Boss = (AudioClip)Resources.Load("BK_Skull Caver");

            newST.m_Level2_Layer1 = (AudioClip)Resources.Load("BK_Jumpkick Competition(loop)");
            newST.m_Level2_Layer2 = newST.m_Level2_Layer1;
            newST.m_Level2_Layer3 = newST.m_Level2_Layer1;
            newST.m_Level2_Interlude = (AudioClip)Resources.Load("BK_Jumpkick Competition_Interlude");
            newST.m_Level2_Boss = newST.m_Level1_Boss;

            newST.m_Level3_Layer1 = (AudioClip)Resources.Load("BK_Acro Circus Loop");
            newST.m_Level3_Layer2 = newST.m_Level3_Layer1;
            newST.m_Level3_Layer3 = newST.m_Level3_Layer1;
            newST.m_Level3_Interlude = (AudioClip)Resources.Load("BK_Acro Circus Loop_Interlude");
            newST.m_Level3_Boss = newST.m_Level1_Boss;


            newST.m_Boss_Interlude = (AudioClip)Resources.Load("BK_Boss_Win");
            newST.m_gameOver = (AudioClip)Resources.Load("BK_Game_Over");
            newST.m_victory = (AudioClip)Resources.Load("BK_Final_Boss_Win");

            SettingsLoader.m_settingsLoader.m_currentSoundtrack = newST;
            SettingsLoader.m_settingsLoader.soundtrackType = AudioManager.SoundtrackType.Chiptune;
        }
        else if (thisST == 4)
        {
            newST.m_menu = (AudioClip)Resources.Load("EP_Battle March");
            newST.m_Level1_Layer1 = (AudioClip)Resources.Load("EP_Under a Gray Sky");
            newST.m_Level1_Layer2 = newST.m_Level1_Layer1;
            newST.m_Level1_Layer3 = newST.m_Level1_Layer1;
            newST.m_Level1_Interlude = (AudioClip)Resources.Load("EP_Under a Gray Sky Interlude");
            newST.m_Level1_Boss = (AudioClip)Resources.Load("EP_Face of the Enemy");

            newST.m_Level2_Layer1 = (AudioClip)Resources.Load("EP_Skirmish");
            newST.m_Level2_Layer2 = newST.m_Level2_Layer1;
            newST.m_Level2_Layer3 = newST.m_Level2_Layer1;
            newST.m_Level2_Interlude = (AudioClip)Resources.Load("EP_Skirmish Interlude");
            newST.m_Level2_Boss = newST.m_Level1_Boss;

            newST.m_Level3_Layer1 = (AudioClip)Resources.Load("EP_Clash of Iron");
            newST.m_Level3_Layer2 = newST.m_Level3_Layer1;
            newST.m_Level3_Layer3 = newST.m_Level3_Layer1;
            newST.m_Level3_Interlude = (AudioClip)Resources.Load("EP_Clash of Iron Interlude");
            newST.m_Level3_Boss = newST.m_Level1_Boss;


            newST.m_Boss_Interlude = (AudioClip)Resources.Load("EP_Boss_Win");
            newST.m_gameOver = (AudioClip)Resources.Load("EP_Game_Over");
            newST.m_victory = (AudioClip)Resources.Load("EP_Final_Boss_Win");

            SettingsLoader.m_settingsLoader.m_currentSoundtrack = newST;
            SettingsLoader.m_settingsLoader.soundtrackType = AudioManager.SoundtrackType.Metal;
        }
    }

    public void SetSFXVolume(float newVolume)
    {
        // Only AudioSources present in the scene at call time are changed; sources created later
        // keep their own volume.
        AudioSource[] allSounds = (AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(AudioSource));
        foreach (AudioSource source in allSounds)
        {
            // Sources on objects tagged music are skipped, so the menu music keeps the level set
            // by SetMusicVolume.
            if (source.gameObject.tag != "music")
            {
                source.volume = newVolume;
            }
        }
    }

    public void SetMusicVolume(float newVolume)
    {
        // Changes only the menu music source; per-level music volume is not touched here.
        m_menuMusic.volume = newVolume;
    }

    /// <summary>
    /// Each index's clip is the same one LoadSoundtrack assigns to m_menu for that index. For an
    /// index outside 0 to 4 the current clip is kept and restarted from the beginning.
    /// </summary>
    public void SetMusic(int thisST)
    {
        // Stopping and rewinding first makes a new choice start from its beginning rather than at
        // the old clip's position.
        m_menuMusic.Stop();
        m_menuMusic.time = 0;
        if (thisST == 0)
        {
            m_menuMusic.clip = (AudioClip)Resources.Load("SE_Scarlet In Pitch Black");
        }
        else if (thisST == 1)
        {
            m_menuMusic.clip = (AudioClip)Resources.Load("PP_Battle1_interlude");
        }
        else if (thisST == 2)
        {
            m_menuMusic.clip = (AudioClip)Resources.Load("CN_YOUNG HORIZON LOOP");
        }
        else if (thisST == 3)
        {
            m_menuMusic.clip = (AudioClip)Resources.Load("BK_It's Chip to be Square_loop");
        }
        else if (thisST == 4)
        {
            m_menuMusic.clip = (AudioClip)Resources.Load("EP_Battle March");
        }
        m_menuMusic.Play();
    }

    #endregion

    #region animation events

    //animation event involves instantiating a gameobject and needs to happen
    //all new animation event functions should be created below this one

    public void AnimEventLoadLevel(int sceneNum)
    {
        //check for changes to soundtrack between play/replay
        if (m_currentSoundtrack != PlayerPrefs.GetInt("ActiveST"))
        {
            // Rebuilds SettingsLoader's soundtrack when ActiveST differs from the value loaded in
            // Awake. m_currentSoundtrack is not updated, so the check compares against the Awake
            // value on each call.
            LoadSoundtrack(PlayerPrefs.GetInt("ActiveST"));
            PlayerPrefs.Save();
        }

        // Only iOS and Standalone are handled; on any other platform this method loads nothing.
        switch (SettingsLoader.m_settingsLoader.m_platform)
        {
            case SettingsLoader.Platform.iOS:
                switch (sceneNum)
                {
                    case 1:
                        // On the first play FirstPlay is flipped to 1 and saved before loading, so
                        // only that play goes through the tutorial prompt level; later plays go
                        // straight to the game scene.
                        if (PlayerPrefs.GetInt("FirstPlay") == 0)
                        {
                            PlayerPrefs.SetInt("FirstPlay", 1);
                            PlayerPrefs.Save();

                            //start gameplay level with prompts
                            SettingsLoader.m_settingsLoader.m_levelToLoad = "TutorialPrompt";
                            Application.LoadLevel("LoadingScene01");
                        }
                        else
                        {
                            //start gameplay level
                            SettingsLoader.m_settingsLoader.m_levelToLoad = "GameScene01";
                            Application.LoadLevel("LoadingScene01");
                        }
                        break;
                    // Only sceneNum 3 sets a level name here. Any other value, for example 2,
                    // opens the loading scene with whatever m_levelToLoad already held.
                    default:
                        if (sceneNum == 3)
                        {
                            //load tutorial
                            SettingsLoader.m_settingsLoader.m_levelToLoad = "TutorialScene01";
                        }
                        Application.LoadLevel("LoadingScene01");
                        break;
                }
                break;
            case SettingsLoader.Platform.Standalone:
                switch (sceneNum)
                {
                    case 1:
                        if (PlayerPrefs.GetInt("FirstPlay") == 0)
                        {
                            PlayerPrefs.SetInt("FirstPlay", 1);
                            PlayerPrefs.Save();

                            //start gameplay level with prompts
                            SettingsLoader.m_settingsLoader.m_levelToLoad = "TutorialPrompt_PC";
                            Application.LoadLevel("LoadingScene01_PC");
                        }
                        else
                        {
                            //start gameplay level
                            SettingsLoader.m_settingsLoader.m_levelToLoad = "GameScene01_PC";
                            Application.LoadLevel("LoadingScene01_PC");
                        }
                        break;
                    default:
                        // Same rule as the iOS branch, using the _PC level and loading scene
                        // names.
                        if (sceneNum == 3)
                        {
                            //load tutorial
                            SettingsLoader.m_settingsLoader.m_levelToLoad = "TutorialScene01_PC";
                        }
                        Application.LoadLevel("LoadingScene01_PC");
                        break;
                }
                break;
        }
    }
    #endregion

    public void PlayButtonClicked()
    {
        // Marks the transition and starts the LeaveMenu clip; that clip's animation events do the
        // rest, ending in AnimEventLoadLevel.
        m_inTransition = true;
        Animation anim = (Animation)gameObject.GetComponent("Animation");
        anim.Play("LeaveMenu");
    }

    public void TutorialButtonClicked()
    {
        m_inTransition = true;
        Animation anim = (Animation)gameObject.GetComponent("Animation");
        // Same as PlayButtonClicked but with the tutorial leaving clip, whose events pass the
        // scene number that selects the tutorial.
        anim.Play("LeaveMenu_Tutorial");
    }


    #region events for animation spawning
    public void AnimEvent_PlayTransitionEffect()
    {
        // The one-shot plays on this object's audio component, so it overlaps whatever that source
        // is playing and is not faded with the menu music.
        audio.PlayOneShot(m_audioTransition);
    }

    public void AnimEvent_FadeOut()
    {
        // Fades the menu music to silence over one second as the menu leaves.
        StartCoroutine(CrossFade(m_menuMusic, 0.0f, 1f));
    }

	public void AnimEvent_ButtonBounce(int buttonNum)
	{
 		// Button numbers at or past the array length are ignored, so the animation may fire events
 		// for more buttons than are assigned.
 		if (buttonNum < m_menuButtons.Length)
		{
			// The button and all its children are activated first so they are visible and able to
			// play the bounce clip.
			m_menuButtons[buttonNum].SetActiveRecursively(true);
			m_menuButtons[buttonNum].animation.Play("ButtonIntroBounce");
		}
	}

    #endregion

    /// <summary>
    /// Moves the track's volume linearly from its value at the start to targetVolume over time
    /// seconds, one step per frame. Example: start 0.8, target 0, time 1; after 0.25 seconds the
    /// volume is 0.6. currentTime is clamped to time, so the last step sets exactly targetVolume
    /// and the loop condition becomes false.
    /// </summary>
    IEnumerator CrossFade(AudioSource fadeTrack, float targetVolume, float time)
    {
        float currentTime = 0;
        float startVolume = fadeTrack.volume;
        while (currentTime != time)
        {
            currentTime += Time.deltaTime;
            if (currentTime > time)
            {
                currentTime = time;
            }

            fadeTrack.volume = Mathf.Lerp(startVolume, targetVolume, currentTime / time);
            yield return null;
        }
    }

    /// <summary>
    /// Called every frame from Update on standalone to choose the mode passed to Cursor.SetCursor.
    /// </summary>
    private CursorMode GetPlatformCursorMode()
    {
        if (Application.platform == RuntimePlatform.LinuxPlayer)
        {
            //Software cursor is the only reliable option
            return CursorMode.ForceSoftware;
        }
        //Default to hardware cursor for the rest of the platforms
        return CursorMode.Auto;
    }

}
