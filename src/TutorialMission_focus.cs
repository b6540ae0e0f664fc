/*
 * Completes after the right stick button has been pressed twice while the task is enabled.
 */
using UnityEngine;

public class TutorialMission_focus : TutorialMissionScript {
	int trackPressed;

	protected override void OnTaskBegin () {
		base.OnTaskBegin ();
	}

	void Update() {
		if (InControl.InputManager.ActiveDevice.RightStickButton.WasPressed) {
			trackPressed ++;
		}
		if (trackPressed >= 2) {
			OnTaskCompleted();
		}
	}
}
