// Stand-in for Unity (not part of Unity's API): the player loop. The start and the tests drive it:
//   EngineLoop.Reset()   destroy every object and clear time, input, GUI recording, PlayerPrefs cache,
//                        Resources and scene registrations (call it between tests);
//   EngineLoop.Frame()   run one frame;  EngineLoop.Run(n)  run n frames.
// A frame: scene loading, Start of new behaviours, FixedUpdate, Update, coroutines and Invoke, LateUpdate,
// the OnGUI pass between IMGUIRecorder.BeginFrame/EndFrame, end-of-frame coroutines, then the destroys.
// Unity's messages are found by name (public or private) and called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		class Invoker { public MonoBehaviour owner; public string method; public float time, repeat; }

		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Invoker> s_invokes = new List<Invoker>();
		static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Reset()
		{
			for (int i = 0; GameObject.s_all.Count > 0 && i < 100000; i++) GameObject.s_all[0].transform.root.gameObject.DoDestroy();
			GameObject.s_all.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroys.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			SceneManagement.SceneManager.Reset();
			// Random gets the same fixed seed on every reset, so runs repeat. Unity seeds it
			// differently at each launch.
			Random.InitState(0);
			IMGUIRecorder.Reset();
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Frame()
		{
			Time.BeginFrame();
			SceneManagement.SceneManager.Step();
			List<MonoBehaviour> all = Behaviours();
			foreach (MonoBehaviour b in all) StartIfNeeded(b);
			// FixedUpdate runs exactly once a frame, however long the frame is. Unity runs it once
			// for each fixed time step that has passed, which can be none or several a frame.
			Pass(all, "FixedUpdate");
			Resume(1);
			Pass(all, "Update");
			Resume(0);
			RunInvokes();
			Pass(Behaviours(), "LateUpdate");
			IMGUIRecorder.BeginFrame();
			// OnGUI is called once a frame, with the single event that IMGUIRecorder built. Unity
			// calls it several times a frame, once for each event, Layout and Repaint among them.
			Pass(Behaviours(), "OnGUI");
			IMGUIRecorder.EndFrame();
			Resume(2);
			for (int i = 0; i < s_destroys.Count; i++)
				if (s_destroys[i].Value <= Time.time)
				{
					Object o = s_destroys[i].Key;
					s_destroys.RemoveAt(i--);
					o.DoDestroy();
				}
		}

		internal static void ScheduleDestroy(Object o, float t) { s_destroys.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.s_all.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.m_components) if (c is MonoBehaviour mb && mb.m_awoken && mb.enabled) list.Add(mb);
			return list;
		}

		static void StartIfNeeded(MonoBehaviour b)
		{
			if (b.m_started || !b.isActiveAndEnabled) return;
			b.m_started = true;
			Send(b, "Start");
		}

		static void Pass(List<MonoBehaviour> all, string message)
		{
			foreach (MonoBehaviour b in all)
			{
				if (!b.isActiveAndEnabled) continue;
				StartIfNeeded(b);
				if (b.isActiveAndEnabled) Send(b, message);
			}
		}

		// Calls a message on a component by name, with no argument or the one given; a returned
		// IEnumerator runs as a coroutine. Returns whether the component has the method.
		internal static bool Send(Component c, string name, object arg = null)
		{
			object r = Call(c, name, arg, out bool found);
			if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e, name);
			return found;
		}

		internal static object Call(object target, string name, object arg, out bool found)
		{
			MethodInfo m = FindMethod(target.GetType(), name);
			found = m != null;
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			try
			{
				return m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
				return null;
			}
		}

		static MethodInfo FindMethod(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length > 0))
						found = m;
			s_methods[(type, name)] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.IsAlive() || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_method = method };
			co.m_stack.Push(routine);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
				if (co.m_owner == (object)owner && which(co)) { co.m_done = true; s_coroutines.Remove(co); }
		}

		// Runs the coroutine until its next yield; a yielded IEnumerator runs nested at once.
		static void Step(Coroutine co)
		{
			co.m_stepFrame = Time.frameCount;
			co.m_wait = null;
			while (co.m_stack.Count > 0 && !co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); more = false; co.m_stack.Clear(); break; }
				if (!more) { co.m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator e) { co.m_stack.Push(e); continue; }
				if (y is WaitForSeconds w) co.m_until = Time.time + w.m_Seconds;
				co.m_wait = y;
				return;
			}
			co.m_done = true;
			s_coroutines.Remove(co);
			foreach (Coroutine parent in s_coroutines.ToArray())
				if (parent.m_wait == co && !parent.m_done) Step(parent);
		}

		// phase 0: after Update, 1: after FixedUpdate, 2: end of frame.
		static void Resume(int phase)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (!co.m_owner.IsAlive() || !co.m_owner.gameObject.activeInHierarchy) { co.m_done = true; s_coroutines.Remove(co); continue; }
				object w = co.m_wait;
				bool ready;
				if (w is WaitForEndOfFrame) ready = phase == 2;
				else if (w is WaitForFixedUpdate) ready = phase == 1 && co.m_stepFrame < Time.frameCount;
				else if (phase != 0 || co.m_stepFrame >= Time.frameCount) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= co.m_until;
				else if (w is Coroutine other) ready = other.m_done;
				else if (w is AsyncOperation op) ready = op.isDone;
				else ready = true;
				if (ready) Step(co);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			s_invokes.Add(new Invoker { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
			=> s_invokes.Exists(i => i.owner == (object)owner && (method == null || i.method == method));

		static void RunInvokes()
		{
			foreach (Invoker i in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(i)) continue;
				if (!i.owner.IsAlive()) { s_invokes.Remove(i); continue; }
				if (Time.time < i.time) continue;
				if (i.repeat > 0f) i.time += i.repeat; else s_invokes.Remove(i);
				Send(i.owner, i.method);
			}
		}
	}
}
