/*
 * Builds the visible overworld around a moving focus from the continent generator's elevation
 * grid. Start maps biome names to palette indices, and StartUp copies the grid, draws it into
 * mapTexture and allocates the discovered flags. Update does nothing until StartUp sets
 * heightmapLoaded. After that, each time the focus enters a new whole-unit cell, Update starts a
 * drawGrid coroutine. That coroutine creates one chunk for each undiscovered land cell in a square
 * around the focus and colours it by GetBiome. HexToWorldPosition and WorldToHexPosition convert
 * between cell indices and scenery-local positions on a grid whose even rows are shifted half a
 * chunk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Overworld : MonoBehaviour {
	
	public SkyRogueContinentGenerator continentGen;
	public DayNightCycle daynight;
	public Transform scenery;
	public Transform focus;

    public Vector2 chunkSize = Vector2.one;
    public float maxElevation = 10f;
	
	//the grid of elevation values
	public float[,] grid;

	/// <summary>
	/// Set once a cell's chunk has been created, so overlapping drawGrid runs never create the same
	/// chunk twice; it has the same dimensions as grid.
	/// </summary>
	public bool[,] discovered;

    /// <summary>
    /// drawGrid waits 1 / this value seconds after each row of cells, so 60 gives about 0.017 s per
    /// row.
    /// </summary>
    public float chunksPerFrame = 60f;
    /// <summary>
    /// Side length, in cells, of the square drawGrid covers; 32 spans from 16 cells before the
    /// centre to 15 after it on each axis.
    /// </summary>
    public int focusRadius = 32;

	private bool heightmapLoaded;
    private Vector2 worldSize;
    /// <summary>
    /// Last floored scenery-local focus position; a new drawGrid starts only when this changes.
    /// </summary>
    private Vector3 currentPos = Vector3.zero;
    public GameObject chunkPrefab;

    private float focusRadiusToCameraDistanceRatio = 2f;
    public Dictionary<string, int> blockTypeColorMap;
    public Texture2D mapTexture;

    void Start()
    {
        //this must be kept in sync with the palette coordinates in PaletteTexture prefab
        string[] paletteColors = new string[] {
            "grass",
            "forest",
            "jungle",
            "desert",
            "mountain",
            "snow",
            "shrubland",
            "savannah",
            "tundra",
            "taiga", 
            "swamp",
            "ocean" 
        };
        // Each name maps to its position in paletteColors, so grass is 0 and ocean is 11; drawGrid
        // looks up GetBiome's result here to pick the palette colour.
        blockTypeColorMap = new Dictionary<string, int>();
        int index = 0;
        foreach(string colorName in paletteColors)
        {
            blockTypeColorMap[colorName] = index;
            index++;
        }
        StartCoroutine("StartUp");
    }
	
	IEnumerator StartUp()
	{
		// The grid is read from continentGen only after this wait, not during the Start call.
		yield return new WaitForSeconds(0.001f);
		
		grid = continentGen.grid;
        mapTexture = Utils.DrawGridOnTexture(grid);
        worldSize = new Vector2(grid.GetLength(0), grid.GetLength(1));
        discovered = new bool[grid.GetLength(0), grid.GetLength(1)];
        for (int x = 0; x < discovered.GetLength(0); x++)
        {
            for (int y = 0; y < discovered.GetLength(1); y++)
            {
                discovered[x, y] = false;
            }
        }
		// Set last, so Update starts drawing only once grid, mapTexture and discovered all exist.
		heightmapLoaded = true;
	}
	
	void Update()
	{
		if(!heightmapLoaded)
		{
			return;
		}
		
		//make sure the ground elevation follows the player whenever the player moves
		//whether we walk around or just come down from the sky
		Vector3 scenePosition = transform.position;
		if(focus != null)
		{
			scenePosition = focus.position;
		}
		// Working in scenery space keeps the cell indices tied to the scenery root's own placement
		// rather than to world coordinates.
		Vector3 localPos = scenery.InverseTransformPoint(scenePosition);
        localPos.x = Mathf.Floor(localPos.x);
        // Height is zeroed, so rising or falling alone never counts as a move.
        localPos.y = 0;
        localPos.z = Mathf.Floor(localPos.z);

        if(localPos != currentPos)
        {
            // Integer division turns the position into a centre cell. For example, local (37, 0,
            // 12) with chunkSize (2, 2) gives centre (18, 6) and a 32 by 32 square. Each move
            // starts another coroutine, and earlier ones keep running alongside it.
            StartCoroutine("drawGrid", new int[] { (int)localPos.x / (int)chunkSize.x, (int)localPos.z / (int)chunkSize.y, focusRadius, focusRadius});
            currentPos = localPos;
        }
        
        //DEBUG
        if(Input.GetKeyDown(KeyCode.F2))
        {        
		    // The continent's own seed, as its maps are saved under that folder.
		    string world = "/world_" + continentGen.data.seed + "/world.json";
            // The same relative path is also recorded under the worldFile key in PlayerPrefs.
            continentGen.SaveToFile(world);
            PlayerPrefs.SetString("worldFile", world);
        }
	}
	
	/// <summary>
	/// Returns a sizex by sizez array with every cell set to TileType.Grass; it does not read the
	/// elevation grid.
	/// </summary>
	public TileType[,] generateMap(int sizex, int sizez)
	{
	    TileType[,] map = new TileType[sizex, sizez];
	    for (int z = 0; z < map.GetLength(0); z++) {
	        for (int x = 0; x < map.GetLength(1); x++)
	        {
	        map[z, x] = TileType.Grass;
	        }
	    }
	    return map;
	}
    
    IEnumerator drawGrid(int[]args)
    {
        if(grid == null)
        {
            yield return null;
        }
        int centerx = args[0];
        int centery = args[1];
        int sizex = args[2];
        int sizey = args[3];
        // Rows and columns run from centre minus size/2 up to centre plus size/2 minus 1, so
        // centre 6 with size 32 covers rows -10 through 21; indices outside the grid are skipped
        // below.
        for (int y = centery - sizey / 2; y < centery + sizey / 2; y ++)
        {
            for (int x = centerx - sizex / 2; x < centerx + sizex / 2; x++)
            {
                //check that the spot is within the array
                if(x < 0 || y < 0 || x >= grid.GetLength(0) || y >= grid.GetLength(1))
                    continue;
                    
                //checking that the cshunk at this current cell has not already been drawn
                //and that the elevation at the center of the cell is not below sea level
                if (!discovered[x, y] && grid[x, y] > 0.05f)
                {
                    discovered[x, y] = true;
                    // Elevation is scaled to world height here because HexToWorldPosition leaves y
                    // as given, so a cell value of 0.4 with maxElevation 10 sits at local height
                    // 4.
                    Vector3 pos = HexToWorldPosition(new Vector3(x, grid[x,y] * maxElevation, y), chunkSize);
                    GameObject chunk = Instantiate(chunkPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                    chunk.name = string.Format("({0},{1})", x, y);
                    chunk.transform.parent = scenery;
					chunk.transform.localPosition = pos;
                    chunk.isStatic = true;
                    string blockType = "grass";
                    
                    // GetBiomeAt only returns names that are keys of blockTypeColorMap, so the
                    // lookup below always finds an index.
                    blockType = GetBiomeAt(x, y);

                    PaletteTexture.Instance.SetUVsToColor(chunk.GetComponentInChildren<MeshFilter>().gameObject, blockTypeColorMap[blockType]);
                }
            }
            // The pause comes once per row, so a full square is spread over many frames.
            yield return new WaitForSeconds(1f / chunksPerFrame);
        }
    }
    
    /// <summary>
    /// Reads all three grids at the same indices, so temperatureGrid and moistureGrid must be at
    /// least as large as grid.
    /// </summary>
    public string GetBiomeAt(int x, int y)
    {
        return GetBiome(grid[x, y], continentGen.temperatureGrid[x, y], continentGen.moistureGrid[x, y]);
    }

    /// <summary>
    /// Elevation is tested first: 0 or below is ocean, and 0.8 or above is mountain, or snow when
    /// temperature is below 0.25. Otherwise the temperature blocks run in order, and a later block
    /// overwrites an earlier one. For example, elevation 0.5, temperature 0.6 and moisture 0.7 pass
    /// the 0.25 block (shrubland, then taiga) and the 0.5 block (grass, then forest), ending as
    /// forest.
    /// </summary>
    public static string GetBiome(float elevation, float temperature, float moisture)
    {
        string blockType = "grass";
        if (elevation <= 0.0f)
        {
            return "ocean";
        }
        if(elevation >= 0.8f)
        {
            blockType = "mountain";
            //instead use temperature to decide if they should be snow
            if(temperature < 0.25f)
            {
                blockType = "snow";                    
            }
            return blockType;
        }
        
        if (temperature < 0.25f)
        {
            //cold
            if(moisture > 0.5f)
            {
                blockType = "taiga";
            }
            if(moisture <= 0.5f)
            {
                blockType = "tundra";
            }
        }
        if (temperature >= 0.25f)
        {
            //colder than average
            if(moisture < 0.3f)
            {
                blockType = "tundra";
            }
            if(moisture >= 0.3f)
            {
                blockType = "shrubland";
            }
            if(moisture > 0.6f)
            {
                blockType = "taiga";
            }
        }
        if (temperature >= 0.5f)
        {
            //warm
            if(moisture < 0.25f)
            {
                blockType = "savannah";
            }
            
            if(moisture >= 0.25f)
            {
                blockType = "grass";
            }
            if(moisture > 0.5f)
            {
                blockType = "forest";
            }
            if(moisture > 0.75f)
            {
                blockType = "swamp";
            }
        }
        
        return blockType;
    }
    
    public static Vector3 HexToWorldPosition(Vector3 input, Vector2 chunkSize)
    {
        // y passes through unchanged, so callers scale it to world height themselves. For example,
        // input (4, h, 2) with chunkSize (2, 3) gives (8, h, 6), and x then becomes 9 because row
        // 2 is even.
        Vector3 pos = new Vector3(input.x * chunkSize.x, input.y, input.z * chunkSize.y);
        if (input.z % 2 == 0f)
        {
            pos.x += chunkSize.x / 2f;
        }
        return pos;
    }
    
    public static Vector2 WorldToHexPosition(Vector3 input, Vector2 chunkSize)
    {
        // Rounding maps a position back to the nearest cell index, after undoing the half-chunk
        // shift of even rows.
        float row = Mathf.Round(input.z / chunkSize.y);
        // Inverts HexToWorldPosition for x and z: (9, h, 6) with chunkSize (2, 3) gives row 2,
        // then 9/2 - 0.5 = 4, so the indices are (4, 2). The returned y holds the row, not a
        // height.
        Vector2 indices = new Vector2(Mathf.Round(input.x / chunkSize.x - (row % 2 == 0f ? 0.5f : 0f)), row);
        return indices;
    }
}
