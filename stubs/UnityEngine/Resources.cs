// Stand-in for Unity: UnityEngine.Resources. The start and the tests register assets by path:
//   Resources.Register(string path, Object asset)
// A path ending in '/' registers a prefix: a path under it that has no asset of its own loads a copy of
// that asset named by the path's last part. Any other path loads a blank placeholder of the type asked
// (Texture2D 1x1 when no type is asked). A registered GameObject is a prefab: it leaves the scene, is
// never updated, and Instantiate clones it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset)
		{
			if (asset is GameObject go) go.MakeAsset();
			s_assets[path] = asset;
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			Object found = Find(path, type);
			if (found is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			return type.IsInstanceOfType(found) ? found : null;
		}

		static Object Find(string path, Type type)
		{
			if (s_assets.TryGetValue(path, out Object asset)) return asset;
			string prefix = null;
			foreach (string key in s_assets.Keys)
				if (key.EndsWith("/") && path.StartsWith(key) && (prefix == null || key.Length > prefix.Length)) prefix = key;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object made;
			if (prefix != null) made = Copy(s_assets[prefix], name);
			else made = Placeholder(type, name);
			Register(path, made);
			return made;
		}

		static Object Copy(Object template, string name)
		{
			Object o = template is GameObject g ? g.CloneHierarchy(new Dictionary<Object, Object>()) : Object.Instantiate(template);
			o.name = name;
			return o;
		}

		static Object Placeholder(Type type, string name)
		{
			Object o;
			if (type == typeof(Object) || type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(1, 1);
			else if (type == typeof(GameObject)) o = new GameObject(name);
			else if (typeof(Component).IsAssignableFrom(type)) { GameObject g = new GameObject(name); g.MakeAsset(); g.AddComponent(type); o = g; }
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		internal static void Reset() { s_assets.Clear(); }
	}
}
