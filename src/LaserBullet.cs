/*
 * Turns a Bullet into a beam that lasts duration seconds and is drawn by a child LineRenderer
 * parented to the bullet's owner. Start draws the beam out to full range, then sphere-casts once
 * if oneHit is set; otherwise it sphere-casts on every fixed step. A hit forwards OnTriggerEnter
 * to the Bullet and shortens the beam to the hit. With fadeOut set, alpha falls linearly from 1 to
 * 0 over the lifetime.
 */
using UnityEngine;

[RequireComponent(typeof(Bullet))]
public class LaserBullet : MonoBehaviour {
	public float duration = 1f;
	public float beamRadius = 0.5f;

	public bool oneHit = false;
	public bool fadeOut = false;
	public Color beamColor;

	LineRenderer beamLine;
	Bullet bullet;
	float fireTime;
	float totalDamage;

	// Use this for initialization
	void Start () {
		bullet = GetComponent<Bullet>();
		beamLine = this.GetComponentInChildren<LineRenderer>();

		transform.parent = bullet.owner.transform;

		totalDamage = bullet.damage;
		Vector3 endPoint = Vector3.forward * bullet.range;
		beamLine.SetPosition(0, Vector3.zero);
		beamLine.SetPosition(1, endPoint);

		beamLine.SetColors(beamColor, beamColor);

		if (oneHit) {
			HitScan();
		}

		fireTime = Time.time;
		Destroy(gameObject, duration);
	}

	// Update is called once per frame
	void Update () {
		if (fadeOut) {
			float t = (Time.time - fireTime)/duration;
			float alpha = 1f - t;
			Color c = beamColor;
			c.a = alpha;
			beamLine.SetColors(c, c);
		}
	}

	void FixedUpdate() {
		if (!oneHit) {
			HitScan();
		}
	}

	void HitScan() {
		Ray hitRay = new Ray(transform.position, transform.forward);
		RaycastHit hit;
		bool didHit;
		// The mask leaves out only the Bullets layer, so the cast passes through other
		// projectiles.
		didHit = Physics.SphereCast(hitRay, beamRadius, out hit, bullet.range, ~(1 << LayerMask.NameToLayer("Bullets")));
		if (didHit) {
			bullet.SendMessage("OnTriggerEnter", hit.collider);
  			// The end point is local forward times the hit distance, e.g. a hit 12 units away ends
  			// the beam at (0,0,12).
  			Vector3 endPoint = Vector3.forward * hit.distance;
			beamLine.SetPosition(1, endPoint);
		}
	}
}
