using UnityEngine;
using InControl;

public class FlightCamera : MonoBehaviour {

	// drag in the pilot to the inspector
	public bool mouseControls;
	public Transform pilot;
	public Transform target;	// optional for chase cam
	public EFlightCameraMode mode = EFlightCameraMode.Chase;
	
	public Vector3 offset;
	
	public Transform[] guiRoots;
	public ParticleSystem goFastParticles;
	public ParticleSystem goFastReverseParticles;
	
	private Camera cam;
	private Transform lookTarget;
	private Airfoil pilotAirfoil;
	private Fighter fighter;
	private Vector3 originalOffset;
	private float originalFov;
	private FlightController controls;

	#region Parameters
	public float rotateSpeed = 10f;
	public float rotateGravity = 0.1f;		// higher the less it passively recenters
	public float rotateStayZone = 0.5f;		// the % value at which the camera will stay where it is
	public float chaseRotateSpeed = 2f;		// how quick will the chase cam follow the position of the pilot?
	public float throttleSpring = 0.5f;
	public float fovSpring = 20f;
	// pilot * size * forward(2f))
	public Vector3 baseOffset = new Vector3(0f, 0.5f, -2f);
	public Vector3 bombingOffset = new Vector3(0f, -0.25f, -2.2f);
	public float bombingTilt = 20f;
	public float flyByDistance = 100f;
	#endregion
	
	#region Memory
	// shorter names! less characters!
	Vector3 rotateDelta = Vector3.zero;
	Vector2 oldMousePos = Vector2.zero;
	Vector2 oldRightStick = Vector2.zero;
	#endregion
	
	public void SetPuppet(Transform newPuppet) {
		pilot = newPuppet;
		if(pilot == null) {
			enabled = false;
		} else {
			enabled = true;
			pilotAirfoil = pilot.GetComponent<Airfoil>();
			fighter = pilot.GetComponent<Fighter>();
			controls = pilot.GetComponentInChildren<FlightController>();
			// Offset scales with the plane's length, so bigger planes get a farther camera.
			offset = baseOffset * pilot.collider.bounds.size.z;
			originalOffset = offset;
		}
	}
	
	// Use this for initialization
	void Start () {
		// instantiate our fake camera rig
		var newLookTarget = new GameObject();
		newLookTarget.name = "CameraLookTarget";
		lookTarget = newLookTarget.transform;
		
		// check for controllers
		if(Input.GetJoystickNames().Length == 0) {
			mouseControls = true;
		}
		
		cam = GetComponentInChildren<Camera>();
		SetPuppet(pilot);
		originalOffset = offset;
		originalFov = cam.fieldOfView;
	}
	
	void ToggleBombCamera() {
		// this is a low-priority thing. Update builds offset from originalOffset each frame.
		if(fighter.currentWeaponInfo.isBomb) {
			originalOffset = bombingOffset * pilot.collider.bounds.size.z;
			transform.GetChild(0).localRotation = Quaternion.Euler(bombingTilt, 0f, 0f);
		} else {
			originalOffset = baseOffset * pilot.collider.bounds.size.z;
			transform.GetChild(0).localRotation = Quaternion.identity;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(pilot == null) return;
		
		// pull the analog stick of the player
		var rightStick = ControlInput.GetRawStick(controls.input, EStick.Right);
		
		// update the chase camera offset
		
		// calculate an offset between normal airspeed, and decrease it by some percent
		float airspeedScalar = (pilotAirfoil.throttle - 1f) * throttleSpring;
		// Throttle 1 gives scalar 1; throttle 1.5 with spring 0.5 gives 1.25, pulling the camera
		// back 25%.
		airspeedScalar++; // one for the original value.
		offset = new Vector3(originalOffset.x, originalOffset.y, originalOffset.z * airspeedScalar);
		
		// update the FOV, unless we're going in reverse
		if(pilotAirfoil.throttle > 0f) {
			cam.fieldOfView = originalFov + (pilotAirfoil.throttle - 1f) * fovSpring;
		}
		
		// update the camera look target
		if(mode == EFlightCameraMode.TrackTarget) {
			target = fighter.guidedTarget;
			if(target == null) {
				// Falls back to chase once the guided target is gone.
				mode = EFlightCameraMode.Chase;
			}
		}
		if(mode == EFlightCameraMode.Chase) {
			lookTarget.position = pilot.position;
			lookTarget.rotation = pilot.rotation;
		} else if(mode == EFlightCameraMode.FlyBy) {
			// set a far off distance and look at will update
			var magnitude = (transform.position - lookTarget.position).magnitude;
			// The fly-by camera stays put until the plane is more than flyByDistance away, then
			// jumps ahead of it.
			if(magnitude > flyByDistance) {
				// compute our new far off position
				transform.position = GetFlyByPosition();
			}
			// look at the guy
			lookTarget.position = pilot.position;
			lookTarget.LookAt(pilot);
		} else if(mode == EFlightCameraMode.TrackTarget) {
			// look at targe
			lookTarget.position = pilot.position;
			lookTarget.LookAt(target);
		} else if(mode == EFlightCameraMode.Cockpit) {
			lookTarget.position = pilot.position + (pilot.forward * 2f);
			lookTarget.rotation = pilot.rotation;
			offset = Vector3.zero;
		}
		
		#region Offset from chase camera
		
		if(Input.GetMouseButtonDown(1)) {
			oldMousePos = FlightController.GetMouseStickRaw();
		}
		if(Input.GetMouseButton(1) 
			// only when no target is locked can the mouse be used to look about
			&& !InputManager.ActiveDevice.Action4.IsPressed) {
			Vector2 mousePos = FlightController.GetMouseStickRaw();
			Vector2 delta = oldMousePos - mousePos;
			// Mouse deltas are small, so they are scaled by rotateSpeed*80 before adding up.
			delta *= rotateSpeed * 80;

			rotateDelta += new Vector3(delta.y, delta.x, 0);
			
		} else if(rightStick != Vector2.zero) {
			// or the right stick
			rotateDelta = new Vector3(-rightStick.y * 90, rightStick.x * 110, 0);
			
		} else {
			// reset the look to the neutral position dynamically
			ResetRotateDelta();
			
		}
		// update old mouse pos regardless
		oldMousePos = FlightController.GetMouseStickRaw();
		oldRightStick = rightStick;
		
		if(rotateDelta != Vector3.zero) {
			lookTarget.Rotate(rotateDelta.x * rotateSpeed, rotateDelta.y * rotateSpeed, 0, Space.Self);
		}
		#endregion
		
		// update the light camera rig position
		if(mode == EFlightCameraMode.FlyBy) {
			// look at will always update
			transform.LookAt(pilot);
		} else if(mode == EFlightCameraMode.Cockpit) {
			transform.position = lookTarget.position;
			transform.rotation = lookTarget.rotation;
		} else {
			transform.position = lookTarget.position;
			// Slerp gives the chase camera a lag; larger chaseRotateSpeed catches up faster.
			transform.rotation = Quaternion.Slerp(transform.rotation, lookTarget.rotation, Time.deltaTime * chaseRotateSpeed);
		    transform.Translate(offset, Space.Self);
		}
		
		if(goFastParticles != null) {
			UpdateGoFastParticles(pilotAirfoil, transform, goFastParticles, goFastReverseParticles);
		}
	}
	
	void UpdateGoFastParticles(Airfoil airfoil, Transform cam, ParticleSystem goFastParticles, ParticleSystem goFastReverseParticles) {
		// based on the speed of the pilot
		// also based on the angle of the camera
		float thresholdAngle = 50f;
		float particleScalar = 3f;
		// calculate a base particle scalar based on the airspeed of the aircraft
		float scalar = (airfoil.airspeedScalar - 0.6f) * particleScalar;
		// calculate the angle of the airfoil
		float angle = Vector3.Angle(airfoil.transform.forward, cam.forward);
		// on which side of the angle do we apply particles?
		bool isPastThreshold = false;
		if(angle > thresholdAngle) isPastThreshold = true;
		
		if(isPastThreshold) {
			// status hack
			goFastParticles.gameObject.SetActive(false);
			
			// apply alpha to particle
			float angleScalar = (angle - thresholdAngle) / (180f - thresholdAngle);
			// Past 50 degrees, the reverse streaks fade in as the camera faces the nose; at 180
			// nothing is subtracted.
			scalar -= Mathf.Lerp(1f, 0f, angleScalar);
			if(scalar > 0) {
				// status hack
				goFastReverseParticles.gameObject.SetActive(true);
				
				var newCol = goFastReverseParticles.startColor;
				newCol.a = scalar;
				goFastReverseParticles.startColor = newCol;
			} else {
				// turn it off
				goFastReverseParticles.gameObject.SetActive(false);
			}
		} else {
			// status hack
			goFastReverseParticles.gameObject.SetActive(false);
			
			// Within 50 degrees, each 90 degrees off the nose removes a full unit of alpha.
			scalar -= angle / 90f;
			if(scalar > 0) {
				// turn it on and apply alpha
				goFastParticles.gameObject.SetActive(true);
				
				var newCol = goFastParticles.startColor;
				newCol.a = scalar;
				goFastParticles.startColor = newCol;
			} else {
				// turn it off
				goFastParticles.gameObject.SetActive(false);
			}
		}
	}
	
	void ResetRotateDelta() {
		if(rotateDelta == Vector3.zero) return;
		var m = rotateDelta.magnitude;
		// Snaps tiny remainders to zero; otherwise the exponential decay would never finish.
		if(m <= 0.01f) {
			rotateDelta = Vector3.zero;
		} else {
			rotateDelta -= rotateDelta * (rotateGravity * Time.deltaTime);
		}
	}
	
	Vector3 GetFlyByPosition() {
		var target = pilot.position + (pilot.forward * (flyByDistance*0.8f)) + offset;
		
		// make sure it can't go through ground
		float minimumHeight = 1f;
		// Keeps the fly-by point at least 1 unit high so the camera doesn't end up under the
		// ground.
		if(target.y < minimumHeight) {
			target.y = minimumHeight;
		}
		return target;
	}
	
	void SwitchCameraMode(EFlightCameraMode newMode) {
		if(newMode == EFlightCameraMode.Max) {
			// if we are given this parameter
			// then we cycle to the next state
			mode ++;
			// Orbit has no camera behaviour here, so cycling steps over it.
			if(mode == EFlightCameraMode.Orbit) {
				mode ++;
			}
			if(mode >= EFlightCameraMode.Max) {
				// if we ran out, cycle around
				mode = EFlightCameraMode.Chase;
			}
		} else {
			// Asking for the current mode again toggles back to chase.
			if(mode == newMode) {
				// if we are already on this state, go back to base
				newMode = EFlightCameraMode.Chase;
			}
			mode = newMode;
		}
		
		// if it's flyby, turn off the HUD
		if(mode == EFlightCameraMode.FlyBy) {
			foreach(var aRoot in guiRoots) {
				aRoot.gameObject.SetActive(false);
			}
		} else {
			foreach(var aRoot in guiRoots) {
				aRoot.gameObject.SetActive(true);
			}
		}
	}
}
