using UnityEngine;
using System.Collections.Generic;
using System;


public class MenuManager : MonoBehaviour
{
	//this script will control all menu items soley.
	public static MenuManager m_menuManager;
	public bool m_menuActive = false;

	public List<GameObject> m_menuItems = new List<GameObject>();
	public SettingsLoader m_settingsLoader;
	public GameObject m_pausePanel;
	public GameObject m_pausePanelBG;
	public GameObject m_gameOverPanel;
	public GameObject m_newTokenPanel;
	public GameObject m_newTokenScrollPanel;
	public GameObject m_optionsPanel;
	public GameObject m_bestiaryRunePrefab;
	public UILabel[] m_gameOverStats;

	private GameManager m_gameManager;
	private PuzzleManager m_puzzleManager;
	private bool m_inTransition;
	//drag and drop level loading
	private int m_levelToLoad = 99;

	//==================transitions==============
	private bool m_doOutro = false;
	private float m_outroTimer;
	private float m_outroTime;

	public Animation m_Wipe;
	public AudioClip m_audioWipe;

	private float m_startTransitionVolume;

	private int m_finalScore = -1;

	public enum MenuScreen
	{
		Pause,
		Options,
		GameOver,
		Victory,
		NewToken,
	}

	//============= accessors and mutators ==============
	public bool inTransition
	{
		get{ return m_inTransition; }
	}

	public int score
	{
		get{ return m_finalScore; }
	}
	//============= END accessors and mutators ==============

	void Awake ()
	{
		m_menuManager = this;
	}
	
	public void CallMenu(MenuScreen menuScreen)
	{
		m_menuActive = true;
		switch(menuScreen)
		{
			case MenuScreen.Pause:
				m_pausePanelBG.SetActiveRecursively(true);
				m_pausePanel.SetActiveRecursively(true);
			break;

			case MenuScreen.Options:
			break;

			case MenuScreen.GameOver:
				CalculateGameOverScores(false);
			break;

			case MenuScreen.Victory:
				CalculateGameOverScores(true);
				
			break;

			case MenuScreen.NewToken:
				m_newTokenPanel.SetActive(true);
				UIDraggablePanel tokenPanel = (UIDraggablePanel)m_newTokenScrollPanel.GetComponent("UIDraggablePanel");
				tokenPanel.ResetPosition();
				
				
			break;
		}
	}

	public void DestroyMenu(MenuScreen menuScreen)
	{
		//destroy all menu items.
		switch(menuScreen)
		{
			case MenuScreen.Pause:
				m_pausePanelBG.SetActiveRecursively(false);
				m_pausePanel.SetActiveRecursively(false);
				m_optionsPanel.SetActiveRecursively(false);
			break;
			case MenuScreen.Options:

			break;
			
			case MenuScreen.GameOver:
			break;
			
			case MenuScreen.Victory:
			break;
			
			case MenuScreen.NewToken:
				m_newTokenPanel.SetActive(false);
			break;
		}
	}

	void CalculateGameOverScores(bool victory)
	{
		m_gameOverPanel.SetActiveRecursively(true);

		if( victory )
		{
			m_gameOverPanel.animation.Play("GameOver_Victory");
		}
		else
		{
			m_gameOverPanel.animation.Play("GameOver_Lose");
		}

		float difficultyMultiplier = 1;

		if( SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Easy)
		{
			difficultyMultiplier = 0.5f;
		}
		else if( SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Hard)
		{
			difficultyMultiplier = 1.5f; 
		} 
		else
		{
			difficultyMultiplier = 1;
		}


		// Progress gained is the encounter count scaled by difficulty, so 6 encounters on Hard
		// gives 9 and on Easy gives 3; the cast to int later drops any fraction.
		float progressGained = PuzzleManager.m_puzzleManager.encounterNum *difficultyMultiplier;
		
 
		
		// Progress slot 0 holds overall progress and is kept within 0 to 999 before the progress
		// state is saved.
		if( SettingsLoader.m_settingsLoader.progress != null )
		{
			int userProgress = SettingsLoader.m_settingsLoader.progress[0];
			userProgress = Mathf.Clamp( userProgress + (int)progressGained, 0,999);
			SettingsLoader.m_settingsLoader.progress[0] = userProgress;
			DHSave.ProgressState pSave = new DHSave.ProgressState();
			pSave.saveState();
		}
				


		int levelScore = PuzzleManager.m_puzzleManager.encounterNum * 1000;

		// Level 1 scores nothing here, and each further level adds 50, so level 5 gives 200.
		int characterLevelScore = (GameManager.m_gameManager.highestLevel * 50 )-50;


		//clamp between 1 and 3000.
		float damageTaken = Mathf.Clamp( GameManager.m_gameManager.damageTaken , 1, 3000);

		//go between our max value and 0, but using our 1 to 3000 as anchor points.
		float healthModifier = Mathf.Lerp( 9000, 0, damageTaken/3000);

		//this makes a healthModifier larger or smaller based on how many levels the player has completed.
		//this way the lower levels don't give much pay out.
		float levelCompletedModifier = (PuzzleManager.m_puzzleManager.encounterNum +1)/24f;

		healthModifier *= levelCompletedModifier;

		int healthScore = (int)healthModifier;

		int timerScore = 0;
		// With no encounter completed the timer score stays 0, which also keeps the time average
		// from being taken over a single level.
		if( PuzzleManager.m_puzzleManager.encounterNum >0 )
		{
			//between 1 minute and 10 minuts.
			float timeInSeconds = 60;
			float maxTime = 600; //10 minutes
			//10 minutes = 0% 1 minute = 100%

			//take our timeInSeconds, divide by how many levels they did so it represents how long per level they should take.
			//then clamp between our 60 seconds and 10 minutes, so anything under 60 seconds we don't care about, and anything over 10 minutes we don't care about.
			float timeClamped = Mathf.Clamp(GameManager.m_gameManager.gameTime/(PuzzleManager.m_puzzleManager.encounterNum+1), timeInSeconds, maxTime);

			//get it, so its between 0.1 (10% and 1.0f 100%)
			float timeModifier = timeClamped/maxTime;

			//lower the multiplier for lower levels as the timer doesnt really apply as much until they've done a fair bit.


			//min and max scores.
			int minTimerScore = 0;
			int maxTimerScore = 9000;

			//so now lerp using our 60 to 600 seconds as anchor points.
			float actualTime = Mathf.Lerp( maxTimerScore, minTimerScore, timeModifier);

			actualTime *= levelCompletedModifier;

			timerScore = (int)actualTime; 
		}

		//count total points scored for tokens.
		int comboTotal = Mathf.Clamp(GameManager.m_gameManager.totalComboPoints, 0, 9999);

		// Both the combo points and the x10 result are capped at 9999, so the combo score reaches
		// its cap at 1000 points.
		int comboResult = Mathf.Clamp(comboTotal * 10,0,9999);


		string characterLevel = GameManager.m_gameManager.highestLevel.ToString();

		// Endless replaces the level display and both the health and timer scores, so none of the
		// scaling above applies there, and heavy damage can drive the health score below zero.
		if( SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless)
		{
			characterLevel = "99";

			float timeInSeconds = GameManager.m_gameManager.gameTime * 2;

			timerScore = (int)timeInSeconds;
			healthScore = 5000 - GameManager.m_gameManager.damageTaken;

		}

		int overAllScore = levelScore + characterLevelScore + comboResult + healthScore + timerScore;

		m_finalScore = overAllScore;

		// The score is reported and kept in m_finalScore before the labels are filled, so reading
		// score is valid once the game over or victory menu has been called.
		GameManager.m_gameManager.ReportScore(overAllScore);

		// Stat label slots are fixed: even slots hold raw values, odd slots hold their scores, 10
		// is the total and 11 the progress gained; the array needs at least 12 entries.
		m_gameOverStats[0].text = PuzzleManager.m_puzzleManager.encounterNum.ToString();
		m_gameOverStats[2].text = characterLevel;
		m_gameOverStats[6].text = GameManager.m_gameManager.damageTaken.ToString();
		m_gameOverStats[8].text = GameManager.m_gameManager.totalComboPoints.ToString("0000");

		m_gameOverStats[1].text = levelScore.ToString("00000");
		m_gameOverStats[3].text = characterLevelScore.ToString("0000");
		m_gameOverStats[9].text = comboResult.ToString("0000");
		m_gameOverStats[7].text = healthScore.ToString("0000");
		m_gameOverStats[5].text = timerScore.ToString("0000");
		m_gameOverStats[10].text = overAllScore.ToString("000000");
		m_gameOverStats[11].text = "+ "+((int)progressGained).ToString();

		// Hours are shown without days, so a run of 24 hours or more wraps on the display.
		System.TimeSpan t = System.TimeSpan.FromSeconds( GameManager.m_gameManager.gameTime );
		
		string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", 
		                              t.Hours, 
		                              t.Minutes, 
		                              t.Seconds);   

		m_gameOverStats[4].text = timeText;
	}

	public void GetMenuInput(InputManager.ThisTouch currentTouch)
	{

	}


	void Update ()
	{
		//fade the music volume.
		if( m_inTransition )
		{
			// Real time is used so the fade and load keep going while Time.timeScale is 0 during
			// pause.
			m_outroTimer += Time.realtimeSinceStartup - m_outroTime;
			m_outroTime = Time.realtimeSinceStartup;

			if( m_doOutro )
			{
				// The volume reaches zero at 1.5 seconds and the level loads after 2 seconds, so
				// the wipe finishes silent.
				AudioListener.volume = Mathf.Lerp(m_startTransitionVolume, 0, m_outroTimer/1.5f);

			}

			if( m_outroTimer > 2)
			{
				LoadLevel();
			}

		}
	}

	public void StartOutroTransition(int levelToLoad)
	{
		m_levelToLoad = levelToLoad;
		m_inTransition = true;

		m_Wipe.Stop();
		m_Wipe.Play("Wipe_Outro");

		//get our start time.
		m_outroTime = Time.realtimeSinceStartup;

		//play a noise.
		audio.PlayOneShot(m_audioWipe);

		// The listener volume is taken before the fade so it can be lerped from its current value.
		m_startTransitionVolume = AudioListener.volume;

		m_doOutro = true;
		
	}

	public void LoadLevel()
	{
		if( SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.iOS)
		{
			//if not 99, load a specific level.
			if( m_levelToLoad != 99)
			{
				// Codes without a case keep the scene name that is already stored but still load
				// the loading scene.
				switch( m_levelToLoad )
				{
					//main menu
					case 1:
					SettingsLoader.m_settingsLoader.m_levelToLoad = "MainMenu01";
					break;
					//game scene.
					case 2:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "GameScene01";
					break;
						
					//tutorial scene.
					case 3:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "TutorialScene01";
					break;
					
					case 6:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "IntroVideo";
					break;
					
					
				}
				
				// Timescale is reset because a paused game would otherwise carry timeScale 0 into
				// the next scene.
				Time.timeScale = 1;
				
				// The loading scene is loaded, not the target scene, and the target name is passed
				// through SettingsLoader.
				Application.LoadLevel("LoadingScene01");
			}
			else
			{
				Debug.Log("no level set to load");
			}
		}
		else if( SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
		{
			if( m_levelToLoad != 99)
			{
				switch( m_levelToLoad )
				{
					//main menu
					case 1:
					SettingsLoader.m_settingsLoader.m_levelToLoad = "MainMenu01_PC";
					break;
					//game scene.
					case 2:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "GameScene01_PC";
					break;
						
					//tutorial scene.
					case 3:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "TutorialScene01_PC";
					break;
					
					case 6:
						SettingsLoader.m_settingsLoader.m_levelToLoad = "IntroVideo_PC";
					break;
					
					
				}
				
				Time.timeScale = 1;
				
				Application.LoadLevel("LoadingScene01_PC");
			}
			else
			{
				Debug.Log("no level set to load");
			}
		}
	}

	public void UpdateNewTokenPanel(List<GameStats.TokenStats> newTokenTypes )
	{
		
		
		UIGrid grid = (UIGrid)m_newTokenScrollPanel.GetComponent("UIGrid");

		
		
		// Children are gathered first because reparenting while iterating the transform would
		// change the collection being walked.
		List<GameObject> toDestroy = new List<GameObject>();
		foreach(Transform child in m_newTokenScrollPanel.transform)
		{
			toDestroy.Add(child.gameObject);
		}
		
		foreach(GameObject go in toDestroy)
		{
			// Children are detached right away so the grid does not reposition objects that are
			// only marked for destruction at the end of the frame.
			go.transform.parent = null;
			UnityEngine.Object.Destroy(go);
		}
		
		
		//go through our new tokens list.
		foreach( GameStats.TokenStats thisToken in newTokenTypes )
		{
			
			GameObject spawnedGO = (GameObject) Instantiate(m_bestiaryRunePrefab, m_newTokenScrollPanel.transform.position, m_newTokenScrollPanel.transform.rotation);
			GameObject runePanel = BestiaryRunes.SetupRunePanel( thisToken, spawnedGO );
			runePanel.transform.parent = m_newTokenScrollPanel.transform;
		}

		// The grid is laid out only after all new runes are parented.
		grid.Reposition();
	}
}
