// Stand-in for Unity's VideoPlayer (UnityEngine.Video): keeps the clip, target, time and playing state
// the code sets and reads; nothing is decoded or shown.
namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour
	{
		public VideoClip clip;
		public RenderTexture targetTexture;
		public double time;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; time = 0; }
	}
}
