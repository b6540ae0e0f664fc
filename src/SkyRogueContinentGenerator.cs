using System;
using UnityEngine;
using System.Collections.Generic;
using Calnolor.Data;
using Graphics.Tools.Noise;
using Graphics.Tools.Noise.Primitive;
using Graphics.Tools.Noise.Filter;
using Graphics.Tools.Noise.Builder;

/// <summary>
/// Builds a height grid, then temperature and moisture grids, and draws biome colours from all
/// three; on load, the grids are read back from saved grayscale textures.
/// </summary>
public class SkyRogueContinentGenerator : MonoBehaviour
{
	public bool generateNew;
	public string worldfile = String.Empty;

	public bool debug;

	// Continent
	public Texture2D texture;
	public float[,] grid;

	public float[,] temperatureGrid;
	public float[,] moistureGrid;

	// Continent!
	public ContinentData data;

	public int width = 64;
	public int height = 64;
	public float seaLevel = 0.2f;
	public float minimumPercentLand = .4f;
	public int minInnerSeas = 2;
	public int maxInnerSeas = 3;
	public float seaSize = 0.1f;

	public static Dictionary<string, Color> biomeColors = new Dictionary<string, Color>(){
		{"grass", new Color(.1f, .9f, .1f, 1)},
		{"ocean", new Color(.1f, .1f, .5f, 1)},
		{"snow", new Color(.1f, .1f, .1f, 1)},
		{"mountain", new Color(.5f, .5f, .5f, 1)},

		{"taiga", new Color(.2f, .8f, .6f, 1)},
		{"tundra", new Color(.1f, .3f, .1f, 1)},
		{"shrubland", new Color(.3f, .8f, .1f, 1)},
		{"savannah", new Color(.5f, .8f, .1f, 1)},
		{"forest", new Color(.1f, .8f, .2f, 1)},
		{"swamp", new Color(0f, .6f, 0f, 1)},
	};
	
	public Texture2D terrainTex;
	private Texture2D tempTex;
	private Texture2D moistTex;

	/**
	 * Sync Random.seed to recreate a world.
	 */
	public static int syncSeed = 0;
	/// <summary>
	/// Only a positive seed is applied, so zero or a negative value leaves Unity's current random
	/// state alone.
	/// </summary>
	public static void SetSeed() {
		if (syncSeed > 0) {
			UnityEngine.Random.seed = syncSeed;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Must run before any Random call below, or a synced seed would not recreate the same
		// world.
		SetSeed();

		if (String.IsNullOrEmpty(worldfile)) {
			worldfile = PlayerPrefs.GetString("worldFile");
		}
		
		// if the world file doesn't exist, generate a new one.
		if (generateNew || String.IsNullOrEmpty(worldfile))
		{
			data = new ContinentData();

			// start game on May 1st, 700 AD
			DateTime start = new DateTime(700, 5, 1, 10, 0, 0);
			data.time = start.Ticks;

			// Read before any random draw, so this is the seed that was set or already in place
			// when generation began.
			data.seed = UnityEngine.Random.seed;

			// Make's sure are in "range"
			do
			{
				// Random.Range with ints excludes the upper bound, so this yields minInnerSeas to
				// maxInnerSeas - 1 inner seas (2 by default) and 16 to 19 outer seas.
				grid = generate (width, height, seaLevel, UnityEngine.Random.Range(minInnerSeas, maxInnerSeas), UnityEngine.Random.Range(16, 20));
				// Calls are ordered: the sea cut is applied to the raw generated grid, then the
				// result is stretched back to 0-1.
				grid = applySeaLevel(grid, seaLevel, 16);
				grid = Normalize(grid);
			}
			while (!GetFitness(grid));
			
			// Create grids
			temperatureGrid = generateTemperature(grid, width, height, .5f, .5f, 1, .5f, 1);
			// Moisture ignores height; only temperature depends on the height grid.
			moistureGrid = generateMoisture(width, height);
			
			// Create final textures
			texture = new Texture2D(width, height, TextureFormat.RGB24, false);
			texture.filterMode = FilterMode.Point;
			// Replaces the texture created just above, whose settings are discarded.
			texture = DrawGridOnTexture(grid);
			tempTex = DrawGridOnTexture(temperatureGrid);
			moistTex = DrawGridOnTexture(moistureGrid);

			// Needs grid, temperatureGrid and moistureGrid all filled at the same size, or the
			// lookup in DrawTerrainOnTexture indexes out of range.
			terrainTex = DrawTerrainOnTexture();
			
			Debug.Log("generated world " + UnityEngine.Random.seed);
		}
		else
		{
			LoadWorld(worldfile);
		}
		
		// for debugging, show visuals on the generator, instead of the terrain, which shows by default.
		if (debug) {
			// Needs a renderer on this object and children named "temperature" and "moisture", or
			// these lines throw.
			renderer.material.mainTexture = texture;
			transform.Find("temperature").renderer.material.mainTexture = tempTex;
			transform.Find("moisture").renderer.material.mainTexture = moistTex;
		}
	}

	public void LoadWorld (string fileName) 
	{
		// The map file paths come from the loaded seed, so the seed must be read before the
		// textures.
		data = SerializedData.BaseData.LoadFromFile<ContinentData>(fileName);
		texture = SerializedData.BaseData.LoadTextureFromFile(data.heightMapFile);
		tempTex = SerializedData.BaseData.LoadTextureFromFile(data.temperatureMapFile);
		moistTex = SerializedData.BaseData.LoadTextureFromFile(data.moistureMapFile);
		// Size is taken from the height texture; the other two textures are assumed to have the
		// same size.
		width = texture.width;
		height = texture.height;
		
		grid = ReadGridFromTexture(texture);
		temperatureGrid = ReadGridFromTexture(tempTex);
		moistureGrid = ReadGridFromTexture(moistTex);
		
		terrainTex = DrawTerrainOnTexture();
	}
	
	public void SaveToFile(string filename) 
	{
		// A new record replaces the loaded one, so its time value is reset to 0; it keeps the seed
		// the continent was made from.
		data = new ContinentData { seed = data.seed };

		MapData heightData = new MapData();
		heightData.width = width;
		heightData.height = height;
		
		MapData tempData = new MapData();
		tempData.width = width;
		tempData.height = height;
		
		MapData moistData = new MapData();
		moistData.width = width;
		moistData.height = height;
		
		List<string> siteFilenames = new List<string>();

		data.siteFiles = siteFilenames;

		data.SaveToFile(filename);
		data.SaveMapsToFile(texture, tempTex, moistTex);
	}

	// Draws a grayscale texture from a float map where values are any value.
	public Texture2D DrawGridOnTexture(float[,] grid)
	{
		return Utils.DrawGridOnTexture(grid);
	}

	public Texture2D DrawTerrainOnTexture()
	{
		Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		texture.filterMode = FilterMode.Point;
		for(int y = 0; y < grid.GetLength(1); y++)
		{
			for( int x = 0; x < grid.GetLength(0); x++)
			{
				string biome = Overworld.GetBiome(grid[x,y], temperatureGrid[x,y], moistureGrid[x,y]);
				// Throws if GetBiome returns a name that is not a key of biomeColors.
				Color color = biomeColors[biome];
				texture.SetPixel(x,y, color);
			}
		}
		texture.Apply();
		return texture;
	}

	// Read a grayscale texture into a grid.
	public float[,] ReadGridFromTexture(Texture2D tex)
	{
		float[,] grid = new float[tex.width, tex.height];
		for(int y = 0; y < grid.GetLength(1); y++)
		{
			for(int x = 0; x < grid.GetLength(0); x++)
			{
				Color p = tex.GetPixel(x,y);
				// grayscale is a weighted sum of r, g and b, which for gray pixels gives back the
				// stored value within 8-bit precision.
				grid[x,y] = p.grayscale;
			}
		}
		return grid;
	}

	/** 
	 * x rows, y cols
	 * creates a cellular noise grid for use as a height map
	 * use Texture2D::SetPixels(x] to check it out.
	 */
	private float[,] generate(int sizex, int sizey, float seaLevel, int innerSeas, int outerSeas)
	{
		float[,] cells = new float[sizex, sizey];
		int i ;

		// cellular noise values
		float lacunarity = 3f;	 // detail (or high frequency)
		float fractal_h = 0.6f;	 // roughness of terrain fractal, for tweaking
		float octaves = 5f;		 // layers
		float offset = 0f;		 // for voxels, you can set this higher to remove floating "dirt" bits.
		float scale = 10f;

		FractalNoise fractal = new FractalNoise(fractal_h, lacunarity, octaves, new Perlin());
		RMDMap sitesGen = new RMDMap(width, height, false);

		List<Vector2> lines = new List<Vector2>();

		// Each sea is a random polyline; every cell's height starts as its distance to the nearest
		// point on any of these lines.
		int cHalf = innerSeas;
		int outer = outerSeas;
		int[] seaLengthRange = new int[]{5,10};
		// With 64 cells and seaSize 0.1, each segment is 3.2 to 6.4 cells long.
		float[] seaSegsLengthRange = new float[]{sizex * seaSize * 0.5f, sizex * seaSize};

		// outer seas
		for(i = 0; i < outer; i++) {
			Vector2 startingVector;
			
			// one half of the outer seas gets placed on the east/west edges
			// again, most will get cut off.  These will end on some coast
			if (i < outer/2)
			{
				float startx = 0;
				// The start may lie at sizex itself, one past the last cell.
				if (UnityEngine.Random.value < 0.5f) { startx = sizex;}
				
				startingVector = new Vector2(
					startx,
					UnityEngine.Random.value * sizey
					);
			} else {
				// one half of the outer seas gets placed on the north/south edges
				float starty = 0;
				if (UnityEngine.Random.value < 0.5f) { starty = sizey; }
				startingVector = new Vector2(
					UnityEngine.Random.value * sizex,
					starty
					);
			}
			Vector2[] line = DrawRandomLine(startingVector, UnityEngine.Random.Range(seaLengthRange[0], seaLengthRange[1]), seaSegsLengthRange[0], seaSegsLengthRange[1]);
			lines.AddRange (line);
		}
		
		// inner seas
		for (i = 0; i < cHalf; i++) {

			// lakes
			Vector2 startingVector = new Vector2(
				(UnityEngine.Random.value*0.6f + 0.2f) * sizex,
				(UnityEngine.Random.value*0.6f + 0.2f) * sizey
				);
			Vector2[] line = DrawRandomLine(startingVector, UnityEngine.Random.Range(seaLengthRange[0], seaLengthRange[1]), seaSegsLengthRange[0], seaSegsLengthRange[1]);
			lines.AddRange (line);
		}

		// testing the Worley algorithm
		if (debug) {
			Texture2D linesTex = new Texture2D(width, height, TextureFormat.RGB24, false);
			linesTex.filterMode = FilterMode.Point;
			// An array of default Colors clears the texture to black before the lines are drawn.
			linesTex.SetPixels(new Color[width * height]);
			
			foreach (Vector2 coord in lines) {
				linesTex.SetPixel((int)coord.x, (int)coord.y, Color.white);
			}
			linesTex.Apply();
			transform.Find("lines").renderer.material.mainTexture = linesTex;
		}
		
		// Work the Worley magic
		int x, y;
		float minDistParams = Mathf.Infinity;
		float maxDistParams = -1;
		for (y = 0; y < sizey; y++) {
			for (x = 0; x < sizex; x++) {
				float distance = Mathf.Infinity;
				foreach (Vector2 coord in lines) {
					float dist = Vector2.Distance(new Vector2(x,y), coord);
					if (dist < distance) {
						distance = dist;
					}
				}
				// Every cell is compared with every point, costing width × height × number of
				// points.
				cells[x,y] = distance;
				// minDistParams and maxDistParams are only collected here; Normalize computes its
				// own range.
				if (distance > maxDistParams) {
					maxDistParams = distance;
				} else if (distance < minDistParams) {
					minDistParams = distance;
				}
			}
		}
		
		// Make all our land colors vaguely the same height
		cells = Normalize(cells);
		
		/**
		 * Edges are always twice as high as the rest of the terrain, so the shape pretty round.
		 * To fix this, I "trick" the noise algorithm by fading the values at the edge to 0.
		 * Basically, this nulls rows and columns along each side, proportional to how close the cell is to the edge.  The closer to the edge, the more null it will be. 
		 * This puts the noise values back at a resonable level but forces all "islands" to round out at the center.
		 */
		float edgeRangex = sizex * 0.1f;
		float endx = sizex - edgeRangex;
		float edgeRangey = sizey * 0.1f;
		float endy = sizey - edgeRangey;
		for (x = 0; x < sizex; x++) {
			for (y = 0; y < sizey; y++) {
				if (x <= edgeRangex) {
					cells[x,y] *= x / edgeRangex;
				}
				if (x >= endx) {
					cells[x,y] *= (sizex - x) / edgeRangex;
				}
				
				if (y <= edgeRangey) {
					cells[x,y] *= y / edgeRangey;
				}
				if (y >= endy) {
					cells[x,y] *= (sizey - y) / edgeRangey;
				}
			}
		}	

		// Update the Worley terrain with the new data
		if (debug) {
			transform.Find ("worley").renderer.material.mainTexture = DrawGridOnTexture(cells);
		}

		// Use Unity's RNG
		float[,] fbmGrid = MakeNoise(fractal, sizex, sizey, scale, offset);

		// Use libnoise's RNG
		float[,] billowGrid = generateHeightWithLibNoise(sizex, sizey);

		billowGrid = Normalize (billowGrid);
		
		// Update the fractal-noise terrain with the new data
		if (debug) {
			transform.Find ("fbm").renderer.material.mainTexture = DrawGridOnTexture(billowGrid);
		}

		// Multiplying keeps sea lines and faded edges at 0 whatever the noise value.
		cells = Multiply(cells, billowGrid);
		cells = Normalize(cells);

		return cells;
	}

	private float[,] applySeaLevel(float[,] grid, float seaLevel, float elevations)
	{
		int x, y;
		int sizex = grid.GetLength(0);
		int sizey = grid.GetLength(1);

		for (y = 0; y < sizey; y ++) {
			for (x = 0; x < sizex; x ++) {
				
				// Cells below seaLevel become 0; the rest are shifted down by seaLevel and rounded
				// up to steps of 1/elevations.
				if ( grid[x,y] < seaLevel ) {
					// if we come to the coast, we should cut-off the noise
					// the land would be rolling underwater
					grid[x,y] = 0;
				} else {
					// not sea, set starting at 0
					grid[x,y] -= seaLevel;
					// snap height to an elevation increment
					grid[x,y] = Mathf.Ceil(grid[x,y] * elevations) / elevations;
				}
			}
		}
		return grid;
	}

	private float[,] generateTemperature(float[,] heightMap, int sizex, int sizey, float southPole, float northPole, float highAltitude, float minTemp, float maxTemp)
	{
		float[,] temperatures = new float[sizex, sizey];
		float[,] temperaturePertubationGrid = generateFBM(sizex, sizey, 9, 16);
		
		for (int y=0; y<sizey; y++) {
			
			// Calculate temperature based on distance from equator (0.5)
			float temp = Mathf.Lerp(southPole, northPole, (float)y / sizey);
			// but make sure there is some limtation for the Earth's poles
			temp = Mathf.Min(temp, maxTemp);
			
			for (int x=0; x<sizex; x++) {
				
				temperatures[x,y] = temp;
				
				// higher altitudes depict lower temperatures
				if (heightMap[x,y] >= highAltitude) {
					// Only heights at or above highAltitude are cooled; with highAltitude 1 and
					// heights in 0-1, only the top value qualifies.
					temperatures[x,y] -= (heightMap[x,y] - highAltitude);
				}
				
				// apply a uniformly random temperature perturbation at every map location
				// this should be larger than rounding to have any effect
				float perturbMod = temperaturePertubationGrid[x,y] * 0.3f;
				// This adds half of perturbMod, so the shift is always 0.15 × the noise value and
				// never negative for non-negative noise.
				temperatures[x,y] += perturbMod - perturbMod/2;
				
				// Results are clamped to minTemp..maxTemp, 0.5 to 1 as called from Start.
				temperatures[x,y] = Mathf.Clamp(temperatures[x,y], minTemp, maxTemp);
			}
		}
		return temperatures;
	}
	
	private float[,] generateFBM(int sizex, int sizey, float octaves, float scale)
	{
		float lacunarity = 2f;
		float fractalH = 0.8f;
		float offset = 0;
		FractalNoise fbm = new FractalNoise(fractalH, lacunarity, octaves, new Perlin());
		float[,] grid = new float[sizex, sizey];

		PerlinNoise perlin = new PerlinNoise(UnityEngine.Random.seed);
		
		for (int y = 0; y < sizey; y++) {
			for (int x = 0; x < sizex; x++) {
				float modx = (float)x/sizex;
				float mody = (float)y/sizey;
				
				// Grid coordinates are scaled to 0..scale before sampling, so larger scales give
				// finer features.
				grid[x,y] = fbm.HybridMultifractal(modx * scale,mody * scale, offset) + 0.5f;
			}
		}
		return grid;
	}

	private float[,] generateMoisture (int sizex, int sizey)
	{
		float scale = 12;
		float octaves = 12;
		float[,] grid = generateFBM(sizex, sizey, octaves, scale);
		
		return Normalize(grid);
	}

	private float[,] generateHeightWithLibNoise (int sizex, int sizey) {
		// Conquering the Heights - módulos de ruído heterogêneo
		ImprovedPerlin perlin = new ImprovedPerlin();
		perlin.Quality = NoiseQuality.Best;
		// The libnoise seed follows Unity's seed, so a synced seed also repeats this layer.
		perlin.Seed = UnityEngine.Random.seed;

		Graphics.Tools.Noise.Filter.Billow fbm = new Billow();
		fbm.Bias = -0.2f;
		fbm.Scale = 1;
		fbm.Frequency = 2.0f;
		fbm.Lacunarity = 1.5707963705062866f;
		fbm.OctaveCount = 8.0f;
		fbm.Offset = 0.0f;
		fbm.Gain = 2.0f;

		fbm.Primitive2D = perlin;
		fbm.Primitive3D = perlin;
		
		// Samples the plane from -1 to 1 on both axes at sizex × sizey points.
		NoiseMapBuilderPlane walk = new NoiseMapBuilderPlane(-1, 1, -1, 1, true);
		NoiseMap heightMap = new NoiseMap();
		walk.SetSize(sizex, sizey);
		walk.SourceModule = fbm;
		walk.NoiseMap = heightMap;
		walk.Build();

		float[,] grid = new float[sizex, sizey];
		for (int y = 0; y < sizey; y++) {
			for (int x = 0; x < sizex; x++) {
				grid[x,y] = walk.NoiseMap.GetValue(x , y);
			}
		}
		return grid;
	}
	
	/**
	 * Draws a single, random set of cells, from the given origin.
	 */
	private Vector2[] DrawRandomLine(Vector2 origin, int segments, float lengthMin, float lengthMax) {
		// Holds the origin plus one point per segment.
		Vector2[] points = new Vector2[segments+1];
		points[0] = origin;
		
		for (int i = 0; i < segments; i++) {
			Vector2 endpoint = Vector2.zero;
			
			// Repeat until we get a point not on the edge.
			// We must keep iterating if the length doesn't work for us, either.
			while (endpoint.x <= 0 || endpoint.x >= width || endpoint.y <= 0 || endpoint.y >= height) {
				float length = UnityEngine.Random.Range(lengthMin, lengthMax);
				
				endpoint = (points[i] + (UnityEngine.Random.insideUnitCircle * length));
			}
			
			points[i+1] = endpoint;
		}
		return points;
	}
	
	/// <summary>
	/// a and b must have the same size; the size is taken from a.
	/// </summary>
	private float[,] Multiply(float[,] a, float[,] b) {
		int x, y;
		int sizex = a.GetLength(0);
		int sizey = a.GetLength(1);
		float[,] grid = new float[sizex, sizey];
		
		for (y = 0; y < sizey; y ++) {
			for (x = 0; x < sizex; x ++) {
				grid[x,y] = a[x,y] * b[x,y];
			}
		}
		return grid;
	}
	
	/**
	 * Destructive addition of two grids, a is overwritten.
	 * factor: how much of b should be added to a.
	 */
	private float[,] Add(float[,] a, float[,] b, float factor) {
		int x, y;
		int sizex = a.GetLength(0);
		int sizey = a.GetLength(1);
		
		for (y = 0; y < sizey; y ++) {
			for (x = 0; x < sizex; x ++) {
				a[x,y] = a[x,y] + (b[x,y] * factor);
			}
		}
		return a;
	}
	
	private float[,] Normalize(float[,] grid)
	{
		int sizex = grid.GetLength(0);
		int sizey = grid.GetLength(1);
		float[,] normalGrid = new float[sizex, sizey];
		
		// for normalizing later
		int x, y;
		float minMetrics = Mathf.Infinity;
		// Starting max at -1 would be wrong only if every value is below -1.
		float maxMetrics = -1;
		for (y = 0; y < sizey; y ++) {
			for (x = 0; x < sizex; x ++) {
				float v = grid[x,y];
				if (v > maxMetrics) {
					maxMetrics = v;
				}
				if (v < minMetrics) {
					minMetrics = v;
				}
			}
		}
		
		// Now normalize cells
		for (y = 0; y < sizey; y ++) {
			for (x = 0; x < sizex; x ++) {
				// A flat grid makes max - min zero, which gives NaN or infinity here.
				normalGrid[x,y] = (grid[x,y] - minMetrics) / (maxMetrics - minMetrics);
				if (normalGrid[x,y] > 1 || normalGrid[x,y] < 0) {
					Debug.Log ("ERROR: normalized to " + normalGrid[x,y]);
				}
			}
		}
		
		return normalGrid;
	}

	/** Return a list of coords that corresond to a certain set of fitness requirements. */
	public List<Vector3> generateValidSpots(float[,] mapGrid, SpotFitness fitness) {
		List<Vector3> spots = new List<Vector3>();

		// Scans the grid field, not the mapGrid argument.
		for (int y = 0; y < grid.GetLength(1); y ++) {
			for (int x = 0; x < grid.GetLength(0); x ++) {
				// Each spot's coordinates are stored as x, height, then y in the z field.
				if (fitness(grid[x,y])) {
					spots.Add(new Vector3(x, grid[x,y], y));
				}
			}
		}
		return spots;
	}

	public delegate bool SpotFitness(float height);
	
	private bool isValidVillageSpot (float h)
	{
		return (h > 0.15f && h < 0.9f);
	}
	
	/** generate locations for villages, ports, and tower sites */
	private List<SiteData> generateSites (int numVillages)
	{
		// will keep these at least 5 tiles away.
		int distance = 5;
		float distanceSqr = Mathf.Pow(distance, 2);

		// All forbidden locations (areas we won't generate sites in: water, mountains, rockies, etc).
		List<Vector3> denyList = new List<Vector3>();

		List<Vector3> potentialList = generateValidSpots(grid, isValidVillageSpot);

		for (int i = 0; i < numVillages; i++) {
			Vector3 coord = new Vector3(-1, -1, -1);
			bool fits = false;
			int tries = 0;
			// keep generating new sites until one fits our constraints
			while (!fits) {
				// At most 11 tries; after that the last coordinate picked is kept even if it does
				// not fit.
				if (tries > 10) {
					break;
				}
				tries ++;
				// a coord from our list we generated at start filled with only potential town spots
				coord = potentialList[UnityEngine.Random.Range(0, potentialList.Count)];

				// if we've "stolen" this before we can keep looking.
				if (denyList.Contains(coord)) {
					continue;
				}

				// assume fine, now look if it breaks our constraints: 
				fits = true;
				
				foreach (Vector3 c in denyList) {
					Vector3 difference = (c - coord);
					float len = difference.sqrMagnitude;
					if (len < distanceSqr) {
						fits = false;
						break;
					}
				}
			}
			
			// save the location
			denyList.Add(coord);
		}
		List<SiteData> sites = new List<SiteData>();
		// Returns an empty list; the chosen coordinates are dropped.
		return sites;
	}

	public bool GetFitness(float[,] grid)
	{
		// Make sure what are we don't have TOO much water.
		int waterTiles = 0;
		float pix;
		foreach (float p in grid) { // checks each value in the array
			pix = p;
			// Counts land cells, not water cells, despite the variable's name.
			if (pix >= 0.01f) // 0 = pitch black
			{
				waterTiles++;
			}
		}
		float percentLand = (float)waterTiles / grid.Length;
		if (percentLand < minimumPercentLand) {
			Debug.LogWarning("Rejected world with too little land: " + percentLand);
			return false;
		}
		return true;
	}

	public static float[,] MakeNoise(FractalNoise fractal, int sizex, int sizey, float scale, float offset)
	{
		int x,y;
		float[,] grid = new float[sizex, sizey];
		
		for ( y=0; y<sizey; y++) {
			for ( x=0; x<sizex; x++) {
				
				float modx = (float)x/sizex;
				float mody = (float)y/sizey;
				
				// Sampled values are raised by 0.6.
				grid[x,y] = fractal.HybridMultifractal(modx * scale,mody * scale, offset) + 0.6f;
			}
		}
		return grid;
	}

}
