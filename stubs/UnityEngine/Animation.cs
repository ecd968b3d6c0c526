// Stand-in for the Unity engine: legacy Animation with clips, states, wrap modes and events delivered by name; AnimationClip.length is settable here (the stand-in's own: there is no clip asset to read it from).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public float floatParameter;
		public int intParameter;
		public string stringParameter;
		public Object objectReferenceParameter;
		public AnimationState animationState { get; internal set; }
	}

	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

		/// <summary>Settable in the stand-in (read-only in Unity, where the asset gives it).</summary>
		public float length;
		public float frameRate = 60f;
		public WrapMode wrapMode;

		public AnimationEvent[] events
		{
			get { return m_Events.ToArray(); }
			set { m_Events.Clear(); m_Events.AddRange(value); }
		}

		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
	}

	public class TrackedReference
	{
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_Animation;
		internal float m_Time;
		internal bool m_Fresh;		// the next step includes events at the start time
		internal int m_Run;			// changes whenever the state is played or stopped
		internal float m_Fade;		// weight change per second while fading
		bool m_Enabled;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float speed = 1f;
		public float weight;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }

		public float time
		{
			get { return m_Time; }
			set { m_Time = value; m_Fresh = true; }
		}

		public float normalizedTime { get { return m_Time / length; } set { time = value * length; } }

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value && !m_Enabled) m_Fresh = true;
				m_Enabled = value;
				m_Run++;
			}
		}

		internal void Stop()
		{
			enabled = false;
			m_Time = 0f;
			m_Fade = 0f;
			weight = 0f;
		}

		internal void Step(float pDelta)
		{
			if (m_Fade != 0f)
			{
				weight = Mathf.Clamp01(weight + m_Fade * pDelta);
				if (weight <= 0f) { Stop(); return; }
				if (weight >= 1f) m_Fade = 0f;
			}
			float from = m_Time, to = m_Time + pDelta * speed, len = length;
			bool fresh = m_Fresh, loop = (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong) && len > 0f;
			bool ends = !loop && wrapMode != WrapMode.ClampForever && (speed > 0f ? to >= len : speed < 0f && to <= 0f);
			m_Time = to;
			m_Fresh = false;
			int run = m_Run;
			float lo = Mathf.Min(from, to), hi = Mathf.Max(from, to);
			// Each event once per pass: its times (repeated each loop) inside the part of the clip played,
			// in order (at equal times the end of a loop before the start of the next).
			List<(float at, float k, int i, AnimationEvent e)> due = new List<(float, float, int, AnimationEvent)>();
			AnimationEvent[] events = clip.events;
			for (int i = 0; i < events.Length; i++)
			{
				AnimationEvent e = events[i];
				float k = loop ? Mathf.Max(0f, Mathf.Ceil((lo - e.time) / len)) : 0f;
				for (float at = e.time + k * len; at <= hi; at = e.time + ++k * len)
				{
					if (at > lo || (fresh && at == lo)) due.Add((at, k, i, e));
					if (!loop) break;
				}
			}
			due.Sort((a, b) => (a.at, a.k, a.i).CompareTo((b.at, b.k, b.i)) * (speed < 0f ? -1 : 1));
			foreach (var d in due)
			{
				if (m_Run != run || !m_Animation) return;
				m_Animation.Fire(this, d.e);
			}
			if (ends && m_Run == run) Stop();
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		WrapMode m_WrapMode;
		bool m_Woken;

		public AnimationClip clip;
		public bool playAutomatically = true;

		public WrapMode wrapMode
		{
			get { return m_WrapMode; }
			set { m_WrapMode = value; foreach (AnimationState s in m_States) s.wrapMode = value; }
		}

		public AnimationState this[string name]
		{
			get { return m_States.Find(s => s.name == name); }
		}

		public bool isPlaying { get { Wake(); return m_States.Exists(s => s.enabled); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) m_States.Add(s = new AnimationState { m_Animation = this, name = newName });
			s.clip = clip;
			s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_WrapMode;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
		}

		public bool IsPlaying(string name)
		{
			Wake();
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			if (clip == null) return false;
			if (m_States.Find(s => s.clip == clip) == null) AddClip(clip, clip.name);
			return Play(m_States.Find(s => s.clip == clip).name);
		}

		/// <summary>Stops the others; a state already playing is not rewound (as in Unity).</summary>
		public bool Play(string animation)
		{
			Wake();
			AnimationState target = this[animation];
			if (target == null) return false;
			foreach (AnimationState s in m_States)
				if (s != target && s.enabled) s.Stop();
			if (!target.enabled) target.enabled = true;
			target.weight = 1f;
			target.m_Fade = 0f;
			return true;
		}

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

		/// <summary>The others fade out over pFadeLength (their events still fire meanwhile), then stop.</summary>
		public void CrossFade(string animation, float fadeLength)
		{
			Wake();
			AnimationState target = this[animation];
			if (target == null) return;
			float rate = fadeLength > 0f ? 1f / fadeLength : float.PositiveInfinity;
			foreach (AnimationState s in m_States)
				if (s != target && s.enabled) s.m_Fade = -rate;
			if (!target.enabled) { target.enabled = true; target.weight = 0f; }
			target.m_Fade = rate;
		}

		public void Stop()
		{
			Wake();
			foreach (AnimationState s in m_States) s.Stop();
		}

		public void Stop(string name)
		{
			Wake();
			AnimationState s = this[name];
			if (s != null) s.Stop();
		}

		/// <summary>Applies the current pose: nothing to pose here, and events are not sent (as in Unity).</summary>
		public void Sample()
		{
		}

		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		// playAutomatically: the default clip starts when the object is first used or updated while active.
		void Wake()
		{
			if (m_Woken || !gameObject.activeInHierarchy) return;
			m_Woken = true;
			if (playAutomatically) Play();
		}

		internal override void EngineUpdate(float pDelta)
		{
			Wake();
			foreach (AnimationState s in m_States.ToArray())
				if (s.enabled && this) s.Step(pDelta);
		}

		/// <summary>Sends the event by name to the scripts of this object: with the event when the method takes one, else without.</summary>
		internal void Fire(AnimationState pState, AnimationEvent pEvent)
		{
			pEvent.animationState = pState;
			gameObject.SendMessage(pEvent.functionName, pEvent, SendMessageOptions.RequireReceiver);
		}

		/// <summary>Copies the clips and settings, not the play state.</summary>
		internal override void EngineClone(Component pOriginal, Func<Object, Object> pRemap)
		{
			base.EngineClone(pOriginal, pRemap);
			Animation o = (Animation)pOriginal;
			m_States = new List<AnimationState>();
			m_Woken = false;
			foreach (AnimationState s in o.m_States)
			{
				AddClip(s.clip, s.name);
				this[s.name].wrapMode = s.wrapMode;
			}
		}
	}
}
