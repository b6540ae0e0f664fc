/*
 * Switches between a free-flying camera and normal flight: enabling it hides the GUI roots, hands
 * control to MouseLook and disables the flight camera and controls, and disabling reverses each
 * step.
 */
using UnityEngine;

public class CinematicCamera : MonoBehaviour {
	public float speed = 500.0f;
	public Transform[] guiRoots;
	public FlightController controls;
	
	FlightCamera flightCamera;
	MouseLook mouseLook;

	void Awake() {
		mouseLook = GetComponent<MouseLook>();
		flightCamera = GetComponent<FlightCamera>();
	}

	void Update() {
		float yaw = ControlInput.GetRawStick(EStick.Bumpers).x;
		float roll = FlightController.GetThrottle(false);
		// Moves in the camera's own frame: bumper stick x slides sideways and throttle moves
		// forward or back, at speed units per second.
		Vector3 pan = new Vector3(yaw, 0, roll) * Time.deltaTime * speed;
		transform.Translate(pan, Space.Self);
	}

	public void OnEnable() {
		enabled = true;

		foreach (Transform root in guiRoots) {
			if (root.gameObject.activeSelf) {
				root.gameObject.SetActive(false);
			}
		}

		mouseLook.enabled = true;
		flightCamera.enabled = false;
		controls.enabled = false;
	}

	public void OnDisable() {
		enabled = false;
		
		foreach (Transform root in guiRoots) {
			if (!root.gameObject.activeSelf) {
				root.gameObject.SetActive(true);
			}
		}

		mouseLook.enabled = false;
		flightCamera.enabled = true;
		controls.enabled = true;
	}
}
