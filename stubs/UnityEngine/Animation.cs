// Part of the stand-in for the Unity engine (headless): legacy Animation, clips with events, curves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>How a clip ends.</summary>
	public enum WrapMode
	{
		Default = 0,
		Clamp = 1,
		Loop = 2
	}

	/// <summary>When a queued clip starts.</summary>
	public enum QueueMode
	{
		/// <summary>
		/// Unity also offers QueueMode.PlayNow; only CompleteOthers exists in this stub, and
		/// PlayQueued treats every mode as CompleteOthers.
		/// </summary>
		CompleteOthers = 0
	}

	/// <summary>Calls a method by name when its clip's time passes it.</summary>
	public sealed class AnimationEvent
	{
		public string functionName = "";
		public float time;
		public string stringParameter = "";
		public int intParameter;
		public float floatParameter;
	}

	/// <summary>A clip: a length and its events (no curves are played).</summary>
	public sealed class AnimationClip : Object
	{
		internal List<AnimationEvent> m_events = new List<AnimationEvent>();

		public float length;

		public void AddEvent(AnimationEvent evt)
		{
			// Same-time events keep their clip order (a stable insertion, as Unity fires them).
			int i = m_events.Count;
			while (i > 0 && m_events[i - 1].time > evt.time)
			{
				i--;
			}
			m_events.Insert(i, evt);
		}
	}

	/// <summary>The playing state of one clip on one Animation.</summary>
	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_animation;
		internal bool m_enabled;
		internal bool m_fresh;
		internal int m_version;

		public AnimationClip clip;
		public string name;
		public float time;
		public float speed = 1f;
		public int layer;
		public WrapMode wrapMode = WrapMode.Default;
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	/// <summary>Legacy animation: named clip states, Play, queueing, events.</summary>
	public sealed class Animation : Behaviour
	{
		List<AnimationState> m_states = new List<AnimationState>();
		List<string> m_queue = new List<string>();

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		public void AddClip(AnimationClip clip, string newName)
		{
			m_states.RemoveAll(s => s.name == newName);
			AnimationState s = new AnimationState();
			s.m_animation = this;
			s.clip = clip;
			s.name = newName;
			m_states.Add(s);
			if (this.clip == null)
			{
				this.clip = clip;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_states)
				{
					if (s.name == name)
					{
						return s;
					}
				}
				return null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in m_states)
				{
					if (s.m_enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.m_enabled;
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			string name = DefaultStateName();
			return name != null && Play(name);
		}

		/// <summary>Starts the clip from time 0 and stops the others on its layer.</summary>
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!\n"
					+ "Please attach an animation clip with the name '" + animation + "' or call this function only for existing animations.");
				return false;
			}
			foreach (AnimationState other in m_states)
			{
				if (other != s && other.layer == s.layer)
				{
					other.m_enabled = false;
					other.time = 0;
				}
			}
			m_queue.RemoveAll(q => this[q] != null && this[q].layer == s.layer);
			Start(s);
			return true;
		}

		void Start(AnimationState s)
		{
			s.time = 0;
			s.m_enabled = true;
			s.m_fresh = true;
			s.m_version++;
		}

		public AnimationState PlayQueued(string animation)
		{
			return PlayQueued(animation, QueueMode.CompleteOthers);
		}

		/// <summary>CompleteOthers: starts when nothing else plays.</summary>
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			// Unity's PlayQueued plays a new clone of the state for each call. This stub queues
			// only the name and returns the clip's own state, so a clip queued twice shares one
			// time and one set of settings.
			AnimationState s = this[animation];
			if (s == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return null;
			}
			if (!isPlaying)
			{
				Play(animation);
			}
			else
			{
				m_queue.Add(animation);
			}
			return s;
		}

		public void Stop()
		{
			m_queue.Clear();
			foreach (AnimationState s in m_states)
			{
				s.m_enabled = false;
				s.time = 0;
			}
		}

		/// <summary>The state of the default clip (added under the clip's name if missing).</summary>
		string DefaultStateName()
		{
			if (clip == null)
			{
				return null;
			}
			foreach (AnimationState s in m_states)
			{
				if (s.clip == clip)
				{
					return s.name;
				}
			}
			AddClip(clip, clip.name);
			return clip.name;
		}

		internal override void OnEngineEnable()
		{
			if (playAutomatically && clip != null && !isPlaying)
			{
				Play();
			}
		}

		internal override void OnEngineCloned(Component source)
		{
			m_queue = new List<string>();
			m_states = new List<AnimationState>();
			foreach (AnimationState s in ((Animation)source).m_states)
			{
				AddClip(s.clip, s.name);
				AnimationState n = this[s.name];
				n.speed = s.speed;
				n.layer = s.layer;
				n.wrapMode = s.wrapMode;
			}
			clip = ((Animation)source).clip;
		}

		/// <summary>Advances every playing state by deltaTime x speed and fires the events passed.</summary>
		internal void Advance(float dt)
		{
			foreach (AnimationState s in new List<AnimationState>(m_states))
			{
				if (!s.m_enabled || m_destroyed || !m_enabled)
				{
					continue;
				}
				float from = s.time;
				bool includeFrom = s.m_fresh;
				s.m_fresh = false;
				float to = from + dt * s.speed;
				s.time = to;
				float len = EffectiveLength(s);
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode == WrapMode.Loop && len > 0 && to >= len)
				{
					int version = s.m_version;
					FireEvents(s, from, len, includeFrom);
					while (s.m_enabled && s.m_version == version && s.time >= len)
					{
						s.time -= len;
						FireEvents(s, 0, s.time, true);
					}
					continue;
				}
				if (to < len)
				{
					FireEvents(s, from, Math.Min(to, len), includeFrom);
					continue;
				}
				int v = s.m_version;
				FireEvents(s, from, len, includeFrom);
				if (s.m_enabled && s.m_version == v)
				{
					s.m_enabled = false;
					s.time = 0;
				}
			}
			StartQueued();
		}

		/// <summary>The clip's length; a clip left at length 0 lasts until its last event.</summary>
		static float EffectiveLength(AnimationState s)
		{
			if (s.length > 0 || s.clip == null || s.clip.m_events.Count == 0)
			{
				return s.length;
			}
			return s.clip.m_events[s.clip.m_events.Count - 1].time;
		}

		void StartQueued()
		{
			while (m_queue.Count > 0 && !isPlaying)
			{
				string next = m_queue[0];
				m_queue.RemoveAt(0);
				Play(next);
			}
		}

		/// <summary>Events with from &lt; time &lt;= to (from included on the first frame), in time order.</summary>
		void FireEvents(AnimationState s, float from, float to, bool includeFrom)
		{
			if (s.clip == null)
			{
				return;
			}
			int version = s.m_version;
			foreach (AnimationEvent e in s.clip.m_events.ToArray())
			{
				bool after = includeFrom ? e.time >= from : e.time > from;
				if (!after || e.time > to)
				{
					continue;
				}
				if (m_destroyed || !s.m_enabled || s.m_version != version || !gameObject.activeInHierarchy)
				{
					return;
				}
				Fire(e);
			}
		}

		void Fire(AnimationEvent e)
		{
			bool any = false;
			foreach (Component c in new List<Component>(gameObject.m_components))
			{
				if (!(c is MonoBehaviour) || c.m_destroyed)
				{
					continue;
				}
				System.Reflection.MethodInfo m = Engine.FindMethod(c.GetType(), e.functionName);
				if (m == null)
				{
					continue;
				}
				any = true;
				System.Reflection.ParameterInfo[] ps = m.GetParameters();
				object arg = null;
				// Only a string, int or float parameter gets a value. Any other single parameter,
				// such as an AnimationEvent, gets null in this stub, while Unity passes the event
				// itself to such a method.
				if (ps.Length == 1)
				{
					Type t = ps[0].ParameterType;
					if (t == typeof(string))
					{
						arg = e.stringParameter;
					}
					else if (t == typeof(int))
					{
						arg = e.intParameter;
					}
					else if (t == typeof(float))
					{
						arg = e.floatParameter;
					}
				}
				Engine.Invoke(c, e.functionName, arg);
			}
			if (!any)
			{
				Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
			}
		}
	}

	/// <summary>A straight-line curve between two keys, clamped at both ends.</summary>
	[Serializable]
	public class AnimationCurve
	{
		float m_timeStart;
		float m_valueStart;
		float m_timeEnd;
		float m_valueEnd;

		/// <summary>
		/// postWrapMode is stored but never read: Evaluate clamps past the last key whatever it
		/// holds, while Unity repeats the curve when postWrapMode is Loop.
		/// </summary>
		public WrapMode postWrapMode = WrapMode.Clamp;

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			AnimationCurve c = new AnimationCurve();
			c.m_timeStart = timeStart;
			c.m_valueStart = valueStart;
			c.m_timeEnd = timeEnd;
			c.m_valueEnd = valueEnd;
			return c;
		}

		public float Evaluate(float time)
		{
			if (time <= m_timeStart)
			{
				return m_valueStart;
			}
			if (time >= m_timeEnd)
			{
				return m_valueEnd;
			}
			return m_valueStart + (m_valueEnd - m_valueStart) * (time - m_timeStart) / (m_timeEnd - m_timeStart);
		}
	}
}
