/*
 * Builds one material per palette texture by copying baseTeamMaterial, exposes itself through a
 * static Instance set in Awake, and paints objects with those materials. UpdateTeamMaterials swaps
 * a team's material and repaints every Destroyable on that team.
 */
using UnityEngine;

public class TeamSettings : MonoBehaviour {

	public int numberOfPlayers = 3;

	public Material baseTeamMaterial;
	public Material baseContrailMaterial;
	public Material[] teamMaterials {
		get;
		private set;
	}
	public Texture2D[] teamPalettes;

	public GameObject[] impactEffectPrefabs;

	private static TeamSettings singleton;

	void Awake() {
		singleton = this;
		this.teamMaterials = this.generateTeamMaterials();
	}

	/// <summary>
	/// Null until a TeamSettings has run Awake; a later instance replaces the earlier one.
	/// </summary>
	public static TeamSettings Instance {
		get {
			return singleton;
		}
	}
	
	private Material[] generateTeamMaterials() {
		Material[] mats = new Material[this.teamPalettes.Length];
		for (int i=0; i<mats.Length; i++) {
			mats[i] = new Material(this.baseTeamMaterial);
			mats[i].mainTexture = this.teamPalettes[i];
		}
		return mats;
	}

	public void SetTeamMaterial(GameObject obj, int team) {
		SetSkin (obj, this.teamMaterials[team]);
	}

	/// <summary>
	/// Sets the object's renderer and its parent's renderer outright, but child MeshRenderers only
	/// when their material name contains palette, so other materials stay as they are.
	/// </summary>
	public void SetSkin(GameObject obj, Material mat) {
		if (obj.renderer != null) {
			obj.renderer.sharedMaterial = mat;
		}
		if (obj.transform.parent != null && obj.transform.parent.renderer != null) {
			obj.transform.parent.renderer.sharedMaterial = mat;
		}
		foreach(MeshRenderer mr in obj.GetComponentsInChildren<MeshRenderer>()) {
			if (mr.sharedMaterial.name.Contains("palette")) {
				mr.sharedMaterial = mat;
			}
		}
	}

	public void UpdateTeamMaterials(int team,Material newMaterial) {
		this.teamMaterials[team] = newMaterial;
		Destroyable[] destroyables = FindObjectsOfType<Destroyable>();
		foreach(Destroyable d in destroyables) {
			if (d.team == team) {
				this.SetTeamMaterial(d.gameObject, team);
			}
		}
	}
}
