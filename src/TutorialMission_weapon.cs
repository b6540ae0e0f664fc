/*
 * Tutorial task that completes once the player's current weapon has the short name
 * chosenWeaponName, which is RKT by default.
 */
using UnityEngine;

public class TutorialMission_weapon : TutorialMissionScript
{
	Fighter player;

	WeaponDescription firstWeapon;
	public string chosenWeaponName = "RKT";
	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
		
		player = Director.Instance.player;
		firstWeapon = player.currentWeaponInfo;
	}

	void Update()
	{
		if (player.currentWeaponInfo.shortName == chosenWeaponName)
		{
			OnTaskCompleted();
		}
	}
}
