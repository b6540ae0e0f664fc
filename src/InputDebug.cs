/*
 * Mirrors the flight inputs onto three debug circles each frame: index 0 shows the stick (mouse or
 * left pad), index 1 shows yaw as x, and index 2 shows throttle as y, so the array needs three
 * entries.
 */
using UnityEngine;

public class InputDebug : MonoBehaviour {
	public FlightController controls;

	public DebugInputCircle[] stickCircle;

	void Update () {
		// update visuals
		if (controls.mouseControls) {
			stickCircle[0].inputVector = FlightController.GetMouseStick();
		} else {		
			stickCircle[0].inputVector = ControlInput.GetRawStick(controls.input, EStick.Left);
		}
		
		// add yaw to the rudder
		stickCircle[1].inputVector = new Vector2(Input.GetAxis ("Yaw") + ControlInput.GetRawStick(controls.input, EStick.Bumpers).x, 0);
		
		// get throttle
		stickCircle[2].inputVector = new Vector2(0, FlightController.GetThrottle());
	}
}
