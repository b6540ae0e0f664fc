using UnityEngine;

/// <summary>
/// One fighter for a spawner: its aircraft prefab and the AI prefab that flies it.
/// </summary>
[System.Serializable]
public class EnemyDescription
{
	public GameObject prefab;
	public GameObject aiPrefab;
}
