// Stand-in for PlayMaker's PlayMakerFSM component (HutongGames). The FSM graphs are assets and are not
// rebuilt: the component keeps the named variables the code sets and reads, and the events it is sent.
using System.Collections.Generic;
using HutongGames.PlayMaker;

public class PlayMakerFSM : UnityEngine.MonoBehaviour
{
	private FsmVariables fsmVariables = new FsmVariables();
	private List<string> sentEvents = new List<string>();

	public FsmVariables FsmVariables
	{
		get { return fsmVariables; }
	}

	// The events sent so far, oldest first (the graph that would take them is not rebuilt).
	public List<string> SentEvents
	{
		get { return sentEvents; }
	}

	public void SendEvent(string eventName)
	{
		sentEvents.Add(eventName);
	}
}
