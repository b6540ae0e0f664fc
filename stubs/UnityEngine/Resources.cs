// Stand-in for UnityEngine's Resources (Unity 4 API): Load returns what the host registered under that path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			return assets.TryGetValue(path, out asset) ? asset : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset = Load(path);
			return asset != null && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// Not in Unity: host hook, the asset Load returns for this path (null removes it).
		public static void Register(string path, Object asset)
		{
			if (asset == null)
				assets.Remove(path);
			else
				assets[path] = asset;
		}
	}
}
