/*
 * Marks a region that patrollers are assigned to, capped at maxPatrollers. Register tracks a
 * patroller and hooks its kill event so a dead one frees its slot. GetDestination picks random
 * points within zoneSize of the zone. The static finders choose among zones in the scene that
 * still have room.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PatrolZone : MonoBehaviour {

	public List <Destroyable> patrollers;

	public int maxPatrollers = 3;

	public float zoneSize = 200;

	public bool isAvailable { get { return patrollers.Count < maxPatrollers; } }
	
	void Awake () {
		patrollers = new List<Destroyable>();
	}
	
	// Use this for initialization
	void Start () {
		DifficultySettings.Instance.ApplyDifficulty(this);
	}

	public void Unregister(Destroyable deadGuy)
	{
		patrollers.Remove(deadGuy);
	}

	public void Register(Destroyable newPatroller)
	{
		patrollers.Add(newPatroller);
		// Unregister runs from OnDestroyableKilled, so isAvailable turns true again after a kill.
		newPatroller.OnDestroyableKilled += Unregister;
	}

	public Vector3 GetDestination()
	{
		return transform.position + Random.insideUnitSphere * zoneSize;
	}

	public static PatrolZone FindClosestPatrolZone(Vector3 origin)
	{
		float dist = Mathf.Infinity;
		
		PatrolZone closest = null;
		foreach (var station in MonoBehaviour.FindObjectsOfType<PatrolZone>())
		{
			float newDist = Vector3.Distance(origin, station.transform.position);
			// Full zones are skipped; when no zone is available the result is null.
			if (station.isAvailable && newDist < dist)
			{
				dist = newDist;
				closest = station;
			}
		}
		return closest;
	}

	public static PatrolZone FindFarthestPatrolZone(Vector3 origin)
	{
		// Because the start is 0 and the test is strict, a zone exactly at the origin is never
		// picked.
		float dist = 0;
		
		PatrolZone closest = null;
		foreach (var station in MonoBehaviour.FindObjectsOfType<PatrolZone>())
		{
			float newDist = Vector3.Distance(origin, station.transform.position);
			if (station.isAvailable && newDist > dist)
			{
				dist = newDist;
				closest = station;
			}
		}
		return closest;
	}

	public static PatrolZone FindRandomPatrolZone(Vector3 origin)
	{
		PatrolZone randomZone = null;
		var zones = new List<PatrolZone>(MonoBehaviour.FindObjectsOfType<PatrolZone>().Cast<PatrolZone>().Where(z => z.isAvailable));
		if (zones.Count > 0)
		{
			randomZone = zones[Random.Range(0, zones.Count)];
		}
		return randomZone;
	}
}
