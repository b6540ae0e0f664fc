/*
 * Drives a ground vehicle's rigidbody from control calls. Thrust nudges a clamped throttle.
 * FixedUpdate turns the throttle into forward force, lets it decay toward zero when no Thrust call
 * came since the last physics step, and switches between the walk and idle animations. Yaw turns
 * the whole body, while Pitch and Roll turn only the turret within angle limits.
 */
using UnityEngine;

public class GroundVehicle : MonoBehaviour {
	public Transform turretRoot;
	public Transform animationRoot;
	public AudioSource engineAudio;
	
	public float maxThrust = 10000f;
	public float throttleChangeSpeed = 0.5f;

	public float baseDrag = 2f;

	public Vector3 yprSpeed = Vector3.one;
	public float maxPitch = 45f;
	public float maxTwist = 90f;

	float yprBonus = 1.0f;

	float reverseThrottleMax = -0.5f;
	float _throttle;
	public float throttle {
		set { 
			// Throttle runs from -0.5 (reverse) to 1, so the engine pitch spans 0.75 to 1.5; full
			// throttle gives 1.5.
			_throttle = Mathf.Clamp(value, reverseThrottleMax, 1.0f);
			if (engineAudio != null) {
				engineAudio.pitch = 1 + (_throttle * 0.5f);
			}
		}
		get { return _throttle; }
	}

	float throttleDiff;
	bool thrusting;

	float thrustToAnimationSpeedRatio = 0.00028571428f;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {
		// throttleDiff is cleared at the end of every physics step, so the decay runs only when
		// Thrust was not called since then; values under 0.01 snap to zero so the walk animation
		// can stop.
		if (throttleDiff == 0f) {
			throttle = Mathf.Lerp(throttle, 0f, Time.fixedDeltaTime * throttleChangeSpeed * 2f);
			if (Mathf.Abs(throttle) < 0.01f) { 
				throttle = 0f; 
			}
		}

		// throttle forward thrust
		float thrust = maxThrust * throttle;
		rigidbody.AddForce(transform.forward * thrust * Time.fixedDeltaTime);

		// play/stop animations
		if (animationRoot != null) {
			if (!animationRoot.animation.isPlaying && throttle != 0) {
				animationRoot.animation.Play();
			}
			
			if (animationRoot.animation.isPlaying) {
				// stop animations if throttle at zero
				if (throttle == 0) {				
					animationRoot.animation.Stop();
					animationRoot.animation.Blend("mech_idle");
				} else {
					float speed = thrustToAnimationSpeedRatio * throttle * (maxThrust / rigidbody.drag);
					animationRoot.animation["mech_lobo_walk"].speed = speed;
				}
			}
		}

		throttleDiff = 0f;
		thrusting = false;
	}

	public void Yaw(float amount) {
		transform.Rotate(0, amount * Time.deltaTime * yprSpeed.y * yprBonus, 0);
	}

	public void Pitch(float amount) {		
		float delta = amount * Time.deltaTime * yprSpeed.x;
		float pitch = turretRoot.localRotation.eulerAngles.x;
		// eulerAngles reports 0 to 360, so readings above 200 are shifted negative (350 becomes
		// -10) and the ±maxPitch check works in both directions.
		if (pitch > 200f) {
			pitch -= 360f;
		}
		pitch += delta;
		if (Mathf.Abs(pitch) <= maxPitch) {
			turretRoot.Rotate(delta, 0, 0, Space.Self);	
		}
	}

	public void Roll(float amount) {
		float delta = amount * Time.deltaTime * yprSpeed.z;
		float roll = turretRoot.localRotation.eulerAngles.y;
		if (roll > 200f) {
			roll -= 360f;
		}
		roll += delta;
		if (Mathf.Abs(roll) <= maxTwist) {
			turretRoot.Rotate(0, amount * Time.deltaTime * yprSpeed.z, 0, Space.World);	
		}
	}

	public void Thrust(float amount) {
		throttleDiff = amount * throttleChangeSpeed * Time.deltaTime;
		throttle += throttleDiff;
		thrusting = true;
	}
	
}
