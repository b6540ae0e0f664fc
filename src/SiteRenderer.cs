/*
 * Populates the continent with sites when the scene starts, unless the game mode is a PvP duel.
 * Start seeds Unity's random generator with the continent seed, then places land sites, deep-sea
 * sites, the command center, airbases or carriers, air patrols and bonfires, in that order. Each
 * group comes from cells that SiteGenerator picks with a fitness test. usedSpots keeps later
 * groups off cells taken by earlier ones, and the occupied grid stops GrowSite from stacking
 * defenses on a taken cell. Grid spots become world positions through
 * Overworld.HexToWorldPosition, with the elevation scaled by maxElevation or replaced by a fixed
 * altitude.
 */
using UnityEngine;
using System.Collections.Generic;

public class SiteRenderer : MonoBehaviour 
{
	public Transform sceneryRoot;
	SkyRogueContinentGenerator continentGenerator;
	SiteGenerator generator;
	public Overworld overworld;

	public GameObject[] commandPrefabs;
	public GameObject[] spotPrefabs;

	public GameObject[] seaPrefabs;
	public GameObject[] airbasePrefabs;
	public GameObject[] carrierPrefabs;
	public GameObject[] airPatrolPrefabs;
	public GameObject[] defensePrefabs;
    public GameObject aiPrefab;

	public GameObject[] bonfirePrefabs;
	public int bonfireCount;

	public Transform playerStartRoot;
	public int commandCenters = 1;
	public int landSites = 100;
	public int seaSites = 10;

	public int defenseCount = 1;

	public int airbaseCount = 5;
	public float airbaseSpacing = 5f;
	public float airpatrolSpacing = 5f;
	public int airPatrolCount = 5;
	public float airPatrolElevation = 1100f;

	/// <summary>
	/// The six neighbour offsets of a cell in (column, row) steps; GetHexSpots adds them to a cell
	/// to list its neighbours.
	/// </summary>
	public readonly Vector2[] hexOffsets = new Vector2[] {new Vector2(0,1), 
		new Vector2(1, 0),
		new Vector2(0,-1),
		new Vector2(-1,-1),
		new Vector2(-1,0),
		new Vector2(-1,1)};

	int enemyTeam = 2;

    /// <summary>
    /// One flag per grid cell, set by SpawnAtGrid and by the non-fighter branch of
    /// SpawnSelectiveAtSpots.
    /// </summary>
    bool[,] occupied;

	// Use this for initialization
	void Start () 
	{
		if(GameSettings.gameMode == GameMode.PvP_Duel)
		{
			return;
		}
		// Runs before any count or spacing field is read below, so anything it sets on this
		// component applies to the whole layout.
		DifficultySettings.Instance.ApplyDifficulty(this);
		generator = GetComponent<SiteGenerator>();
		continentGenerator = GetComponent<SkyRogueContinentGenerator>();

		// With the same seed and the same sequence of random calls, the site layout repeats for a
		// continent.
		Random.seed = continentGenerator.data.seed;
		List<Vector3> usedSpots = new List<Vector3>();
        
        occupied = new bool[continentGenerator.grid.GetLength(0), continentGenerator.grid.GetLength(1)];

		//----land sites
		List<Vector3> spots = generator.generateValidSpots(continentGenerator.grid, isValidLandSpot);
		List<Vector3> chosenSpots = SpawnAtSpotsRandomly(spots, spotPrefabs, landSites);
		SpawnDefensesAroundSpots(chosenSpots, defenseCount);
		usedSpots.AddRange(chosenSpots);
		
		//----sea sitesz
		spots = generator.generateValidSpots(continentGenerator.grid, isDeepSeaSpot);
		// Taken cells are removed by exact match on (x, elevation, row); this works because every
		// list is built from the same grid.
		spots.RemoveAll((Vector3 s) => {return usedSpots.Contains(s);});
		chosenSpots = SpawnAtSpotsRandomly(spots, seaPrefabs, seaSites);
		usedSpots.AddRange(chosenSpots);

		//----command center
		spots = generator.generateValidSpots(continentGenerator.grid, isValidLandSpot);
		spots.RemoveAll((Vector3 s) => {return usedSpots.Contains(s);});
		// The command center is drawn from land cells kept at least half the continent width from
		// the player start where possible.
		spots = generator.ChooseRegularSpots(spots, 1, continentGenerator.width / 2, playerStartRoot.position);
		chosenSpots = SpawnAtSpotsRandomly(spots, commandPrefabs, commandCenters);
		//defenses
		SpawnDefensesAroundSpots(chosenSpots, 6);
		usedSpots.AddRange(chosenSpots);
		// Air patrols over the command center fly at half the patrol altitude, for example 550 for
		// the default 1100.
		SpawnSelectiveAtSpots(chosenSpots, airPatrolElevation / 2f, airPatrolPrefabs, airPatrolPrefabs);


		//----airbases
		spots = generator.generateValidSpots(continentGenerator.grid, isAirbaseSpot);
		spots.RemoveAll((Vector3 s) => {return usedSpots.Contains(s);});
		spots = generator.ChooseRegularSpots(spots, airbaseCount, airbaseSpacing, playerStartRoot.position);
		SpawnSelectiveAtSpots(spots, 0, airbasePrefabs, carrierPrefabs);
		usedSpots.AddRange(spots);

		//----air patrols
		spots = generator.generateValidSpots(continentGenerator.grid, isAnySpot);
		spots = generator.ChooseRegularSpots(spots, airPatrolCount, airpatrolSpacing);
		SpawnSelectiveAtSpots(spots, airPatrolElevation, airPatrolPrefabs, airPatrolPrefabs);

		//----bonfires
		spots = generator.generateValidSpots(continentGenerator.grid, isValidLandSpot);
		spots.RemoveAll((Vector3 s) => {return usedSpots.Contains(s);});
		spots = generator.ChooseRegularSpots(spots, bonfireCount, airbaseSpacing);
		SpawnDefensesAroundSpots(spots, defenseCount);
		// Bonfire spots pass isValidLandSpot, so their elevation is at least 0.1 and the empty sea
		// array is never indexed.
		SpawnSelectiveAtSpots(spots, 0, bonfirePrefabs, new GameObject[]{});
	}

	void SpawnDefensesAroundSpots(List<Vector3> chosenSpots, int num)
	{
		if(defensePrefabs.Length < 1)
		{
			Debug.Log("not spawning defenses because there are no defensePrefabs!");
			return;
		}

		foreach(Vector3 site in chosenSpots)
		{
			GameObject prefab = defensePrefabs[Random.Range(0, defensePrefabs.Length)];
			// Each site gets one random defense prefab, reused for all of its secondaries.
			GrowSite(continentGenerator.grid, site, prefab, num, isValidLandSpot);
		}
	}

	void SpawnAtSpots(List<Vector3> spots, GameObject[] prefabs)
	{
		foreach(Vector3 site in spots)
		{
			Vector3 pos = Overworld.HexToWorldPosition(site, overworld.chunkSize);
			pos.y *= overworld.maxElevation;
			GameObject prefab = prefabs[Random.Range(0, prefabs.Length)];
			GameObject instance = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
			instance.transform.parent = sceneryRoot;
		}
	}

	void SpawnSelectiveAtSpots(List<Vector3> spots, float elevation, GameObject[] landPrefabs, GameObject[] seaPrefabs)
	{
		foreach(Vector3 spot in spots)
		{
			Vector3 pos = Overworld.HexToWorldPosition(spot, overworld.chunkSize);
			// Zero or less places the prefab on the ground at the scaled cell height; a positive
			// value is an absolute altitude.
			if(elevation <= 0)
			{
				pos.y *= overworld.maxElevation;
			}
			else
			{
				pos.y = elevation;
			}
			GameObject[] prefabs = landPrefabs;

            // Cells below 0.01 elevation switch to the sea prefabs. The carrier check compares
            // array references, so it only holds when carrierPrefabs itself was passed, and it
            // puts carriers at height 1200.
            if (spot.y < 0.01f)
            {
                prefabs = seaPrefabs;
                if(prefabs == carrierPrefabs)
                   pos.y = 1200f;
            }

			GameObject prefab = prefabs[Random.Range(0, prefabs.Length)];
			
			if(elevation <= 0)
			{
				//spawn bonfire or non-mobile unit
				GameObject instance = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
				// Only instances below height 100 are parented under sceneryRoot, so carriers at
				// 1200 stay at the scene root.
				if(pos.y < 100)
				{
					instance.transform.parent = sceneryRoot;
				}
			}
			else 
			{
				//spawn mobile platforms aka fighters
				Fighter platform = prefab.GetComponent<Fighter>();
				// Prefabs with a Fighter component are spawned through AirbaseSpawner on enemyTeam
				// with aiPrefab; any other prefab becomes a plain instance, and its cell is marked
				// occupied.
				if(platform != null)
				{
                    Fighter plat2 = AirbaseSpawner.SpawnFighter(prefab, pos, Quaternion.identity, enemyTeam, null, aiPrefab);
				}
                else
                {
                    GameObject instance = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
                    occupied[(int)spot.x, (int)spot.z] = true;
                }
			}
		}
	}
	
	List<Vector3> SpawnAtSpotsRandomly(List<Vector3> spots, GameObject[] prefabs, int numSites)
	{
		List<Vector3> chosenSites = new List<Vector3>();
		for(int i = 0; i < numSites; i++)
		{
			// Each chosen cell is removed from spots, which is the caller's list, so picks never
			// repeat; asking for more sites than there are cells throws once the list is empty.
			int chosen = Random.Range(0, spots.Count);
			Vector3 site = spots[chosen];
			GameObject prefab = prefabs[Random.Range(0, prefabs.Length)];
			SpawnAtGrid(site, prefab, true);
			chosenSites.Add(site);
			spots.RemoveAt(chosen);
		}
		return chosenSites;
	}
	
	void SpawnAtGrid(Vector3 spot, GameObject prefab, bool snapToGround)
	{
		Vector3 sitepos = Overworld.HexToWorldPosition(spot, overworld.chunkSize);
		sitepos.y *= overworld.maxElevation;
		GameObject instance = Instantiate(prefab, sitepos, Quaternion.identity) as GameObject;
		instance.transform.parent = sceneryRoot;
        //mark the spot as being taken up!
        occupied[(int)spot.x, (int)spot.z] = true;
	}

	void GrowSite(float[,] grid, Vector3 gridSpot, GameObject prefab, int numSecondaries, SiteGenerator.SpotFitness fitness)
	{
		int x = (int)gridSpot.x;
		int y = (int)gridSpot.z;
		// Secondaries grow only around a center that itself passes fitness.
		if(fitness(x, y, grid))
		{
			//it's still in the bounds of valid terrain
			Vector2[] offsets = new Vector2[] {new Vector2(0,1), 
				new Vector2(1, 0),
				new Vector2(0,-1),
				new Vector2(-1,-1),
				new Vector2(-1,0),
				new Vector2(-1,1)};
			int originalNum = 0;
			int secondaryNum = 1;
			// At most five neighbours are tried, so a request of 6 becomes 5.
			if(numSecondaries >= offsets.Length)
			{
				numSecondaries = offsets.Length - 1;
			}
			int offsetIndex = 0;
			for(int i = 0; i < numSecondaries; i ++)
			{
				int xPos = x + (int)offsets[offsetIndex].x;
				int yPos = y + (int)offsets[offsetIndex].y;
				offsetIndex++;
				Vector3 pos;
				// A neighbour outside the grid throws on the index and is skipped.
				try
				{
					pos = new Vector3(xPos, grid[xPos,yPos], yPos);
				}
				catch
				{
					continue;
				}
				// A neighbour is built only if it passes fitness and its cell is not yet occupied;
				// SpawnAtGrid then marks it, so later sites cannot reuse it.
				if(fitness(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.z), grid) && !isOccupied(pos))
				{
					//spawn structure
					SpawnAtGrid(pos, prefab, true);
				}
				else
				{
					numSecondaries--;
					if(offsetIndex >= offsets.Length)
					{
						break;
					}
				}
			}
		}
	}
	bool isOccupied(Vector3 spot)
	{
		return occupied[(int)spot.x, (int)spot.z];
	}

	bool isAnySpot(int x, int y, float[,] grid)
	{
		return true;
	}

	bool isAirbaseSpot(int x, int y, float[,] grid)
	{
		//top 90% of land
		return y > grid.GetLength(1) * 0.1f; 
	}

	public static bool isValidLandSpot(int x, int y, float[,] grid)
	{
		float elevation = grid[x, y];
		return elevation >= 0.1f && elevation < 0.9f; 
	}

	public static bool isValidSeaSpot(int x, int y, float[,] grid)
	{
		float elevation = grid[x, y];
		return elevation < 0.01f; 
	}

	bool isDeepSeaSpot(int x, int y, float[,] grid)
	{
		float elevation = grid[x, y];
		bool isOcean = elevation < 0.01f;
		// Open sea is ocean with no land neighbour, so coastal ocean cells are excluded.
		return isOcean && !isCoastSpot(x, y, grid);
	}

	bool isPlayerStartSpot(int x, int y, float[,] grid)
	{
		return y <= 0;
	}

	/// <summary>
	/// Only ocean cells can be coast. A cell counts as coast if any in-grid neighbour rises above
	/// 0.01; neighbours off the grid are skipped through the caught index error.
	/// </summary>
	bool isCoastSpot(int x, int y, float[,] grid)
	{
        
        bool isOcean = grid[x, y] < 0.01f;
        if (!isOcean)
            return false;
        
		Vector2[] hexes = GetHexSpots(x, y);
		foreach(Vector2 hex in hexes)
		{
			float elevation = 0f;
			try
			{
				elevation = grid[(int)hex.x, (int)hex.y];
			}
			catch
			{
				continue;
			}
			if(elevation > 0.01f)
			{
				return true;
			}
		}
        
		return false;
	}

	Vector2[] GetHexSpots(int x, int y)
	{
		Vector2[] hexes = new Vector2[hexOffsets.Length];
		for(int i = 0; i < hexOffsets.Length; i++)
		{
			// Offsets are added as (column, row), matching grid[x, y].
			hexes[i] = new Vector2(x, y) + hexOffsets[i];
		}
		return hexes;
	}
}
