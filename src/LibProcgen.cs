using UnityEngine;

/// <summary>
/// Helpers for procedural generation.
/// </summary>
public static class LibProcgen
{
	public static Vector3 Midpoint(Vector3 a, Vector3 b)
	{
		return (a + b) * 0.5f;
	}
}
