using UnityEngine;

/// <summary>
/// Makes each island harder than the last: counts grow and spawn intervals shrink by
/// growthPerIsland for every island after the first, so island 1 keeps the authored values.
/// </summary>
public class DifficultySettings
{
	static DifficultySettings instance;

	public float growthPerIsland = 0.25f;

	public static DifficultySettings Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new DifficultySettings();
			}
			return instance;
		}
	}

	public void ApplyDifficulty(AirbaseSpawner spawner)
	{
		float scale = GetScale();
		spawner.maxCount = Mathf.RoundToInt(spawner.maxCount * scale);
		spawner.patrolCount = Mathf.RoundToInt(spawner.patrolCount * scale);
		spawner.spawnRate /= scale;
		spawner.resupplyRate /= scale;
	}

	public void ApplyDifficulty(PatrolZone zone)
	{
		zone.maxPatrollers = Mathf.RoundToInt(zone.maxPatrollers * GetScale());
	}

	public void ApplyDifficulty(SiteRenderer sites)
	{
		float scale = GetScale();
		sites.defenseCount = Mathf.RoundToInt(sites.defenseCount * scale);
		sites.airbaseCount = Mathf.RoundToInt(sites.airbaseCount * scale);
		sites.airPatrolCount = Mathf.RoundToInt(sites.airPatrolCount * scale);
	}

	float GetScale()
	{
		// A scene without a Director counts as the first island.
		int islandNum = 1;
		if (Director.Instance != null)
		{
			islandNum = Director.Instance.playerData.islandNum;
		}
		return 1f + growthPerIsland * (islandNum - 1);
	}
}
