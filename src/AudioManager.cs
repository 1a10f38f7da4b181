/*
 * Plays the game's music and sound effects on Unity AudioSources, using two music sources that run
 * at the same time while a crossfade moves volume from one to the other. Initialize must run
 * first: it reads the SettingsLoader singleton, gathers the SFX pool and starts both music
 * sources. After that, StartBattleMode and StartBonusMode swap clips by encounter number and start
 * the CrossFade coroutine, while SetEncounter and SetSoundtrack reassign clips directly with no
 * fade. Pausing is shared state: PauseMusic, PlaySFX and UnPauseMusic all use m_gameplayPaused and
 * m_pausedMusic. The final boss intro hands over to its loop through FinalBossMusic, and
 * m_finalBossCrossFade lets other methods cancel that handover.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour 
{
	/// <summary>
	/// Singleton reference, assigned in Awake; it stays pointed at whichever instance woke last.
	/// </summary>
	public static AudioManager m_audioManager;
	
	/// <summary>
	/// Both music sources play at the same time; CrossFade decides which one is heard by moving
	/// volume between them.
	/// </summary>
	public AudioSource m_BonusModeMusic;
	public AudioSource  m_BattleMusic;	


	/// <summary>
	/// GameObject whose AudioSource components form the SFX pool; PlaySFX adds more components to
	/// it when every pooled source is busy.
	/// </summary>
	public GameObject m_audioSources;
	
	/// <summary>
	/// Set only in Initialize; every method that reads the current soundtrack throws a
	/// NullReferenceException until Initialize has found a SettingsLoader.
	/// </summary>
	private SettingsLoader m_settings;
	
	/// <summary>
	/// Tells which of the two music sources is in the foreground; SetMusicVolume and
	/// SubdueMusicVolume change only that source, and CrossFade checks it after a fade ends.
	/// </summary>
	public MusicMode m_currentMode;
	
	/// <summary>
	/// Stays -1 until Initialize runs, then holds the music volume that crossfades use as their
	/// target; it is 1 on Standalone and the stored music volume elsewhere.
	/// </summary>
	float m_masterVolume = -1;
	
	/// <summary>
	/// True between PauseMusic and UnPauseMusic, so that PlaySFX can pause any sound it starts
	/// during that time.
	/// </summary>
	private bool m_gameplayPaused;
	
	/// <summary>
	/// Holds the sources paused by PauseMusic, plus those PlaySFX started and paused at once, so
	/// UnPauseMusic can play them again and PlaySFX does not reuse them.
	/// </summary>
	private System.Collections.Generic.List<AudioSource> m_pausedMusic = new System.Collections.Generic.List<AudioSource>();
	/// <summary>
	/// Pool that PlaySFX picks free sources from; it is filled in Initialize, grows in PlaySFX and
	/// never shrinks.
	/// </summary>
	System.Collections.Generic.List<AudioSource> m_SFXAudioSources = new System.Collections.Generic.List<AudioSource>();
	/// <summary>
	/// True while FinalBossMusic is waiting to swap the intro for the loop; Victory, GameOver and
	/// SetSoundtrack clear it to cancel that swap.
	/// </summary>
	bool m_finalBossCrossFade;
	
	/// <summary>
	/// One complete set of clips for a soundtrack; SetSoundtrack builds a fresh one and stores it
	/// on the SettingsLoader.
	/// </summary>
	[System.Serializable]
	public class Soundtrack
	{
		public AudioClip m_Level1_Interlude;
		
		public AudioClip m_Level1_Layer1;
		public AudioClip m_Level1_Layer2;
		public AudioClip m_Level1_Layer3;
		public AudioClip m_Level1_Boss;
		
		public AudioClip m_Level2_Interlude;

		public AudioClip m_Level2_Layer1;
		public AudioClip m_Level2_Layer2;
		public AudioClip m_Level2_Layer3;
		public AudioClip m_Level2_Boss;
		
		public AudioClip m_Level3_Interlude;
		
		public AudioClip m_Level3_Layer1;
		public AudioClip m_Level3_Layer2;
		public AudioClip m_Level3_Layer3;
		public AudioClip m_Level3_Boss;
	
		public AudioClip m_Boss_Interlude;
		
		public AudioClip m_finalBossIntro;
		public AudioClip m_finalBossLoop;
	
		public AudioClip m_gameOver;
		public AudioClip m_victory;
		
		public AudioClip m_menu;

	}

	/// <summary>
	/// BattleMode is 0, so it is the default until a mode switch happens.
	/// </summary>
	public enum MusicMode
	{
		BattleMode = 0,
		BonusMode,
	}
	
	/// <summary>
	/// The order of these values matches the indexes that SetSoundtrack accepts, 0 to 4.
	/// </summary>
	public enum SoundtrackType
	{
		Original = 0,
		GlitchHop,
		Rock,
		Chiptune,
		Metal,
	}
	
	/// <summary>
	/// Assigned in Awake so that other scripts can reach the manager before any Start method runs.
	/// </summary>
	void Awake()
	{
		m_audioManager = this;
	}
	
	/// <summary>
	/// Reads settings, applies volumes and starts both music sources; it does nothing if no
	/// SettingsLoader exists yet.
	/// </summary>
	public void Initialize()
	{	
		m_settings = SettingsLoader.m_settingsLoader;
		
		
		if(m_settings != null)
		{
			// This value holds on Standalone only; on other platforms the SetMusicVolume call
			// below replaces it with the stored music volume.
			m_masterVolume = 1f;
			
			AudioListener.volume = m_settings.m_masterVolume;
			
			// Only the AudioSource components already on this object are pooled here; sources
			// found elsewhere in the scene are left out.
			if(m_audioSources != null)
			{
				AudioSource[] sources = m_audioSources.GetComponents<AudioSource>(); 
				
				foreach(AudioSource source in sources)
				{
					m_SFXAudioSources.Add(source);	
				}
			}
			// Standalone builds skip the stored music and SFX volumes and rely only on
			// AudioListener.volume.
			if(SettingsLoader.m_settingsLoader.m_platform!= SettingsLoader.Platform.Standalone)
			{
				SetMusicVolume(SettingsLoader.m_settingsLoader.m_musicVolume);
				SetSFXVolume(SettingsLoader.m_settingsLoader.m_SFXVolume);
			}
			
			// Both sources start together so that later aligned crossfades can copy the sample
			// position from one to the other.
			if(m_BattleMusic != null)
			{
				if(SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Boss;
				}
				else
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Layer1;
				}
				// Battle music takes the top priority, bonus music the next.
				m_BattleMusic.priority = 0;
				
				m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Interlude;
				m_BonusModeMusic.priority = 1;
				
				m_BattleMusic.Play();
				m_BonusModeMusic.Play();
			}
		}
	}	
	
	/// <summary>
	/// Moves volume from fadeOut to fadeIn, one step per frame, until fadeOut is silent, then
	/// retargets the bonus interlude after a level boss.
	/// </summary>
	IEnumerator CrossFade(AudioSource fadeIn, AudioSource fadeOut, bool doAlign, float targetVolume, float speed)
	{
		// Aligned fades copy fadeOut's sample position onto fadeIn so that the two clips stay in
		// sync; unaligned fades restart fadeIn from the beginning.
		if(doAlign)
		{
			fadeIn.audio.timeSamples = fadeOut.audio.timeSamples;
		}
		else
		{
			fadeIn.audio.time = 0;
		}
		
		// i grows by deltaTime times speed and Mathf.Lerp clamps it at 1, so the fade lasts
		// 1/speed seconds: speed 0.5 takes 2 s and speed 5 takes 0.2 s.
		float i = 0f;
		float rate = speed;
		
		// fadeOut is driven down from targetVolume, not from its current volume, and the loop ends
		// once its volume is 0.001 or lower; a target of 0 ends it after one frame.
		while(fadeOut.volume > 0.001f)
		{
			i += Time.deltaTime * rate;
			fadeOut.volume = Mathf.Lerp(targetVolume, 0f, i);
			fadeIn.volume = Mathf.Lerp(0f, targetVolume, i);
			
			yield return null;
		}
		
		// Snaps both volumes to their exact end values, because the loop stops just above zero.
		fadeOut.volume = 0f;
		fadeIn.volume = targetVolume;
		
		// Rewinds the silenced source so it is at the start the next time it is faded in without
		// alignment.
		fadeOut.audio.time = 0;
		
		// After the fade into battle at encounter 8 or 16, the silent bonus source gets the next
		// level's interlude, looping, in place of the boss interlude that StartBonusMode put
		// there.
		if(PuzzleManager.m_puzzleManager.encounterNum == 8 && // first boss, set interlude music to boss interlude (last half of journey mode first boss)
			m_BonusModeMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Interlude &&
			m_currentMode != MusicMode.BonusMode)
		{
			m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Interlude;
			m_BonusModeMusic.loop = true;
			m_BonusModeMusic.Play();
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum == 16 && // second boss, set interlude music to boss interlude (last half of journey mode second boss)
			m_BonusModeMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Interlude &&
			m_currentMode != MusicMode.BonusMode)
		{
			m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Interlude;
			m_BonusModeMusic.loop = true;
			m_BonusModeMusic.Play();
		}
	}	
	
	/// <summary>
	/// Fades from battle to bonus music; at encounters 8 and 16 it first puts the boss interlude on
	/// the bonus source.
	/// </summary>
	public void StartBonusMode(int encounterNum)
	{
		bool doAlign = true; // cross fade should be musically aligned, samples where they are playing will match between the two
		float fadeTime = .5f; // fade time for cross fade 
		// The boss-interlude swap runs once per boss: it is skipped when the bonus source already
		// holds the boss interlude or the next level's interlude.
		switch(encounterNum)
		{
			case 8:
				if(m_settings.m_currentSoundtrack.m_Boss_Interlude != null && 
					m_BonusModeMusic.clip != m_settings.m_currentSoundtrack.m_Boss_Interlude &&
					m_BonusModeMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Interlude )
				{
					// Already in bonus mode, the bonus source is audible, so the clip is restarted
					// in place and the method returns without a fade.
					if(m_currentMode == MusicMode.BonusMode)
					{
						m_BonusModeMusic.Stop();
					
						m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Boss_Interlude;
						m_BonusModeMusic.loop = false;
						m_BonusModeMusic.Play();
						return;
					}
					else
					{
						// The interlude starts from the beginning, unaligned, and plays once, with
						// the fade rate raised to 5.
						m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Boss_Interlude;
						m_BonusModeMusic.loop = false;
						m_BonusModeMusic.Play();
						doAlign = false;
						fadeTime = 5f;
						
					}
				}
				
				
				break;
			case 16:
				
				if(m_settings.m_currentSoundtrack.m_Boss_Interlude != null && 
					m_BonusModeMusic.clip != m_settings.m_currentSoundtrack.m_Boss_Interlude &&
					m_BonusModeMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Interlude)
				{
					if(m_currentMode == MusicMode.BonusMode)
					{
						m_BonusModeMusic.Stop();
					
						m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Boss_Interlude;
						m_BonusModeMusic.loop = false;
						m_BonusModeMusic.Play();
						
						return;
					
					}
					else
					{
						m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Boss_Interlude;
						m_BonusModeMusic.loop = false;
						m_BonusModeMusic.Play();
						doAlign = false;
						fadeTime = 5f;
						
					}
				}
				
				break;
		}
			
		// Switching the mode here means SetMusicVolume and SubdueMusicVolume act on the bonus
		// source from now on.
		m_currentMode = MusicMode.BonusMode;
		
		float correction = 1f;
		if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
		{
			correction = .5f;
		}
		
		// On Standalone builds music is halved here and in SubdueMusicVolume; with master volume 0.8 the
		// fade target is 0.4.
		StartCoroutine(CrossFade(m_BonusModeMusic, m_BattleMusic, doAlign, m_masterVolume * correction, fadeTime));
	}
	
	/// <summary>
	/// Fades from bonus to battle music, changing the battle clip at the encounters where the
	/// soundtrack moves on.
	/// </summary>
	public void StartBattleMode(int encounterNum)
	{
		m_currentMode = MusicMode.BattleMode;
		
		// The intro path only runs when the soundtrack has a final boss intro, which SetSoundtrack
		// sets only for index 0.
		if(m_settings.m_currentSoundtrack.m_finalBossIntro != null && encounterNum == 23)
		{
			m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_finalBossIntro;
			m_BattleMusic.loop = false;
			m_BattleMusic.Play();
			
			// The fade target is the bonus source's current volume, not m_masterVolume, and
			// FinalBossMusic then times the swap from intro to loop.
			StartCoroutine(CrossFade(m_BattleMusic, m_BonusModeMusic, false, m_BonusModeMusic.volume ,5f));
			StartCoroutine(FinalBossMusic());
			
		}
		else
		{
			bool doAlign = true; // cross fade should be musically aligned, samples where they are playing will match between the two
			float fadeTime = .5f; // fade time for cross fade 
			// A clip is only restarted when it differs from the one already playing; other
			// encounter numbers keep the current clip and use an aligned 0.5 fade.
			switch(encounterNum)
			{
				// In soundtracks that reuse one clip for all layers, Layer2 equals Layer1, so at
				// encounter 3 nothing restarts and the fade stays aligned.
				case 3:
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level1_Layer2)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Layer2;
						m_BattleMusic.Play();
					}
	
					break;
				case 5:
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level1_Layer3)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Layer3;
						m_BattleMusic.Play();
					}
					
					break;
				case 7:
					// Level bosses at 7, 15 and 23 start their clip from the beginning, unaligned,
					// with the rate raised to 5.
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level1_Boss)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Boss;
						m_BattleMusic.Play();
						doAlign = false;
						fadeTime = 5f;
					}
					
					break;
				case 8:
					// A new level's first layer starts unaligned but keeps the 0.5 rate.
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Layer1)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Layer1;
						m_BattleMusic.Play();
						doAlign = false;
					}
					
					break;
				case 11:
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Layer2)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Layer2;
						m_BattleMusic.Play();
					}
					
					break;
				case 13:
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Layer3)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Layer3;
						m_BattleMusic.Play();
					}
		
					break;
				case 15:
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Boss)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Boss;
						m_BattleMusic.Play();
						doAlign = false;
						fadeTime = 5f;
					}
					
					break;
				case 16:
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Layer1)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Layer1;
						m_BattleMusic.Play();
						doAlign = false;
					}
					
					break;
				case 19:
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Layer2)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Layer2;
						m_BattleMusic.Play();
					}
					
					break;
				case 21:
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Layer3)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Layer3;
						m_BattleMusic.Play();
					}
					
					break;
				case 23:
					if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Boss)
					{
						m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Boss;
						m_BattleMusic.Play();
						doAlign = false;
						fadeTime = 5f;
					}
					
					break;
				
			}
			
			m_currentMode = MusicMode.BattleMode;
			
			float correction = 1f;
			if(SettingsLoader.m_settingsLoader.m_platform == SettingsLoader.Platform.Standalone)
			{
				correction = .5f;
			}
			
			// Uses the same Standalone halving as StartBonusMode, so both fade directions aim at
			// the same level.
			StartCoroutine(CrossFade(m_BattleMusic, m_BonusModeMusic, doAlign, m_masterVolume * correction , fadeTime));
		}
	}
	
	/// <summary>
	/// Clearing the flag first stops a pending FinalBossMusic from swapping the final boss loop
	/// over the victory clip.
	/// </summary>
	public void Victory()
	{
		m_finalBossCrossFade = false;
		m_BattleMusic.Stop();
		m_BonusModeMusic.Stop();
		
		// The clip plays once on the battle source; the bonus source stays stopped.
		m_BattleMusic.audio.time = 0;
		
		m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_victory;
		m_BattleMusic.audio.loop = false;
		
		m_BattleMusic.Play();
	}
	
	public void GameOver()
	{
		m_finalBossCrossFade = false;
		m_BattleMusic.Stop();
		m_BonusModeMusic.Stop();
		
		m_BattleMusic.audio.time = 0;
		
		m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_gameOver;
		m_BattleMusic.audio.loop = false;
		
		m_BattleMusic.Play();
	}
	
	/// <summary>
	/// Pauses every playing AudioSource in the scene that is not tagged music and records it for
	/// UnPauseMusic.
	/// </summary>
	public void PauseMusic()
	{
		m_gameplayPaused = true;
		
		AudioSource[] sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		
		foreach(AudioSource source in sources)
		{
			// Sources that are already paused report isPlaying as false, so calling this twice
			// does not add them to the list twice.
			if(source.isPlaying && !(source.gameObject.tag == "music"))
			{
				source.Pause();
			 	m_pausedMusic.Add(source);
			}
		}
	}
	
	/// <summary>
	/// Flips the mute flag of each music source on its own, so two calls restore the original
	/// state.
	/// </summary>
	public void MuteMusic()
	{	
		if(m_BattleMusic.mute == true)
		{
			m_BattleMusic.mute = false;
		}
		else
			m_BattleMusic.mute = true;
			
		if(m_BonusModeMusic.mute == true)
		{
			m_BonusModeMusic.mute = false;
		}
		else
			m_BonusModeMusic.mute = true;
	}
	/// <summary>
	/// Plays every recorded source again and empties the list; an empty list only logs a message.
	/// </summary>
	public void UnPauseMusic()
	{
		m_gameplayPaused = false;
		
		if(m_pausedMusic.Count > 0)
		{
			foreach(AudioSource source in m_pausedMusic)
			{
				source.Play();
			}
			
			m_pausedMusic.Clear();
		}
		else
		{
			Debug.Log("no paused track");
		}
	}
	
	/// <summary>
	/// Waits until 0.35 s before the intro clip ends, then starts the final boss loop on the battle
	/// source.
	/// </summary>
	IEnumerator FinalBossMusic()
	{
		m_finalBossCrossFade = true;
		
		// The deadline uses wall-clock time, not game time: a 20 s intro hands over 19.65 s after
		// this line, whatever Time.timeScale is.
		System.DateTime loopStartTime = System.DateTime.Now.AddSeconds(m_BattleMusic.audio.clip.length - .35f);
		while(System.DateTime.Now < loopStartTime)
		{
			yield return null;
		}
		
		// Skipped if Victory, GameOver or SetSoundtrack cleared the flag while the coroutine was
		// waiting.
		if(m_finalBossCrossFade)
		{
			m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_finalBossLoop;
			m_BattleMusic.loop = true;
			m_BattleMusic.Play();
			m_finalBossCrossFade = false;
		}
	}
	
	/// <summary>
	/// Scales the foreground music source by newVolume without changing m_masterVolume, so the next
	/// crossfade restores the full level.
	/// </summary>
	public void SubdueMusicVolume(float newVolume)
	{
		float userVolume = SettingsLoader.m_settingsLoader.m_musicVolume;
		
		float platformCorrection = 1f;
		
		// Standalone scales master volume by 0.5 in place of the music setting: master 0.8 with
		// newVolume 0.5 gives 0.8*0.5*0.5 = 0.2, while elsewhere music 0.6 gives 0.3.
		if(SettingsLoader.m_settingsLoader.m_platform== SettingsLoader.Platform.Standalone)
		{
			userVolume = SettingsLoader.m_settingsLoader.m_masterVolume;
			platformCorrection = .5f;
		}
		
		if(m_currentMode == MusicMode.BattleMode)
		{
			m_BattleMusic.volume = userVolume * platformCorrection * newVolume;
		}
		else if (m_currentMode == MusicMode.BonusMode)
		{
			m_BonusModeMusic.volume = userVolume * platformCorrection * newVolume;
		}
	}
	
	/// <summary>
	/// Stores the target for later crossfades and applies it at once to the foreground source only;
	/// the background source keeps its faded-out volume.
	/// </summary>
	public void SetMusicVolume(float newVolume)
	{
		m_masterVolume = newVolume;
		
		if(m_currentMode == MusicMode.BattleMode && m_BattleMusic != null)
		{
			m_BattleMusic.volume = newVolume;
		}
		else if (m_currentMode == MusicMode.BonusMode && m_BonusModeMusic != null)
		{
			m_BonusModeMusic.volume = newVolume;
		}
		
	}
	
	/// <summary>
	/// Sets the volume of every AudioSource in the scene that is not tagged music, including
	/// sources outside the SFX pool.
	/// </summary>
	public void SetSFXVolume(float newVolume)
	{
		AudioSource[] sources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		
		foreach(AudioSource source in sources)
		{
			if(!(source.gameObject.tag == "music"))
			{
				source.volume = newVolume;
			}
		}
	}
	
	/// <summary>
	/// Plays clip on the first free pooled source, or adds a new source when none is free.
	/// </summary>
	public void PlaySFX(AudioClip clip)
	{
		bool foundSource = false;
		
		foreach(AudioSource source in m_SFXAudioSources)
		{
			// A paused source also reports isPlaying as false, so the paused list below is what
			// stops such a source from being reused and losing its clip.
			if(source.isPlaying == false)
			{
				bool isPaused = false;

				if(m_pausedMusic.Count > 0)
				{
					foreach(AudioSource pausedSource in m_pausedMusic)
					{
						if(pausedSource == source)
						{
							isPaused = true;
						}
					}
				}
				
				if(isPaused == false)
				{
					source.clip = clip;
					
					source.Play();
					
					foundSource = true;
					
					// A sound started while gameplay is paused is paused at once and recorded, so
					// UnPauseMusic starts it later.
					if(m_gameplayPaused)
					{
						source.Pause();
					 	m_pausedMusic.Add(source);
					}
					break;
				}
				
			
			}
		}
		
		if(foundSource == false)
		{
			// The pool grows by one component here, so the next call finds this source again once
			// it has finished.
			AudioSource aSource = m_audioSources.AddComponent<AudioSource>();
			
			aSource.loop = false;
			// New sources take the SFX volume, as SetSFXVolume gives the pooled ones.
			aSource.volume = SettingsLoader.m_settingsLoader.m_SFXVolume;
			
			m_SFXAudioSources.Add(aSource);
			
			aSource.clip = clip;
			
			aSource.Play();
	
			if(m_gameplayPaused)
			{
				aSource.Pause();
				m_pausedMusic.Add(aSource);
			}
		}
	}

	// resume soundtrack after loading saved game
	public void SetEncounter(int encounterNum)
	{
		// Restores clips for a saved encounter without fading, setting volume or changing
		// m_currentMode; encounter numbers below 3, or any not listed, change nothing.
		switch(encounterNum)
		{
			// Each pair of encounters shares one layer: 3–4 use Layer2, 5–6 Layer3, and the same
			// pattern repeats for levels 2 and 3.
			case 3:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level1_Layer2)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Layer2;
					m_BattleMusic.Play();
				}

				break;
			case 4:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level1_Layer2)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Layer2;
					m_BattleMusic.Play();
				}

				break;
			case 5:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level1_Layer3)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Layer3;
					m_BattleMusic.Play();
				}
				
				break;
			case 6:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level1_Layer3)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Layer3;
					m_BattleMusic.Play();
				}
				
				break;
			// Level 1 boss: the bonus source is stopped, unlike the level 2 boss at 15, which
			// leaves it playing.
			case 7:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level1_Boss)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level1_Boss;
					m_BattleMusic.Play();
				
					m_BonusModeMusic.Stop();
				}
				
				break;
			// From 8 to 14 the bonus source gets the level 2 interlude, but only when the battle
			// clip actually changed; for GlitchHop at encounter 9, loaded after Initialize, Layer1
			// differs from the level 1 clip, so both restart.
			case 8:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Layer1)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Layer1;
					m_BattleMusic.Play();
					
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 9:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Layer1)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Layer1;
					m_BattleMusic.Play();
					
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			
			case 10:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Layer1)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Layer1;
					m_BattleMusic.Play();
					
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 11:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Layer2)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Layer2;
					m_BattleMusic.Play();

					
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 12:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Layer2)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Layer2;
					m_BattleMusic.Play();
				
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 13:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Layer3)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Layer3;
					m_BattleMusic.Play();
					
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Interlude;
					m_BonusModeMusic.Play();
				}
	
				break;
			case 14:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Layer3)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Layer3;
					m_BattleMusic.Play();
					
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 15:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level2_Boss)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level2_Boss;
					m_BattleMusic.Play();
				}
				
				break;
			case 16:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Layer1)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Layer1;
					m_BattleMusic.Play();
				
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 17:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Layer1)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Layer1;
					m_BattleMusic.Play();
					
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 18:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Layer1)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Layer1;
					m_BattleMusic.Play();
				
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 19:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Layer2)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Layer2;
					m_BattleMusic.Play();
				
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 20:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Layer2)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Layer2;
					m_BattleMusic.Play();
				
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 21:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Layer3)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Layer3;
					m_BattleMusic.Play();
					
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			case 22:
				if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Layer3)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Layer3;
					m_BattleMusic.Play();
					
					m_BonusModeMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Interlude;
					m_BonusModeMusic.Play();
				}
				
				break;
			// The Original soundtrack goes straight to the final boss loop, restarted even if it
			// was already playing, and keeps the source's current loop setting; other soundtracks
			// use the shared boss clip.
			case 23:
				if(m_settings.soundtrackType == SoundtrackType.Original)
				{
					m_BattleMusic.Stop();
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_finalBossLoop;
					m_BattleMusic.Play();
				}
				else if(m_BattleMusic.clip != m_settings.m_currentSoundtrack.m_Level3_Boss)
				{
					m_BattleMusic.clip = m_settings.m_currentSoundtrack.m_Level3_Boss;
					m_BattleMusic.Play();
				}
				
				break;
				
		}
		
	}

	/// <summary>
	/// Stops both music sources, loads the chosen soundtrack's clips from Resources and stores them
	/// on the SettingsLoader, then restarts both sources with the clips for the current encounter.
	/// </summary>
	public void SetSoundtrack(int thisST)
	{	
		m_BonusModeMusic.Stop();
		m_BattleMusic.Stop();

		// A fresh Soundtrack starts with every clip null; only the fields set below get a value.
		Soundtrack st = new Soundtrack();
		
		// The index matches SoundtrackType: 0 Original, 1 GlitchHop, 2 Rock, 3 Chiptune, 4 Metal.
		if(thisST == 0)
		{
			// Original
			st.m_menu = (AudioClip)Resources.Load("SE_Scarlet In Pitch Black");

			st.m_Level1_Layer1 = (AudioClip)Resources.Load("SE_Varmint Hunters Var1");
			st.m_Level1_Layer2 = (AudioClip)Resources.Load("SE_Varmint Hunters Var2");
			st.m_Level1_Layer3 = (AudioClip)Resources.Load("SE_Varmint Hunters Var3");
			st.m_Level1_Interlude = (AudioClip)Resources.Load("SE_Varmint Hunters LVL UP");
			st.m_Level1_Boss = (AudioClip)Resources.Load("SE_Troublesome Foe");
			
			st.m_Level2_Layer1 = (AudioClip)Resources.Load("SE_Beast Bruisers Var1");
			st.m_Level2_Layer2 = (AudioClip)Resources.Load("SE_Beast Bruisers Var2");
			st.m_Level2_Layer3 = (AudioClip)Resources.Load("SE_Beast Bruisers Var3");
			st.m_Level2_Interlude = (AudioClip)Resources.Load("SE_Beast Bruisers LVL UP");
			st.m_Level2_Boss = (AudioClip)Resources.Load("SE_Troublesome Foe");
			
			st.m_Level3_Layer1 = (AudioClip)Resources.Load("SE_Demon Slayers Var1");
			st.m_Level3_Layer2 = (AudioClip)Resources.Load("SE_Demon Slayers Var2");
			st.m_Level3_Layer3 = (AudioClip)Resources.Load("SE_Demon Slayers Var3");
			st.m_Level3_Interlude = (AudioClip)Resources.Load("SE_Demon Slayers LVL UP");
			st.m_Level3_Boss = (AudioClip)Resources.Load("SE_Troublesome Foe");
			
			st.m_Boss_Interlude = (AudioClip)Resources.Load("SE_Progress");
			
			st.m_finalBossIntro = (AudioClip)Resources.Load("SE_Defying The Dark One_Intro");
			st.m_finalBossLoop = (AudioClip)Resources.Load("SE_Defying The Dark One_Loop");

			st.m_gameOver = (AudioClip)Resources.Load("SE_Collapse");
			st.m_victory = (AudioClip)Resources.Load("SE_Overcome");
			
			SettingsLoader.m_settingsLoader.m_currentSoundtrack = st;
			
			SettingsLoader.m_settingsLoader.soundtrackType = SoundtrackType.Original;
		}
		else if(thisST == 1)
		{
			// Glitch Hop
			st.m_menu = (AudioClip)Resources.Load("PP_Battle1_interlude");

			st.m_Level1_Layer1 = (AudioClip)Resources.Load("PP_Battle1_main");
			// Every soundtrack except Original reuses one clip for all three layers and one boss
			// clip for all levels, and leaves the final boss intro and loop null.
			st.m_Level1_Layer2 = st.m_Level1_Layer1;
			st.m_Level1_Layer3 = st.m_Level1_Layer1;
			st.m_Level1_Interlude = st.m_menu;
			st.m_Level1_Boss = (AudioClip)Resources.Load("PP_Boss");
			
			st.m_Level2_Layer1 = (AudioClip)Resources.Load("PP_Battle2");
			st.m_Level2_Layer2 = st.m_Level2_Layer1;
			st.m_Level2_Layer3 = st.m_Level2_Layer1;
			st.m_Level2_Interlude = (AudioClip)Resources.Load("PP_Battle2_interlude");
			st.m_Level2_Boss = st.m_Level1_Boss;
			
			st.m_Level3_Layer1 = (AudioClip)Resources.Load("PP_Battle3");
			st.m_Level3_Layer2 = st.m_Level3_Layer1;
			st.m_Level3_Layer3 = st.m_Level3_Layer1;
			st.m_Level3_Interlude = (AudioClip)Resources.Load("PP_Battle3_interlude");
			st.m_Level3_Boss = st.m_Level1_Boss;
			
			st.m_Boss_Interlude = (AudioClip)Resources.Load("PP_Boss_Win");
			
			st.m_gameOver = (AudioClip)Resources.Load("PP_Game_Over");
			st.m_victory = (AudioClip)Resources.Load("PP_Final_Boss_Win");
			
			SettingsLoader.m_settingsLoader.m_currentSoundtrack = st;
			
			SettingsLoader.m_settingsLoader.soundtrackType = SoundtrackType.GlitchHop;
		}
		else if(thisST == 2)
		{
			// Rock
			st.m_menu = (AudioClip)Resources.Load("CN_YOUNG HORIZON LOOP");

			st.m_Level1_Layer1 = st.m_menu;
			st.m_Level1_Layer2 = st.m_menu;
			st.m_Level1_Layer3 = st.m_menu;
			st.m_Level1_Interlude = (AudioClip)Resources.Load("CN_YOUNG HORIZON INTERLUDE");
			st.m_Level1_Boss = (AudioClip)Resources.Load("CN_On Wings of Aggression LOOP");
			
			st.m_Level2_Layer1 = (AudioClip)Resources.Load("CN_Fortune Favours the Brave LOOP");
			st.m_Level2_Layer2 = st.m_Level2_Layer1;
			st.m_Level2_Layer3 = st.m_Level2_Layer1;
			st.m_Level2_Interlude = (AudioClip)Resources.Load("CN_Fortune Favours the Brave INTERLUDE");
			st.m_Level2_Boss = st.m_Level1_Boss;
			
			st.m_Level3_Layer1 = (AudioClip)Resources.Load("CN_SuperNOVA LOOP");
			st.m_Level3_Layer2 = st.m_Level3_Layer1;
			st.m_Level3_Layer3 = st.m_Level3_Layer1;
			st.m_Level3_Interlude = (AudioClip)Resources.Load("CN_SuperNOVA Interlude LOOP");
			st.m_Level3_Boss = st.m_Level1_Boss;
			
			st.m_Boss_Interlude = (AudioClip)Resources.Load("CN_Boss_Win");
			
			st.m_gameOver = (AudioClip)Resources.Load("CN_Game_Over");
			st.m_victory = (AudioClip)Resources.Load("CN_Final_Boss_Win");
			
			SettingsLoader.m_settingsLoader.m_currentSoundtrack = st;
			
			SettingsLoader.m_settingsLoader.soundtrackType = SoundtrackType.Rock;
		}
		else if(thisST == 3)
		{
			// Chiptune
			st.m_menu = (AudioClip)Resources.Load("BK_It's Chip to be Square_loop");

			st.m_Level1_Layer1 = (AudioClip)Resources.Load("BK_Plodding(loop)");
			st.m_Level1_Layer2 = st.m_Level1_Layer1;
			st.m_Level1_Layer3 = st.m_Level1_Layer1;
			st.m_Level1_Interlude = (AudioClip)Resources.Load("BK_Plodding_Interlude");
			st.m_Level1_Boss = (AudioClip)Resources.Load("BK_Skull Caver");
			
			st.m_Level2_Layer1 = (AudioClip)Resources.Load("BK_Jumpkick Competition(loop)");
			st.m_Level2_Layer2 = st.m_Level2_Layer1;
			st.m_Level2_Layer3 = st.m_Level2_Layer1;
			st.m_Level2_Interlude = (AudioClip)Resources.Load("BK_Jumpkick Competition_Interlude");
			st.m_Level2_Boss = st.m_Level1_Boss;
			
			st.m_Level3_Layer1 = (AudioClip)Resources.Load("BK_Acro Circus Loop");
			st.m_Level3_Layer2 = st.m_Level3_Layer1;
			st.m_Level3_Layer3 = st.m_Level3_Layer1;
			st.m_Level3_Interlude = (AudioClip)Resources.Load("BK_Acro Circus Loop_Interlude");
			st.m_Level3_Boss = st.m_Level1_Boss;
			
			st.m_Boss_Interlude = (AudioClip)Resources.Load("BK_Boss_Win");
			
			st.m_gameOver = (AudioClip)Resources.Load("BK_Game_Over");
			st.m_victory = (AudioClip)Resources.Load("BK_Final_Boss_Win");
			
			SettingsLoader.m_settingsLoader.m_currentSoundtrack = st;
			
			SettingsLoader.m_settingsLoader.soundtrackType = SoundtrackType.Chiptune;
		}
		else if(thisST == 4)
		{
			// Metal
			st.m_menu = (AudioClip)Resources.Load("EP_Battle March");

			st.m_Level1_Layer1 = (AudioClip)Resources.Load("EP_Under a Gray Sky");
			st.m_Level1_Layer2 = st.m_Level1_Layer1;
			st.m_Level1_Layer3 = st.m_Level1_Layer1;
			st.m_Level1_Interlude = (AudioClip)Resources.Load("EP_Under a Gray Sky Interlude");
			st.m_Level1_Boss = (AudioClip)Resources.Load("EP_Face of the Enemy");
			
			st.m_Level2_Layer1 = (AudioClip)Resources.Load("EP_Skirmish");
			st.m_Level2_Layer2 = st.m_Level2_Layer1;
			st.m_Level2_Layer3 = st.m_Level2_Layer1;
			st.m_Level2_Interlude = (AudioClip)Resources.Load("EP_Skirmish Interlude");
			st.m_Level2_Boss = st.m_Level1_Boss;
			
			st.m_Level3_Layer1 = (AudioClip)Resources.Load("EP_Clash of Iron");
			st.m_Level3_Layer2 = st.m_Level3_Layer1;
			st.m_Level3_Layer3 = st.m_Level3_Layer1;
			st.m_Level3_Interlude = (AudioClip)Resources.Load("EP_Clash of Iron Interlude");
			st.m_Level3_Boss = st.m_Level1_Boss;
			
			st.m_Boss_Interlude = (AudioClip)Resources.Load("EP_Boss_Win");
			
			st.m_gameOver = (AudioClip)Resources.Load("EP_Game_Over");
			st.m_victory = (AudioClip)Resources.Load("EP_Final_Boss_Win");
			
			SettingsLoader.m_settingsLoader.m_currentSoundtrack = st;
			
			SettingsLoader.m_settingsLoader.soundtrackType = SoundtrackType.Metal;
		}
		
		// Bonus clip by encounter: before 8 the level 1 interlude, 8 and 16 the boss interlude,
		// 9–15 level 2, 17 and above level 3; for example, encounter 12 gets the level 2
		// interlude.
		if(PuzzleManager.m_puzzleManager.encounterNum < 8)
		{
			m_BonusModeMusic.clip = st.m_Level1_Interlude;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum == 8)
		{
			m_BonusModeMusic.clip = st.m_Boss_Interlude;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 16)
		{
			m_BonusModeMusic.clip = st.m_Level2_Interlude;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum == 16)
		{
			m_BonusModeMusic.clip = st.m_Boss_Interlude;
		}
		else
		{
			m_BonusModeMusic.clip = st.m_Level3_Interlude;
		}
		
		// Endless always uses the level 1 boss clip; otherwise the thresholds match SetEncounter,
		// so encounter 12 gives Level2_Layer2 and 23 or above gives the final clip.
		if(SettingsLoader.m_settingsLoader.m_difficulty == SettingsLoader.Difficulty.Endless)
		{
			m_BattleMusic.clip = st.m_Level1_Boss;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 3)
		{
			m_BattleMusic.clip = st.m_Level1_Layer1;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 5)
		{
			m_BattleMusic.clip = st.m_Level1_Layer2;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 7)
		{
			m_BattleMusic.clip = st.m_Level1_Layer3;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 8)
		{
			m_BattleMusic.clip = st.m_Level1_Boss;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 11)
		{
			m_BattleMusic.clip = st.m_Level2_Layer1;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 13)
		{
			m_BattleMusic.clip = st.m_Level2_Layer2;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 15)
		{
			m_BattleMusic.clip = st.m_Level2_Layer3;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 16)
		{
			m_BattleMusic.clip = st.m_Level2_Boss;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 19)
		{
			m_BattleMusic.clip = st.m_Level3_Layer1;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 21)
		{
			m_BattleMusic.clip = st.m_Level3_Layer2;
		}
		else if(PuzzleManager.m_puzzleManager.encounterNum < 23)
		{
			m_BattleMusic.clip = st.m_Level3_Layer3;
		}
		else
		{
			// Cancels a pending intro-to-loop swap and makes the battle source loop, since the
			// loop clip is assigned directly below.
			if(m_finalBossCrossFade)
			{
				m_finalBossCrossFade = false;
				m_BattleMusic.loop = true;
			}
			
			if(thisST == 0)
			{
				m_BattleMusic.clip = st.m_finalBossLoop;
			}
			else
			{
				m_BattleMusic.clip = st.m_Level3_Boss;
			}
		}
		// Both sources restart from the beginning; their volumes are not changed here.
		m_BattleMusic.Play();
		m_BonusModeMusic.Play();
	}
}
