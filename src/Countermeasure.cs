/*
 * On spawn, redirects missiles chasing the firing Fighter toward this decoy.
 */
using UnityEngine;

public class Countermeasure : MonoBehaviour {
	public int missilesDistracted = 1;

	public Fighter owner;

	void Start () {
		Bullet b = GetComponent<Bullet>();
		owner = b.owner.GetComponent<Fighter>();
		
		// Each pass messages whatever sits at index 0 of incomingMissiles at that moment.
		for (int i = 0; i < missilesDistracted; i ++) {
			if (owner.incomingMissiles.Count > 0) {
				Debug.Log("Countermeasures distracted " + owner.incomingMissiles[0].name);
				owner.incomingMissiles[0].SendMessage("OnSwitchTarget", transform);
			}
		}
	}
}
