/*
 * Shows damage as smoke: the particle system under graphics starts silent, and each damage event
 * scales its emission by how far health has fallen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CowboyFighter : MonoBehaviour {
	public GameObject damageTrailPrefab;
	public float damageTrailThreshhold = .5f;
	public int maxDamageTrailCount = 3;

	Destroyable destroyable;
	ParticleSystem damageParticles;
	Stack<Transform> damageTrails;
	float maxDamageParticles;

	void Start() {
		damageTrails = new Stack<Transform>();

		destroyable = GetComponent<Destroyable>();
		damageParticles = transform.Find("graphics").GetComponentInChildren<ParticleSystem>();
		if (damageParticles != null) {
			maxDamageParticles = damageParticles.emissionRate;
			damageParticles.emissionRate = 0;
		}

		destroyable.OnDamagedEvent += OnDamaged;
	}

	void OnDamaged(DamageEvent d) {
		float ratio = (float)destroyable.currentHitPoints / (float)destroyable.hitPoints;
		float t = 0;
		if (ratio < damageTrailThreshhold) {
			// Emission is zero above the threshold and rises linearly to full at zero health, e.g.
			// threshold 0.5 and 25% health give t = 1 − 0.25 / 0.5 = 0.5.
			t = 1 - ratio / damageTrailThreshhold;
		}
		if (damageParticles != null) {
			damageParticles.emissionRate = maxDamageParticles * t;
		}
	}
}
