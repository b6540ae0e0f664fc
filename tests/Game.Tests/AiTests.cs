using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// AI, spawning, missions, network and analytics jobs A1-A11.
	/// </summary>
	public class AiTests : GameTest
	{
		public override void Dispose()
		{
			Application.isEditor = false;
			base.Dispose();
		}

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
			// The kit's airframe turns at 1 degree a second; a flyable one turns faster.
			fighter.GetComponent<Airfoil>().yprSpeed = new Vector3(60f, 30f, 90f);
			fighter.rigidbody.velocity = Vector3.forward * 30f;
			return fighter.GetComponentInChildren<AIFlyer>();
		}

		[Fact]
		public void A1_AIPilotFightsFollowsGoesAndPullsUp()
		{
			Scenes.Kit kit = Scenes.Assets();
			Scenes.TeamColours();
			Scenes.CameraRig();
			Scenes.DirectorObject();
			Fighter enemy = AirbaseSpawner.SpawnFighter(kit.fighter, new Vector3(100f, 500f, 400f), Quaternion.identity, 1, null, null);
			enemy.rigidbody.velocity = Vector3.forward * 30f;
			Fighter leader = AirbaseSpawner.SpawnFighter(kit.fighter, new Vector3(-600f, 500f, 0f), Quaternion.identity, 2, null, null);
			leader.rigidbody.velocity = Vector3.forward * 30f;
			AIFlyer pilot = Pilot(kit, new Vector3(0f, 500f, 0f), 2);
			Transform plane = pilot.puppet;
			ShotLog log = plane.gameObject.AddComponent<ShotLog>();
			// A second pilot diving at the ground from 40 units up.
			AIFlyer low = Pilot(kit, new Vector3(3000f, 40f, 0f), 2);
			low.puppet.rotation = Quaternion.Euler(30f, 0f, 0f);
			low.puppet.rigidbody.velocity = low.puppet.forward * 30f;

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

		static Fighter Plane(Scenes.Kit kit, Vector3 position, Vector3 heading, int team)
		{
			Fighter fighter = AirbaseSpawner.SpawnFighter(kit.fighter, position, Quaternion.LookRotation(heading), team, null, null);
			fighter.rigidbody.velocity = heading * 30f;
			return fighter;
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
		public void A11_AnalyticsOutsideTheEditorOnly()
		{
			GoogleAnalyticsHelper.events.Clear();
			Application.isEditor = true;
			GameObject title = new GameObject("Title");
			Stats.Init(title);
			Stats.Event("game_test", "title", "start");
			Assert.Null(title.GetComponent<GoogleAnalyticsHelper>());
			Assert.Empty(GoogleAnalyticsHelper.events);

			Application.isEditor = false;
			Stats.Init(title);
			Stats.Event("game_test", "title", "start");
			Assert.NotNull(title.GetComponent<GoogleAnalyticsHelper>());
			GoogleAnalyticsHelper.Event sent = Assert.Single(GoogleAnalyticsHelper.events);
			Assert.Equal(new[] { "game_test", "title", "start" }, new[] { sent.page, sent.category, sent.action });
		}
	}
}
