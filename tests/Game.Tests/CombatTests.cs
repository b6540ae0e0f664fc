/*
 * Drives combat scenarios through the game's simulated engine and checks their outcomes with
 * xUnit. Each test builds planes and weapons from the asset kit, advances time with Engine.Step or
 * Engine.Run, and then asserts on hit points, spawned or destroyed objects, received messages and
 * saved data. Shared helpers spawn a plane with a team and a flight speed, list the live objects
 * of a type, record combat messages, build a guided-missile launcher, set up a gamepad-driven
 * player, list mounted weapons and restart the Director. Tests change kit prefabs before
 * instantiating from them, so each change must come before the spawn it is meant to affect.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Combat jobs C1-C10: firing, hits and kills, missiles, laser, targeting, weapon switching,
	/// loadouts, progress and effect cleanup.
	/// </summary>
	public class CombatTests : GameTest
	{
		/// <summary>
		/// Prefabs built by Scenes.Assets; several tests edit these prefabs before spawning from
		/// them.
		/// </summary>
		readonly Scenes.Kit kit;

		/// <summary>
		/// xUnit constructs the class again for every test, so the assets, team colours and camera
		/// rig are rebuilt before each one.
		/// </summary>
		public CombatTests()
		{
			kit = Scenes.Assets();
			Scenes.TeamColours();
			Scenes.CameraRig();
		}

		/// <summary>
		/// Instantiates a prefab at a position with identity rotation, sets its Destroyable team
		/// and returns its Fighter.
		/// </summary>
		static Fighter Plane(GameObject prefab, int team, Vector3 position)
		{
			GameObject go = (GameObject)Object.Instantiate(prefab, position, Quaternion.identity);
			go.GetComponent<Destroyable>().team = team;
			// In flight, above stall speed.
			go.rigidbody.velocity = new Vector3(0, 0, 30);
			return go.GetComponent<Fighter>();
		}

		/// <summary>
		/// Copies every live object of type T into a list, so tests can index or filter the
		/// results.
		/// </summary>
		static List<T> All<T>() where T : Object
		{
			return new List<T>(Object.FindObjectsOfType<T>());
		}

		[Fact]
		public void C1_Fire()
		{
			Fighter player = Plane(kit.fighter, 1, new Vector3(0, 500, 0));
			Transform primary = player.transform.Find("primary");
			Weapon gun = primary.GetComponentInChildren<Weapon>();
			gun.maxAmmo = 3;
			// The 0.2 s run lets the spawned plane settle. The next line then fixes the plane's
			// velocity, so the bullet's inherited velocity can be compared exactly.
			Engine.Run(0.2f);
			player.rigidbody.velocity = new Vector3(30, 0, 100);

			primary.BroadcastMessage("Fire");
			Bullet bullet = All<Bullet>()[0];
			// A fired bullet starts at the muzzle and carries the plane's velocity. The shot also
			// drops the clip from 10 to 9.
			Assert.Equal(gun.transform.Find("muzzle").position, bullet.transform.position);
			Assert.Equal(new Vector3(30, 0, 100), bullet.rigidbody.velocity);
			Assert.Equal(1, bullet.team);
			Assert.Equal(9, gun.clipSize);
			Engine.Step();
			// After one step the bullet has sped up along z, to between 150 and 170, while x stays
			// near the plane's 30.
			Assert.InRange(bullet.rigidbody.velocity.z, 150f, 170f);
			Assert.InRange(bullet.rigidbody.velocity.x, 28f, 32f);
			Engine.Run(1f);
			// One second later the clip is back to 10.
			Assert.Equal(10, gun.clipSize);

			// Five more trigger pulls, 0.2 s apart, use up the capped ammo. Afterwards only three
			// bullets exist in the scene.
			for (int i = 0; i < 5; i++)
			{
				primary.BroadcastMessage("Fire");
				Engine.Run(0.2f);
			}
			Assert.Equal(0, gun.ammo);
			Assert.Equal(3, All<Bullet>().Count);

			// A rocket that lights after a delay has no trail to hide meanwhile; it still lights.
			kit.rocket.GetComponent<Bullet>().ignitionDelay = 0.5f;
			Bullet rocket = player.transform.Find("secondary").GetComponentInChildren<Weapon>().Fire();
			float launchSpeed = rocket.rigidbody.velocity.z;
			Engine.Run(1f);
			// Over the next second the rocket gains more than 30 in forward speed, which shows it
			// ignited.
			Assert.True(rocket.rigidbody.velocity.z > launchSpeed + 30f);

			// A bomb dropped at 100 from 490.5 up falls for 10 seconds.
			Transform bomber = new GameObject("bomber").transform;
			bomber.position = new Vector3(0, 490.5f, 0);
			// Worked numbers: 490.5 = 0.5 × 9.81 × 10², so the bomb falls for 10 s and travels 100
			// × 10 = 1000 along z. The prediction is checked to within ±1.
			Assert.InRange(Weapon.BombPrediction(bomber, new Vector3(0, 0, 100)).z, 999f, 1001f);
		}

		[Fact]
		public void C2_HitsAndKills()
		{
			Fighter player = Plane(kit.fighter, 1, new Vector3(0, 500, 0));
			// The enemy drone starts 12 units straight ahead of the player's guns.
			Fighter enemy = Plane(kit.drone, 2, new Vector3(0, 500, 12));
			GameObject wreck = enemy.gameObject;
			Destroyable hp = wreck.GetComponent<Destroyable>();
			Fighter rammer = Plane(kit.drone, 1, new Vector3(300, 500, 0));
			Destroyable building = ((GameObject)Object.Instantiate(kit.commandCenter, new Vector3(300, 500, 30), Quaternion.identity)).GetComponent<Destroyable>();
			Engine.Run(0.2f);
			player.transform.Find("primary").BroadcastMessage("Fire");
			Engine.Run(0.5f);
			// One ordinary bullet takes the drone from 100 to 90.
			Assert.Equal(90, hp.currentHitPoints);

			// A solid round that bursts only on a hit: its burst, an area round (aoe, not
			// penetrating), alone deals the damage.
			GameObject blast = Scenes.Bullet("blast", "BLS", 10, 0f, Scenes.Effect("burst", false));
			blast.GetComponent<Bullet>().aoe = true;
			blast.GetComponent<SphereCollider>().radius = 3f;
			kit.bullet.GetComponent<Bullet>().boomPrefab = blast;
			kit.bullet.GetComponent<Bullet>().onlyBoomOnHit = true;
			// A non-trigger collider makes the bullet solid. Combined with onlyBoomOnHit, the
			// bullet bursts only when it strikes something.
			kit.bullet.GetComponent<SphereCollider>().isTrigger = false;
			player.transform.Find("primary").BroadcastMessage("Fire");
			Engine.Run(0.3f);
			// 90 to 80 is a single 10, so the bullet and its burst do not both count.
			Assert.Equal(80, hp.currentHitPoints);
			Assert.Contains(All<ParticleAutodestruct>(), p => p.name.StartsWith("burst"));

			// So does the kill shot.
			hp.currentHitPoints = 10;
			enemy.boomPrefab = Scenes.Effect("boom", false);
			player.transform.Find("primary").BroadcastMessage("Fire");
			Engine.Run(0.3f);
			Assert.Equal(0, hp.currentHitPoints);
			// Unity's overloaded == reports the destroyed Fighter component as null.
			Assert.True(enemy == null);
			// The GameObject itself survives as a wreck carrying an AirfoilCorpse.
			Assert.NotNull(wreck.GetComponent<AirfoilCorpse>());
			Assert.Contains(All<ParticleAutodestruct>(), p => p.name.StartsWith("boom"));
			float height = wreck.transform.position.y;
			// The player is removed before the ram, and the rammer is sent at 100 toward the
			// command center 30 units ahead of it.
			Object.Destroy(player.gameObject);
			rammer.rigidbody.velocity = new Vector3(0, 0, 100);
			Engine.Run(2f);
			// Over two seconds the wreck drops more than 4 units.
			Assert.True(wreck.transform.position.y < height - 4f);

			// The building keeps all 800 of its hit points after the ram, while the rammer's hit
			// points fall to 0.
			Assert.Equal(800, building.currentHitPoints);
			Assert.Equal(0, rammer.GetComponent<Destroyable>().currentHitPoints);
			Assert.DoesNotContain(Debug.lines, line => line.StartsWith("Error"));
		}

		/// <summary>Writes down the combat messages its object receives.</summary>
		public class Recorder : MonoBehaviour
		{
			/// <summary>
			/// Message names in arrival order; C3 compares the full sequence.
			/// </summary>
			public List<string> heard = new List<string>();

			void OnLockOnAlert(Fighter attacker) { heard.Add("OnLockOnAlert"); }
			void OnLockOnTarget(Transform target) { heard.Add("OnLockOnTarget"); }
			void OnLockOnTargetEnded(Transform target) { heard.Add("OnLockOnTargetEnded"); }
			void OnMissileAlert(GuidedMissile missile) { heard.Add("OnMissileAlert"); }
			void OnMissileAlertEnded(GuidedMissile missile) { heard.Add("OnMissileAlertEnded"); }
			void OnTargetted(Fighter targeter) { heard.Add("OnTargetted"); }
		}

		// A launcher (Weapon, muzzle) of guided missiles (Bullet with continuous force, GuidedMissile).
		GameObject MissileLauncher()
		{
			// Missile with damage 40 and force 2000. The explosion prefab comes from the kit.
			GameObject missile = Scenes.Bullet("missile", "MSL", 40, 2000f, kit.explosion);
			missile.GetComponent<Bullet>().continuousForce = true;
			GuidedMissile guidance = missile.AddComponent<GuidedMissile>();
			guidance.aspect = GuidanceAspect.Air;
			guidance.maxTurnSpeed = 3f;
			guidance.targettingCone = 60f;
			// The launcher is set up for the secondary slot, with the missile as its bullet.
			return Scenes.Gun("launcher", missile, AircraftSlot.SecondaryWeapon, 0);
		}

		[Fact]
		public void C3_GuidedMissiles()
		{
			WeaponSpawner loadout = kit.fighter.GetComponent<WeaponSpawner>();
			// Group 0 is mounted under "primary", so firing primary launches guided missiles. The
			// MIRV pod set in group 1 is mounted under "secondary".
			loadout.weaponGroups[0].weaponPrefab = MissileLauncher();
			GameObject mirv = Scenes.Bullet("mirv", "MRV", 10, 2000f, kit.explosion);
			mirv.AddComponent<Weapon>().bulletPrefab = kit.bullet;
			// Each MIRV carries a four-round Weapon firing ordinary kit bullets. Its MIRVSpawner
			// uses the explosion as its effect.
			mirv.GetComponent<Weapon>().maxClipSize = 4;
			mirv.AddComponent<MIRVSpawner>().effectPrefab = kit.explosion;
			loadout.weaponGroups[1].weaponPrefab = Scenes.Gun("mirvpod", mirv, AircraftSlot.SecondaryWeapon, 0);
			GameObject flare = Scenes.Bullet("flare", "FLR", 0, 0f, kit.explosion);
			flare.AddComponent<Countermeasure>();
			// Group 4 on the drone is mounted under "special", which gives the enemy flares to
			// fire.
			kit.drone.GetComponent<WeaponSpawner>().weaponGroups[4].weaponPrefab = Scenes.Gun("flares", flare, AircraftSlot.Special, 0);
			Fighter player = Plane(kit.fighter, 1, new Vector3(0, 500, 0));
			Fighter enemy = Plane(kit.drone, 2, new Vector3(15, 500, 120));
			Recorder atPlayer = player.gameObject.AddComponent<Recorder>();
			Recorder atEnemy = enemy.gameObject.AddComponent<Recorder>();
			// One step lets both planes start before a lock target is assigned.
			Engine.Step();

			// Assigning guidedTarget directly starts the lock. After a second the enemy has been
			// alerted and the player told of the lock.
			player.guidedTarget = enemy.transform;
			Engine.Run(1f);
			Assert.Contains("OnLockOnAlert", atEnemy.heard);
			Assert.Contains("OnLockOnTarget", atPlayer.heard);

			player.transform.Find("primary").BroadcastMessage("Fire");
			Engine.Step();
			GuidedMissile missile = All<GuidedMissile>()[0];
			// The new missile takes the player's locked target and registers itself on the
			// target's incomingMissiles.
			Assert.Same(enemy.transform, missile.guidedTarget);
			Assert.Contains(missile.gameObject, enemy.incomingMissiles);
			// Steps until the enemy's 100 hit points change, giving up after 400 steps.
			for (int i = 0; i < 400 && enemy.GetComponent<Destroyable>().currentHitPoints == 100; i++)
			{
				Engine.Step();
			}
			// The missile's 40 damage leaves 60. The impact also clears incomingMissiles.
			Assert.Equal(60, enemy.GetComponent<Destroyable>().currentHitPoints);
			Assert.Empty(enemy.incomingMissiles);
			// The exact sequence shows the enemy heard nothing else, and the missile alert ended
			// after impact.
			Assert.Equal(new[] { "OnLockOnAlert", "OnMissileAlert", "OnMissileAlertEnded" }, atEnemy.heard);

			Engine.Run(1f);
			player.transform.Find("primary").BroadcastMessage("Fire");
			Engine.Step();
			missile = All<GuidedMissile>()[0];
			// A flare fired right after the second launch pulls the missile onto the flare clone
			// and takes the missile off the enemy's incoming list.
			enemy.transform.Find("special").BroadcastMessage("Fire");
			Engine.Step();
			Assert.Equal("flare(Clone)", missile.guidedTarget.name);
			Assert.Empty(enemy.incomingMissiles);

			player.transform.Find("secondary").BroadcastMessage("Fire");
			Engine.Run(0.5f);
			// The MIRV is still in flight at 0.5 s and has split by 1.1 s, leaving four bullets
			// from its four-round clip.
			Assert.Single(All<MIRVSpawner>());
			Engine.Run(0.6f);
			Assert.Empty(All<MIRVSpawner>());
			Assert.Equal(4, All<Bullet>().FindAll(b => b.name == "bullet_gun(Clone)").Count);
			Assert.DoesNotContain(Debug.lines, line => line.StartsWith("Error"));

			// The target dies while locked on: the lock ends with its message.
			Object.Destroy(enemy.gameObject);
			Engine.Run(0.1f);
			Assert.Equal("OnLockOnTargetEnded", atPlayer.heard[atPlayer.heard.Count - 1]);
		}

		[Fact]
		public void C4_Laser()
		{
			GameObject laser = Scenes.Bullet("laser", "LSR", 30, 0f, kit.explosion);
			// The laser round is kinematic, sits on the Bullets layer and has a child LineRenderer
			// for its beam.
			laser.layer = LayerMask.NameToLayer("Bullets");
			laser.rigidbody.isKinematic = true;
			laser.AddComponent<LaserBullet>();
			new GameObject("beam", typeof(LineRenderer)).transform.parent = laser.transform;
			kit.fighter.GetComponent<WeaponSpawner>().weaponGroups[0].weaponPrefab = Scenes.Gun("laser", laser, AircraftSlot.PrimaryWeapon, 0);
			Fighter player = Plane(kit.fighter, 1, new Vector3(0, 500, 0));
			// Both drones are 60 ahead; one is in line with the gun and the other is 20 to the
			// side.
			Destroyable inBeam = Plane(kit.drone, 2, new Vector3(0, 500, 60)).GetComponent<Destroyable>();
			Destroyable aside = Plane(kit.drone, 2, new Vector3(20, 500, 60)).GetComponent<Destroyable>();
			Engine.Run(0.2f);

			player.transform.Find("primary").BroadcastMessage("Fire");
			Engine.Run(0.1f);
			// Only the drone in the beam takes the laser's 30 damage. By 0.1 s the laser round has
			// removed itself.
			Assert.Equal(70, inBeam.currentHitPoints);
			Assert.Equal(100, aside.currentHitPoints);
			Assert.Empty(All<LaserBullet>());
		}

		// The player's fighter with the scene's flight controls and HUD, flown from gamepad 1.
		Fighter Player(out FlightController controls)
		{
			// Builds the Director and flight controls and points the controls at the new fighter.
			// The joystick name makes input read from gamepad 1.
			Director director = Scenes.DirectorObject();
			controls = Scenes.FlightControls(Camera.main, director.GetComponent<SkyRoguePlayer>().pausedScreen);
			Fighter player = Plane(kit.fighter, 1, new Vector3(0, 500, 0));
			director.player = player;
			controls.SendMessage("SetPuppet", player.transform);
			Input.SetJoystickNames("Pad");
			return player;
		}

		[Fact]
		public void C5_Targeting()
		{
			FlightController controls;
			Fighter player = Player(out controls);
			Fighter[] enemies = {
				Plane(kit.drone, 2, new Vector3(0, 500, 300)),
				Plane(kit.drone, 2, new Vector3(90, 500, 300)),
				Plane(kit.drone, 2, new Vector3(-250, 500, 300)),
			};
			Recorder[] heard = System.Array.ConvertAll(enemies, e => e.gameObject.AddComponent<Recorder>());
			// Two steps let the player pick an initial target before the button presses.
			Engine.Step();
			Engine.Step();
			List<Transform> visited = new List<Transform> { player.guidedTarget };
			// Each press of gamepad button 0 moves the target on. Starting from the ahead drone,
			// the sequence visits the drones in array order.
			Press(KeyCode.Joystick1Button0);
			visited.Add(player.guidedTarget);
			Press(KeyCode.Joystick1Button0);
			visited.Add(player.guidedTarget);
			Engine.Run(1f);

			Assert.Equal(System.Array.ConvertAll(enemies, e => e.transform), visited);
			Assert.Same(enemies[2].transform, player.guidedTarget);
			Assert.All(heard, r => Assert.Contains("OnTargetted", r.heard));
			// Only one target reticle exists, and it sits under the current target. It shows the
			// short name, the truncated distance and that target's health bar.
			Assert.Single(All<GUIWorldToScreen>().FindAll(r => r.name == "reticle_target(Clone)"));
			Transform reticle = enemies[2].transform.Find("reticle_target(Clone)");
			Assert.Equal("DRN", reticle.Find("label_name").guiText.text);
			// The label holds the distance truncated to an integer, measured at the moment of the
			// check.
			Assert.Equal(((int)Vector3.Distance(player.transform.position, enemies[2].transform.position)).ToString(), reticle.Find("label_target").guiText.text);
			Assert.Same(enemies[2].GetComponent<Destroyable>(), reticle.GetComponentInChildren<HealthBar>().destroyable);
			Assert.DoesNotContain(Debug.lines, line => line.StartsWith("Error"));

			// A wingman's best target is the closest enemy; asked again, it steps on to the next.
			Fighter wingman = Plane(kit.drone, 1, new Vector3(-250, 500, 0));
			Engine.Step();
			Assert.Same(enemies[2].transform, wingman.GetBestTarget(false));
			Assert.Same(enemies[1].transform, wingman.GetBestTarget(false));
		}

		[Fact]
		public void C6_WeaponSwitching()
		{
			WeaponSpawner loadout = kit.fighter.GetComponent<WeaponSpawner>();
			loadout.weaponGroups[1].weaponPrefab = MissileLauncher();
			// Groups 1 to 3 become the missile launcher, the rocket pod and the cannon. This gives
			// weaponInfos four entries to switch between.
			loadout.weaponGroups[2].weaponPrefab = kit.rocketPod;
			loadout.weaponGroups[3].weaponPrefab = kit.cannon;
			FlightController controls;
			Fighter player = Player(out controls);
			LockOn lockOn = player.GetComponent<LockOn>();
			Engine.Run(0.2f);
			Assert.Same(player.weaponInfos[0], player.currentWeaponInfo);
			// The loadout starts on the first group, and LockOn stays off until a guided weapon is
			// selected.
			Assert.False(lockOn.enabled);

			// A tap of Action4 steps to the next group: the guided missiles turn LockOn on.
			Press(KeyCode.Joystick1Button3);
			Assert.Same(player.weaponInfos[1], player.currentWeaponInfo);
			Assert.True(lockOn.enabled);

			// Holding Action4 opens the wheel; the stick points at slot 3 (down).
			Input.SetKey(KeyCode.Joystick1Button3, true);
			Input.SetAxis("joystick 1 axis 1", -1f);
			// Holding the button for 0.3 s with the stick at -1 on axis 1 opens the wheel.
			// Releasing it selects and closes.
			Engine.Run(0.3f);
			Assert.True(controls.weaponWheel.gameObject.activeSelf);
			Input.SetKey(KeyCode.Joystick1Button3, false);
			Input.SetAxis("joystick 1 axis 1", 0f);
			Engine.Step();
			Assert.False(controls.weaponWheel.gameObject.activeSelf);
			Assert.Same(player.weaponInfos[2], player.currentWeaponInfo);
			// Slot 3 is weaponInfos[2], the rocket pod, so LockOn turns off again.
			Assert.False(lockOn.enabled);

			// D-pad right picks group 2.
			Press(KeyCode.Joystick1Button13);
			Assert.Same(player.weaponInfos[1], player.currentWeaponInfo);
			Assert.True(lockOn.enabled);
			Assert.DoesNotContain(Debug.lines, line => line.StartsWith("Error"));

			// On the keyboard the mouse picks: far left and a little up is slot 4 (left).
			Input.SetJoystickNames();
			GameSettings.options.lockMouse = false;
			Input.SetMousePosition(new Vector3(0f, 0.8f * Screen.height, 0f));
			Input.SetKey(KeyCode.Tab, true);
			Engine.Run(0.3f);
			Input.SetKey(KeyCode.Tab, false);
			Engine.Step();
			// Holding Tab for 0.3 s with the mouse at the left edge, 80% up the screen, selects
			// weaponInfos[3].
			Assert.Same(player.weaponInfos[3], player.currentWeaponInfo);
		}

		/// <summary>
		/// Returns the names of the children under the group's hardpoint, in transform order.
		/// </summary>
		static List<string> Mounted(Fighter fighter, string group)
		{
			List<string> names = new List<string>();
			foreach (Transform weapon in fighter.transform.Find(group + "/hardpoint"))
			{
				names.Add(weapon.name);
			}
			return names;
		}

		[Fact]
		public void C7_EquipALoadout()
		{
			// The prefab still holds two weapons placed on its primary hardpoint in the editor.
			Transform hardpoint = kit.fighter.transform.Find("primary/hardpoint");
			new GameObject("placed gun").transform.parent = hardpoint;
			new GameObject("placed gun").transform.parent = hardpoint;
			GameObject mod = Engine.MarkPrefab(new GameObject("afterburner mod"));
			mod.AddComponent<AeroMod>().thrust = 2f;
			mod.GetComponent<AeroMod>().hitpoints = 1.5f;
			Loadout loadout = new Loadout();
			loadout.aeroPrefab = kit.fighter;
			loadout.slotPrefabs[0] = kit.cannon;
			loadout.slotPrefabs[2] = kit.rocketPod;
			loadout.slotPrefabs[6] = mod;

			// Spawned for team 1 with the loadout. One step lets the weapon spawner run.
			Fighter fighter = AirbaseSpawner.SpawnFighter(kit.drone, new Vector3(0, 500, 0), Quaternion.identity, 1, loadout, null);
			Engine.Step();

			// The two editor-placed guns are gone and only the cannon from slot 0 remains. The
			// empty slot 1 leaves secondary bare, and slot 2 goes to weapongroup_3.
			Assert.Equal(new[] { "cannon(Clone)" }, Mounted(fighter, "primary"));
			Assert.Empty(Mounted(fighter, "secondary"));
			Assert.Equal(new[] { "rocketpod(Clone)" }, Mounted(fighter, "weapongroup_3"));
			Assert.All(fighter.GetComponentsInChildren<Weapon>(), w => Assert.Same(fighter.transform, w.owner));
			// Both values are expected after the mod's thrust 2 and hitpoints 1.5 are applied.
			Assert.Equal(2000f, fighter.GetComponent<Airfoil>().maxThrust);
			Assert.Equal(150, fighter.GetComponent<Destroyable>().currentHitPoints);
			// Only the first five slots are compared with the loadout the spawner reports.
			Assert.Equal(loadout.slotPrefabs.GetRange(0, 5), fighter.GetComponent<WeaponSpawner>().GetCurrentLoadout().slotPrefabs.GetRange(0, 5));
		}

		[Fact]
		public void C8_LoadoutRulesAndSave()
		{
			Loadout loadout = new Loadout();
			loadout.aeroPrefab = kit.fighter;
			loadout.slotPrefabs[0] = kit.cannon;
			loadout.slotPrefabs[2] = kit.rocketPod;

			loadout.Save(kit.fighter.name);
			// Saving and loading use the same name as key. A name that was never saved loads as
			// null.
			Loadout loaded = Loadout.Load(kit.fighter.name);

			Assert.Same(kit.fighter, loaded.aeroPrefab);
			Assert.Equal(loadout.slotPrefabs, loaded.slotPrefabs);
			Assert.Null(Loadout.Load("Other"));
			// The loaded loadout passes isValid(2, 2) and fails if either argument drops to 1.
			Assert.True(loaded.isValid(2, 2));
			Assert.False(loaded.isValid(1, 2));
			Assert.False(loaded.isValid(2, 1));

			// One built from a choices array has its seven slots to save.
			Loadout chosen = new Loadout(new GameObject[5]);
			chosen.aeroPrefab = kit.fighter;
			chosen.Save("Chosen");
			// A loadout built from a five-element array still saves and loads with seven slots.
			Assert.Equal(7, Loadout.Load("Chosen").slotPrefabs.Count);
		}

		[Fact]
		public void C9_Progress()
		{
			Director director = Scenes.DirectorObject();
			Fighter player = Plane(kit.fighter, 1, new Vector3(0, 500, 0));
			director.player = player;
			Fighter enemy = Plane(kit.drone, 2, new Vector3(0, 500, 12));
			Engine.Run(0.2f);
			// With 10 hit points left, one bullet from 12 units away kills the drone. The kill
			// pays 100 and adds one entry to killList.
			enemy.GetComponent<Destroyable>().currentHitPoints = 10;
			player.transform.Find("primary").BroadcastMessage("Fire");
			Engine.Run(0.5f);

			PlayerProgress progress = director.playerData;
			Assert.Equal(100, progress.cash);
			Assert.Equal(1, progress.killList["Drone(Clone)"]);
			// A 150 purchase fails against 100 cash and leaves it unchanged. A 60 purchase
			// succeeds and leaves 40.
			Assert.False(progress.Buy(150));
			Assert.Equal(100, progress.cash);
			Assert.True(progress.Buy(60));
			Assert.Equal(40, progress.cash);
			// A bought Special item is permanent; a bought weapon lasts the run.
			GameObject special = new GameObject("afterburner");
			Engine.MarkPrefab(special);
			special.AddComponent<AircraftItem>().slot = AircraftSlot.Special;
			Resources.Register("Weapons/afterburner", special);
			progress.unlockedWeaponNames.Add("cannon");
			progress.unlockedWeaponNames.Add("afterburner");
			progress.unlockedWeapons.Add(special);
			// Sent before the restart; the values reloaded below show the progress was stored by
			// then.
			director.SendMessage("OnMenuMusic");

			// The next scene's Director loads both and copies the unlocks into the run.
			PlayerProgress loaded = Restart(director).playerData;
			Assert.Equal(40, loaded.cash);
			// Spending lowers cash but not alltimeCash, which stays at the 100 earned.
			Assert.Equal(100, loaded.alltimeCash);
			Assert.Equal(1, loaded.killList["Drone(Clone)"]);
			Assert.Equal(new[] { "cannon", "afterburner" }, loaded.unlockedWeaponNames);
			Assert.Equal(new[] { special }, loaded.unlockedWeapons);

			// With the run's save deleted, only the permanent unlock is left.
			loaded.DestroySave();
			Assert.Null(PlayerProgress.Load());
			// After DestroySave, Load returns null. A fresh Director keeps only the Special item,
			// and the run-only cannon is dropped.
			Assert.Equal(new[] { "afterburner" }, Restart(Director.Instance).playerData.unlockedWeaponNames);
		}

		static Director Restart(Director director)
		{
			Object.Destroy(director.gameObject);
			// One step lets the deferred Destroy finish, so the old Director is gone before the
			// new one is built.
			Engine.Step();
			return Scenes.DirectorObject();
		}

		[Fact]
		public void C10_EffectsCleanUpAndShake()
		{
			GameObject fade = (GameObject)Object.Instantiate(kit.fade);
			GameObject explosion = (GameObject)Object.Instantiate(kit.explosion);
			GameObject trail = (GameObject)Object.Instantiate(kit.damageTrail);
			GameObject timer = new GameObject("Timer");
			// The timer should be gone after 0.3 s, while the kit effects live longer.
			timer.AddComponent<DestroyTimer>().time = 0.3f;

			Engine.Run(0.2f);
			Assert.True(fade && explosion && timer);
			Engine.Run(0.6f);
			Assert.True(fade && explosion && !timer);
			Engine.Run(0.3f);
			// By 1.1 s the fade and explosion have destroyed themselves, but the damage trail is
			// still present.
			Assert.False(fade || explosion);
			Assert.True(trail);

			GameObject camera = Camera.main.gameObject;
			// A shake source 20 units along z leaves the camera's local position at zero. One 5
			// units along z moves it.
			new GameObject("Far blast", typeof(LocalScreenShake)).transform.position = new Vector3(0, 0, 20);
			Engine.Step();
			Assert.Equal(Vector3.zero, camera.transform.localPosition);

			new GameObject("Near blast", typeof(LocalScreenShake)).transform.position = new Vector3(0, 0, 5);
			float largest = 0f;
			for (int i = 0; i < 10; i++)
			{
				Engine.Step();
				largest = Mathf.Max(largest, camera.transform.localPosition.magnitude);
			}
			// Over ten steps the camera's offset peaks between 0.01 and 0.5, then returns to zero
			// within 0.5 s.
			Assert.InRange(largest, 0.01f, 0.5f);
			Engine.Run(0.5f);
			Assert.Equal(Vector3.zero, camera.transform.localPosition);
		}
	}
}
