/*
 * On Start, shakes the main camera once. Strength falls linearly from 1 at the target to 0 at
 * radius, e.g. distance 5 with radius 10 gives 0.5.
 */
using UnityEngine;

public class LocalScreenShake : MonoBehaviour {
	public Transform target;
	public float radius = 10f;

	// Use this for initialization
	void Start () {
		if (target == null) {
			target = Camera.main.transform;
		}
		float dist = (target.position - transform.position).magnitude;
		if (dist <= radius) {
			float magnitude = ((radius-dist)/radius);
			DoShake(magnitude);
		}
	}

	void DoShake(float magnitude) {
		Camera.main.GetComponent<Shake>().DoEffect(magnitude);
	}
}
