using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// AI, spawning, missions, network and analytics jobs A1-A11.
	/// </summary>
	public class AiTests : GameTest
	{
		class ShotLog : MonoBehaviour
		{
			public List<Bullet> shots = new List<Bullet>();

			void OnFiredBullet(Bullet bullet)
			{
				shots.Add(bullet);
			}
		}

		static AIFlyer Pilot(Scenes.Kit kit, Vector3 position, int team)
		{
			Fighter fighter = AirbaseSpawner.SpawnFighter(kit.fighter, position, Quaternion.identity, team, null, kit.aiPilot);
			fighter.rigidbody.velocity = Vector3.forward * 30f;
			return fighter.GetComponentInChildren<AIFlyer>();
		}

		static Fighter Plane(Scenes.Kit kit, Vector3 position, Vector3 heading, int team)
		{
			Fighter fighter = AirbaseSpawner.SpawnFighter(kit.fighter, position, Quaternion.LookRotation(heading), team, null, null);
			fighter.rigidbody.velocity = heading * 30f;
			return fighter;
		}

		[Fact]
		public void A1_AIPilotFightsFollowsGoesAndPullsUp()
		{
			Scenes.Kit kit = Scenes.Assets();
			Scenes.TeamColours();
			Scenes.CameraRig();
			Scenes.DirectorObject();
			Fighter enemy = Plane(kit, new Vector3(100f, 500f, 400f), Vector3.forward, 1);
			Fighter leader = Plane(kit, new Vector3(-600f, 500f, 0f), Vector3.forward, 2);
			AIFlyer pilot = Pilot(kit, new Vector3(0f, 500f, 0f), 2);
			Transform plane = pilot.puppet;
			ShotLog log = plane.gameObject.AddComponent<ShotLog>();
			// A second pilot diving at the ground from 40 units up.
			AIFlyer low = Pilot(kit, new Vector3(3000f, 40f, 0f), 2);
			low.puppet.rotation = Quaternion.Euler(30f, 0f, 0f);
			low.puppet.rigidbody.velocity = low.puppet.forward * 30f;
			// A third, with a target of its own, whose controller sits 2000 units off its plane and turned round.
			Plane(kit, new Vector3(-3000f, 500f, 400f), Vector3.forward, 1);
			AIFlyer off = Pilot(kit, new Vector3(-3000f, 500f, 0f), 2);
			off.useAllWeapons = true;
			off.transform.localPosition = new Vector3(0f, 0f, -2000f);
			off.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			ShotLog offLog = off.puppet.gameObject.AddComponent<ShotLog>();

			// Dogfight: the target search picks the enemy; after levelling off it turns in and fires the gun.
			float closest = 180f;
			float lowAltitude = 0f;
			for (int i = 0; i < 650; i++)
			{
				Engine.Step();
				closest = Mathf.Min(closest, Vector3.Angle(plane.forward, enemy.transform.position - plane.position));
				lowAltitude = i == 300 ? low.puppet.position.y : lowAltitude;
			}
			Assert.Same(enemy.transform, pilot.combatTarget);
			Assert.True(closest < 5f, closest.ToString());
			Assert.NotEmpty(log.shots);
			Assert.All(log.shots, shot => Assert.StartsWith("bullet_gun", shot.name));
			// The low one pulled up and climbed back over its minimum altitude.
			Assert.True(lowAltitude > low.minAltitude, lowAltitude.ToString());
			// The third aims with its plane's nose and picks the last weapon in range of its plane.
			Assert.NotEmpty(offLog.shots);
			Assert.Equal("RKT", off.puppet.GetComponent<Fighter>().currentWeaponInfo.shortName);

			// Two pilots' state machines in air combat: each state drives its own machine.
			AIStateMachine first = pilot.gameObject.AddComponent<AIStateMachine>();
			AIStateMachine second = low.gameObject.AddComponent<AIStateMachine>();
			first.SendMessage("SetState", AIBehaviour.AirCombat);
			second.SendMessage("SetState", AIBehaviour.AirCombat);
			Assert.Same(first, first.currentStateComponent.stateMachine);

			// Follow the leader, as PlayerControls commands a wingman.
			plane.gameObject.BroadcastMessage("OnAICommandFollow", leader.transform);
			float distance = (leader.transform.position - plane.position).magnitude;
			Engine.Run(8f);
			Assert.True(Vector3.Angle(plane.forward, leader.transform.position - plane.position) < 10f);
			Assert.True((leader.transform.position - plane.position).magnitude < distance - 100f);

			// Go to a point behind it.
			Vector3 point = plane.position + new Vector3(-500f, 0f, -500f);
			plane.gameObject.BroadcastMessage("OnAICommandGoTo", point);
			Engine.Run(8f);
			Assert.True(Vector3.Angle(plane.forward, point - plane.position) < 5f);
			Assert.True((point - plane.position).magnitude < 650f);
		}

		[Fact]
		public void A2_GroundUnitWalksAroundTheSea()
		{
			// Rows from y = 0: the first land cell is the goal (2,0); row 2 is sea but for x = 4.
			string[] rows = { "..#..", "#####", "....#", "#####", "#####" };
			float[,] grid = new float[5, 5];
			for (int y = 0; y < 5; y++)
			{
				for (int x = 0; x < 5; x++)
				{
					grid[x, y] = rows[y][x] == '#' ? 0.5f : 0f;
				}
			}
			// The world's generator and overworld, switched off: this grid stands for a generated one.
			GameObject world = new GameObject("World");
			SkyRogueContinentGenerator continent = world.AddComponent<SkyRogueContinentGenerator>();
			continent.enabled = false;
			continent.grid = grid;
			world.AddComponent<SiteGenerator>();
			world.AddComponent<Overworld>().enabled = false;
			GameObject unit = new GameObject("Tank");
			unit.transform.position = new Vector3(0f, 5f, 3f);
			AIGround ground = unit.AddComponent<AIGround>();

			Engine.Step();
			List<Vector2> path = new List<Vector2>(ground.path);
			Assert.Contains(new Vector2(4, 2), path);
			Assert.Equal(new Vector2(2, 0), path[path.Count - 1]);
			Assert.All(path, cell => Assert.True(grid[(int)cell.x, (int)cell.y] > 0.01f));

			Engine.Run(5f);
			Assert.True((unit.transform.position - new Vector3(2.5f, 5f, 0f)).magnitude < 0.35f, unit.transform.position.ToString());
			Assert.Empty(ground.path);
		}

		[Fact]
		public void A3_TowerShootsTheClosestEnemyOnly()
		{
			Scenes.Kit kit = Scenes.Assets();
			Scenes.TeamColours();
			Scenes.CameraRig();
			Scenes.DirectorObject();
			GameObject tower = (GameObject)Object.Instantiate(kit.tower, Vector3.zero, Quaternion.identity);
			ShotLog towerShots = tower.AddComponent<ShotLog>();
			// Two enemies flying straight away from it, the near one 45 degrees to its right.
			Fighter near = Plane(kit, new Vector3(200f, 100f, 200f), new Vector3(1f, 0f, 1f).normalized, 1);
			Plane(kit, new Vector3(-900f, 100f, -900f), new Vector3(-1f, 0f, -1f).normalized, 1);
			// A tower far away with only its own team near: the enemies are out of its range.
			GameObject quiet = (GameObject)Object.Instantiate(kit.tower, new Vector3(5000f, 0f, 0f), Quaternion.identity);
			ShotLog quietShots = quiet.AddComponent<ShotLog>();
			Plane(kit, new Vector3(5000f, 100f, 300f), Vector3.right, 2);

			// The first search comes 5 to 10 s in.
			Engine.Run(16f);
			AITower aim = tower.GetComponent<AITower>();
			Assert.Same(near.transform, aim.combatTarget);
			Assert.True(Vector3.Angle(tower.transform.forward, near.transform.position - tower.transform.position) < 10f);
			Assert.NotEmpty(towerShots.shots);
			Assert.Empty(quietShots.shots);
			Assert.Equal(Quaternion.identity, quiet.transform.rotation);

			// Turned away in slow motion (frames half the physics step): half a game second turns it back
			// as far as at full speed, from about 135 to 82 degrees off.
			Time.timeScale = 0.5f;
			tower.transform.rotation = Quaternion.LookRotation(-Vector3.forward);
			Engine.Run(1f);
			Assert.InRange(Vector3.Angle(tower.transform.forward, near.transform.position - tower.transform.position), 70f, 95f);
		}

		static List<AIFlyer> Pilots()
		{
			return new List<AIFlyer>(Object.FindObjectsOfType<AIFlyer>());
		}

		[Fact]
		public void A4_AirbasePatrolsAndScrambles()
		{
			Scenes.Kit kit = Scenes.Assets();
			Scenes.TeamColours();
			Scenes.CameraRig();
			Scenes.DirectorObject().playerData.islandNum = 5;
			PatrolZone zone = ((GameObject)Object.Instantiate(kit.patrolZone, new Vector3(0f, 500f, 3000f), Quaternion.identity)).GetComponent<PatrolZone>();
			GameObject airbase = (GameObject)Object.Instantiate(kit.airbase, Vector3.zero, Quaternion.identity);
			AirbaseSpawner spawner = airbase.GetComponentInChildren<AirbaseSpawner>();
			// A stock of six planes, two on patrol.
			spawner.maxCount = 6;
			spawner.patrolCount = 2;

			// Island 5 doubles counts and rates; the airbase fills its patrol at the zone.
			Engine.Run(1f);
			Assert.Equal(new[] { 12, 4, 6 }, new[] { spawner.maxCount, spawner.patrolCount, zone.maxPatrollers });
			Assert.Equal(5f, spawner.spawnRate);
			List<AIFlyer> patrol = Pilots();
			Assert.Equal(4, patrol.Count);
			Assert.All(patrol, ai => Assert.True((ai.destination - zone.transform.position).magnitude <= zone.zoneSize));
			Assert.Equal(4, zone.patrollers.Count);

			// A lost patroller is replaced from the spawn point at the next tick (5 s).
			Object.Destroy(patrol[0].puppet.gameObject);
			Engine.Run(4.5f);
			AIFlyer replacement = Pilots().Find(ai => !patrol.Contains(ai));
			Assert.True((replacement.puppet.position - spawner.spawnPoint.position).magnitude < 1f);
			Assert.True((replacement.destination - zone.transform.position).magnitude <= zone.zoneSize);
			Assert.Equal(2, replacement.puppet.GetComponent<Destroyable>().team);

			// Patrol full and nobody near: the next tick launches nothing; an enemy in range is met by a scramble.
			Engine.Run(5f);
			Assert.Equal(4, Pilots().Count);
			Plane(kit, new Vector3(0f, 300f, -500f), Vector3.right, 1);
			Engine.Run(5f);
			Assert.Equal(5, Pilots().Count);
			// The stock spent and two lost: the next tick launches nothing and logs no launch.
			List<AIFlyer> left = Pilots();
			Object.Destroy(left[0].puppet.gameObject);
			Object.Destroy(left[1].puppet.gameObject);
			Engine.Run(5f);
			Assert.Equal(3, Pilots().Count);
			Assert.DoesNotContain(Debug.lines, line => line.Contains("launching (3/4"));

			// A fighter built with a loadout and team.
			Loadout loadout = new Loadout();
			loadout.slotPrefabs[0] = kit.cannon;
			Fighter custom = AirbaseSpawner.SpawnFighter(kit.fighter, new Vector3(0f, 800f, 0f), Quaternion.identity, 1, loadout, kit.aiPilot);
			Assert.Equal(1, custom.GetComponent<Destroyable>().team);
			Assert.Equal("cannon(Clone)", custom.transform.Find("primary/hardpoint").GetChild(0).name);
			Assert.Equal(0, custom.transform.Find("secondary/hardpoint").childCount);
			Assert.Same(custom.transform, custom.GetComponentInChildren<AIFlyer>().puppet);
		}

		[Fact]
		public void A5_PlayerLandsAndReachesTheMenu()
		{
			Scenes.Kit kit = Scenes.Assets();
			Director director = Scenes.Hangar();
			FlightController controls = Object.FindObjectOfType<FlightController>();
			GameObject home = GameObject.Find("home");
			Transform spawnPoint = home.transform.Find("spawnpoint");
			director.menuChooser.gameObject.SetActive(false);
			Loadout loadout = kit.fighter.GetComponent<WeaponSpawner>().GetCurrentLoadout();
			loadout.aeroPrefab = kit.fighter;

			// The Director's launch tilts the platform of the airbase owning the spawn point.
			director.OnLaunchPlayer(spawnPoint, controls, loadout);
			Fighter player = director.player;
			Engine.Step();
			Assert.True(home.animation["airbase_platform_tilt"].enabled);
			Engine.Run(8f);
			Assert.True(controls.enabled);

			// Level and slow, it flies into the landing trigger.
			Transform landing = home.transform.Find("landing");
			player.transform.position = landing.position - Vector3.forward * 15f;
			player.transform.rotation = Quaternion.identity;
			player.rigidbody.velocity = Vector3.forward * 20f;
			Engine.Run(0.5f);
			Assert.True(player.isLanding);
			Assert.False(player.GetComponent<Airfoil>().enabled);
			Assert.False(controls.enabled);

			Engine.Run(5f);
			Assert.True(director.menuChooser.gameObject.activeSelf);
			Assert.True(player == null);
			Assert.Null(controls.transform.parent);
		}

		[Fact]
		public void A6_SpawnersPlaceHostilesAndWingmen()
		{
			Scenes.Kit kit = Scenes.Assets();
			Scenes.Hangar();
			FlightController controls = Object.FindObjectOfType<FlightController>();
			GameObject sites = new GameObject("sites");
			GameObject random = new GameObject("random");
			random.SetActive(false);
			random.transform.parent = sites.transform;
			random.transform.position = new Vector3(100f, 0f, 100f);
			RandomSpawner spawner = random.AddComponent<RandomSpawner>();
			// The weight makes the friendly airbase the pick; it comes out hostile.
			spawner.possiblePrefabs = new[] { kit.tower, kit.home };
			spawner.weights = new[] { 0f, 1f };
			random.SetActive(true);
			GameObject wing = new GameObject("wing");
			wing.SetActive(false);
			WingmanSpawner wingmen = wing.AddComponent<WingmanSpawner>();
			wingmen.playerControls = controls.GetComponent<PlayerControls>();
			EnemyDescription wingman = new EnemyDescription();
			wingman.prefab = kit.fighter;
			wingman.aiPrefab = kit.aiPilot;
			wingmen.descriptions = new[] { wingman, wingman };
			wing.SetActive(true);

			Engine.Step();
			Assert.True(random == null && wing == null);
			Transform site = Assert.Single(sites.transform.Cast<Transform>());
			Assert.Equal(2, site.GetComponent<Destroyable>().team);
			Assert.Equal(new Vector3(100f, 0f, 100f), site.position);
			Assert.NotNull(site.Find("landing"));
			Fighter[] spawned = wingmen.playerControls.wingmen;
			Assert.Equal(2, spawned.Length);
			Assert.Equal(new Vector3(50f, 0f, -50f), spawned[1].transform.position - spawned[0].transform.position);
			Assert.All(spawned, f => Assert.Equal(1, f.GetComponent<Destroyable>().team));
			Assert.All(spawned, f => Assert.Same(f.transform, f.GetComponentInChildren<AIFlyer>().puppet));
		}

		[Fact]
		public void A7_CommandCenterDownEndsTheIsland()
		{
			// The world level only records that it was built; this test builds its parts.
			int built = 0;
			Application.RegisterLevel("world", () => built++);
			Application.LoadLevel("world");
			Engine.Step();
			Scenes.Kit kit = Scenes.Assets();
			Scenes.TeamColours();
			Scenes.CameraRig();
			Director director = Scenes.DirectorObject();
			GameObject center = (GameObject)Object.Instantiate(kit.commandCenter, new Vector3(0f, 0f, 2000f), Quaternion.identity);
			Engine.Step();
			Assert.Equal(1, director.playerData.islandNum);

			// The player's winning shot pays before the island's progress is saved.
			director.player = AirbaseSpawner.SpawnFighter(kit.fighter, Vector3.zero, Quaternion.identity, 1, null, null);
			center.SendMessage("OnDamage", new DamageEvent { damage = 5000, team = 1, owner = director.player.gameObject });
			Assert.True(director.gameOver);
			PlayerProgress saved = PlayerProgress.Load();
			Assert.Equal(2, saved.islandNum);
			Assert.Equal(250, saved.cash);
			Assert.Equal(1, saved.killList[center.name]);

			// After the delay the level reloads for island 2.
			Engine.Run(director.nextIslandDelay);
			Assert.Equal(2, built);
			Assert.True(director == null);
		}

		static void Hold(string axis, float value, float seconds)
		{
			Input.SetAxis(axis, value);
			Engine.Run(seconds);
			Input.SetAxis(axis, 0f);
		}

		static void Kill(Component target, GameObject by)
		{
			target.SendMessage("OnDamage", new DamageEvent { damage = 100000, owner = by, team = 1 });
		}

		[Fact]
		public void A8_Tutorial()
		{
			Scenes.RegisterLevels();
			Application.LoadLevel("tutorial");
			Engine.Step();
			MissionDirector mission = Object.FindObjectOfType<MissionDirector>();
			GameObject help = new GameObject("help");
			help.SetActive(false);
			TutorialDialog dialog = help.AddComponent<TutorialDialog>();
			Transform box = new GameObject("box").transform;
			box.parent = help.transform;
			box.position = new Vector3(0f, 0f, 5f);
			dialog.dialogBox = box;
			help.SetActive(true);
			Input.SetJoystickNames("Gamepad");

			// The dialog slides in from the left; Action1 slides it out, puts it back hidden, and (at the menu) launches.
			Engine.Run(0.5f);
			Assert.True(box.position.x < 0f);
			Engine.Run(1f);
			Assert.Equal(new Vector3(0f, 0f, 5f), box.position);
			Press(KeyCode.Joystick1Button0);
			Engine.Run(0.5f);
			Assert.True(box.position.x > 0f);
			Engine.Run(0.6f);
			Assert.False(box.gameObject.activeSelf);
			Assert.Equal(new Vector3(0f, 0f, 5f), box.position);
			Assert.True(dialog == null);

			// The tutorial starts when the player leaves the catapult.
			Engine.Run(3.5f);
			Fighter player = Director.Instance.player;
			Airfoil airfoil = player.GetComponent<Airfoil>();
			Assert.True(mission.missionScripts[0].enabled);
			Engine.Run(2.5f);
			// Move: climb, dive, bank left and right; each task ends with a 1 s pause and the next index is saved.
			Hold("joystick 1 axis 1", -1f, 0.5f);
			Hold("joystick 1 axis 1", 1f, 1f);
			Hold("joystick 1 axis 1", -1f, 0.5f);
			Hold("joystick 1 axis 0", -1f, 0.5f);
			Hold("joystick 1 axis 0", 1f, 1f);
			Hold("joystick 1 axis 0", -1f, 0.5f);
			Next(mission, 1);
			// Look: a first right-click, with the mouse still, looks nowhere.
			Input.SetMousePosition(new Vector3(400f, 300f, 0f));
			Engine.Step();
			Input.SetMouseButton(1, true);
			Engine.Run(0.1f);
			Input.SetMouseButton(1, false);
			Assert.False(mission.missionScripts[1] == null);
			// Wiggle the right stick.
			for (int i = 0; i < 4; i++)
			{
				Hold("joystick 1 axis 2", i % 2 == 0 ? 1f : -1f, 0.1f);
			}
			Next(mission, 2);
			// Throttle: from cruise down to the minimum.
			Hold("joystick 1 axis 4", 1f, 1f);
			Next(mission, 3);
			// Target: Action1.
			Press(KeyCode.Joystick1Button0);
			Next(mission, 4);
			// Focus: the right stick button twice.
			Press(KeyCode.Joystick1Button9);
			Press(KeyCode.Joystick1Button9);
			Next(mission, 5);
			// Weapon: the rockets (d-pad right).
			Press(KeyCode.Joystick1Button13);
			Next(mission, 6);
			// Shoot: the drone put ahead of the player goes down and its wreck away.
			Fighter drone = System.Array.Find(Object.FindObjectsOfType<Fighter>(), f => (f.transform.position - player.transform.position - new Vector3(0f, 100f, 700f)).magnitude < 100f);
			Kill(drone, player.gameObject);
			for (int i = 0; i < 40 && drone != null; i++)
			{
				Engine.Run(0.5f);
			}
			Next(mission, 7);
			// Drones: the enemy aircraft left are the target lesson's drones; shot down, the lesson is done.
			foreach (Destroyable target in Director.Instance.targets.ToArray())
			{
				if (target.team != 1 && target.GetComponent<Airfoil>() != null)
				{
					Assert.Equal("Drone(Clone)", target.name);
					Kill(target, player.gameObject);
				}
			}
			Next(mission, 8);
			// Command: the command centre down.
			Kill(Object.FindObjectOfType<CommandCenter>(), player.gameObject);
			Next(mission, 9);
			// End: land at home; the tutorial is done and its saved index back at the start.
			Transform landing = GameObject.Find("home").transform.Find("landing");
			player.transform.position = landing.position - Vector3.forward * 15f;
			player.transform.rotation = Quaternion.identity;
			player.rigidbody.velocity = Vector3.forward * 20f;
			Engine.Run(1.5f);
			Assert.Equal(1, PlayerPrefs.GetInt("TutorialComplete"));
			Assert.Equal(0, PlayerPrefs.GetInt("Tutorial_currentTaskIndex"));
			Assert.Contains("MISSION: mission complete!", Debug.lines);
		}

		static void Next(MissionDirector mission, int index)
		{
			Engine.Run(1.1f);
			Assert.Equal(index, mission.currentTaskIndex);
			Assert.Equal(index, PlayerPrefs.GetInt("Tutorial_currentTaskIndex"));
			Assert.True(mission.missionScripts[index].enabled);
		}

		static Texture2D[] Palettes()
		{
			return new[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
		}

		// The level root: XmasSettings over the continent's SiteRenderer (not started here) and TeamSettings.
		static XmasSettings Level(bool isXmas, Texture2D[] palettes, Texture2D[] holiday, FighterChooser chooser, GameObject santa)
		{
			GameObject root = new GameObject("Level");
			root.SetActive(false);
			XmasSettings xmas = root.AddComponent<XmasSettings>();
			xmas.isXmas = isXmas;
			xmas.teamPalettes = holiday;
			xmas.fighterChooser = chooser;
			xmas.santaFighter = santa;
			GameObject sites = new GameObject("sites");
			sites.transform.parent = root.transform;
			SiteRenderer renderer = sites.AddComponent<SiteRenderer>();
			renderer.enabled = false;
			renderer.airPatrolPrefabs = new GameObject[2];
			GameObject teams = new GameObject("teams");
			teams.transform.parent = root.transform;
			TeamSettings settings = teams.AddComponent<TeamSettings>();
			settings.baseTeamMaterial = new Material(Shader.Find("Diffuse"));
			settings.teamPalettes = palettes;
			root.SetActive(true);
			return xmas;
		}

		[Fact]
		public void A9_TeamColoursAndChristmas()
		{
			Scenes.Kit kit = Scenes.Assets();
			Scenes.DirectorObject();
			FighterChooser chooser = Scenes.MenuRoot(new GameObject("spawn").transform, null).GetComponentInChildren<FighterChooser>();
			GameObject santa = Scenes.Fighter("Santa", "SNT", 2, kit.gun, null, kit.explosion, kit.damageTrail);
			Texture2D[] palettes = Palettes();
			Texture2D[] holiday = Palettes();
			bool today = System.DateTime.Now.Month == 12 && System.DateTime.Now.Day >= 24 && System.DateTime.Now.Day <= 25;

			// Switched off (and not December 24-25): the setting removes itself and the usual palettes stay.
			XmasSettings plain = Level(false, palettes, holiday, chooser, santa);
			Engine.Step();
			if (!today)
			{
				Assert.True(plain == null);
				Assert.Same(palettes[2], TeamSettings.Instance.teamMaterials[2].mainTexture);
				Assert.Equal(new[] { kit.fighter }, chooser.choicePrefabs);
			}

			// Switched on: Santa is the only air patrol and in the chooser; the teams wear the holiday palettes.
			XmasSettings xmas = Level(true, palettes, holiday, chooser, santa);
			Engine.Step();
			Assert.True(xmas != null);
			SiteRenderer sites = xmas.GetComponentInChildren<SiteRenderer>();
			Assert.Equal(new[] { santa }, sites.airPatrolPrefabs);
			Assert.Equal(1, sites.airPatrolCount);
			Assert.Same(santa, chooser.choicePrefabs[0]);
			TeamSettings teams = TeamSettings.Instance;
			Assert.Same(xmas.GetComponentInChildren<TeamSettings>(), teams);
			for (int team = 0; team < 3; team++)
			{
				Assert.Same(holiday[team], teams.teamMaterials[team].mainTexture);
			}
			// A spawned hostile and the player's fighter each wear their own team's colours.
			Fighter hostile = AirbaseSpawner.SpawnFighter(kit.fighter, Vector3.zero, Quaternion.identity, 2, null, null);
			Fighter own = AirbaseSpawner.SpawnFighter(kit.fighter, Vector3.zero, Quaternion.identity, 1, null, null);
			Engine.Step();
			Assert.Same(teams.teamMaterials[2], hostile.transform.Find("graphics").renderer.sharedMaterial);
			Assert.Same(teams.teamMaterials[1], own.transform.Find("graphics").renderer.sharedMaterial);
			Assert.NotSame(teams.teamMaterials[1], teams.teamMaterials[2]);
		}

		[Fact]
		public void A10_ServerAndClientOnThisMachine()
		{
			Scenes.Kit kit = Scenes.Assets();
			Scenes.TeamColours();
			Scenes.CameraRig();
			Director director = Scenes.DirectorObject();
			Engine.Step();

			// The debug menu (F10) starts the server: its seed becomes the shared one.
			Press(KeyCode.F10);
			GUI.Click("SERVER");
			Engine.Step();
			Assert.True(Network.isServer);
			int serverSeed = SkyRogueContinentGenerator.syncSeed;
			Assert.Equal(serverSeed, Random.seed);

			// The client, with a seed of its own, connects and is given the server's.
			Random.seed = serverSeed + 1;
			GUI.Click("CLIENT");
			Engine.Step();
			Assert.True(Network.isClient);
			Assert.Contains("NETWORK [RPC] : SyncSeed " + serverSeed, Debug.lines);
			Assert.Equal(serverSeed, Random.seed);
			Assert.Equal(serverSeed, SkyRogueContinentGenerator.syncSeed);

			// Spawn sends SpawnPlayer: the connected player's fighter appears at the spawn point.
			Loadout loadout = kit.fighter.GetComponent<WeaponSpawner>().GetCurrentLoadout();
			loadout.aeroPrefab = kit.fighter;
			Transform spawnPoint = new GameObject("spawn").transform;
			spawnPoint.position = new Vector3(0f, 500f, 0f);
			NetworkPlayer client = Network.connections[0];
			Server server = director.GetComponent<Server>();
			server.Spawn(client, loadout, spawnPoint);
			Fighter player = director.player;
			Assert.Same(player.transform, server.players[client.guid]);
			Assert.Equal("Player", player.tag);
			Assert.Equal(1, player.GetComponent<Destroyable>().team);
			Assert.NotEqual(NetworkViewID.unassigned, player.networkView.viewID);
			Assert.Equal(spawnPoint.position, player.transform.position);
			Engine.Run(4f);
			Assert.True(player.transform.position.z > 10f);
		}

		[Fact]
		public void A11_AnalyticsOutsideTheEditorOnly()
		{
			// The title screen starts the analytics and reports its start.
			Scenes.RegisterLevels();
			GoogleAnalyticsHelper.events.Clear();
			Application.isEditor = true;
			Application.LoadLevel("title");
			Engine.Step();
			Assert.Null(Object.FindObjectOfType<GoogleAnalyticsHelper>());
			Assert.Empty(GoogleAnalyticsHelper.events);

			Application.isEditor = false;
			Application.LoadLevel("title");
			Engine.Step();
			Assert.NotNull(Object.FindObjectOfType<TitleMenu>().GetComponent<GoogleAnalyticsHelper>());
			GoogleAnalyticsHelper.Event sent = Assert.Single(GoogleAnalyticsHelper.events);
			Assert.Equal(new[] { "game_test", "title", "start" }, new[] { sent.page, sent.category, sent.action });
		}
	}
}
