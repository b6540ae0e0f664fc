/*
 * Tutorial task that completes after the player's throttle has reached at least maxThrottle and at
 * most minThrottle, in either order.
 */
using UnityEngine;

public class TutorialMission_throttle : TutorialMissionScript
{
	public float maxThrottle = .9f;
	public float minThrottle = .6f;
	
	bool upComplete;
	bool downComplete;

	Airfoil playerAirfoil;

	protected override void OnTaskBegin()
	{
		base.OnTaskBegin();
		
		playerAirfoil = Director.Instance.player.GetComponent<Airfoil>();
	}

	void Update()
	{
		// Both flags latch, so the two limits can be hit at different times.
		if (playerAirfoil.throttle >= maxThrottle)
		{
			upComplete = true;
		}
		if (playerAirfoil.throttle <= minThrottle)
		{
			downComplete = true;
		}
		
		if (upComplete && downComplete)
		{
			OnTaskCompleted();
		}
	}
}
