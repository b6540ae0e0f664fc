/*
 * Finds grid cells that pass a fitness test and picks well-spread subsets of them. Spots come back
 * as (x, elevation, row), so the y component carries the cell's raw grid value. Both scans go row
 * by row, with x changing fastest. ChooseRegularSpots samples from such a list and rejects picks
 * too close to earlier picks or to avoidPos.
 */
using UnityEngine;
using System.Collections.Generic;

public class SiteGenerator : MonoBehaviour 
{
	public SkyRogueContinentGenerator continentGenerator;
	/// <summary>
	/// Tests the cell at column x, row y of the grid.
	/// </summary>
	public delegate bool SpotFitness(int x, int y, float[,] grid);
	
	public List<Vector3> generateValidSpots(float[,] mapGrid)
	{
		return generateValidSpots(mapGrid, isValidVillageSpot);
	}

	public Vector3 GetFirstValidSpot(float[,] mapGrid, SpotFitness fitness)
	{
		for(int y = 0; y < mapGrid.GetLength(1); y ++)
		{
			for(int x = 0; x < mapGrid.GetLength(0); x++)
			{
				if(fitness(x,y,mapGrid))
				{
					return new Vector3(x, mapGrid[x, y], y);
				}
			}
		}
		// Vector3.zero is the result when no cell passes.
		return Vector3.zero;
	}

	public List<Vector3> generateValidSpots(float[,] mapGrid, SpotFitness fitness)
	{
		List<Vector3> spot = new List<Vector3>();
		for(int y = 0; y < mapGrid.GetLength(1); y ++)
		{
			for(int x = 0; x < mapGrid.GetLength(0); x++)
			{
				if(fitness(x,y,mapGrid))
				{
					spot.Add(new Vector3(x, mapGrid[x, y], y));
				}
			}
		}
		return spot;
	}	

	public List<Vector3> ChooseRegularSpots(List<Vector3> spots, int count, float spacing)
	{
		return ChooseRegularSpots(spots, count, spacing, Vector3.zero);
	}
	/// <summary>
	/// A Vector3.zero avoidPos means there is nothing to avoid. Every pick, the first included, is
	/// checked against avoidPos.
	/// </summary>
	public List<Vector3> ChooseRegularSpots(List<Vector3> spots, int count, float spacing, Vector3 avoidPos)
	{
		List<Vector3> chosenSpots = new List<Vector3>();
		int failedAttempts = 0;
		int maxFailedAttempts = 20;
		for(int i = 0; i < count; i++)
		{
			// Picks are drawn with replacement, so a cell can come up again; an empty list with
			// count above zero throws here.
			Vector3 spot = spots[Random.Range(0, spots.Count)];
			float avoidDist = float.PositiveInfinity;
			if(avoidPos != Vector3.zero)
			{
				avoidDist = (spot - avoidPos).magnitude;
			}
			// Distances use all three components, so the stored elevation adds to the spacing.
			bool tooClose = avoidDist < spacing;
			foreach(Vector3 s in chosenSpots)
			{
				float dist = (spot - s).magnitude;
				if(dist < spacing)
				{
					tooClose = true;
					break;
				}
			}
			// Once 20 draws in a row have been rejected, the next draw is accepted at any distance
			// and an error is logged. For a non-empty list the result therefore always has count
			// entries, and the counter resets after each acceptance.
			if(tooClose && failedAttempts < maxFailedAttempts)
			{
				failedAttempts ++;
				i--;
			}
			else
			{
				if(failedAttempts >= maxFailedAttempts)
				{
					Debug.LogError("Couldn't find a spot far enough away! spacing: "+spacing);
				}
				failedAttempts = 0;
				chosenSpots.Add(spot);
			}
		}
		return chosenSpots;
	}

	bool isValidVillageSpot(int x, int y, float[,] grid)
	{
		float elevation = grid[x, y];
		// Accepts elevations from 0.1 up to, but not including, 0.9.
		return elevation >= 0.1f && elevation < 0.9f;
	}
}
