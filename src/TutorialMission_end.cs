/*
 * Final task: once the player is landing, it marks the tutorial complete, resets quick restart and
 * fighter choice, deletes the save and completes.
 */
using UnityEngine;

public class TutorialMission_end : TutorialMissionScript {
	Fighter player;
	WeaponDescription firstWeapon;

	protected override void OnTaskBegin () {
		base.OnTaskBegin ();
		player = Director.Instance.player;
	}
	
	void Update () {
		if (player.isLanding) {
			PlayerPrefs.SetInt("TutorialComplete", 1);
			PlayerPrefs.SetInt("doQuickRestart", 0);
			PlayerPrefs.SetInt("lastFighterChoice", 0);
			Director.Instance.playerData.DestroySave();
			OnTaskCompleted();
		}
	}
}
