// Stand-in for the grayscale filter of the Camera Filter Pack (a third-party camera effect asset): a plain
// component that is switched on and off; nothing is rendered.
public class CameraFilterPack_Color_GrayScale : UnityEngine.MonoBehaviour
{
}
