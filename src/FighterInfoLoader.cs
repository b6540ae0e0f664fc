/*
 * Builds a FighterInfo with default flight values on Awake and replaces this object's
 * "graphics/mesh" mesh with one imported from an OBJ file in a Mod folder beside the data folder.
 */
using UnityEngine;

public class FighterInfoLoader : MonoBehaviour {

	public FighterInfo info;
	
	void Awake() {
		
		info = new FighterInfo();
		info.meshFileName = "fighter_basilisk.obj";
		// Needs a "graphics/mesh" child with a MeshFilter under this transform.
		info.LoadMesh(info.meshFileName, transform);
	}
}

public class FighterInfo {
	
	public string meshFileName = string.Empty;
	
	public float maxThrust = 1000f;
	public float maxSpeed = 100f;
	public float throttleChangeSpeed = 0.5f;
	public float maxFuel = 10f;
	public float bankSpeed = 1f;
	public float stallAirspeed = 10f;
	public float wingArea = 15f;
	public float baseDrag = 2f;
	public float climbPerformance = 3f;
	public float divePerformance = 1.5f;
	public float dragCoefficient = 0.05f;
	public float ceiling = 2000f;
	
	public FighterInfo() {}
	
	public void LoadMesh(string loadMeshFromFile, Transform fighterTransform) {
		// A null or empty name leaves the current mesh in place.
		if(!string.IsNullOrEmpty(loadMeshFromFile)) {
			var loader = new ObjImporter();
			var mesh = loader.ImportFile(Application.dataPath + "/../Mod/" + loadMeshFromFile);
			
			var graphics = fighterTransform.Find("graphics/mesh");
			
			var meshFilter = graphics.GetComponent<MeshFilter>();
			meshFilter.mesh = mesh;
			// Scale reset to one so the imported mesh keeps its file size.
			graphics.localScale = Vector3.one;
		}
	}
}
