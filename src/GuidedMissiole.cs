using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public enum GuidanceAspect { All, Air, Ground };
public enum GuidanceMethod { None, FireAndForget, SemiActive, Infared }

public class GuidedMissile : MonoBehaviour {

	/// <summary>
	/// Uses the owner's facing with this bullet's range and cone. hostBullet must carry a
	/// GuidedMissile.
	/// </summary>
	public static List<Destroyable> GetPossibleTargets(Destroyable ownerDestroyable, Bullet hostBullet) {
		List<Destroyable> results = new List<Destroyable>();
		GuidedMissile gm = hostBullet.GetComponent<GuidedMissile>();

		float range = hostBullet.range;

		// find all valid targets
		List<Destroyable> otherTeamTargets = Director.Instance.targets.Where(d => d.team != ownerDestroyable.team).ToList();
		
		foreach (Destroyable target in otherTeamTargets) {
			float angleOff = Vector3.Angle (ownerDestroyable.transform.forward, target.transform.position - ownerDestroyable.transform.position);

			// Vector3.Angle returns degrees in 0..180. A target exactly on the cone edge is
			// excluded.
			if (angleOff < gm.targettingCone) {
				float distance = (target.transform.position - ownerDestroyable.transform.position).magnitude;
				
				if (distance <= range) {
					results.Add(target);
				}
			}			
			
		}

		return results;
	}

	public GuidanceMethod guidance = GuidanceMethod.FireAndForget;
	public GuidanceAspect aspect;
	public Transform guidedTarget;

	public float maxTurnSpeed = 1f;
	public float targettingCone = 1f;
	public float lockOnSpeed = 30f;

	float idleKillDelay = 1.5f;

	// for smarter missiles (use lead)
	float leadAmount = 0.7f;

	public float turnWarmupTime = 0.0f;

	// delay before the loss cone starts checking
	float guidanceDelay = 0.2f;

	// slight delay after last position was sampled
	// before the guidance system states another reading
	// this adds to the terrible inaccuracy of the guidance system
	float guidanceLag = 0.2f;

	// NOT SUPPORTED
	public float wander = 0.0f;
	public bool autoLock = false;

	Bullet bullet;
	float turnSpeed = 0.0f;

	Vector3 predictedPosition;

	GameObject guidedOwner;

	// set on launch
	float launchTime;

	// last known position and velocity of target
	float lastGuidanceUpdate = 0f;
	Vector3 guidedPosition;
	Vector3 guidedVelocity;

	// Use this for initialization
	void Start () {
		bullet = GetComponent<Bullet>();
		guidedOwner = bullet.owner;

		// if auto lock is enabled, find first available target
		if (autoLock) {
			// locate the nearest target and lock onto it
			guidedTarget = GetBestTarget();
		}

		// Without a target, the missile begins its idle kill timer at launch.
		if (guidedTarget == null) {
			OnLostTarget();
		} else {
			guidedTarget.BroadcastMessage("OnMissileAlert", this, SendMessageOptions.DontRequireReceiver);
		}

		// Lock-loss checks measure their grace period from this time.
		launchTime = Time.fixedTime;

	}

	Transform GetBestTarget() {
		Destroyable ownerDestroyable = guidedOwner.GetComponent<Destroyable>();

		// find all valid targets
		List<Destroyable> otherTeamTargets = Director.Instance.targets.Where(d => d.team != ownerDestroyable.team).ToList();
		Transform target = null;
		
		float closestDistanceSq = Mathf.Infinity;
		float angleOffResult = 100f;
		
		foreach (Destroyable opponent in otherTeamTargets) {
			float angleOff = Vector3.Angle (transform.forward, opponent.transform.position - transform.position);
			
			// Any distance qualifies here; the nearest target by squared distance wins, and ties
			// keep the first found.
			if (angleOff < targettingCone) {			
				float distance = (opponent.transform.position - transform.position).sqrMagnitude;
				if (distance < closestDistanceSq) {
					closestDistanceSq = distance;					
					target = opponent.transform;
				}
			}						
		}


		return target;
	}


	void FixedUpdate () {

		// set the current speed to max
		turnSpeed = maxTurnSpeed;

		// if we have a target, turn towards it
		if (guidedTarget != null) {
			// update last known position and speed of target
			if (guidedPosition == Vector3.zero || Time.fixedTime - lastGuidanceUpdate > guidanceLag) {
				lastGuidanceUpdate = Time.fixedTime;
				guidedPosition = guidedTarget.position;
				// A target without a rigidbody keeps the previous velocity, which starts as zero.
				if (guidedTarget.rigidbody != null) {
					guidedVelocity = guidedTarget.rigidbody.velocity;
				}
			}

			// make sure we are still in range
			Vector3 delta = guidedTarget.position - transform.position;
			float distance = delta.magnitude;

			if (distance > bullet.range) {
				OnLostTarget();
				return;
			}

			// start checking for failed locks
			bool checkSolidLock = (Time.fixedTime - launchTime) > guidanceDelay;
			
			if (checkSolidLock) {
				if (guidance == GuidanceMethod.SemiActive) {
					// check if the owner of the missile has the target in his sights
					// if owner turns (optionally off target) then stop guiding
					float angleOffTarget = Vector3.Angle(guidedOwner.transform.forward, delta);
					if (angleOffTarget > targettingCone) {
						Debug.Log ("semi-active homing: owner lost target!");
						OnLostTarget();
						return;
					}					
				} else if (guidance == GuidanceMethod.Infared) {
					// An angle over 90° between the missile's forward and the target's forward
					// means the missile is no longer behind it.
					float aspectAngle = Vector3.Angle (transform.forward, guidedTarget.forward);
					// check if the missile has a rear aspect on the target
					if (aspectAngle > 90f) {
						Debug.Log ("infared homing: no longer behind enemy!");
						OnLostTarget ();
						return;
					}
				}
			}

			// calculate predicted location (to lead target)
			predictedPosition = Weapon.GetPredictedPosition(guidedPosition, guidedVelocity, distance, bullet.speed, leadAmount);
			
			Vector3 myDelta = predictedPosition - transform.position;

			Quaternion targetDirection = Quaternion.LookRotation(myDelta);

			// turn towards target at set rate
			float step = Mathf.Min (turnSpeed * Time.fixedDeltaTime, 1.0f);
			transform.rotation = Quaternion.Slerp(transform.rotation, targetDirection, step);

			// verify that we are still locked onto the target
			if (checkSolidLock && !CanLockOn(predictedPosition)) {
				OnLostTarget();
			}

		} else {
			// reset the predicted position (for debugging)
			predictedPosition = transform.position;
		}

	}

	void OnDrawGizmos() {
		Gizmos.DrawWireSphere(predictedPosition, 1f);
	}

	/// <summary>
	/// Each call schedules the bullet's OnKill after idleKillDelay.
	/// </summary>
	void OnLostTarget() {
		if (guidedTarget != null) {
			Debug.Log(gameObject.name+ " lost target! : "+ guidedTarget.name);
			guidedTarget.BroadcastMessage("OnMissileAlertEnded", this, SendMessageOptions.DontRequireReceiver);

			guidedTarget = null;
		}

		bullet.Invoke("OnKill", idleKillDelay);
	}

	// called when we are destroyed (or we time-out or miss)
	void OnKill() {
		if (guidedTarget != null) {
			guidedTarget.BroadcastMessage("OnMissileAlertEnded", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// newTarget must not be null, or the broadcast below throws.
	/// </summary>
	void OnSwitchTarget(Transform newTarget) {
		if (guidedTarget != null) {
			guidedTarget.BroadcastMessage("OnMissileAlertEnded", this, SendMessageOptions.DontRequireReceiver);
		}

		guidedTarget = newTarget;
		guidedTarget.BroadcastMessage("OnMissileAlert", this, SendMessageOptions.DontRequireReceiver);

	}

	public bool CanLockOn(Vector3 targetPos) {
		float angleOff = Vector3.Angle (transform.forward, targetPos - transform.position);

		return (angleOff < targettingCone);		
	}

	// static accessors
	public static bool CanGuide(WeaponDescription weapon, Transform guidedTarget, Transform owner, Transform missile) {
		// verify aspect (if aircraft is targetted by air weapon - or vice-versa)
		if (weapon.guidanceAspect == GuidanceAspect.Air || weapon.guidanceAspect == GuidanceAspect.Ground ) {
			bool isAirTarget = Airfoil.IsAirTarget(guidedTarget.gameObject);
			if ((isAirTarget && weapon.guidanceAspect == GuidanceAspect.Ground) ||
			    (!isAirTarget && weapon.guidanceAspect == GuidanceAspect.Air)) {
				return false;
			}
			
		}
		
		// test for semi-active and IR guidance methods
		if (weapon.guidanceMethod == GuidanceMethod.None) {
			return false;
		} else if (weapon.guidanceMethod == GuidanceMethod.SemiActive) {
			// The angle is taken from the owner's forward to the line from the missile, not from
			// the owner.
			float angleOff = Vector3.Angle (owner.transform.forward, guidedTarget.position - missile.position);
			if (angleOff > weapon.targetCone) {
				return false;			
			}
		} else if (weapon.guidanceMethod == GuidanceMethod.Infared) {
			float aspectAngle = Vector3.Angle (missile.forward, guidedTarget.forward);
			// check if the missile has a rear aspect on the target
			if (aspectAngle > 90f) {
				return false;
			}
		}
		
		return true;
		
	}

}
