/*
 * On Start, fills the attached Terrain's whole heightmap with random heights from 0 to 0.01 of
 * full height, which gives a slight roughness.
 */
using UnityEngine;

public class LoadHeightmap : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		TerrainData data = GetComponent<Terrain>().terrainData;
		float[,] heights = new float[data.heightmapWidth, data.heightmapHeight];

		for (int i = 0; i < data.heightmapWidth; i++) {
			for (int j = 0; j < data.heightmapHeight; j++) {
				heights[i, j] = Random.value * 0.01f;
			}
		}
		data.SetHeights(0, 0, heights);
	}
}
