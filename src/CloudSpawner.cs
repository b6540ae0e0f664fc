/*
 * Places cloud prefabs on a flat grid at fixed altitudes when the scene starts, with random
 * offsets, quarter-turn rotations and jittered child parts, all under root.
 */
using UnityEngine;

public class CloudSpawner : MonoBehaviour {
	public Transform root;
	public Vector2 size;
	public GameObject[] prefabs;
	public float[] altitudes;
	public int[] counts;

	public float cloudDisturbance = .5f;
	public Vector3 randomOffset = Vector3.one;

	void Start() {
		SkyRogueContinentGenerator.SetSeed();

		for (int p = 0; p < prefabs.Length; p++) {
			int cloudCount = counts[p];
			// Columns per row are the floored square root, e.g. 10 clouds give n = 3 and rows 0–3,
			// with the tenth cloud alone on a fourth row at size.y.
			int n = Mathf.FloorToInt(Mathf.Sqrt(cloudCount));
			Vector2 spacing = size / n;

			for (int i = 0; i < cloudCount; i ++) {
				int x = i % n;
				int z = Mathf.FloorToInt(i / n);

				Vector3 pos = new Vector3(x * spacing.x, altitudes[p], z * spacing.y);

				// One random factor in [-1, 1] scales the whole offset vector, so all three axes
				// shift together rather than independently.
				Vector3 rnd = randomOffset * ((Random.value - .5f) * 2);
				pos += rnd;

				// Random.Range with ints excludes 3, so the rotation is only 0, 90 or 180 degrees.
				Quaternion rot = Quaternion.Euler(0, Random.Range(0, 3) * 90.0f, 0);

				GameObject go = Instantiate(prefabs[p], pos, rot) as GameObject;
				go.transform.parent = root;
				go.isStatic = true; // don't need clouds to be capable of being moved
				foreach (Transform part in go.transform) {
					Vector3 perturbation = Random.insideUnitSphere * cloudDisturbance;
					part.localPosition += perturbation;
				}
			}
		}
	 }
}
