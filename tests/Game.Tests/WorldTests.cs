/*
 * Tests for the world level: continent grids, saving and loading a continent, site placement,
 * overworld chunk streaming and the minimap, session time and character saving, small visual
 * effects, the midpoint-displacement map, mod skins and meshes, and the saved-data records.
 * Helpers build either a bare generator or the full continent with the player as focus. Frames are
 * driven with Engine.Step and Engine.Run. Engine.Reset stands for a new session, in which save
 * files and PlayerPrefs written before it are read back. PressF2 triggers the save, and the
 * four-vertex quad meshes give the UV and colour checks something to compare.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Calnolor.Data;
using SerializedData;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Jobs W1-W9: continent generation, saves, sites, the overworld and its effects, mods and the
	/// saved-data records.
	/// </summary>
	public class WorldTests : GameTest
	{
		/// <summary>
		/// Cell size for WorldToHexPosition and HexToWorldPosition, so a world position of 1600 on
		/// x and z is cell 16 and 4800 is cell 48.
		/// </summary>
		static readonly Vector2 chunkSize = new Vector2(100f, 100f);

		// A bare generator; a positive seed makes a new continent from it, 0 loads the saved one.
		static SkyRogueContinentGenerator Continent(int seed)
		{
			// syncSeed is static and is set before the component exists; the Engine.Step that
			// follows runs the frame in which the generator fills its grids, so they can be read
			// as soon as this returns.
			SkyRogueContinentGenerator.syncSeed = seed;
			SkyRogueContinentGenerator gen = new GameObject("continent").AddComponent<SkyRogueContinentGenerator>();
			Engine.Step();
			return gen;
		}

		// The world level's continent (generator, sites, overworld, palette), the player as its focus
		// at cell (16, 16); a positive seed makes a new continent, 0 loads the saved one. Without
		// sites (no part of the job) the frames stay quick.
		static Overworld World(int seed, bool sites = true)
		{
			SkyRogueContinentGenerator.syncSeed = seed;
			Transform player = new GameObject("player").transform;
			// 1600 / 100 on both axes puts the focus at cell (16, 16).
			player.position = new Vector3(1600f, 0f, 1600f);
			Transform home = new GameObject("home").transform;
			home.position = new Vector3(3200f, 600f, -300f);
			// The blank chunk art has no vertices; four give the palette colour somewhere to show.
			Scenes.Assets().chunk.GetComponentInChildren<MeshFilter>().sharedMesh.vertices = new Vector3[4];
			SkyRogueContinentGenerator gen = Scenes.Continent(home, player);
			// Only a positive seed sets generateNew, so 0 and negative seeds both take the loading
			// path.
			gen.generateNew = seed > 0;
			if (!sites)
			{
				// DestroyImmediate rather than Destroy, because Destroy waits for the end of a
				// frame and the SiteRenderer would still take part in the first frame.
				UnityEngine.Object.DestroyImmediate(gen.GetComponent<SiteRenderer>());
			}
			// The Overworld sits on the generator's own GameObject; tests reach the generator back
			// through its continentGen field.
			return gen.GetComponent<Overworld>();
		}

		/// <summary>
		/// The key is held for exactly one step and then released, so the F2 handler sees a single
		/// frame with the key down.
		/// </summary>
		static void PressF2()
		{
			Input.SetKey(KeyCode.F2, true);
			Engine.Step();
			Input.SetKey(KeyCode.F2, false);
		}

		/// <summary>
		/// The mesh has four vertices and a material with a null shader, so UV checks compare
		/// against four repeated cells and effect components have a renderer and material to work
		/// on.
		/// </summary>
		static GameObject Quad(string name)
		{
			GameObject go = new GameObject(name);
			Mesh mesh = new Mesh();
			mesh.vertices = new Vector3[4];
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
			return go;
		}

		// The palette cell PaletteTexture gives a colour index, 4 colours a row.
		static Vector2 PaletteCell(int index)
		{
			// Integer division picks the row. Index 6 gives column 2, so x is 0.5, and row 1, so y
			// is 1 - 0.25 = 0.75. Index 9 gives (0.25, 0.5).
			return new Vector2((index % 4) * 0.25f, 1f - (index / 4) / 4f);
		}

		/// <summary>
		/// Counts the cells of a size-by-size square starting at (fromX, fromY) whose height is
		/// above 0.05, the same bound W4 requires of every drawn chunk, so the count is the number
		/// of chunks expected in that square.
		/// </summary>
		static int LandCells(float[,] grid, int fromX, int fromY, int size)
		{
			int count = 0;
			for (int y = fromY; y < fromY + size; y++)
			{
				for (int x = fromX; x < fromX + size; x++)
				{
					count += grid[x, y] > 0.05f ? 1 : 0;
				}
			}
			return count;
		}

		static void AssertGrid(float[,] grid)
		{
			// Cast<float> flattens the 2D grid, giving 64 × 64 = 4096 values. These must lie in
			// [0, 1] and must not all be equal.
			float[] values = grid.Cast<float>().ToArray();
			Assert.Equal(64 * 64, values.Length);
			Assert.All(values, v => Assert.InRange(v, 0f, 1f));
			Assert.True(values.Max() > values.Min());
		}

		[Fact]
		public void W1_GenerateAContinent()
		{
			SkyRogueContinentGenerator gen = Continent(1234);

			AssertGrid(gen.grid);
			AssertGrid(gen.temperatureGrid);
			AssertGrid(gen.moistureGrid);
			Assert.Equal(1234, gen.data.seed);
			// A new continent's clock starts at the tick count of this DateTime.
			Assert.Equal(new DateTime(700, 5, 1, 10, 0, 0).Ticks, gen.data.time);
			HashSet<string> biomes = new HashSet<string>();
			for (int y = 0; y < 64; y++)
			{
				for (int x = 0; x < 64; x++)
				{
					string biome = Overworld.GetBiome(gen.grid[x, y], gen.temperatureGrid[x, y], gen.moistureGrid[x, y]);
					biomes.Add(biome);
					Color expected = SkyRogueContinentGenerator.biomeColors[biome];
					Color pixel = gen.terrainTex.GetPixel(x, y);
					// Red, green and blue are each compared within 0.01 of the biome colour; alpha
					// is not checked.
					Assert.True(Mathf.Abs(pixel.r - expected.r) < 0.01f && Mathf.Abs(pixel.g - expected.g) < 0.01f && Mathf.Abs(pixel.b - expected.b) < 0.01f);
				}
			}
			Assert.Contains("ocean", biomes);
			Assert.True(biomes.Count > 2);

			// xUnit compares the two arrays element by element, so the same seed must reproduce
			// every cell and a different seed must change at least one.
			Assert.Equal(gen.grid, Continent(1234).grid);
			Assert.NotEqual(gen.grid, Continent(4321).grid);
		}

		[Fact]
		public void W2_SaveAndLoadAContinent()
		{
			SkyRogueContinentGenerator saved = World(4321, false).continentGen;
			// A tenth of a second of frames runs before the save key is pressed.
			Engine.Run(0.1f);
			PressF2();

			// Save files go in a Save folder next to dataFolder's parent, in one world_<seed>
			// folder per continent.
			string folder = Path.Combine(dataFolder, "..", "Save", "world_4321");
			foreach (string file in new[] { "world.json", "heightMap.png", "tempMap.png", "moistMap.png" })
			{
				Assert.True(File.Exists(Path.Combine(folder, file)), file);
			}
			// PlayerPrefs keeps the path relative to the Save folder, with a leading slash;
			// Continent(0) finds the world through it after the reset.
			Assert.Equal("/world_4321/world.json", PlayerPrefs.GetString("worldFile"));

			// Next session: the generator finds the world file in PlayerPrefs.
			Engine.Reset();
			SkyRogueContinentGenerator loaded = Continent(0);
			Assert.Equal(4321, loaded.data.seed);
			float[][,] before = { saved.grid, saved.temperatureGrid, saved.moistureGrid };
			float[][,] after = { loaded.grid, loaded.temperatureGrid, loaded.moistureGrid };
			for (int i = 0; i < 3; i++)
			{
				for (int y = 0; y < 64; y++)
				{
					for (int x = 0; x < 64; x++)
					{
						// The loaded grids must match the saved ones within 0.003 rather than
						// exactly, which allows small rounding in the stored maps while still
						// catching a different continent.
						Assert.InRange(after[i][x, y] - before[i][x, y], -0.003f, 0.003f);
					}
				}
			}
		}

		// What the continent's SiteRenderer placed: prefab name and grid cell.
		static List<string> Layout()
		{
			// Only clones of these five prefabs count. Each entry is the name plus the cell, and
			// the list is sorted so the comparison does not depend on FindObjectsOfType order.
			string[] kinds = { "site(Clone)", "commandcenter(Clone)", "airbase(Clone)", "patrolzone(Clone)", "tower(Clone)" };
			return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => kinds.Contains(t.name))
				.Select(t => t.name + " " + Overworld.WorldToHexPosition(t.position, chunkSize)).OrderBy(s => s).ToList();
		}

		[Fact]
		public void W3_PopulateSites()
		{
			Overworld world = World(2468);
			// One more frame after the level is built before the placed objects are searched for.
			Engine.Step();
			float[,] grid = world.continentGen.grid;
			List<Transform> placed = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("(Clone)")).ToList();
			// Maps a prefab name to the grid height under each of its clones, going from world
			// position to cell.
			Func<string, float[]> heights = name => placed.Where(t => t.name == name + "(Clone)").Select(t =>
			{
				Vector2 cell = Overworld.WorldToHexPosition(t.position, chunkSize);
				return grid[(int)cell.x, (int)cell.y];
			}).ToArray();

			// 20 land sites and 5 at sea, one command centre on land, 2 airbases, 3 patrols up high
			// and one at half height over the command centre.
			Assert.Equal(20, heights("site").Count(h => h >= 0.1f && h < 0.9f));
			// Sea sites must be below 0.01, and land sites lie in [0.1, 0.9), so no site is
			// counted twice.
			Assert.Equal(5, heights("site").Count(h => h < 0.01f));
			Assert.InRange(heights("commandcenter").Single(), 0.1f, 0.9f);
			Assert.Equal(2, heights("airbase").Length);
			Assert.NotEmpty(heights("tower"));
			// Sorted patrol altitudes: one at 550, half of 1100, and three at 1100.
			Assert.Equal(new[] { 550f, 1100f, 1100f, 1100f }, placed.Where(t => t.name == "patrolzone(Clone)").Select(t => t.position.y).OrderBy(y => y));
			// A single pick keeps its distance from the start too.
			Vector3 start = new Vector3(1f, 0.5f, 1f), far = new Vector3(40f, 0.5f, 40f);
			for (int i = 0; i < 10; i++)
			{
				// Asked for one spot from both candidates, the pick must be far; the ten runs
				// expose a choice that only sometimes lands right.
				Assert.Equal(new[] { far }, world.GetComponent<SiteGenerator>().ChooseRegularSpots(new List<Vector3> { start, far }, 1, 32f, start));
			}

			// Saved and loaded, the continent places the same sites again.
			List<string> before = Layout();
			// Save, start a new session, load with seed 0, then give the sites one frame before
			// comparing the layout.
			PressF2();
			Engine.Reset();
			World(0);
			Engine.Step();
			Assert.Equal(before, Layout());
		}

		[Fact]
		public void W4_OverworldChunksAndMinimap()
		{
			Overworld world = World(1357, false);
			Minimap minimap = new GameObject("minimap").AddComponent<Minimap>();
			minimap.transform.parent = new GameObject("map group").transform;
			minimap.continent = world.continentGen;
			minimap.overworld = world;
			// The minimap builds its tiles from chunkPrefab, here a marked quad prefab, under the
			// map group parent.
			minimap.mapScale = 0.01f;
			minimap.chunkPrefab = Engine.MarkPrefab(Quad("tile"));
			// One and a half seconds of frames for chunks around the focus to appear.
			Engine.Run(1.5f);
			float[,] grid = world.continentGen.grid;
			// Chunks are named "(x,y)" after their cell, so a leading parenthesis picks them out
			// among other scenery children.
			Func<List<Transform>> chunks = () => world.scenery.Cast<Transform>().Where(t => t.name.StartsWith("(")).ToList();

			// The focus at cell (16, 16) draws the 32x32 cells around it, land cells only.
			Assert.Equal(LandCells(grid, 0, 0, 32), chunks().Count);
			foreach (Transform chunk in chunks())
			{
				int[] cell = chunk.name.Trim('(', ')').Split(',').Select(int.Parse).ToArray();
				float height = grid[cell[0], cell[1]];
				Assert.True(cell[0] < 32 && cell[1] < 32 && height > 0.05f);
				// A chunk sits at its cell's world position, raised to height × 200, and
				// converting that position back must give the same cell.
				Assert.Equal(Overworld.HexToWorldPosition(new Vector3(cell[0], height * 200f, cell[1]), chunkSize), chunk.localPosition);
				Assert.Equal(new Vector2(cell[0], cell[1]), Overworld.WorldToHexPosition(chunk.localPosition, chunkSize));
				Vector2 colour = PaletteCell(world.blockTypeColorMap[world.GetBiomeAt(cell[0], cell[1])]);
				Assert.Equal(Enumerable.Repeat(colour, 4), chunk.GetComponentInChildren<MeshFilter>().sharedMesh.uv);
			}

			// World (4800, 4800) is cell (48, 48), so the square of cells 32–63 on both axes is
			// added. The earlier chunks stay, so the counts add up.
			world.focus.position = new Vector3(4800f, 0f, 4800f);
			Engine.Run(1f);
			Assert.Equal(LandCells(grid, 0, 0, 32) + LandCells(grid, 32, 32, 32), chunks().Count);
			// Moved scenery: the focus is read in its space, here at cell (48, 16).
			world.scenery.position = new Vector3(-1600f, 0f, 0f);
			world.focus.position = new Vector3(3200f, 0f, 1600f);
			Engine.Run(1f);
			Assert.Equal(LandCells(grid, 0, 0, 32) + LandCells(grid, 32, 32, 32) + LandCells(grid, 32, 0, 32), chunks().Count);

			// The minimap draws one tile for every land cell of the whole 64 × 64 grid, whatever
			// the focus.
			Assert.Equal(LandCells(grid, 0, 0, 64), minimap.transform.childCount);
			foreach (Transform tile in minimap.transform)
			{
				int[] cell = tile.name.Trim('(', ')').Split(',').Select(int.Parse).ToArray();
				Vector2 colour = PaletteCell(world.blockTypeColorMap[world.GetBiomeAt(cell[0], cell[1])]);
				Assert.Equal(Enumerable.Repeat(colour, 4), tile.GetComponent<MeshFilter>().sharedMesh.uv);
			}
		}

		[Fact]
		public void W5_OverworldSession()
		{
			// Loading "battle" just creates a GameObject of that name, which the end of the test
			// looks for.
			Application.RegisterLevel("battle", () => new GameObject("battle"));
			RenderSettings.skybox = new Material((Shader)null);
			new CharacterData { name = "ace" }.SaveToFile("../Save/character_ace.json");
			// The stored noon is what the day-night cycle starts from.
			PlayerPrefs.SetString("currentTime", new DateTime(700, 5, 1, 12, 0, 0).Ticks.ToString());
			Overworld world = World(1357, false);
			DayNightCycle dayNight = new GameObject("day night").AddComponent<DayNightCycle>();
			// With automatic ticking off, game time moves only when the player controller advances
			// it.
			dayNight.automaticallyTick = false;
			dayNight.sunlight = new GameObject("sun").AddComponent<Light>();
			dayNight.timeDisplay = new GameObject("clock").AddComponent<GUIText>();
			dayNight.sunlightColors = new[] { Color.red, Color.white };
			OverworldController player = world.focus.gameObject.AddComponent<OverworldController>();
			player.overworld = world;
			player.dayNight = dayNight;
			player.characterFile = "../Save/character_ace.json";
			Engine.Run(0.1f);

			// The saved noon: the sun stands high at full light, the clock shows the time.
			Assert.Equal(0.6f, dayNight.sunlight.intensity, 3);
			Assert.Equal(90f, dayNight.sunlight.transform.eulerAngles.x, 1);
			Assert.Contains(new DateTime(700, 5, 1, 12, 0, 0).ToLongTimeString(), dayNight.timeDisplay.text);

			// Time stands still while the player does, and runs at twice the frame time while moving.
			DateTime still = dayNight.gameTime;
			Engine.Run(0.2f);
			Assert.Equal(still, dayNight.gameTime);
			Input.SetAxis("Horizontal_1", 1f);
			Engine.Run(0.5f);
			Input.SetAxis("Horizontal_1", 0f);
			// Half a second of input at two game minutes per real second is one game minute, 60
			// seconds, with 0.1 s of slack either way.
			Assert.InRange((dayNight.gameTime - still).TotalSeconds, 59.9, 60.1);

			// Only x and z are saved, each rounded: 12.6 becomes 13, 20.4 becomes 20, and the
			// height of 3 is dropped.
			player.transform.position = new Vector3(12.6f, 3f, 20.4f);
			Assert.True(player.OnSaveGame());
			CharacterData saved = BaseData.LoadFromFile<CharacterData>("../Save/character_ace.json");
			Assert.Equal("ace", saved.name);
			Assert.Equal(new[] { 13, 20 }, saved.worldPosition);
			Assert.Equal(dayNight.gameTime.Ticks, saved.time);
			Assert.Equal("../Save/character_ace.json", PlayerPrefs.GetString("characterFile"));
			Assert.Equal(world.GetBiomeAt(13, 20), PlayerPrefs.GetString("currentBiomeName"));
			Assert.Equal(dayNight.gameTime.Ticks.ToString(), PlayerPrefs.GetString("currentTime"));

			// The level loads once the fade to black has played.
			player.SendMessage("LoadLevel", "battle");
			Engine.Run(0.9f);
			Assert.NotNull(GameObject.Find("effect_fullscreenfade(Clone)"));
			Assert.Null(GameObject.Find("battle"));
			Engine.Run(0.2f);
			Assert.Equal("battle", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("battle"));
			Assert.Null(GameObject.Find("player"));
		}

		// Sees the fog while its camera renders: it sits before FogLayer, so its OnPostRender comes first.
		class FogProbe : MonoBehaviour
		{
			/// <summary>
			/// Records RenderSettings.fog as it stands during the camera's render.
			/// </summary>
			public bool fogWhileRendering;

			void OnPostRender()
			{
				fogWhileRendering = RenderSettings.fog;
			}
		}

		[Fact]
		public void W6_Effects()
		{
			// Clouds: a grid of counts[p] over size at the altitude, the same for the same seed.
			Func<Vector3[]> clouds = () =>
			{
				GameObject cloud = new GameObject("cloud");
				new GameObject("puff").transform.parent = cloud.transform;
				CloudSpawner spawner = new GameObject("clouds").AddComponent<CloudSpawner>();
				spawner.root = spawner.transform;
				spawner.size = new Vector2(300f, 300f);
				spawner.prefabs = new[] { Engine.MarkPrefab(cloud) };
				spawner.altitudes = new[] { 500f };
				spawner.counts = new[] { 9 };
				Engine.Step();
				// Each cloud contributes its own position and its first child's position, so nine
				// clouds give 18 vectors, and index 16 is the ninth cloud.
				return spawner.root.Cast<Transform>().SelectMany(t => new[] { t.position, t.GetChild(0).position }).ToArray();
			};
			// Set once before the first layout only; the second call after Engine.Reset must still
			// give the same positions.
			SkyRogueContinentGenerator.syncSeed = 99;
			Vector3[] layout = clouds();
			Assert.Equal(18, layout.Length);
			Assert.InRange(layout[16].x, 199f, 201f);
			Assert.InRange(layout[16].z, 199f, 201f);
			// Even indexes are the cloud roots, which must sit at the 500 altitude.
			Assert.All(layout.Where((p, i) => i % 2 == 0), p => Assert.InRange(p.y, 499f, 501f));
			Engine.Reset();
			Assert.Equal(layout, clouds());

			// Fog: on while its camera renders, back to the scene's setting after.
			GameObject cam = new GameObject("camera");
			cam.AddComponent<Camera>();
			FogProbe probe = cam.AddComponent<FogProbe>();
			FogLayer fog = cam.AddComponent<FogLayer>();
			// All four pairs of scene fog and layer fog are run, so the scene's value is restored
			// whether it was on or off.
			foreach (bool sceneFog in new[] { true, false })
			{
				foreach (bool cameraFog in new[] { true, false })
				{
					RenderSettings.fog = sceneFog;
					fog.enableFog = cameraFog;
					Engine.Run(0.1f);
					Assert.Equal(cameraFog, probe.fogWhileRendering);
					Assert.Equal(sceneFog, RenderSettings.fog);
				}
			}

			// Scrolling: speed times the time passed.
			GameObject water = Quad("water");
			MeshUVAnimation scroll = water.AddComponent<MeshUVAnimation>();
			scroll.speed = new Vector2(1f, 0.5f);
			Engine.Run(1f);
			// Speed (1, 0.5) over one second gives an offset near (1, 0.5).
			Assert.InRange(water.renderer.sharedMaterial.mainTextureOffset.x, 0.99f, 1.01f);
			Assert.InRange(water.renderer.sharedMaterial.mainTextureOffset.y, 0.49f, 0.51f);
			// Destroyed, it leaves the shared material unscrolled, without an error.
			Material waterMaterial = water.renderer.sharedMaterial;
			UnityEngine.Object.Destroy(water);
			Engine.Step();
			Assert.Equal(Vector2.zero, waterMaterial.mainTextureOffset);
			Assert.DoesNotContain(Debug.lines, l => l.StartsWith("Error: "));

			// Billboard: turned as the main camera.
			cam.tag = "MainCamera";
			cam.transform.rotation = Quaternion.Euler(20f, 130f, 0f);
			GameObject sprite = Quad("sprite");
			sprite.AddComponent<Billboard>();
			Engine.Step();
			Assert.True(Quaternion.Angle(cam.transform.rotation, sprite.transform.rotation) < 0.01f);

			// Palette colour: index 6 of 4 a row, then index 9 once changed.
			GameObject crate = Quad("crate");
			// The object is inactive while the colorizer is set up, so on activation it already
			// sees index 6; the UVs are checked without stepping a frame.
			crate.SetActive(false);
			PaletteColorizer colorizer = crate.AddComponent<PaletteColorizer>();
			colorizer.palette = new GameObject("palette").AddComponent<PaletteTexture>();
			colorizer.colorIndex = 6;
			crate.SetActive(true);
			Assert.Equal(Enumerable.Repeat(new Vector2(0.5f, 0.75f), 4), crate.GetComponent<MeshFilter>().sharedMesh.uv);
			colorizer.colorIndex = 9;
			// A changed index takes effect on the next frame.
			Engine.Step();
			Assert.Equal(Enumerable.Repeat(new Vector2(0.25f, 0.5f), 4), crate.GetComponent<MeshFilter>().sharedMesh.uv);
		}

		[Fact]
		public void W7_MidpointDisplacement()
		{
			GameObject map = Quad("map");
			map.AddComponent<RMDTexture>();
			Terrain terrain = new GameObject("terrain").AddComponent<Terrain>();
			terrain.terrainData = new TerrainData();
			terrain.gameObject.AddComponent<LoadHeightmap>();
			Engine.Step();

			Texture2D texture = (Texture2D)map.renderer.material.mainTexture;
			Assert.Equal(64, texture.width);
			Assert.Equal(64, texture.height);
			Color[] pixels = texture.GetPixels();
			// Every pixel is grey, with red, green and blue equal, and more than two distinct
			// shades.
			Assert.All(pixels, p => Assert.True(p.r == p.g && p.g == p.b));
			Assert.True(pixels.Select(p => p.r).Distinct().Count() > 2);

			float[] heights = terrain.terrainData.GetHeights(0, 0, 33, 33).Cast<float>().ToArray();
			// The 33 × 33 terrain heights stay within [0, 0.01] and must have over a hundred
			// distinct values.
			Assert.All(heights, h => Assert.InRange(h, 0f, 0.01f));
			Assert.True(heights.Distinct().Count() > 100);
		}

		static void WritePng(string path, Color colour)
		{
			// A 2 × 2 texture of one colour; the folder is created first so a new Mod/Skins path
			// can be written.
			Texture2D texture = new Texture2D(2, 2);
			texture.SetPixels(Enumerable.Repeat(colour, 4).ToArray());
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, texture.EncodeToPNG());
		}

		[Fact]
		public void W8_ModContent()
		{
			// No Mod/Skins folder: no skins.
			Assert.Empty(ModLoader.LoadSkins(Scenes.Assets().defaultSkin));

			// Two skins, one with its decal, and a file that is no PNG.
			string skins = Path.Combine(dataFolder, "..", "Mod", "Skins");
			WritePng(Path.Combine(skins, "RED_BARON.png"), Color.red);
			WritePng(Path.Combine(skins, "RED_BARON_DECAL.png"), Color.white);
			WritePng(Path.Combine(skins, "BLUE.png"), Color.blue);
			File.WriteAllText(Path.Combine(skins, "BROKEN.png"), "not a png");

			// The loadout editor's skin slot (the sixth) offers both, after the empty choice.
			Director director = Scenes.Hangar();
			Engine.Step();
			// Down, then five presses of Right reach the sixth slot; Return opens its chooser.
			Press(KeyCode.DownArrow);
			for (int i = 0; i < 5; i++)
			{
				Press(KeyCode.RightArrow);
			}
			Press(KeyCode.Return);
			List<GameObject> offered = director.menuChooser.GetComponentInChildren<GUISlotAssigner>().selectedSlotChooser.choicePrefabs;
			Assert.Equal("empty", offered[0].name);
			// Underscores in the file name become spaces. The _DECAL file pairs with its base skin
			// instead of being offered itself, and the text file named BROKEN.png is not offered.
			Assert.Equal(new[] { "skin_BLUE", "skin_RED BARON" }, offered.Skip(1).Select(s => s.name).OrderBy(n => n));
			GameObject baron = offered.Single(s => s.name == "skin_RED BARON");
			GameObject blue = offered.Single(s => s.name == "skin_BLUE");
			Assert.Equal("RED BARON", baron.GetComponent<Description>().shortName);
			Assert.Equal(Color.red, ((Texture2D)baron.transform.Find("graphics").renderer.material.mainTexture).GetPixel(0, 0));
			Assert.Equal(Color.white, ((Texture2D)baron.transform.Find("decals").renderer.material.mainTexture).GetPixel(0, 0));
			Assert.Equal(Color.blue, ((Texture2D)blue.transform.Find("graphics").renderer.material.mainTexture).GetPixel(0, 0));
			Assert.Null(blue.transform.Find("decals"));

			// A fighter with FighterInfoLoader wears the OBJ mesh from Mod/.
			File.WriteAllText(Path.Combine(dataFolder, "..", "Mod", "fighter_basilisk.obj"), "v 0 0 0\nv 1 0 0\nv 1 0 1\nv 0 0 1\nf 1 2 3 4\n");
			GameObject basePrefab = Scenes.Assets().fighter;
			basePrefab.transform.Find("graphics/mesh").localScale = new Vector3(3f, 3f, 3f);
			basePrefab.AddComponent<FighterInfoLoader>();
			GameObject fighter = (GameObject)UnityEngine.Object.Instantiate(basePrefab);
			Transform mesh = fighter.transform.Find("graphics/mesh");
			Assert.Equal(4, mesh.GetComponent<MeshFilter>().sharedMesh.vertexCount);
			Assert.Equal(6, mesh.GetComponent<MeshFilter>().sharedMesh.triangles.Length);
			// The prefab's mesh scale of 3 is replaced by one on the instance that wears the OBJ
			// mesh.
			Assert.Equal(Vector3.one, mesh.localScale);
		}

		[Fact]
		public void W9_SavedData()
		{
			CharacterData character = new CharacterData { name = "ace", gender = 2, worldPosition = new[] { 13, -4 }, time = 220898664000000000 };
			character.stats = new Dictionary<string, int> { { "hp", 30 } };
			character.backpack[2] = "potion";
			ContinentData continent = new ContinentData { seed = 77, time = 3000000000u, siteFiles = new List<string> { "a.json" } };
			MapData map = new MapData { width = 2, height = 1, heightPixels = new[] { 25, 100 } };
			ChunkData chunk = new ChunkData { continent = continent, x = 2, y = 3, width = 1, height = 1, heightPixels = new[] { 5 } };
			GeneratedItemData item = new GeneratedItemData { baseItemPrefabName = "sword", builderClass = "Builder", meshNames = new[] { "Items/blade" } };
			item.StoreColors(new[] { new Color(1f, 0.5f, 0f), Color.blue });
			BaseData[] records = { character, continent, map, chunk, item };
			for (int i = 0; i < records.Length; i++)
			{
				string file = "records/" + i + ".json";
				Assert.True(records[i].SaveToFile(file));
				Type type = records[i].GetType();
				// LoadFromFile is generic, so reflection calls it with each record's runtime type;
				// the reloaded record must save to the same text.
				object back = typeof(BaseData).GetMethod("LoadFromFile").MakeGenericMethod(type).Invoke(null, new object[] { file });
				Assert.Equal(records[i].Save(), ((BaseData)back).Save());
			}
			// The path is built from the continent's seed, 77, and the chunk's x and y, 2 and 3.
			Assert.Equal("./world_77/chunks/2_3_height.png", chunk.heightMapFile);

			// Fake floats hold hundredths; fake vectors lie on the ground plane, rounded.
			Assert.Equal(2.5f, BaseData.ConvertFakeFloat(250));
			Assert.Equal(-0.05f, BaseData.ConvertFakeFloat(-5));
			// Width 2 and height 1 give a [2, 1] grid; each pixel is divided by 100, so 25 becomes
			// 0.25 and 100 becomes 1.
			Assert.Equal(new float[,] { { 0.25f }, { 1f } }, map.LoadMap());
			Assert.Equal(new[] { 13, -4 }, BaseData.StoreFakeVector2(new Vector3(12.6f, 3f, -4.4f)));
			Assert.Equal(new Vector3(13f, 0f, -4f), BaseData.ConvertFakeVector2(new[] { 13, -4 }));
			Assert.Equal(new Vector3(1f, 2f, 3f), BaseData.ConvertFakeVector3(new[] { 1, 2, 3 }));

			// Colours go through HTML strings, eight bits a channel.
			Assert.Equal(new[] { "#FF8000", "#0000FF" }, item.colors);
			Color[] colours = BaseData.Load<GeneratedItemData>(item.Save()).GetColors();
			Assert.Equal(new Color(1f, 128f / 255f, 0f), colours[0]);
			Assert.Equal(Color.blue, colours[1]);
		}
	}
}
