/*
 * Builds the run's ordered list of encounter prefabs from inspector tables and tracks which
 * encounter indices switch the background. Initialize fills the list once, then nulls the source
 * tables, and pops the first background change into nextBG; SetNextBG and
 * LoadBackgroundFromSavedGame keep popping from the same queue. DoUpdate, called from outside each
 * frame, applies pending scroll start or end flags and advances the encounter clock while play is
 * active and not in bonus mode. GetSpeed and GetEncounterValues sample the current encounter at
 * that clock, and LoadBackground and NextBG swap background prefabs by index per platform. Endless
 * difficulty picks a single encounter, randomizes backgrounds and periodically calls
 * RandomizeValues on the current encounter.
 */
using System.Collections.Generic;
using UnityEngine;

[SerializeAll]
public class EncounterManager : MonoBehaviour {
    [System.Serializable]
    public class NewEncounter {
        public bool isBossFight;
        public int bossLevel;
        public int encounterLevel;
        public bool changeBackground;
        public int backgroundLevel;
    }

    [System.Serializable]
    public class EncounterBank {
        public GameObject[] encounters;
    }

    public enum Soundtrack {
        Orchestral,
        Metal,
        Urban,
        Chiptune
    }
    public Soundtrack m_currentSoundtrack;
    public NewEncounter[] m_encounterList;
    public EncounterBank[] m_encounterBank;
    public EncounterBank[] m_bossEncounterBank;

    /// <summary>
    /// Ascending encounter indices where the background changes, excluding the one already moved
    /// into m_nextBG.
    /// </summary>
    private List<int> m_bgChanges = new List<int>();
    private List<GameObject> m_encounters = new List<GameObject>();
    /// <summary>
    /// Stays -1 until Initialize builds the list.
    /// </summary>
    private int m_numEncounters = -1;
    /// <summary>
    /// Encounter index of the next background change, or -1 when none is pending.
    /// </summary>
    private int m_nextBG = -1;

    /// <summary>
    /// Count of background switches so far; NextBG increments it and then loads that index.
    /// </summary>
    private int m_currentBGNum;

    /// <summary>
    /// Seconds since StartEncounter, counted only while the game is Active and not in BonusMode.
    /// </summary>
    private float m_currentTime;
    private float m_endlessLevelUpTime = 40.0f;
    private float m_endlessLevelUpTimer;
    public Transform[] m_enemyDamageRoll;

    private PuzzleManager m_puzzleManager;

    /// <summary>
    /// Static instance assigned in Awake; the last EncounterManager to wake overwrites it.
    /// </summary>
    public static EncounterManager m_encounterManager;
    private Background m_currentBG;
    /// <summary>
    /// Set by StartTransition and EndTransition, and cleared by the next DoUpdate after it calls
    /// the background.
    /// </summary>
    private bool m_startBGScrolling;
    private bool m_endBGScrolling;

    public int numEncounters {
        get { return m_numEncounters; }
    }

    public int nextBG {
        get { return m_nextBG; }
    }

    public List<GameObject> dungeonRush {
        get { return m_encounters; }
    }

    public Background currentBG {
        get { return m_currentBG; }
    }

    void Awake() {
        m_puzzleManager = (PuzzleManager)GetComponent("PuzzleManager");
        m_encounterManager = this;
    }

	public void Initialize() {
        // Skipped while LevelSerializer is deserializing, so a restored run is not rerolled or
        // appended to.
        if(!LevelSerializer.IsDeserializing)
        {
            m_currentBGNum = 0;
            if(SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless) {
                // Endless uses only the last regular bank and picks one encounter; no changes are
                // queued, so nextBG stays -1.
                GameObject[] encounters = m_encounterBank[m_encounterBank.Length - 1].encounters;
                int index = Random.Range(0, encounters.Length);
                m_encounters.Add(encounters[index]);
            } else {
                for(int i = 0; i < m_encounterList.Length; i++) {
                    NewEncounter current = m_encounterList[i];
                    if(current.isBossFight) {
                        // Boss picks are not checked against earlier picks and may repeat.
                        GameObject[] bosses = m_bossEncounterBank[current.bossLevel - 1].encounters;
                        int index = Random.Range(0, bosses.Length);
                        m_encounters.Add(bosses[index]);
                    } else {
                        GameObject[] encounters = m_encounterBank[current.encounterLevel - 1].encounters;
                        // Regular picks are rerolled until the prefab is not yet in the run, so a
                        // regular encounter appears at most once.
                        bool alreadyInRun = true;
                        while(alreadyInRun) {
                            alreadyInRun = false;
                            int index = Random.Range(0, encounters.Length);
                            GameObject encounter = encounters[index];
                            foreach(GameObject enc in m_encounters) {
                                if(enc == encounter) {
                                    alreadyInRun = true;
                                    break;
                                }
                            }

                            if(!alreadyInRun) {
                                m_encounters.Add(encounter);
                            }
                        }
                    }

                    // Slot 0 never queues a change: changeBackground on slots 0, 3 and 7 queues
                    // [3, 7].
                    if(current.changeBackground && i > 0) {
                        m_bgChanges.Add(i);
                    }
                }
            }


            if(m_bgChanges.Count > 0) {
                // With [3, 7] queued, nextBG becomes 3 and the queue keeps [7].
                m_nextBG = m_bgChanges[0];
                m_bgChanges.RemoveAt(0);
            }
            m_numEncounters = m_encounters.Count;
            // The tables are dropped after building, so a second non-deserializing Initialize call
            // would throw on the null arrays.
            m_encounterBank = null;
            m_encounterList = null;
            m_bossEncounterBank = null;
        }
	}

    /// <summary>
    /// Pops the next queued change: with [7] queued, nextBG becomes 7, and on the next call -1.
    /// </summary>
    public void SetNextBG() {
        if(m_bgChanges.Count > 0) {
            m_nextBG = m_bgChanges[0];
            m_bgChanges.RemoveAt(0);
        } else {
            m_nextBG = -1;
        }
    }

    void OnDeserialized()
    {
    }

    public void DoUpdate() {
        // Each flag triggers exactly one background call and is then cleared.
        if(m_currentBG != null && m_startBGScrolling) {
            m_currentBG.StartScrolling();
            m_startBGScrolling = false;
        }

        if(m_currentBG != null && m_endBGScrolling) {
            m_currentBG.EndScrolling();
            m_endBGScrolling = false;
        }

        if(m_puzzleManager.puzzleState != PuzzleManager.PuzzleState.BonusMode && GameManager.m_gameManager.gameState == GameManager.GameState.Active) {
            m_currentTime += Time.deltaTime;

            // Endless timer shares the same Active and non-bonus conditions as the encounter
            // clock.
            if(SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless) {
                m_endlessLevelUpTimer += Time.deltaTime;
                if(m_endlessLevelUpTimer >= m_endlessLevelUpTime) {
                    // The timer is reset to zero rather than reduced by 40, so any overshoot past
                    // 40 seconds is dropped.
                    m_endlessLevelUpTimer = 0.0f;
                    PuzzleManager.m_puzzleManager.currentEncounter.RandomizeValues(PuzzleManager.m_puzzleManager.encounterNum);
                }
            }
        }
    }

    /// <summary>
    /// Speed is value 1 of the current encounter at the clock; Easy scales it and Endless subtracts
    /// a reduction, e.g. 10 with a mod of 0.8 gives 8.
    /// </summary>
    public float GetSpeed() {
        Encounter encounter = m_puzzleManager.currentEncounter;
        float scrollSpeed = encounter.GetValue(1, m_currentTime);
        if(SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Easy) {
            scrollSpeed *= SettingsLoader.m_settingsLoader.EasyModeScrollSpeedMod;
        }

        if(SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless) {
            scrollSpeed -= PuzzleManager.m_puzzleManager.currentEncounter.endlessSpeedReduction;
        }

        return scrollSpeed;
    }

    public List<float> GetEncounterValues() {
        // Holds values 1 to 14 in order, so list index 0 is value 1.
        List<float> returnValue = new List<float>();
        Encounter encounter = m_puzzleManager.currentEncounter;
        returnValue.Add(encounter.GetValue(1, m_currentTime));
        returnValue.Add(encounter.GetValue(2, m_currentTime));
        returnValue.Add(encounter.GetValue(3, m_currentTime));
        returnValue.Add(encounter.GetValue(4, m_currentTime));
        returnValue.Add(encounter.GetValue(5, m_currentTime));
        returnValue.Add(encounter.GetValue(6, m_currentTime));
        returnValue.Add(encounter.GetValue(7, m_currentTime));
        returnValue.Add(encounter.GetValue(8, m_currentTime));
        returnValue.Add(encounter.GetValue(9, m_currentTime));
        returnValue.Add(encounter.GetValue(10, m_currentTime));
        returnValue.Add(encounter.GetValue(11, m_currentTime));
        returnValue.Add(encounter.GetValue(12, m_currentTime));
        returnValue.Add(encounter.GetValue(13, m_currentTime));
        returnValue.Add(encounter.GetValue(14, m_currentTime));
        return returnValue;
    }

    public void StartEncounter() {
        // Only the encounter clock restarts; the Endless level-up timer keeps running.
        m_currentTime = 0.0f;

    }

    public void StartTransition() {
        m_startBGScrolling = true;
    }

    public void EndTransition() {
        m_endBGScrolling = true;
    }

    /// <summary>
    /// Counts background changes at or before encounterNum, both the pending nextBG and queued
    /// ones; m_currentBGNum grows by the same count, so it assumes a starting value of 0.
    /// </summary>
    public void LoadBackgroundFromSavedGame(int encounterNum) {
        int changesPassed = 0;
        if(m_nextBG != -1 && m_nextBG <= encounterNum) {
            changesPassed++;
            m_currentBGNum++;
        }

        foreach(int bg in m_bgChanges) {
            if(bg <= encounterNum) {
                changesPassed++;
                m_currentBGNum++;
            }
        }

        // The argument is the count of changes passed. With nextBG 3, queue [7, 12] and
        // encounterNum 8, the count is 2, background 2 loads, and the loop pops twice to leave
        // nextBG 12 and an empty queue.
        LoadBackground(changesPassed);
        for(int i = 0; i < changesPassed; i++) {
            // At encounterNum 23, nextBG and the queue are left as they are.
            if(m_bgChanges.Count > 0 && encounterNum != 23) {
                m_nextBG = m_bgChanges[0];
                m_bgChanges.RemoveAt(0);
            } else if(encounterNum != 23) {
                m_nextBG = -1;
            }
        }

        Debug.Log("encounter num: " + encounterNum);
        Debug.Log("next bg: " + m_nextBG);
    }

    public void LoadBackground(int backgroundNum) {
        if(SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless) {
            // Endless ignores the argument and picks an int from 0 to 9, since the int
            // Random.Range excludes its upper bound.
            backgroundNum = Random.Range(0, 10);
        }

        GameObject backgroundObject = null;

        // Only iOS and Standalone are handled, and only indices 0 to 9; any other case leaves
        // the prefab null and Instantiate fails.
        if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS) {
            switch(backgroundNum) {
                case 0:
                    backgroundObject = (GameObject)Resources.Load("BG_Planes");
                    break;
                case 1:
                    backgroundObject = (GameObject)Resources.Load("BG_Mountains");
                    break;
                case 2:
                    backgroundObject = (GameObject)Resources.Load("BG_Forest_Dark");
                    break;
                case 3:
                    backgroundObject = (GameObject)Resources.Load("BG_Cave_Mouth");
                    break;
                case 4:
                    backgroundObject = (GameObject)Resources.Load("BG_Cave_Jagged");
                    break;
                case 5:
                    backgroundObject = (GameObject)Resources.Load("BG_Lava_Tubes");
                    break;
                case 6:
                    backgroundObject = (GameObject)Resources.Load("BG_Dungeon");
                    break;
                case 7:
                    backgroundObject = (GameObject)Resources.Load("BG_Crystal");
                    break;
                case 8:
                    backgroundObject = (GameObject)Resources.Load("BG_Yggdra");
                    break;
                case 9:
                    backgroundObject = (GameObject)Resources.Load("BG_Chaos");
                    break;
            }
        } else if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone) {
            switch(backgroundNum) {
                case 0:
                    backgroundObject = (GameObject)Resources.Load("Standalone/BG_Planes_PC");
                    break;
                case 1:
                    backgroundObject = (GameObject)Resources.Load("Standalone/BG_Mountains_PC");
                    break;
                case 2:
                    backgroundObject = (GameObject)Resources.Load("Standalone/BG_Forest_Dark_PC");
                    break;
                case 3:
                    backgroundObject = (GameObject)Resources.Load("Standalone/BG_Cave_Mouth_PC");
                    break;
                case 4:
                    backgroundObject = (GameObject)Resources.Load("Standalone/BG_Cave_Jagged_PC");
                    break;
                case 5:
                    backgroundObject = (GameObject)Resources.Load("Standalone/BG_Lava_Tubes_PC");
                    break;
                case 6:
                    backgroundObject = (GameObject)Resources.Load("Standalone/BG_Dungeon_PC");
                    break;
                case 7:
                    backgroundObject = (GameObject)Resources.Load("Standalone/BG_Crystal_PC");
                    break;
                case 8:
                    backgroundObject = (GameObject)Resources.Load("Standalone/BG_Yggdra_PC");
                    break;
                case 9:
                    backgroundObject = (GameObject)Resources.Load("Standalone/BG_Chaos_PC");
                    break;
            }
        }

        // The new instance becomes m_currentBG, which DoUpdate drives through the scroll flags and
        // NextBG destroys.
        Background background = (Background)((GameObject)Instantiate(backgroundObject, Vector3.zero, Quaternion.identity)).GetComponent("Background");
        m_currentBG = background;
    }

    public void NextBG() {
        // The old background is destroyed first, then the counter is advanced, so the loaded index
        // equals the number of switches made.
        Destroy(m_currentBG.gameObject);
        m_currentBGNum++;
        LoadBackground(m_currentBGNum);
        StartTransition();
    }
}
