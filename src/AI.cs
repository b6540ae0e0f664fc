using UnityEngine;

/// <summary>
/// Target picking shared by the AI units.
/// </summary>
public static class AI
{
	/// <summary>
	/// The nearest live Destroyable in Director.targets on another team than the given one, or
	/// null. airOnly keeps aircraft only, groundOnly keeps everything else.
	/// </summary>
	public static Transform GetClosestTarget(Transform origin, int team, bool airOnly, bool groundOnly)
	{
		Transform closest = null;
		float closestSqrDistance = float.PositiveInfinity;
		foreach (Destroyable target in Director.Instance.targets)
		{
			if (target == null || target.team == team || target.currentHitPoints <= 0)
			{
				continue;
			}
			bool isAir = Airfoil.IsAirTarget(target.gameObject);
			if ((airOnly && !isAir) || (groundOnly && isAir))
			{
				continue;
			}
			float sqrDistance = (target.transform.position - origin.position).sqrMagnitude;
			if (sqrDistance < closestSqrDistance)
			{
				closestSqrDistance = sqrDistance;
				closest = target.transform;
			}
		}
		return closest;
	}
}
