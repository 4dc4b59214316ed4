// Stand-in for Unity: UnityEngine.SceneManagement and AsyncOperation. A scene is a builder registered by
// the start or a test:  SceneManager.Register(string name, System.Action build)  (build creates the
// scene's objects). Loading runs at the start of the next frame: a single load destroys the objects not
// kept by DontDestroyOnLoad, then builds the scene; an additive load keeps them. LoadSceneAsync's progress
// rises over frames and stops at 0.9 until allowSceneActivation is true.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		bool m_allow = true;
		internal Action m_load;

		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get { return m_allow; } set { m_allow = value; } }

		internal void Finish()
		{
			progress = 1f;
			isDone = true;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string m_name;

		public string name => m_name;
		public bool isLoaded => m_name != null && SceneManager.s_loaded.Contains(m_name);
	}

	public static class SceneManager
	{
		static readonly List<string> s_names = new List<string>();
		static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		internal static readonly List<string> s_loaded = new List<string>();
		static readonly List<AsyncOperation> s_pending = new List<AsyncOperation>();
		static string s_active;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static void Register(string name, Action build)
		{
			if (!s_builders.ContainsKey(name)) s_names.Add(name);
			s_builders[name] = build;
		}

		public static int sceneCount => s_loaded.Count;
		public static Scene GetActiveScene() => Make(s_active);
		public static Scene GetSceneAt(int index) => Make(s_loaded[index]);
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			s_active = scene.m_name;
			return true;
		}
		internal static string Building { get; private set; }
		internal static Scene Of(string name) => Make(name);
		static Scene Make(string name) => name == null ? default : new Scene { m_name = name };

		public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
		/// <summary>
		/// The index here is the order in which scene names were first registered; Unity uses the
		/// scene's index in the build settings.
		/// </summary>
		public static void LoadScene(int index) { LoadScene(s_names[index], LoadSceneMode.Single); }
		public static void LoadScene(int index, LoadSceneMode mode) { LoadScene(s_names[index], mode); }
		public static void LoadScene(string name, LoadSceneMode mode)
		{
			AsyncOperation op = Queue(name, mode);
			op.progress = 0.9f;
		}

		public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(int index) => LoadSceneAsync(s_names[index], LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode) => LoadSceneAsync(s_names[index], mode);
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) => Queue(name, mode);

		static AsyncOperation Queue(string name, LoadSceneMode mode)
		{
			// An unregistered name throws here; Unity instead logs an error, and its
			// LoadSceneAsync then gives null.
			if (!s_builders.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered");
			AsyncOperation op = new AsyncOperation();
			op.m_load = () => Load(name, mode);
			s_pending.Add(op);
			return op;
		}

		// Called by EngineLoop at the start of each frame.
		internal static void Step()
		{
			foreach (AsyncOperation op in s_pending.ToArray())
			{
				// Progress rises by a fixed 0.3 per step, where Unity's follows the real loading
				// work. An async load shows 0.3, 0.6 and 0.9 on its first three steps and loads on
				// the fourth if activation is allowed. LoadScene starts at 0.9, so it loads on the
				// first step.
				if (op.progress < 0.9f) { op.progress = Math.Min(0.9f, op.progress + 0.3f); continue; }
				if (!op.allowSceneActivation) continue;
				s_pending.Remove(op);
				op.m_load();
				op.Finish();
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject g in GameObject.s_all.ToArray())
					if (g && g.transform.parent == null && !g.m_dontDestroy) g.DoDestroy();
				s_loaded.Clear();
				s_active = name;
			}
			s_loaded.Add(name);
			if (s_active == null) s_active = name;
			Building = name;
			try { s_builders[name](); }
			finally { Building = null; }
			sceneLoaded?.Invoke(Make(name), mode);
		}

		internal static void Reset()
		{
			s_names.Clear();
			s_builders.Clear();
			s_loaded.Clear();
			s_pending.Clear();
			s_active = null;
			sceneLoaded = null;
		}
	}
}
