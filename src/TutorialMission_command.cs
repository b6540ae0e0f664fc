/*
 * Task that puts the command center on team 2 and completes once its Destroyable is gone or has no
 * hit points left.
 */
using UnityEngine;

public class TutorialMission_command : TutorialMissionScript {
	Destroyable ccDestroyable;

	protected override void OnTaskBegin () {
		base.OnTaskBegin ();
	
		CommandCenter commandCenter = (CommandCenter)FindObjectOfType(typeof(CommandCenter));
		ccDestroyable = commandCenter.GetComponent<Destroyable>();
		ccDestroyable.team = 2;
	}

	void Update () {
		if (ccDestroyable == null || ccDestroyable.currentHitPoints <= 0) {
			OnTaskCompleted();
		}
	}
}
