// Stand-in for PlayMaker's FsmVariables (HutongGames.PlayMaker): the named variables of one FSM. A name
// asked for the first time is created with its type's default value, as the FSM asset would declare it.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	public class FsmVariables
	{
		private Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

		private T Get<T>(string name) where T : NamedVariable, new()
		{
			NamedVariable v;
			if (!variables.TryGetValue(name, out v))
			{
				v = new T();
				v.Name = name;
				variables[name] = v;
			}
			return (T)v;
		}

		public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
		public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
		public FsmVector3 GetFsmVector3(string name) { return Get<FsmVector3>(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
	}
}
