/*
 * Moves a projectile with physics, deals damage on contact and ends it with an optional explosion.
 * Start builds one DamageEvent that is reused for every hit. It then launches the rigidbody,
 * either as a falling bomb or through Ignition (at once or after ignitionDelay), and schedules
 * OnKill from range and speed. Trigger contacts send OnDamage and, unless penetrating, OnKill;
 * solid collisions always send both. OnKill spawns boomPrefab, detaches the trail and destroys the
 * bullet.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour {
	public GameObject owner = null;
	public GameObject boomPrefab = null;
	public int team = 0;

	public int damage = 100;
	public float speed = 100.0f;
	public float drift = 0.0f;
	public float range = 1000.0f;
	public float ignitionDelay = 0;
	public float accelerationDelay = 0;

	public bool continuousForce = false;
	public bool penetrates = false;
	public bool aoe = false;
	public bool multiplyDriftByRecentMotion = false;
	public bool onlyBoomOnHit = false;

	public Vector3 manualVelocity = Vector3.zero;

	bool hasSplit = false;
	bool hasHit = false;
	DestroyTimer destroyer;
	float travelled = 0;
	Vector3 oldPosition = Vector3.zero;
	float actualSpeed;
	float speedRangeRatio = .02f; // ratio of range to speed

	bool engineActive = false;
	float accelerationTime = 0;
	float maxVelocity = 0;
	DamageEvent damageEvent;
	List<GameObject> alreadyHit;
	bool hasAoEBoom = false;

	Transform trailRoot;

	public bool isBomb {
		get {
			// True only for a zero speed with gravity on; Start then gives the body a sideways
			// toss instead of igniting it.
			return actualSpeed == 0.0f && this.rigidbody.useGravity;
		}
	}

	void Start() {
		actualSpeed = speed;
		if (multiplyDriftByRecentMotion) {
			drift *= owner.GetComponent<Airfoil>().recentMotion;
		}
		
		TrailRenderer tr = GetComponentInChildren<TrailRenderer>();
		if (tr != null) {
			trailRoot = tr.transform;
		}
		
		if (rigidbody != null) {
			// if speed is zero and gravity is enabled, then we're a bomb
			// send us flying random
			if (isBomb) {
				// Random horizontal push in the owner's frame: y is zeroed after the rotation, so
				// a dropped bomb spreads only sideways, by up to drift.
				Vector3 impulse = Random.insideUnitSphere * drift;
				impulse = owner.transform.TransformDirection(impulse);
				impulse.y = 0;
				rigidbody.AddForce(impulse);
			} else {
				if (ignitionDelay <= 0) {
					Ignition();
				} else {
					// Before ignition the round is pushed along its local down and randomly
					// sideways; the push shrinks as the delay grows, e.g. a 0.5 s delay gives 250
					// / 0.5 = 500.
					float forceScale = 250.0f * (1.0f / ignitionDelay);
					rigidbody.AddForce(-transform.up * forceScale);
					rigidbody.AddForce(transform.right * forceScale * (Random.value - .5f));
					if (trailRoot != null) {
						trailRoot.gameObject.SetActive(false);
					}
					Invoke("Ignition", ignitionDelay);
				}
			}
		}
		destroyer = GetComponent<DestroyTimer>();
		oldPosition = transform.position;
		if (range > 0) {
			// Lifetime in seconds is range over speed times speedRangeRatio, e.g. range 1000 and
			// speed 100 give 1000 / (100 × 0.02) = 500 s before OnKill.
			float duration = range / (Mathf.Abs(speed) * speedRangeRatio);
			Invoke("OnKill", duration);
		}

		damageEvent = new DamageEvent();
		damageEvent.damage = damage;
		damageEvent.owner = owner;
		damageEvent.team = team;
		damageEvent.bullet = this.gameObject;

		// Only penetrating or area bullets get a hit list; OnTriggerEnter adds to it only for area
		// bullets.
		if (alreadyHit == null && (penetrates || aoe)) {
			alreadyHit = new List<GameObject>();
		}

		// An area bullet spawns its explosion at once and lives only as long as that explosion's
		// particle system lasts.
		if (aoe) {
			GameObject go = Instantiate(boomPrefab, transform.position, transform.rotation) as GameObject;
			Destroy(gameObject, go.particleSystem.duration);
		}

		// if boom is prefab is a bullet, then we hand the damage AoE ourselves
		// to avoid hitting the same object twice due to multiple colliders
		if (boomPrefab != null && boomPrefab.GetComponent<Bullet>() != null) {
			hasAoEBoom = true;
		}
	}

	void Ignition() {
		if (trailRoot != null) {
			trailRoot.gameObject.SetActive(true);
		}
		// Starts the ramp-up countdown that FixedUpdate reads; with no acceleration delay the
		// whole forward force is applied here instead.
		accelerationTime = accelerationDelay;
	if (accelerationDelay <= 0) {
		rigidbody.AddForce(transform.forward * actualSpeed);
	}
		rigidbody.AddForce(Random.insideUnitSphere * drift);

		engineActive = true;

		if (audio != null && !audio.isPlaying) {
			audio.Play();
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.isTrigger)
			return;

		hasHit = true;

		// When the explosion prefab is itself a Bullet, direct hits deal no damage and leave it
		// all to the spawned explosion.
		if (!hasAoEBoom) {
			other.gameObject.SendMessage("OnDamage", damageEvent, SendMessageOptions.DontRequireReceiver);
		}
		// SendMessage reaches every component on this object that has an OnKill method, not only
		// this one.
		if (!penetrates) {
			gameObject.SendMessage("OnKill");
		}
		if (aoe) {
			alreadyHit.Add(other.gameObject);
		}
	}

	void OnCollisionEnter(Collision collision) {
		if (collision.collider.isTrigger)
			return;

		hasHit = true;

		if (!hasAoEBoom) {
			collision.gameObject.SendMessage("OnDamage", damageEvent, SendMessageOptions.DontRequireReceiver);
		}
		// Solid collisions end the bullet even when it penetrates; only trigger contacts can be
		// passed through.
		gameObject.SendMessage("OnKill");
	}

	void Boom() {
		if (boomPrefab != null) {
			GameObject go = Instantiate(boomPrefab, transform.position, transform.rotation) as GameObject;
			// These values are copied before the new Bullet's Start runs, so its DamageEvent
			// carries this shooter's owner, team and damage.
			Bullet b = go.GetComponent<Bullet>();
			if (b != null) {
				b.owner = owner;
				b.team = team;
				b.damage = damage;
			}
		}
	}

	void OnKill() {
		SendMessage("OnLostTarget", SendMessageOptions.DontRequireReceiver);

		// With onlyBoomOnHit set, a bullet that runs out its lifetime without touching anything
		// vanishes without exploding.
		if (!onlyBoomOnHit || hasHit) {
			Boom();
		}

		// Trail objects are unparented and kept for 3 s, so the streak fades instead of
		// disappearing with the bullet.
		foreach (Transform child in transform) {
			if (child.GetComponent<TrailRenderer>() != null) {
				child.parent = null;
				Destroy(child.gameObject, 3.0f);
			}
		}
		Destroy(gameObject);
	}

	void FixedUpdate() {
		if (continuousForce && engineActive) {
			float velocity = rigidbody.velocity.magnitude;

			if (accelerationDelay > 0 && accelerationTime > 0) {
				accelerationTime -= Time.fixedDeltaTime;
				// During the ramp the forward force is actualSpeed spread over accelerationDelay,
				// e.g. 100 / 2 = 50 per second, while accelerationTime counts down.
				float actualForce = actualSpeed / accelerationDelay;
				rigidbody.AddForce(transform.forward * actualForce * Time.fixedDeltaTime);
			}

			// Velocity is rebuilt each step along the current forward axis at the measured speed
			// plus random jitter, so turning the transform steers the bullet.
			rigidbody.velocity = transform.forward * velocity + Random.insideUnitSphere * drift;
		}
	}
}
