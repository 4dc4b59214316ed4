// Stand-in for Unity: UnityEngine.Component and Behaviour. A component is live only while it is attached
// to a live GameObject (one made with `new` and never added compares equal to null, as in Unity).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject?.transform;
		public override string name { get { return m_gameObject?.name; } set { if (m_gameObject != null) m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool CompareTag(string t) => m_gameObject.CompareTag(t);

		internal override bool IsAlive() => !m_destroyed && m_gameObject != null && !m_gameObject.m_destroyed;

		internal void Wake()
		{
			if (m_awoken || !IsAlive()) return;
			m_awoken = true;
			EngineLoop.Send(this, "Awake");
			if (this is Behaviour b && b.enabled && IsAlive()) EngineLoop.Send(this, "OnEnable");
		}

		internal override void DoDestroy()
		{
			// A Transform is silently left alone here. Unity also refuses to destroy a Transform,
			// but it logs an error saying to destroy the GameObject instead.
			if (m_destroyed || this is Transform) return;
			if (m_awoken && IsAlive())
			{
				if (this is MonoBehaviour mb) mb.StopAllCoroutines();
				if (this is Behaviour b && b.enabled && m_gameObject.activeInHierarchy) EngineLoop.Send(this, "OnDisable");
				EngineLoop.Send(this, "OnDestroy");
			}
			m_destroyed = true;
			m_gameObject?.m_components.Remove(this);
		}

		public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
		public T GetComponent<T>() => m_gameObject.GetComponent<T>();
		public Component GetComponent(string type) => m_gameObject.GetComponent(type);
		public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

		public void SendMessage(string methodName, object value = null) { m_gameObject.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object parameter = null) { m_gameObject.BroadcastMessage(methodName, parameter); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (m_awoken && IsAlive() && m_gameObject.activeInHierarchy) EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => m_enabled && IsAlive() && m_gameObject.activeInHierarchy;
	}
}
