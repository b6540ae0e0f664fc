using UnityEngine;

/// <summary>
/// Swings a lock-on vector toward the fighter's target and reports lock start, lock complete and
/// lock loss.
/// </summary>
public class LockOn : MonoBehaviour {

	public Transform guidedTarget;

	public Vector3 lockonVector { get; private set; }
	public bool isLockingOn { get; private set; }
	public bool isLockedOn { get; private set; }

	Fighter fighter;

	/// <summary>
	/// Degrees between the lock vector and the target direction at which the lock completes.
	/// </summary>
	const float minLockOnAngle = 0.5f;

	void Awake() {
		fighter = GetComponent<Fighter>();
	}

	/// <summary>
	/// Tells the target its lock-on warning is over when this component goes away.
	/// </summary>
	void OnDestroy() {
		if (fighter.guidedTarget != null) {
			fighter.guidedTarget.gameObject.BroadcastMessage("OnLockOnAlertEnded", fighter, SendMessageOptions.DontRequireReceiver);
		}
	}

	void FixedUpdate () {
		TryLockOn(fighter.currentWeaponInfo, fighter.guidedTarget);
	}

	/// <summary>
	/// Sets the lock vector back to forward, so the next lock starts from where the aircraft
	/// points.
	/// </summary>
	public void Reset() {
		isLockedOn = false;
		isLockingOn = false;
		guidedTarget = null;
		lockonVector = transform.forward;
	}

	void TryLockOn(WeaponDescription weaponInfo, Transform target) {
		// if lost track of current target
		if (target == null ||
		    lockonVector == Vector3.zero ||
		    !GuidedMissile.CanGuide(weaponInfo, target, transform, transform)) {
			// A zero lock vector also resets, so the first tick after any zeroing re-seeds it from
			// forward. A lock in progress ends with the same messages as a lost cone or range.
			if (isLockingOn) {
				if (target != null) {
					target.gameObject.BroadcastMessage("OnLockOnAlertEnded", fighter, SendMessageOptions.DontRequireReceiver);
				}
				gameObject.BroadcastMessage("OnLockOnTargetEnded", target, SendMessageOptions.DontRequireReceiver);
			}
			Reset();
			return;
		}

		// if target is within range & cone
		Vector3 toVector  = target.position - transform.position;
		float range = toVector.magnitude;
		if (range <= weaponInfo.range) {
			float angle = Vector3.Angle(transform.forward, toVector);
			if (angle <= weaponInfo.targetCone) {
				// The alert goes out only on the first tick of locking, not every step.
				if (!isLockingOn) {
					target.gameObject.BroadcastMessage("OnLockOnAlert", fighter, SendMessageOptions.DontRequireReceiver);
				}
				isLockingOn = true;
				// Turn rate in degrees per second is converted to radians per step; the infinite
				// magnitude delta keeps the length unchanged.
				lockonVector = Vector3.RotateTowards(lockonVector, toVector, Time.fixedDeltaTime * (weaponInfo.lockOnSpeed * Mathf.Deg2Rad), float.PositiveInfinity); // speed * deg2rad = rads per sec
				Debug.DrawLine(transform.position, transform.position+lockonVector, Color.red);

				// if lockon vector is sufficiently similar to target direction, ready to fire
				if (!isLockedOn) { 
					if (Vector3.Angle(lockonVector, toVector) <= minLockOnAngle) {
						isLockedOn = true;
						// Snaps to the exact target direction once within the threshold.
						lockonVector = toVector;
						guidedTarget = target;
						gameObject.BroadcastMessage("OnLockOnTarget", target);
					}
				}
			} else {
				// lost cone; reset
				if (target != null && isLockingOn) {
					target.gameObject.BroadcastMessage("OnLockOnAlertEnded", fighter, SendMessageOptions.DontRequireReceiver);
				}
				// Lock-loss notifications are sent before Reset clears the state that decides
				// whether to send the alert.
				gameObject.BroadcastMessage("OnLockOnTargetEnded", target, SendMessageOptions.DontRequireReceiver);
				Reset();
			}
		} else {
			// lost range; reset
			if (target != null && isLockingOn) {
				target.gameObject.BroadcastMessage("OnLockOnAlertEnded", fighter, SendMessageOptions.DontRequireReceiver);
			}
			gameObject.BroadcastMessage("OnLockOnTargetEnded", target, SendMessageOptions.DontRequireReceiver);
			Reset();
		}
	}
}
