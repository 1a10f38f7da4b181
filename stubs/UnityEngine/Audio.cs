// Part of the stand-in for the Unity engine (headless): audio clips and sources (silent, timed in unscaled time).
namespace UnityEngine
{
	/// <summary>A sound: a name and a length in seconds.</summary>
	public sealed class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			m_name = name;
			this.length = length;
		}
	}

	/// <summary>Plays a clip for its length in unscaled time (looping if loop); Pause keeps the position.</summary>
	public sealed class AudioSource : Behaviour
	{
		internal const int SampleRate = 44100;
		bool m_playing;
		float m_startReal;
		float m_pausedAt;
		float m_oneShotEnd = -1;

		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;
		public int priority = 128;

		float Length { get { return clip != null ? clip.length : 0f; } }

		public bool isPlaying
		{
			get
			{
				float now = Time.realtimeSinceStartup;
				if (m_oneShotEnd > now)
				{
					return true;
				}
				if (!m_playing)
				{
					return false;
				}
				if (loop && Length > 0)
				{
					return true;
				}
				if (now - m_startReal >= Length)
				{
					m_playing = false;
				}
				return m_playing;
			}
		}

		public float time
		{
			get
			{
				if (isPlaying && m_playing)
				{
					float t = Time.realtimeSinceStartup - m_startReal;
					return loop && Length > 0 ? t % Length : t;
				}
				return m_pausedAt;
			}
			set
			{
				if (m_playing)
				{
					m_startReal = Time.realtimeSinceStartup - value;
				}
				else
				{
					m_pausedAt = value;
				}
			}
		}

		public int timeSamples
		{
			get { return (int)(time * SampleRate); }
			set { time = value / (float)SampleRate; }
		}

		/// <summary>From the start, or from where Pause left it.</summary>
		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			m_startReal = Time.realtimeSinceStartup - m_pausedAt;
			m_pausedAt = 0;
			m_playing = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null)
			{
				m_oneShotEnd = System.Math.Max(m_oneShotEnd, Time.realtimeSinceStartup + clip.length);
			}
		}

		public void Pause()
		{
			if (m_playing && isPlaying)
			{
				m_pausedAt = time;
			}
			m_playing = false;
		}

		public void Stop()
		{
			m_playing = false;
			m_pausedAt = 0;
			m_oneShotEnd = -1;
		}

		internal override void OnEngineDisable()
		{
			Stop();
		}
	}

	/// <summary>The listener: global volume.</summary>
	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
