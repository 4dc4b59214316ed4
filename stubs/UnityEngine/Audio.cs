// Stand-in for Unity: audio components. A source plays from Play until Stop, Pause or the end of its clip
// (by game time; a looping one until stopped); nothing is heard.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool m_playing;
		float m_started;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		public bool isPlaying
		{
			get
			{
				if (m_playing && !loop && clip != null && Time.time - m_started >= clip.length) m_playing = false;
				return m_playing;
			}
		}

		void Awake() { if (playOnAwake && clip != null) Play(); }

		public void Play() { m_playing = true; m_started = Time.time; }
		public void PlayOneShot(AudioClip clip) { }
		public void Stop() { m_playing = false; }
		public void Pause() { m_playing = false; }
	}

	public class AudioListener : Behaviour { }
}
