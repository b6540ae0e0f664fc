/*
 * Task that completes once the player has climbed and dived past 10 degrees and banked past 20
 * degrees each way, in any order. The flags persist, so the motions need not happen together. It
 * also puts the command center on team 1.
 */
using UnityEngine;

public class TutorialMission_move : TutorialMissionScript {
	bool upComplete = false;
	bool downComplete = false;
	bool leftComplete = false;
	bool rightComplete = false;
	Airfoil playerAirfoil;

	protected override void OnTaskBegin () {
		base.OnTaskBegin ();
		playerAirfoil = Director.Instance.player.GetComponent<Airfoil>();

		CommandCenter commandCenter = (CommandCenter)FindObjectOfType(typeof(CommandCenter));
		commandCenter.GetComponent<Destroyable>().team = 1;
	}
	
	void Update () {
		if (playerAirfoil.climbAngle > 10f) {
			upComplete = true;
		}
		if (playerAirfoil.climbAngle < -10f) {
			downComplete = true;
		}

		if (playerAirfoil.bankAngle < -20f) {
			leftComplete = true;
		}
		if (playerAirfoil.bankAngle > 20f) {
			rightComplete = true;
		}

		// once all four motions are completed, we're done.
		if (upComplete && downComplete && leftComplete && rightComplete) {
			OnTaskCompleted();
		}
	}
}
