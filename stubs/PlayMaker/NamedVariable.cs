// Stand-in for PlayMaker's FSM variable types (HutongGames.PlayMaker): a name and a value.
namespace HutongGames.PlayMaker
{
	public abstract class NamedVariable
	{
		public string Name;
	}

	public class FsmFloat : NamedVariable
	{
		public float Value;
	}

	public class FsmBool : NamedVariable
	{
		public bool Value;
	}

	public class FsmVector3 : NamedVariable
	{
		public UnityEngine.Vector3 Value;
	}

	public class FsmGameObject : NamedVariable
	{
		public UnityEngine.GameObject Value;
	}
}
