/*
 * Tutorial task that spawns a target drone at offset (0, 100, 700) from the player and finishes
 * once the drone is destroyed.
 */
using UnityEngine;

public class TutorialMission_shoot : TutorialMissionScript
{

	public GameObject targetDronePrefab;
	
	Airfoil playerAirfoil;

	Fighter targetDrone;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
		
		var player = Director.Instance.player;
		GameObject dronegameObject = Instantiate(targetDronePrefab, player.transform.position + new Vector3(0, 100, 700), Quaternion.identity) as GameObject;
		targetDrone = dronegameObject.GetComponent<Fighter>();
	}

	void Update()
	{
		// A destroyed Unity object compares equal to null.
		if (targetDrone == null)
		{
			OnTaskCompleted();
		}
	}
}
