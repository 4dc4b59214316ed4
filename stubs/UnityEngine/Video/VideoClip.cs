// Stand-in for Unity's VideoClip (UnityEngine.Video): an asset with a name; no frames.
namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
	}
}
