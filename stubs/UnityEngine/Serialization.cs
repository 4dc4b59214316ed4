// Stand-in for Unity (not part of Unity's API): copies the serialised fields of a component for
// Instantiate, as Unity's serialiser would: public fields and [SerializeField] ones, not static,
// const, readonly or [NonSerialized]. References to objects inside the copied hierarchy point at their
// copies; arrays, lists and [Serializable] classes are copied deeply, other references are shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Serialization
	{
		static readonly object Skip = new object();

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) && !(from is Component && !(from is MonoBehaviour))) continue;
					object v = CopyValue(f.GetValue(from), map, 0);
					if (v != Skip) f.SetValue(to, v);
				}
		}

		static object Or(object v) => v == Skip ? null : v;

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return v;
			if (depth > 7) return Skip;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
			if (v is Array a)
			{
				Array c = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) c.SetValue(Or(CopyValue(a.GetValue(i), map, depth + 1)), i);
				return c;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList c = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) c.Add(Or(CopyValue(e, map, depth + 1)));
				return c;
			}
			bool own = t.Namespace == null || !t.Namespace.StartsWith("System");
			if (t.IsValueType && !own) return v;
			if (own && (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null))
			{
				object c = t.IsValueType ? v : Activator.CreateInstance(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					object e = f.IsInitOnly ? Skip : CopyValue(f.GetValue(v), map, depth + 1);
					if (e != Skip) f.SetValue(c, e);
				}
				return c;
			}
			return Skip;
		}
	}
}
