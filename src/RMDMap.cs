/*
 * Generates terrain heights by random midpoint displacement over a square of side size. Starting
 * from four corners with random heights, RMDFunction splits the square into four quadrants each
 * iteration. It sets midpoint heights by averaging plus a random offset, then recurses. The result
 * is the concatenated corner lists of all leaf squares, so shared corners repeat.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class RMDMap {
	
	List<Vector3> primaryPoints=new List<Vector3>(); //Keeps track of the four points that make up the square.
    public float size=64.0f; //Default Size.
    public float height=0.5f; //Default Height.
	public int totalIterations=6; //Default Iterations.
	public bool island; //Set man terrain to be an island of sorts.

    public RMDMap(float size, float height, bool island){
		this.size=size;
		this.height=height;
		this.island=island;
		// Log base 2, truncated: size 64 gives 6 iterations, and generateMap then returns 4 * 4^6
		// = 16384 points.
		totalIterations=(int)Mathf.Log(size, 2);
		primaryPoints.Add(new Vector3(0, UnityEngine.Random.value*height, size));
		primaryPoints.Add(new Vector3(size, UnityEngine.Random.value*height, size));
		primaryPoints.Add(new Vector3(size, UnityEngine.Random.value*height, 0));
		primaryPoints.Add(new Vector3(0, UnityEngine.Random.value*height, 0));
	}
	
	public Vector3[] generateMap(){
		List<Vector3> theMap = RMDFunction(primaryPoints, totalIterations);
		return theMap.ToArray();
	}
	
	public List<Vector3> RMDFunction(List<Vector3> originalPoints, int iterations){//The "Main" Part of the script.
		// A leaf returns its own four corners, ordered like primaryPoints: (0,size), (size,size),
		// (size,0), (0,0) in x and z.
		if (iterations<=0){return originalPoints;} //If this is the last iteration, we are done;
		
		iterations--;
		float island = 1;
		Vector3 pointA = originalPoints[0];
		Vector3 pointB = originalPoints[1];
		Vector3 pointC = originalPoints[2];
		Vector3 pointD = originalPoints[3];
		
		// The offset scales with the square's width along x, so it shrinks as squares shrink; for
		// size 64 and height 0.5, the first center moves by up to ±16.
		float distance = pointB.x - pointA.x;
		
		Vector3 midA = LibProcgen.Midpoint(pointA, pointB);
		Vector3 midB = LibProcgen.Midpoint(pointB, pointC);
		Vector3 midC = LibProcgen.Midpoint(pointC, pointD);
		Vector3 midD = LibProcgen.Midpoint(pointD, pointA);
		Vector3 midE = LibProcgen.Midpoint(pointA, pointC); 
											
		midE.y=(pointA.y+pointB.y+pointC.y+pointD.y)/4;
		midA.y=(pointA.y+pointB.y+midE.y)/3;
		midB.y=(pointB.y+pointC.y+midE.y)/3;
		midC.y=(pointC.y+pointD.y+midE.y)/3;
		midD.y=(pointA.y+pointD.y+midE.y)/3;
		
		// In island mode only the center gets a random offset, and edge midpoints stay plain
		// averages.
		if(this.island==false){
			midA.y += (UnityEngine.Random.value-.5f)*distance*height*island;
			midB.y += (UnityEngine.Random.value-.5f)*distance*height*island;
			midC.y += (UnityEngine.Random.value-.5f)*distance*height*island;
			midD.y += (UnityEngine.Random.value-.5f)*distance*height*island;
		}
		midE.y += (UnityEngine.Random.value-.5f)*distance*height*island;
		
		// Each quadrant keeps its parent's corner order, so indices 0 to 3 mean the same corners
		// at the next level.
		List<Vector3> quadrantA = new List<Vector3>{pointA, midA, midE, midD};
		List<Vector3> quadrantB = new List<Vector3>{midA, pointB, midB, midE};
		List<Vector3> quadrantC = new List<Vector3>{midE, midB, pointC, midC};
		List<Vector3> quadrantD = new List<Vector3>{midD, midE, midC, pointD};
		
		List<Vector3> pointsA = RMDFunction(quadrantA, iterations);
		List<Vector3> pointsB = RMDFunction(quadrantB, iterations);
		List<Vector3> pointsC = RMDFunction(quadrantC, iterations);
		List<Vector3> pointsD = RMDFunction(quadrantD, iterations);

		List<List<Vector3>> quadrants = new List<List<Vector3>> {pointsA, pointsB, pointsC, pointsD};
		
		
		List<Vector3> theMap = new List<Vector3>();
		theMap.AddRange(pointsA);
		theMap.AddRange(pointsB);
		theMap.AddRange(pointsC);
		theMap.AddRange(pointsD);
		
		return theMap;
		
	}
}
