using UnityEngine;
using System;

public class RMDTexture : MonoBehaviour {
//RMDTexture: Random Midpoint Displacement
	float mapSize=64.0f; //Size of the map geometry.
	float height=1.0f; //Max height of the gemometry.
	int mapIterations=5; //The amound of times the function iterates.

	void Start () {
		// The constructor sets iterations to log2(64) = 6; the next line replaces it with 5, which
		// gives 4 * 4^5 = 64 * 64 vertices, one per pixel.
		RMDMap myMap = new RMDMap(mapSize, height, false);
		myMap.totalIterations=mapIterations;
		Vector3[] myVertices = myMap.generateMap();
		Color[] colors = new Color[myVertices.Length];
		for (int i=0; i<myVertices.Length;i++){
			float h = myVertices[i].y;
			// Each vertex height becomes a grey level from black to white.
			colors[i] = new Color(h, h, h, 1);
		}
		Texture2D genMap = new Texture2D((int)mapSize, (int)mapSize);
		genMap.SetPixels(colors);
		genMap.Apply();
		renderer.material.mainTexture = genMap;
	}
}
