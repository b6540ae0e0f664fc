using UnityEngine;

/// <summary>
/// Scrolls the texture offset of the shared material, so every object using that material scrolls
/// too.
/// </summary>
public class MeshUVAnimation : MonoBehaviour {
	private MeshFilter filter;
	public Vector2 speed = Vector2.one;
	// Use this for initialization
	void Start () {
		this.filter = GetComponent<MeshFilter>();
		this.renderer.sharedMaterial.mainTextureOffset = Vector2.zero;
	}

	void OnDestroy() {
		// Resets the offset so the shared material is left unscrolled after this object goes away.
		this.renderer.sharedMaterial.mainTextureOffset = Vector2.zero;
	}
	
	// Update is called once per frame
	void Update () {
		this.renderer.sharedMaterial.mainTextureOffset +=  speed * Time.deltaTime;
	}
}
