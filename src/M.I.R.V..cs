/*
 * Splits a fired projectile into submunitions once delay seconds of fixed time have passed. Start
 * gives the attached Weapon the Bullet's owner and zeroes its rate. The first fixed step after the
 * delay fires until the clip is empty, gives every shot this projectile's velocity, spawns the
 * effect and removes the projectile.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Weapon))]
public class MIRVSpawner : MonoBehaviour {
	public float delay = 1f;
	public GameObject bulletPrefab;
	public GameObject effectPrefab;
	public bool roundRobinTargets;

	float launchTime;

	Weapon weapon;
	Bullet bullet;

	// Use this for initialization
	void Start () {
		launchTime = Time.fixedTime;
		weapon = GetComponent<Weapon>();
		bullet = GetComponent<Bullet>();
		weapon.owner = bullet.owner.transform;
		weapon.rate = 0f;
	}

	void FixedUpdate () {
		if (Time.fixedTime - launchTime >= delay) {
			OnActivate();
		}
	}

	void OnActivate() {
		List<Destroyable> targets = new List<Destroyable>();
		if (roundRobinTargets) {
			GuidedMissile guidedMissile = weapon.bulletPrefab.GetComponent<GuidedMissile>();
			targets = GuidedMissile.GetPossibleTargets(weapon.owner.GetComponent<Destroyable>(), weapon.bulletPrefab.GetComponent<Bullet>());
			Debug.Log("Round robin targets : " + targets.Count);
		}

		int tc = 0;
		// Runs until clipSize is no longer positive, so each Fire call must use up clip.
		while (weapon.clipSize > 0) {
			Bullet fire = weapon.Fire();
			fire.rigidbody.velocity = rigidbody.velocity;

			GuidedMissile guidedBullet = fire.GetComponent<GuidedMissile>();
			if (guidedBullet != null) {
				// Guided shots cycle through the targets, e.g. three targets and five shots aim at
				// indices 0,1,2,0,1. Without round robin, each shot copies this missile's own
				// target.
				if (roundRobinTargets && targets.Count > 0) {
					guidedBullet.guidedTarget = targets[tc].transform;
					tc ++;
					if (tc >= targets.Count) { tc = 0; }
				} else {
					guidedBullet.guidedTarget = GetComponent<GuidedMissile>().guidedTarget;
				}
			}
		}
		GameObject boom = Instantiate(effectPrefab, transform.position, transform.rotation) as GameObject;
		// Destroy waits for the end of the frame; switched off, no later fixed step splits again.
		enabled = false;
		Destroy(gameObject);
	}
}
