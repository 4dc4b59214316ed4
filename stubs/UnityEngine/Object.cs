// Stand-in for Unity: UnityEngine.Object. An object is "live" until destroyed; `==` and the implicit bool
// treat a destroyed object (or a component made with `new` and never added) as null, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_name;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		internal virtual bool IsAlive() => !m_destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || !a.IsAlive(), bn = (object)b == null || !b.IsAlive();
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => (object)o != null && o.IsAlive();
		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			EngineLoop.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) return;
			obj.DoDestroy();
		}

		internal virtual void DoDestroy() { m_destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Any object's root is marked here, while Unity only warns and keeps nothing for an
			// object that is not a root.
			if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
		}

		public static Object Instantiate(Object original) => Clone(original, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

		static Object Clone(Object original, Transform parent, bool place = false, Vector3 pos = default, Quaternion rot = default)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				// This is a shallow memberwise copy, so arrays and objects it references are
				// shared with the original, where Unity copies the serialized fields.
				Object c = (Object)original.MemberwiseClone();
				c.name = original.name + "(Clone)";
				return c;
			}
			var map = new Dictionary<Object, Object>();
			GameObject copy = go.CloneHierarchy(map);
			copy.name = go.name + "(Clone)";
			if (parent != null) copy.transform.SetParent(parent, true);
			if (place) { copy.transform.position = pos; copy.transform.rotation = rot; }
			copy.AwakeHierarchy();
			return original is GameObject ? copy : map[original];
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in GameObject.s_all.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.m_components)
					if (c && type.IsInstanceOfType(c)) list.Add(c);
			}
			Array a = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < a.Length; i++) a.SetValue(list[i], i);
			return (Object[])a;
		}
		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
	}
}
