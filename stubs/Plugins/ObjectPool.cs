// Stand-in for the ObjectPool plug-in's extension methods (CreatePool/Spawn) on prefab components.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	// Per prefab, the instances handed back for reuse. The game hands none back (its bullets Destroy themselves),
	// so a pool stays empty and every Spawn makes a fresh copy whose Awake and Start run.
	static readonly Dictionary<Component, List<Component>> pools = new Dictionary<Component, List<Component>>();

	public static void CreatePool<T>(this T prefab) where T : Component
	{
		if (!pools.ContainsKey(prefab))
		{
			pools.Add(prefab, new List<Component>());
		}
	}

	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		return (T)Object.Instantiate(prefab, position, rotation);
	}
}
