// Stand-in for the FxPro image effect (a third-party camera effect asset): it keeps the depth-of-field
// switch and parameters the code sets and reads; nothing is rendered.
public class FxPro : UnityEngine.MonoBehaviour
{
	public bool DOFEnabled;
	public DOFParamsClass DOFParams = new DOFParamsClass();

	public class DOFParamsClass
	{
		public float FocalLengthMultiplier;
	}
}
