// Stand-in for Unity: audio components. They keep the state the code sets and reads (a source plays from
// Play until Stop or the end of its clip, by game time); nothing is heard.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

	public class AudioSource : Behaviour
	{
		bool m_playing, m_paused;
		float m_started, m_pausedAt;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float spatialBlend { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public int priority { get; set; } = 128;
		public AudioRolloffMode rolloffMode { get; set; }
		public bool ignoreListenerPause { get; set; }

		public bool isPlaying
		{
			get
			{
				if (!m_playing || m_paused) return false;
				if (!loop && clip != null && pitch > 0f && Time.time - m_started >= clip.length / pitch) m_playing = false;
				return m_playing;
			}
		}
		public float time
		{
			get { float t = (m_paused ? m_pausedAt : Time.time) - m_started; return m_playing && clip != null && clip.length > 0f ? t * pitch % clip.length : 0f; }
			set { m_started = Time.time - value; }
		}

		void Awake() { if (playOnAwake && clip != null) Play(); }

		public void Play() { m_playing = true; m_paused = false; m_started = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); m_started += delay; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_playing = false; m_paused = false; }
		public void Pause() { if (m_playing && !m_paused) { m_paused = true; m_pausedAt = Time.time; } }
		public void UnPause() { if (m_paused) { m_paused = false; m_started += Time.time - m_pausedAt; } }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
