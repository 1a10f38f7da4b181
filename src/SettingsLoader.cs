using UnityEngine;

/// <summary>
/// A class to hold settings that save between scenes such as volume, if the player is on iOS or Standalone,
/// and the player's progress
/// </summary>
public class SettingsLoader : MonoBehaviour 
{    
    /// <summary>
    /// Energy per monster needed modifier on hard mode
    /// </summary>
    private float m_hardModeEnergyMod = 1.5f;

    /// <summary>
    /// Character attack modifier on hard mode
    /// </summary>
    private float m_hardModeCharAttackMod = 0.25f;

    /// <summary>
    /// Enemy health modifier on hard mode
    /// </summary>
    private float m_hardModeEnemyHealthMod = 1.5f;

    /// <summary>
    /// Enemy damage modifier on hard mode
    /// </summary>
    private float m_HardModeEnemyDamageMod = 1.5f;

    /// <summary>
    /// Scroll speed modifier on easy mode
    /// </summary>
    private float m_EasyModeScrollSpeedMod = 0.75f;

    /// <summary>
    /// Striker progress of enemy monsters needed on easy mode
    /// </summary>
    private float m_EasyModeStrikerMod = 1.5f;

    /// <summary>
    /// Enemy health modifier on easy mode
    /// </summary>
    private float m_EasyModeEnemyHealthMod = 1.5f;

    /// <summary>
    /// Enemy damage modifier on easy mode
    /// </summary>
    private float m_EasyModeEnemyDamageMod = 0.75f;

    /// <summary>
    /// Hard mode enemy damage modifier
    /// </summary>
    public float HardModeEnemyDamageMod
    {
        // The hard-mode modifiers are read only. The easy-mode ones below have setters and can be
        // changed at runtime.
        get { return m_HardModeEnemyDamageMod; }
    }

    /// <summary>
    /// Hard mode energy modifier
    /// </summary>
    public float HardModeEnergyMod
    {
        get { return m_hardModeEnergyMod; }
    }

    /// <summary>
    /// Hard mode character attack modifier
    /// </summary>
    public float HardModeCharAttackMod
    {
        get { return m_hardModeCharAttackMod; }
    }

    /// <summary>
    /// Hard mode enemy health modifier
    /// </summary>
    public float HardModeEnemyHealthMod
    {
        get { return m_hardModeEnemyHealthMod; }
    }

    /// <summary>
    /// Easy mode scroll speed modifier
    /// </summary>
    public float EasyModeScrollSpeedMod
    {
        get { return m_EasyModeScrollSpeedMod; }
        set { m_EasyModeScrollSpeedMod = value; }
    }

    /// <summary>
    /// Easy mode striker modifier
    /// </summary>
    public float EasyModeStrikerMod
    {
        get { return m_EasyModeStrikerMod; }
        set { m_EasyModeStrikerMod = value; }
    }

    /// <summary>
    /// Easy mode enemy health modifier
    /// </summary>
    public float EasyModeEnemyHealthMod
    {
        get { return m_EasyModeEnemyHealthMod; }
        set { m_EasyModeEnemyHealthMod = value; }
    }

    /// <summary>
    /// Easy mode enemy damage modifier
    /// </summary>
    public float EasyModeEnemyDamageMod
    {
        get { return m_EasyModeEnemyDamageMod; }
        set { m_EasyModeEnemyDamageMod = value; }
    }

    /// <summary>
    /// Difficulty enum
    /// </summary>
    public enum Difficulty
    {
        /// <summary>
        /// Normal is first, so a zero-initialized m_difficulty starts as Normal. Reordering the
        /// members changes that default.
        /// </summary>
        Normal,
        Hard,
        Easy,
        Endless
    }

    /// <summary>
    /// Platform enum
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// None is only the initial value. Awake always replaces it with iOS or Standalone.
        /// </summary>
        iOS,
        Standalone,
        None
    }

    /// <summary>
    /// The player's progress in the game
    /// </summary>
    private int[] m_progress;

    /// <summary>
    /// Current difficulty
    /// </summary>
    public Difficulty m_difficulty;

    /// <summary>
    /// The platform the game is being played on
    /// </summary>
    public Platform m_platform = Platform.None;

    /// <summary>
    /// If the device has an internet connection
    /// </summary>
    private bool m_internetReachable;

    /// <summary>
    /// The settings loader object
    /// </summary>
    public static SettingsLoader m_settingsLoader;

    /// <summary>
    /// The master volume
    /// </summary>
    public float m_masterVolume = 1;

    /// <summary>
    /// The music volume
    /// </summary>
    public float m_musicVolume = 0.5f;

    /// <summary>
    /// The sound effect volume
    /// </summary>
    public float m_SFXVolume = 1;

    /// <summary>
    /// The current BGM
    /// </summary>
    public AudioManager.Soundtrack m_currentSoundtrack;

    /// <summary>
    /// Level to load
    /// </summary>
    public string m_levelToLoad;

    /// <summary>
    /// The soundtrack type
    /// </summary>
    AudioManager.SoundtrackType m_soundtrackType;

    /// <summary>
    /// The player's progress in the game
    /// </summary>
    public int[] progress
    {
        // This returns the array itself, so a caller that changes its elements changes this
        // loader's progress.
        get { return m_progress; }
        set { m_progress = value; }
    }

    /// <summary>
    /// The current soundtrack
    /// </summary>
    public AudioManager.SoundtrackType soundtrackType
    {
        get { return m_soundtrackType; }
        set { m_soundtrackType = value; }
    }

    /// <summary>
    /// If the device has an internet connection
    /// </summary>
    public bool internetReachable
    {
        // Read only. It holds the value sampled once in Awake.
        get { return m_internetReachable; }
    }

    /// <summary>
    /// Called when the settings loader has loaded
    /// </summary>
    void Awake()
    {
        //Set the settings loader object
        m_settingsLoader = this;
        //If running in the editor and the aspect ratio is too wide, set the platform to standalone
        if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // The cast to float is required, because integer division would give 1 for both
            // layouts. 1920/1080 is about 1.78, which counts as Standalone. 960/640 is exactly
            // 1.5, which is not greater than 1.5, so it counts as iOS.
            if((float)Screen.width/Screen.height > 1.5f)
            {
                m_platform = Platform.Standalone;
            }
                //Else use device settings
            else
            {
                m_platform = Platform.iOS;
            }

        }
            //iOS has a scene prefab setup for the iPhone4 screen size
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            m_platform = Platform.iOS;
        }
            //Standalone has a scene prefab setup for a 16:9 screen size
        else
        {
            // Every player that is neither an editor nor an iPhone falls through to Standalone.
            m_platform = Platform.Standalone;
        }
        //Get the various player preferences and set them to default if they have not been set
        bool shouldSavePlayerPrefs = false;
        // Each missing key is written with its default and sets a flag for one Save at the end.
        // Keys that already exist are not overwritten, apart from Volume on Standalone below.
        if (!PlayerPrefs.HasKey("Difficulty"))
        {
            PlayerPrefs.SetInt("Difficulty", 0);
            shouldSavePlayerPrefs = true;
        }
        if (!PlayerPrefs.HasKey("IDNum"))
        {
            PlayerPrefs.SetInt("IDNum", 0);
            shouldSavePlayerPrefs = true;
        }

        //Master volume
        if (!PlayerPrefs.HasKey("Volume"))
        {
            PlayerPrefs.SetFloat("Volume", 1);
            shouldSavePlayerPrefs = true;
        }
        else
        {
            // Stored values are read back only when the key exists. On a first run the field
            // initializers (1, 0.5, 1) already equal the defaults written.
            m_masterVolume = PlayerPrefs.GetFloat("Volume");
        }
        //Music volume
        if (!PlayerPrefs.HasKey("MusicVolume"))
        {
            PlayerPrefs.SetFloat("MusicVolume", 0.5f);
            shouldSavePlayerPrefs = true;
        }
        else
        {
            m_musicVolume = PlayerPrefs.GetFloat("MusicVolume");
        }
        //Sound effect volume
        if (!PlayerPrefs.HasKey("SFXVolume"))
        {
            PlayerPrefs.SetFloat("SFXVolume", 1);
            shouldSavePlayerPrefs = true;
        }
        else
        {
            m_SFXVolume = PlayerPrefs.GetFloat("SFXVolume");
        }
        //If the player preferences are on the standalone platform and the volume is not 1, set the volume to 1
        if(m_platform == Platform.Standalone && PlayerPrefs.GetFloat("Volume") != 1)
        {
            // Only the stored preference is forced to 1. m_masterVolume keeps the value it read
            // above for this run.
            PlayerPrefs.SetFloat("Volume", 1);
            shouldSavePlayerPrefs = true;
        }

        int startValue = 0;
        //If the player has not completed any monsters set progress to 0
        if (!PlayerPrefs.HasKey("__DUNGEON_HEARTS_DATA__"))
        {
            // First run: 13 progress slots, all starting at 0. m_progress is assigned before the
            // new state is saved.
            int[] tempVal = new int[13];
            for (int i = 0; i < tempVal.Length; i++)
            {
                tempVal[i] = startValue;
            }
            m_progress = tempVal;
            DHSave.ProgressState state = new DHSave.ProgressState();
            state.saveState();
        }
            //Load previous progress
        else
        {
            // An existing save is handed to loadState. m_progress is not assigned in this branch.
            DHSave.ProgressState state = new DHSave.ProgressState();
            state.loadState();
        }

        //If the player preferences have been changed, save them
        if (shouldSavePlayerPrefs)
        {
            // A single Save covers every default written above. Nothing is flushed when every key
            // already existed.
            PlayerPrefs.Save();
        }
        //Load the player's stats
        GameStats.LoadStats();

        //If the player is on iOS, check if the device is connected to a network
        if(m_platform == Platform.iOS)
        {
            // Reachability is sampled once and only on iOS. On Standalone internetReachable stays
            // false.
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                m_internetReachable = false;
            }
            else
            {
                m_internetReachable = true;
            }
        }
    }

    /// <summary>
    /// Called when the script starts
    /// </summary>
    void Start()
    {
        //Make this object persist between scenes
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Called when the application is paused
    /// </summary>
    /// <param name="didPause">If the app should pause</param>
    void OnApplicationPause(bool didPause)
    {
    }

    
}
