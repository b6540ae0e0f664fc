// Stand-in for UnityEngine's Resources (Unity 4 API): Load returns what the host registered under that path.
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
