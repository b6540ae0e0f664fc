/*
 * Task that completes once no living Destroyable with an Airfoil remains on a team other than the
 * player's. The player's team is read when the task begins.
 */
using UnityEngine;

public class TutorialMission_drones : TutorialMissionScript {
	int playerTeam = 1;

	protected override void OnTaskBegin () {
		base.OnTaskBegin ();

		Fighter player = Director.Instance.player;
		playerTeam = player.GetComponent<Destroyable>().team;
	}

	void Update() {
		bool hasTarget = false;
		foreach (Destroyable target in Director.Instance.targets) {
			if (target.currentHitPoints > 0 && target.team != playerTeam && target.GetComponent<Airfoil>() != null) {
				hasTarget = true;
				break;
			}
		}

		if (!hasTarget) {
			OnTaskCompleted();
		}
	}
}
