// Stand-in for the Unity engine: ParticleSystem as play state that advances with time; no particles are drawn. duration is settable here (the stand-in's own: Unity reads it from the asset).
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		bool m_Playing;
		bool m_Paused;
		bool m_Emitting;
		bool m_Woken;
		float m_Time;
		float m_Alive;		// seconds the last particles still live once emission has ended

		/// <summary>Settable in the stand-in (read-only in Unity).</summary>
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float playbackSpeed = 1f;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startLifetime = 5f;

		public float time
		{
			get { Wake(); return m_Time; }
			set { Wake(); m_Time = value; }
		}

		/// <summary>Playing while emitting and until the last particles have died.</summary>
		public bool isPlaying { get { Wake(); return m_Playing && !m_Paused; } }
		public bool isPaused { get { Wake(); return m_Paused; } }
		public bool isStopped { get { Wake(); return !m_Playing && !m_Paused; } }

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			Each(withChildren, p =>
			{
				if (!p.m_Playing || !p.m_Emitting) p.m_Time = 0f;
				p.m_Playing = p.m_Emitting = true;
				p.m_Paused = false;
			});
		}

		/// <summary>Emission ends; the particles already out live on for startLifetime.</summary>
		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			Each(withChildren, p =>
			{
				if (p.m_Emitting) p.m_Alive = p.startLifetime;
				p.m_Emitting = false;
			});
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren) { Each(withChildren, p => p.m_Paused = p.m_Playing); }

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren) { Each(withChildren, p => p.m_Alive = 0f); }

		void Each(bool pWithChildren, Action<ParticleSystem> pDo)
		{
			foreach (ParticleSystem p in pWithChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
			{
				p.Wake();
				pDo(p);
			}
		}

		// playOnAwake: the system starts when its object first runs.
		void Wake()
		{
			if (m_Woken || !gameObject.activeInHierarchy) return;
			m_Woken = true;
			if (playOnAwake) Play(false);
		}

		internal override void EngineUpdate(float pDelta)
		{
			Wake();
			if (!m_Playing || m_Paused) return;
			float dt = pDelta * playbackSpeed;
			if (m_Emitting)
			{
				m_Time += dt;
				if (m_Time < duration) return;
				if (loop && duration > 0f) { m_Time %= duration; return; }
				m_Time = duration;
				m_Emitting = false;
				m_Alive = startLifetime;
				return;
			}
			m_Alive -= dt;
			if (m_Alive <= 0f) m_Playing = false;
		}

		/// <summary>Copies the settings, not the play state.</summary>
		internal override void EngineClone(Component pOriginal, Func<Object, Object> pRemap)
		{
			base.EngineClone(pOriginal, pRemap);
			m_Playing = m_Paused = m_Emitting = m_Woken = false;
			m_Time = m_Alive = 0f;
		}
	}
}
