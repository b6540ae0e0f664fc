/*
 * Tutorial task that spawns two target drones beside the player and completes once Action1 is
 * pressed on the active InControl device.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialMission_target : TutorialMissionScript
{
	public GameObject targetDronePrefab;
	
	bool targetPressed = false;

	Airfoil playerAirfoil;

	List<Fighter> drones;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
		
		var player = Director.Instance.player;
		drones = new List<Fighter>();
		Vector3[] positions = {
			new Vector3(-700, 100, 0),
			new Vector3(-700, 100, 100)
		};
		foreach (var pos in positions)
		{
			GameObject dronegameObject = Instantiate(targetDronePrefab, player.transform.position + pos, Quaternion.identity) as GameObject;
			Fighter drone = dronegameObject.GetComponent<Fighter>();
			drones.Add(drone);
		}
	}

	void Update()
	{
		if (InControl.InputManager.ActiveDevice.Action1.WasPressed)
		{
			// The press is latched, so completion does not depend on holding the button.
			targetPressed = true;
		}
		
		if (targetPressed)
		{
			OnTaskCompleted();
		}
	}
}
