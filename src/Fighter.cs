using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fighter behaviour: picks and cycles targets, turns collisions into damage, runs the catapult
/// launch and the landing hand-off.
/// </summary>
public class Fighter : MonoBehaviour {
	public static class Team { public const int Hostile = 2; }
	
	public bool launching;
	public bool isLanding;
	public GameObject damageTrail;
	public GameObject boomPrefab;
	
	public WeaponDescription currentWeaponInfo;
	public WeaponDescription specialInfo;
	public WeaponDescription[] weaponInfos;
	
	// track all missiles incoming
	public List<GameObject> incomingMissiles;
	
	// params
	public float damageShake = 0.5f; 	// from 0-1, how much the ship rotates when damaged
	public float radarRange = 2000f; 	// maximum range
	private float minLockOnAngle = 0.5f;		// from 0-1, how okay the pilot has to be aiming in front of them for lock on
	
	private Airfoil airfoil;
	private Destroyable destroyable;
	private LockOn lockOn;
	private Fighter targeter;

	
	private List<Destroyable> targets;
	private int targetIndex = 0;
	private Transform _guidedTarget;
	public Transform guidedTarget {
		get {
			return _guidedTarget;
		}
		set {
			// Keep the old target so OnLostTarget can name the transform that was dropped.
			var i = _guidedTarget;
			_guidedTarget = value;
			// Only a non-null target refreshes the cached Destroyable; clearing broadcasts
			// OnLostTarget with the previous transform instead.
			if(_guidedTarget != null)
				_guidedTargetDestroyable = _guidedTarget.GetComponent<Destroyable>();
			else
				gameObject.BroadcastMessage("OnLostTarget", i);
		}
	}
	private Destroyable _guidedTargetDestroyable;
	
	void Awake() {
		airfoil = GetComponent<Airfoil>();
		destroyable = GetComponent<Destroyable>();
		lockOn = GetComponent<LockOn>();
		
		targets = new List<Destroyable>();
		incomingMissiles = new List<GameObject>();
	}
	
	// Use this for initialization
	void Start () {
		var discoveryPoints = new Transform[4] {
			transform.Find("primary"), 
			transform.Find("secondary"), 
			transform.Find("weapongroup_3"),
			transform.Find("weapongroup_4"),
		};
		weaponInfos = Weapon.DiscoverAllWeapons(discoveryPoints);
		specialInfo = Weapon.DiscoverWeapon(transform.Find("special"));
		
		// The first non-null slot becomes the current weapon; a weapon array with only null slots
		// leaves currentWeaponInfo unset.
		if(weaponInfos.Length > 0) {
			for(int i = 0; i < weaponInfos.Length; i ++) {
				if(weaponInfos[i] != null) {
					currentWeaponInfo = weaponInfos[i];
					break;
				}
			}
		} else {
			currentWeaponInfo = new WeaponDescription();
		}
		
		// Runs once so LockOn starts enabled or disabled to match the starting weapon's guidance.
		OnSwitchedWeapon(currentWeaponInfo);
		
		if(launching) {
			StartCoroutine(OnLaunchSequence());
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		if(collision.gameObject.CompareTag("Bullet")) {
			// it's just a bullet!
			return;
		}
		
		// only calculate damage if our wings are on
		if(airfoil.enabled) {
			
			// Plane-on-plane hits are skipped here so two fighters don't both apply damage twice.
			if(collision.gameObject.GetComponent<Airfoil>() != null) {
				// airfoils are damaged in its FlightPhysics component.
				return;
			}
			
			float myVelocity = this.rigidbody.velocity.magnitude;
			// -1 makes any moving or resting fighter faster than an object with no rigidbody, so
			// static scenery always takes the hit.
			float otherVelocity = -1f;
			if(collision.rigidbody != null) {
				otherVelocity = collision.rigidbody.velocity.magnitude;
			}
			
			// only if we have more speed, do we hurt the other guy
			if(myVelocity > otherVelocity) {
				// Damage is twice our own hit points and is sent to both sides, so the faster body
				// is also destroyed by the ram.
				var damageEvent = new DamageEvent() {
					damage = destroyable.hitPoints * 2,
					owner = gameObject,
					bullet = gameObject,
					team = destroyable.team,
				};
				collision.gameObject.BroadcastMessage("OnDamage", damageEvent);
				gameObject.BroadcastMessage("OnDamage", damageEvent);
			}
		}
	}
	
	void OnDamage(DamageEvent d) {
		// Random roll of up to ±damageShake/2 degrees, e.g. 0.5 gives at most ±0.25.
		transform.Rotate(0f, 0f, (Random.value - 0.5f) * damageShake, Space.Self);
	}
	
	void OnKill() {
		Debug.Log("Bandit down! : " + gameObject.name);
		Camera.main.SendMessage("DoEffect", 0.5f);
		
		Instantiate(boomPrefab, transform.position, transform.rotation);
		
		var corpse = gameObject.AddComponent<AirfoilCorpse>();
		corpse.boomPrefab = boomPrefab;
		corpse.damagePrefab = damageTrail;
		
		// Tells whoever locked onto us to drop the lock before this component is destroyed.
		if(targeter != null) {
			// turn off the lockon system
			targeter.gameObject.SendMessage("OnLostTarget", transform);
		}
		
		var aiflyer = GetComponentInChildren<AIFlyer>();
		if(aiflyer != null) {
			Destroy(aiflyer.gameObject);
		}
		
		// clean up components
		var seeker = GetComponent<LockOn>();
		if(seeker != null) {
			Destroy(seeker);
		}
		
		// Removing this component last keeps the fields used above valid until the end of the
		// method.
		Destroy(this);
	}
	
	void OnTargetted(Fighter newTargeter) {
		targeter = newTargeter;
	}
	
	void OnLostTarget(Transform lostTarget) {
		if(guidedTarget == lostTarget) {
			guidedTarget = null;
		}
	}
	
	void OnSwitchedWeapon(WeaponDescription newWeaponInfo) {
		if(newWeaponInfo != null) {
			lockOn.enabled = !(newWeaponInfo.guidanceMethod == GuidanceMethod.None);
		}
	}
	
	void OnBeginLanding() {
		airfoil.enabled = false;
		isLanding = true;
		
		if(gameObject.CompareTag("Player")) {
			
			// turn off flight controls
			var controller = GetComponentInChildren<FlightController>();
			if(controller != null) {
				controller.enabled = false;
			}
			
			// switch to flyby
			Camera.main.transform.parent.BroadcastMessage("SwitchCameraMode", EFlightCameraMode.FlyBy);
			
			// stop the music
			Director.Instance.SendMessage("OnFadeOutMusic");
			
			// notify the director that we're landing.
			Director.Instance.SendMessage("OnPlayerIsLanding");
		}
	}
	
	/// <summary>
	/// Launch timing: 3 s held on the catapult, then 2 s of free flight before AI or player
	/// controls return.
	/// </summary>
	IEnumerator OnLaunchSequence() {
		OnBeginLaunch();

		yield return new WaitForSeconds(3f);
		
		OnDoLaunch();
		
		yield return new WaitForSeconds(2f);
		
		OnEndLaunch();
	}
	
	void OnBeginLaunch() {
		airfoil.enabled = false;
		rigidbody.useGravity = false;
		
		airfoil.afterburnerTrail.gameObject.SetActive(false);
		
		var aiflyer = GetComponentInChildren<AIFlyer>();
		if(aiflyer != null) {
			aiflyer.enabled = false;
		}
		
		var controller = GetComponentInChildren<FlightController>();
		if(controller != null) {
			controller.enabled = false;
			// Only the player's fighter has a FlightController, so only it switches the shared
			// camera.
			Camera.main.transform.parent.SendMessage("SwitchCameraMode", EFlightCameraMode.FlyBy);
		}
	}
	
	void OnDoLaunch() {
		// disconnect any parents, and turn on the airplane mover
		transform.parent = null;
		airfoil.enabled = true;
		airfoil.throttle = 1.5f;
		
		// turn on physics, and apply catapult forces
		rigidbody.useGravity = true;
		// One frame of catapult force along the nose; gravity is switched on in the same step so
		// the plane doesn't hang.
		rigidbody.AddForce(transform.forward * 20000f);
		
		if(this == Director.Instance.player) {
			Director.Instance.SendMessage("OnBeginMusic");
		}
	}
	
	void OnEndLaunch() {
		var enemyAI = GetComponentInChildren<AIFlyer>();
		if(enemyAI != null) {
			enemyAI.enabled = true;
		}
		
		var controller = GetComponentInChildren<FlightController>();
		if(controller != null) {
			controller.enabled = true;
			Camera.main.transform.parent.SendMessage("SwitchCameraMode", EFlightCameraMode.Chase);
		}
	}
	
	/// <summary>
	/// When the detected list size matches the cached list, this call cycles to the next cached
	/// target instead of rebuilding.
	/// </summary>
	public Transform GetBestTarget(bool groundOnly) {
		float sqrRange = Mathf.Pow(radarRange, 2);
		
		float dist = float.PositiveInfinity;
		Transform f = null;
		var aspect = GuidanceAspect.Air;
		
		if(groundOnly) {
			aspect = GuidanceAspect.Ground;
		}
		
		// get the list of targets that are in our range
		var detected = GetDetected(aspect, radarRange);
		// A changed count rebuilds the list and returns the closest valid target; the current
		// guided target is excluded.
		if(targets != null && detected != null && detected.Count != targets.Count) {
			targets.Clear();
			targetIndex = 0;
			foreach(var target in detected) {
				// check for valid targets
				if(guidedTarget != target.transform 
				&& target.currentHitPoints > 0
				&& destroyable.team != target.team) {
				if( ((!groundOnly) && (Airfoil.IsAirTarget(target.gameObject)))
					||
					( groundOnly && (!Airfoil.IsAirTarget(target.gameObject)))) {
				
					// calculate the new distance
					var mag = (target.transform.position - this.transform.position).sqrMagnitude;
				
					// if it's out of detection range, skip it
					if(mag > sqrRange) continue;
				
					// update closest distance
					if(mag < dist) {
						dist = mag;
						f = target.transform;
					}
				
					targets.Add(target);
					}
				}
			}
		} else {
			// increment the target index and loop around
			targetIndex ++;
			// Wraps the index; an empty list returns null.
			if(targets == null || targetIndex >= targets.Count) {
				// loop around
				targetIndex = 0;
			}
			if(targets != null && targets.Count > 0) {
				f = targets[targetIndex].transform;
			}
		}
		
		// return our lovely target
		return f;
	}
	
	/// <summary>
	/// The parameter targets shadows the field; targets in previousTargets are skipped.
	/// </summary>
	public Transform GetLookTarget(Vector3 lookVec, List<Destroyable> targets, List<Destroyable> previousTargets) {
		
		float sqrRange = Mathf.Pow(radarRange, 2);
		
		float lockDist = Mathf.Pow(200f, 2);
        float minAngle = 60f;        // angle required for gunsite
        float angle = float.PositiveInfinity;
        float mag = float.PositiveInfinity;
        Transform f = null;
        Transform closest = null;
		
		// get the best target
        int foundTargetOfLastIndex = 0;
        foreach(var target in targets) {
			if(guidedTarget != target.transform 
				&& !previousTargets.Contains(target)
				&& target.currentHitPoints > 0
				&& destroyable.team != target.team) {
				
				// calculate our angle
				var diff = target.transform.position - this.transform.position;
				var thisAngle = Vector3.Angle(lookVec, 
				                diff
				                );
                    
                    var thisMag = diff.sqrMagnitude;
                    if(thisMag < mag) {
                        mag = thisMag;
                        closest = target.transform;
                    }

                    // Prefers the target nearest the look direction within 60 degrees, otherwise
                    // falls back to the closest valid one.
                    if(thisAngle < minAngle && thisAngle < angle) {
                        angle = thisAngle;
                        f = target.transform;
                    }
                }
            }
        if(closest != null && f == null) {
            // grab the closest
			f = closest;
		}
		
		return f;
	}
	
	public List<Destroyable> GetDetected(GuidanceAspect aspect, float maxRange) {
		// params
		maxRange = Mathf.Pow(maxRange, 2);

		float dist = float.PositiveInfinity;
		Transform f = null;
		var candidates = Director.Instance.targets;
		// A new list on every call: the targets field and its index stay GetBestTarget's own, and
		// dead or out-of-range candidates drop out at once.
		var detected = new List<Destroyable>();
		if(candidates != null) {
			foreach(var target in candidates) {
				// check for valid targets
				if(target.currentHitPoints > 0
				&& destroyable.team != target.team) {
					bool isAir = Airfoil.IsAirTarget(target.gameObject);
					if(		(isAir && (aspect == GuidanceAspect.All || aspect == GuidanceAspect.Air))
						||
						(!isAir && (aspect == GuidanceAspect.All || aspect == GuidanceAspect.Ground))) {
				
						// calculate the new distance
						var mag = (target.transform.position - this.transform.position).sqrMagnitude;
				
						// if it's out of detection range, skip it
						if(mag > maxRange) continue;

						// update closest distance
						if(mag < dist) {
							dist = mag;
							f = target.transform;
						}
				
						detected.Add(target);
					}
				}
			}
		}

		return detected;
	}

	public void SetTeam(int newTeam) {
		var destroyable = GetComponent<Destroyable>();
		destroyable.team = newTeam;
	}

	/// <summary>
	/// Contains check keeps a missile that alerts repeatedly from being listed twice.
	/// </summary>
	void OnMissileAlert(GuidedMissile incoming) {
		
		// add incoming missiles to our list for deciding
		// when to automatically do manual stab
		if(!incomingMissiles.Contains(incoming.gameObject))
			incomingMissiles.Add(incoming.gameObject);
	}
	
	void OnMissileAlertEnded(GuidedMissile incoming) {
		// remove from the list
		incomingMissiles.Remove(incoming.gameObject);
	}
}
