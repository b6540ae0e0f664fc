using UnityEngine;

/// <summary>
/// Adds up look movement from the stick and right-drag until it passes 100.
/// </summary>
public class TutorialMission_look : TutorialMissionScript {
	float delta = 0f;
	Vector2 oldMousePos = Vector2.zero;
	Vector2 oldRightStick = Vector2.zero;

	void Update () {
		Vector2 stick = ControlInput.GetRawStick(EStick.Right);
		if (stick != Vector2.zero) {
			Vector2 stickDelta = oldRightStick - stick;
			// The stick is weighted 20 and the mouse 0.5, so 5 stick units or 200 pixels is
			// enough.
			delta += stickDelta.magnitude * 20f;
			oldRightStick = stick;
		}

		// Mouse look counts only while Action4 is not held; otherwise the mouse is only tracked,
		// so a drag counts from where it starts.
		if (Input.GetMouseButton(1) && !InControl.InputManager.ActiveDevice.Action4.IsPressed) {
			Vector2 mousePos = Input.mousePosition;
			Vector2 mouseDelta = oldMousePos - mousePos;
			delta += mouseDelta.magnitude * 0.5f;
			oldMousePos = mousePos;
		} else {
			oldMousePos = Input.mousePosition;
		}

		if (delta > 100f) {
			OnTaskCompleted();
		}
	}
}
