// Stand-in for the Unity engine: Resources (what the host registered, else a blank placeholder asset).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> registered = new Dictionary<string, Object>();

		// Host: the object that Load(path) returns.
		public static void Register(string path, Object asset) { registered[path] = asset; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (registered.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o)) return o;
			if (systemTypeInstance == typeof(Object) || typeof(GameObject).IsAssignableFrom(systemTypeInstance) || typeof(Component).IsAssignableFrom(systemTypeInstance)) return null;
			if (systemTypeInstance.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			// Unity returns null for a missing asset, but here any other asset type gets a blank
			// instance named after the last part of the path.
			Object blank = (Object)Activator.CreateInstance(systemTypeInstance, true);
			blank.name = path.Substring(path.LastIndexOf('/') + 1);
			return blank;
		}

		public static Object LoadAssetAtPath(string assetPath, Type type) { return Load(assetPath, type); }

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

		internal static void Reset() { registered.Clear(); }
	}
}
