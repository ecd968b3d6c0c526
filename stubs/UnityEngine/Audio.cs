// Stand-in for the Unity engine: AudioClip and AudioSource as play state that advances with time; no sound.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_Playing;
		bool m_Paused;
		bool m_Woken;
		float m_OneShot;	// seconds of one-shot sound left

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float time;

		/// <summary>True until the clip has played through at its pitch (a loop keeps playing), or while a one-shot sounds.</summary>
		public bool isPlaying { get { Wake(); return !m_Paused && (m_Playing || m_OneShot > 0f); } }

		/// <summary>Plays from time (0 after a stop or the end, kept after Pause); restarts a clip already playing.</summary>
		public void Play()
		{
			Wake();
			if (clip == null) return;
			if (m_Playing && !m_Paused) time = 0f;
			m_Playing = true;
			m_Paused = false;
		}

		public void Stop()
		{
			Wake();
			m_Playing = m_Paused = false;
			m_OneShot = 0f;
			time = 0f;
		}

		public void Pause()
		{
			Wake();
			m_Paused = true;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Wake();
			if (clip != null) m_OneShot = Mathf.Max(m_OneShot, clip.length / Mathf.Abs(pitch));
		}

		// playOnAwake: the clip starts when the object first runs.
		void Wake()
		{
			if (m_Woken || !gameObject.activeInHierarchy) return;
			m_Woken = true;
			if (playOnAwake) Play();
		}

		internal override void EngineUpdate(float pDelta)
		{
			Wake();
			if (m_Paused) return;
			m_OneShot = Mathf.Max(0f, m_OneShot - pDelta);
			if (!m_Playing) return;
			time += pDelta * Mathf.Abs(pitch);
			float len = clip != null ? clip.length : 0f;
			if (time < len) return;
			if (loop && len > 0f) time %= len;
			else { m_Playing = false; time = 0f; }
		}

		/// <summary>Copies the settings, not the play state.</summary>
		internal override void EngineClone(Component pOriginal, Func<Object, Object> pRemap)
		{
			base.EngineClone(pOriginal, pRemap);
			m_Playing = m_Paused = m_Woken = false;
			m_OneShot = 0f;
			time = 0f;
		}
	}
}
