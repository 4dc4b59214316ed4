// Stand-in for Unity: the UnityEngine.UI namespace, which two scripts import but whose types they do not
// use (their screens are IMGUI). Graphic is its base class, declared so that the namespace exists.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
	}
}
