// Stand-in for Unity: UnityEngine.GameObject. Keeps its components (the Transform first), its active
// state, tag and layer; every live GameObject is listed so that Find and FindObjectsOfType see it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	/// <summary>
	/// Only Cube is defined here. Unity's enum also has Sphere, Capsule, Cylinder, Plane and Quad.
	/// </summary>
	public enum PrimitiveType { Cube = 3 }

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_dontDestroy, m_awoken, m_asset;
		internal string m_scene = SceneManagement.SceneManager.Building ?? SceneManagement.SceneManager.GetActiveScene().name;
		bool m_active = true;
		Transform m_transform;
		string m_name;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		GameObject(string name, bool awake)
		{
			m_name = name;
			m_awoken = awake;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			s_all.Add(this);
		}

		public override string name { get { return m_name; } set { m_name = value; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform => m_transform;
		public GameObject gameObject => this;
		public bool activeSelf => m_active;
		public bool activeInHierarchy
		{
			get
			{
				if (!m_active || m_destroyed || m_asset) return false;
				Transform p = m_transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		public SceneManagement.Scene scene => SceneManagement.SceneManager.Of(m_scene);

		public bool CompareTag(string t) => tag == t;

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			bool was = activeInHierarchy;
			m_active = value;
			bool now = activeInHierarchy;
			if (was != now) ActivationChanged(now);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform ch in m_transform.m_children.ToArray()) ch.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		internal void ActivationChanged(bool now)
		{
			foreach (Component c in m_components.ToArray())
			{
				if (now && !c.m_awoken) c.Wake();
				else if (c is Behaviour b && c.m_awoken && b.enabled)
				{
					if (!now && b is MonoBehaviour mb) mb.StopAllCoroutines();
					EngineLoop.Send(c, now ? "OnEnable" : "OnDisable");
				}
			}
			foreach (Transform ch in m_transform.m_children.ToArray())
				if (ch.gameObject.m_active) ch.gameObject.ActivationChanged(now);
		}

		// Awake, then OnEnable, for every component of this object and its active children not yet woken.
		internal void AwakeHierarchy()
		{
			m_awoken = true;
			if (activeInHierarchy) foreach (Component c in m_components.ToArray()) c.Wake();
			foreach (Transform ch in m_transform.m_children.ToArray()) ch.gameObject.AwakeHierarchy();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			// Only the first type of each RequireComponent is added here. Unity also adds the
			// second and third types the attribute can name.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			if (m_awoken && activeInHierarchy) c.Wake();
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (c && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components) if (c && c.GetType().Name == type) return c;
			return null;
		}
		public Component[] GetComponents(Type type) => Collect(type, false, false, true).ToArray();
		public T[] GetComponents<T>() => Cast<T>(Collect(typeof(T), false, false, true));
		public Component GetComponentInChildren(Type type) => First(Collect(type, true, false, false));
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public Component[] GetComponentsInChildren(Type type) => Collect(type, true, false, false).ToArray();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Cast<T>(Collect(typeof(T), true, false, includeInactive));
		public Component GetComponentInParent(Type type) => First(Collect(type, false, true, false));
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component[] GetComponentsInParent(Type type) => Collect(type, false, true, false).ToArray();
		public T[] GetComponentsInParent<T>() => Cast<T>(Collect(typeof(T), false, true, false));

		// Own components, then (children) each child's subtree in order, or (parents) each parent's.
		List<Component> Collect(Type type, bool children, bool parents, bool includeInactive)
		{
			var list = new List<Component>();
			for (GameObject g = this; g != null; g = parents ? g.m_transform.parent?.gameObject : null)
			{
				if (includeInactive || g.activeInHierarchy || g == this && !children && !parents)
					foreach (Component c in g.m_components) if (c && type.IsInstanceOfType(c)) list.Add(c);
				if (children)
				{
					foreach (Transform ch in g.m_transform.m_children)
						if (includeInactive || ch.gameObject.activeInHierarchy) list.AddRange(ch.gameObject.Collect(type, true, false, includeInactive));
					break;
				}
			}
			return list;
		}
		static Component First(List<Component> l) => l.Count > 0 ? l[0] : null;
		static T[] Cast<T>(List<Component> l) { var a = new T[l.Count]; for (int i = 0; i < a.Length; i++) a[i] = (T)(object)l[i]; return a; }

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject g in s_all)
					if (g && g.activeInHierarchy && g.m_transform.parent == null && g.name == parts[0])
					{
						Transform t = parts.Length > 1 ? g.m_transform.Find(parts[1]) : g.m_transform;
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject g in s_all) if (g && g.activeInHierarchy && g.name == name) return g;
			return null;
		}
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject g in s_all) if (g && g.activeInHierarchy && g.tag == tag) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) => s_all.FindAll(g => g && g.activeInHierarchy && g.tag == tag).ToArray();

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject g = new GameObject(type.ToString());
			// The mesh here gets nothing but a name, and the renderer gets no material. Unity's
			// primitive comes with its built-in cube mesh and a default material.
			g.AddComponent<MeshFilter>().mesh = new Mesh { name = type.ToString() };
			g.AddComponent<MeshRenderer>();
			g.AddComponent<BoxCollider>();
			return g;
		}

		// Calls the method on every MonoBehaviour of this object that has it (an error if none has).
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && c) found |= EngineLoop.Send(c, methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		// SendMessage on this object and all its active children.
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			// Every SendMessage in the hierarchy is told not to require a receiver, and the given
			// options are only handed down, so no error is ever logged. Unity's BroadcastMessage
			// with RequireReceiver logs an error when nothing receives the message.
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform ch in m_transform.m_children.ToArray()) ch.gameObject.BroadcastMessage(methodName, parameter, options);
		}

		internal override bool IsAlive() => !m_destroyed;

		// Takes this object and its children out of the scene: a prefab asset, never updated or found.
		internal void MakeAsset()
		{
			m_asset = true;
			s_all.Remove(this);
			foreach (Transform ch in m_transform.m_children) ch.gameObject.MakeAsset();
		}

		internal override void DoDestroy()
		{
			if (m_destroyed) return;
			foreach (Transform ch in m_transform.m_children.ToArray()) ch.gameObject.DoDestroy();
			bool wasActive = activeInHierarchy;
			foreach (Component c in m_components.ToArray())
				if (c is Behaviour b && c.m_awoken && wasActive && b.enabled)
				{
					if (c is MonoBehaviour mb) mb.StopAllCoroutines();
					EngineLoop.Send(c, "OnDisable");
				}
			foreach (Component c in m_components.ToArray())
			{
				if (c.m_awoken) EngineLoop.Send(c, "OnDestroy");
				c.m_destroyed = true;
			}
			m_destroyed = true;
			m_transform.SetParent(null, false);
			s_all.Remove(this);
		}

		// Copies this object and its children (for Instantiate): components get fresh instances with their
		// serialised fields copied; references to objects inside the copied hierarchy point at the copies.
		internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
		{
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CloneShallow(map, pairs);
			foreach (var p in pairs) Serialization.CopyFields(p.Key, p.Value, map);
			return copy;
		}

		GameObject CloneShallow(Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject g = new GameObject(m_name, false) { tag = tag, layer = layer, m_active = m_active };
			map[this] = g;
			Transform t = g.m_transform;
			t.localPosition = m_transform.localPosition;
			t.localRotation = m_transform.localRotation;
			t.localScale = m_transform.localScale;
			map[m_transform] = t;
			foreach (Component c in m_components)
			{
				if (c is Transform || !c) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = g;
				if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
				g.m_components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform ch in m_transform.m_children)
				ch.gameObject.CloneShallow(map, pairs).m_transform.SetParent(t, false);
			return g;
		}
	}
}
