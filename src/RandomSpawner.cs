/*
 * Replaces itself with one prefab picked from possiblePrefabs using the matching weights, makes it
 * hostile, and keeps it under the same parent.
 */
using UnityEngine;

public class RandomSpawner : MonoBehaviour {

	public GameObject[] possiblePrefabs;
	public float[] weights;
	float[] realWeights;

	public bool spawnOnAwake = true;

	bool keepParent = true;

	void Start () {
		realWeights = new float[weights.Length];
		float total = 0;
		foreach (float f in weights)
		{
			total += f;
		}
		for (int i = 0; i < realWeights.Length; i++)
		{
			// Weights {1, 3} become {0.25, 0.75}.
			realWeights[i] = weights[i] / total;
		}
		
		if (spawnOnAwake)
		{
			OnSpawn();
		}
	}

	void OnSpawn()
	{
		float utilityValue = -1;
		GameObject target = possiblePrefabs[0];
		for (int i = 0; i < realWeights.Length; i++)
		{
			// Each entry scores its share minus a fresh random value, and the highest score wins.
			float testUtilityValue = realWeights[i] - Random.value;
			if(testUtilityValue > utilityValue)
			{
				utilityValue = testUtilityValue;
				target = possiblePrefabs[i];
			}
		}
		GameObject go = GameObject.Instantiate(target, transform.position, transform.rotation) as GameObject;
		if (keepParent)
		{
			go.transform.parent = transform.parent;
		}
		
		var destroyable = go.GetComponentInChildren<Destroyable>();
		if (destroyable != null)
		{
			destroyable.team = Fighter.Team.Hostile;
		}
		// Removing the spawner makes spawning one-shot.
		Destroy(gameObject);
	}
}
