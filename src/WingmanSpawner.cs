using UnityEngine;
using System.Collections.Generic;

public class WingmanSpawner : MonoBehaviour
{
	// who logically gets to control them?
	public PlayerControls playerControls;

	public GameObject reticlePrefab;

	public EnemyDescription[] descriptions;

	/** Place them 50 units apart. */
	public float spacing = 50;
	
	// what team are they?  usually the player (1)
	public int team = 1;
	
	// Use this for initialization
	void Start () {
		Vector3 position = transform.position;
		List<Fighter> wingmen = new List<Fighter>();
		foreach (EnemyDescription description in descriptions) {
			// The spawned fighters never inherit a parent object from this spawner.
			Fighter wingman = AirbaseSpawner.SpawnFighter(description.prefab, position, transform.rotation, team, null, description.aiPrefab);
			wingmen.Add (wingman);
			// if we are following them, give them an eye 
			if (reticlePrefab != null) {
				GameObject reticle = Instantiate(reticlePrefab, position, transform.rotation) as GameObject;
				reticle.transform.parent = wingman.transform;
			}
			// move the next one down / over
			position.x += spacing;
			position.z -= spacing;
		}
		if (playerControls != null){
			playerControls.wingmen = wingmen.ToArray();
		}
		// The spawner destroys itself after one use, so wingmen spawn only once.
		Destroy(gameObject);
	}
}
