using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Jobs F1-F9: flight, vehicles, cameras, duel mode, wingman commands, options and camera tools.
	/// </summary>
	public class FlightTests : GameTest
	{
		static T Add<T>(GameObject go) where T : Component
		{
			return go.AddComponent<T>();
		}

		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go;
		}

		static void NoErrors()
		{
			Assert.DoesNotContain(Debug.lines, l => l.StartsWith("Error: "));
		}

		static float Signed(float angle)
		{
			return angle > 180f ? angle - 360f : angle;
		}

		FlightCamera rig;
		FlightController controls;
		Director director;

		// The flight scene's objects (camera rig, Director, flight controls and HUD) and the player's
		// aircraft in the air, level, heading north: what Director.SetupPlayerFighter wires, without
		// the catapult.
		Fighter Fly(float speed)
		{
			Scenes.Kit kit = Scenes.Assets();
			Scenes.TeamColours();
			rig = Scenes.CameraRig();
			director = Scenes.DirectorObject();
			controls = Scenes.FlightControls(rig.GetComponentInChildren<Camera>(), director.GetComponent<SkyRoguePlayer>().pausedScreen);
			GameObject plane = (GameObject)Object.Instantiate(kit.fighter, new Vector3(0f, 500f, 0f), Quaternion.identity);
			plane.tag = "Player";
			Fighter fighter = plane.GetComponent<Fighter>();
			fighter.SetTeam(1);
			director.player = fighter;
			plane.rigidbody.velocity = plane.transform.forward * speed;
			controls.SendMessage("SetPuppet", plane.transform);
			rig.SetPuppet(plane.transform);
			return fighter;
		}

		static FlightCamera CameraHolder(string name)
		{
			GameObject holder = new GameObject(name);
			FlightCamera flightCamera = Add<FlightCamera>(holder);
			Add<Camera>(Child(holder, "camera"));
			Add<Camera>(Child(holder, "overlay"));
			return flightCamera;
		}

		[Fact]
		public void F1_FlyAnAircraft()
		{
			Airfoil airfoil = Fly(30f).GetComponent<Airfoil>();
			Transform plane = airfoil.transform;
			Input.SetJoystickNames("Gamepad");

			// Right trigger: throttle up.
			Input.SetAxis("joystick 1 axis 5", 1f);
			Engine.Run(3f);
			Assert.True(airfoil.throttle > 1.4f);
			Assert.True(airfoil.airspeed > 35f);
			Assert.True(plane.position.z > 90f);
			Assert.InRange(airfoil.fuel, 6.5f, 7.5f);
			Assert.False(airfoil.isStalling);
			Input.SetAxis("joystick 1 axis 5", 0f);

			// Right bumper yaws right; stick right rolls right; stick forward drops the nose.
			Input.SetKey(KeyCode.Joystick1Button5, true);
			Engine.Run(0.5f);
			Input.SetKey(KeyCode.Joystick1Button5, false);
			Assert.InRange(Mathf.DeltaAngle(0f, plane.eulerAngles.y), 5f, 20f);
			Input.SetAxis("joystick 1 axis 0", 1f);
			Engine.Run(0.5f);
			Input.SetAxis("joystick 1 axis 0", 0f);
			Assert.True(airfoil.bankAngle > 30f);
			Input.SetAxis("joystick 1 axis 1", 1f);
			Engine.Run(0.5f);
			Input.SetAxis("joystick 1 axis 1", 0f);
			Assert.True(airfoil.climbAngle < -15f);

			// Fuel refills without thrust.
			Engine.Run(1f);
			Assert.True(airfoil.fuel > 8.5f);

			// Below stall speed the nose drops: idle throttle (left trigger), nose 60 degrees up, no
			// airspeed.
			Input.SetAxis("joystick 1 axis 4", 1f);
			Engine.Run(1f);
			plane.rotation = Quaternion.Euler(-60f, 0f, 0f);
			plane.rigidbody.velocity = Vector3.zero;
			Engine.Run(0.4f);
			Assert.True(airfoil.isStalling);
			Assert.True(airfoil.climbAngle < 57f);
			NoErrors();
		}

		[Fact]
		public void F2_CameraModes()
		{
			Transform plane = Fly(30f).transform;
			Camera cam = rig.GetComponentInChildren<Camera>();
			// As the world level: the HUD is the camera's GUI root.
			GameObject hud = controls.GetComponent<Telemetry>().template.transform.parent.gameObject;
			rig.guiRoots = new Transform[] { hud.transform };
			Engine.Run(1f);

			// Chase: behind and above the pilot (offset 0.5 up, 2 back per unit of aircraft length 3).
			Vector3 local = plane.InverseTransformPoint(rig.transform.position);
			Assert.InRange(local.y, 1.4f, 1.6f);
			Assert.InRange(local.z, -6.1f, -5.9f);

			// P: cockpit, two units ahead of the pilot; P again: back to chase, with its height.
			Input.SetKey(KeyCode.P, true);
			Engine.Step();
			Input.SetKey(KeyCode.P, false);
			Engine.Step();
			Assert.Equal(EFlightCameraMode.Cockpit, rig.mode);
			Assert.True(Vector3.Distance(plane.position + plane.forward * 2f, rig.transform.position) < 0.01f);
			Input.SetKey(KeyCode.P, true);
			Engine.Step();
			Input.SetKey(KeyCode.P, false);
			Engine.Run(0.5f);
			Assert.Equal(EFlightCameraMode.Chase, rig.mode);
			Assert.InRange(plane.InverseTransformPoint(rig.transform.position).y, 1.4f, 1.6f);

			// Throttle up (W): the camera falls back a quarter and widens its view.
			Input.SetKey(KeyCode.W, true);
			Engine.Run(2f);
			Assert.InRange(plane.InverseTransformPoint(rig.transform.position).z, -7.6f, -7.4f);
			Assert.InRange(cam.fieldOfView, 69f, 70.1f);
			Input.SetKey(KeyCode.W, false);

			// "SwitchCameraMode" Max steps to the next mode: fly-by hides the HUD and watches the pilot.
			rig.SendMessage("SwitchCameraMode", EFlightCameraMode.Max);
			Assert.Equal(EFlightCameraMode.FlyBy, rig.mode);
			Assert.False(hud.activeSelf);
			Engine.Run(1f);
			Vector3 toPilot = (plane.position - rig.transform.position).normalized;
			Assert.True(Vector3.Dot(rig.transform.forward, toPilot) > 0.99f);
			rig.SendMessage("SwitchCameraMode", EFlightCameraMode.FlyBy);
			Assert.Equal(EFlightCameraMode.Chase, rig.mode);
			Assert.True(hud.activeSelf);

			// Space picks the hostile ahead; the right stick button (R) tracks it: the camera turns to it.
			GameObject mark = (GameObject)Object.Instantiate(Scenes.Assets().drone, plane.position + plane.right * 300f + plane.forward * 300f, Quaternion.identity);
			mark.rigidbody.isKinematic = true;
			Engine.Step();
			Press(KeyCode.Space);
			Assert.Same(mark.transform, plane.GetComponent<Fighter>().guidedTarget);
			Press(KeyCode.R);
			Assert.Equal(EFlightCameraMode.TrackTarget, rig.mode);
			Engine.Run(2f);
			Vector3 toMark = (mark.transform.position - rig.transform.position).normalized;
			Assert.True(Vector3.Dot(rig.transform.forward, toMark) > 0.95f);
			// Max from track-target steps to the cockpit.
			rig.SendMessage("SwitchCameraMode", EFlightCameraMode.Max);
			Engine.Step();
			Assert.Equal(EFlightCameraMode.Cockpit, rig.mode);
			Assert.True(Vector3.Distance(plane.position + plane.forward * 2f, rig.transform.position) < 0.01f);
			NoErrors();
		}

		[Fact]
		public void F3_DriveAGroundVehicle()
		{
			GameObject tank = new GameObject("tank");
			Rigidbody body = Add<Rigidbody>(tank);
			body.drag = 2f;
			body.useGravity = false; // no ground in this scene
			GroundVehicle vehicle = Add<GroundVehicle>(tank);
			vehicle.yprSpeed = new Vector3(30f, 30f, 30f);
			vehicle.turretRoot = Child(tank, "turret").transform;
			Add<Destroyable>(tank);
			GameObject driver = new GameObject("controls");
			driver.SetActive(false);
			Add<VehicleController>(driver).puppet = tank.transform;
			driver.SetActive(true);
			GameSettings.options.invertY = true;

			// Gamepad: stick up-right, right trigger, right bumper.
			Input.SetJoystickNames("Gamepad");
			Input.SetAxis("joystick 1 axis 0", 1f);
			Input.SetAxis("joystick 1 axis 1", 1f);
			Input.SetAxis("joystick 1 axis 5", 1f);
			Input.SetKey(KeyCode.Joystick1Button5, true);
			Engine.Run(1f);

			Assert.InRange(Signed(tank.transform.eulerAngles.y), 25f, 35f);
			Assert.InRange(Signed(vehicle.turretRoot.localEulerAngles.y), 25f, 35f);
			// Inverted Y: stick up raises the barrel (negative pitch).
			Assert.InRange(Signed(vehicle.turretRoot.localEulerAngles.x), -35f, -25f);
			Assert.True(vehicle.throttle > 0f);
			Assert.True(Vector3.Dot(body.velocity, tank.transform.forward) > 1f);
			Assert.True(tank.transform.position.z > 1f);
			NoErrors();
		}

		[Fact]
		public void F4_DodgeSideways()
		{
			GameObject item = Engine.MarkPrefab(new GameObject("dodge"));
			AeroDodge dodge = Add<AeroDodge>(item);
			dodge.forceCurve = new AnimationCurve();
			dodge.dodgeTime = 1f;
			dodge.rate = 2f;
			dodge.useRoll = true;
			dodge.screenShake = true;
			Child(item, "graphics");
			Fighter fighter = Fly(30f);
			WeaponSpawner spawner = fighter.GetComponent<WeaponSpawner>();
			spawner.weaponGroups[4].weaponPrefab = item;
			spawner.SpawnWeapons();
			Transform graphics = fighter.transform.Find("graphics");
			Transform cam = Camera.main.transform;
			Input.SetJoystickNames("Gamepad");
			Engine.Run(2.5f);
			Vector3 rest = cam.localPosition;

			// Stick right and "Fire" to the special mount (as WeaponsController on Action2): a dodge
			// to the right.
			Input.SetAxis("joystick 1 axis 0", 1f);
			Engine.Step();
			fighter.transform.Find("special").BroadcastMessage("Fire");
			Input.SetAxis("joystick 1 axis 0", 0f);
			Engine.Run(0.5f);
			Assert.True(Vector3.Dot(fighter.rigidbody.velocity, fighter.transform.right) > 5f);
			Assert.NotNull(graphics.GetComponent<iTween>());
			Assert.True(Quaternion.Angle(Quaternion.identity, graphics.localRotation) > 20f);
			Assert.NotEqual(rest, cam.localPosition);

			// After the dodge time: a full turn, level again, the camera back at rest.
			Engine.Run(0.6f);
			Assert.True(Quaternion.Angle(Quaternion.identity, graphics.localRotation) < 0.5f);
			Assert.Null(graphics.GetComponent<iTween>());
			Assert.Equal(rest, cam.localPosition);
			Assert.False(fighter.GetComponentInChildren<AeroDodge>().enabled);
			NoErrors();
		}

		[Fact]
		public void F5_AutoHeal()
		{
			GameObject plane = (GameObject)Object.Instantiate(Scenes.Assets().fighter, new Vector3(0f, 500f, 0f), Quaternion.identity);
			Destroyable destroyable = plane.GetComponent<Destroyable>();
			Add<AutoHeal>(plane);
			Engine.Run(1f);

			plane.SendMessage("OnDamage", new DamageEvent { damage = 40 });
			Engine.Run(9.5f);
			Assert.Equal(60, destroyable.currentHitPoints);

			Engine.Run(3f);
			Assert.InRange(destroyable.currentHitPoints, 61, 64);

			Engine.Run(45f);
			Assert.Equal(100, destroyable.currentHitPoints);
			NoErrors();
		}

		[Fact]
		public void F6_DuelMode()
		{
			Application.LoadLevel("duel");
			Engine.Step();
			CowboyTitle title = Object.FindObjectOfType<CowboyTitle>();

			// Two gamepads join with a button each; the count-down runs, then the next level loads.
			Input.SetJoystickNames("Pad 1", "Pad 2");
			Engine.Step();
			Press(KeyCode.Joystick1Button0);
			Press(KeyCode.Joystick2Button1);
			Assert.True(title.P1Graphics.gameObject.activeSelf && title.P2Graphics.gameObject.activeSelf);
			Engine.Run(1f);
			Assert.Equal("GET READY\n4", title.countDownDisplay.text);
			Engine.Run(4.1f);
			Assert.Equal("arena", Application.loadedLevelName);
			Assert.Equal(2, GameSettings.playerCount);

			// Player 1 (pad 1): hold Action1 to thrust, Action3 to fire the primary.
			Fighter fighter = Director.Instance.player;
			Airfoil airfoil = fighter.GetComponent<Airfoil>();
			Weapon gun = fighter.transform.Find("primary").GetComponentInChildren<Weapon>();
			Engine.Step();
			Input.SetKey(KeyCode.Joystick1Button0, true);
			Input.SetKey(KeyCode.Joystick1Button2, true);
			Engine.Run(0.5f);
			Input.SetKey(KeyCode.Joystick1Button0, false);
			Input.SetKey(KeyCode.Joystick1Button2, false);
			Assert.True(airfoil.throttle > 1.2f);
			Assert.True(gun.clipSize < gun.maxClipSize);
			Assert.NotEmpty(Object.FindObjectsOfType<Bullet>());
			// Player 2's fighter, on pad 2, took none of it.
			Fighter other = System.Array.Find(Object.FindObjectsOfType<Fighter>(), f => f != fighter);
			Assert.True(other.GetComponent<Airfoil>().throttle < 1.2f);
			Assert.Equal(gun.maxClipSize, other.transform.Find("primary").GetComponentInChildren<Weapon>().clipSize);

			// Action2 held for the charge time, then let go: the secondary fires.
			Input.SetKey(KeyCode.Joystick1Button1, true);
			Engine.Run(1.2f);
			Input.SetKey(KeyCode.Joystick1Button1, false);
			Engine.Step();
			Assert.Contains("FIRING mah laser", Debug.lines);
			Assert.Contains(Object.FindObjectsOfType<Bullet>(), b => b.name == "bullet_rocket(Clone)");
			// Held past the fire window: one fizzle, then nothing charges or fires until the next press.
			Input.SetKey(KeyCode.Joystick1Button1, true);
			Engine.Run(2.5f);
			Input.SetKey(KeyCode.Joystick1Button1, false);
			Engine.Step();
			Assert.Single(Debug.lines, l => l.StartsWith("FIZZLE"));

			// Hits raise the smoke; after ten calm seconds the hit points come back, to the maximum.
			Destroyable destroyable = fighter.GetComponent<Destroyable>();
			ParticleSystem smoke = fighter.transform.Find("graphics/smoke").particleSystem;
			Assert.Equal(0f, smoke.emissionRate);
			fighter.SendMessage("OnDamage", new DamageEvent { damage = 60 });
			Assert.Equal(4f, smoke.emissionRate, 3);
			fighter.SendMessage("OnDamage", new DamageEvent { damage = 30 });
			Assert.Equal(16f, smoke.emissionRate, 3);
			Engine.Run(9.5f);
			Assert.Equal(10, destroyable.currentHitPoints);
			Engine.Run(3f);
			Assert.Equal(100, destroyable.currentHitPoints);
			NoErrors();
		}

		[Fact]
		public void F7_WingmanCommandsAndMinimap()
		{
			Fighter player = Fly(30f);
			Scenes.Kit kit = Scenes.Assets();
			Fighter wingman = AirbaseSpawner.SpawnFighter(kit.fighter, new Vector3(20f, 500f, -20f), Quaternion.identity, 1, null, kit.aiPilot);
			AIFlyer pilot = wingman.GetComponentInChildren<AIFlyer>();
			PlayerControls orders = controls.GetComponent<PlayerControls>();
			orders.wingmen = new Fighter[] { wingman };
			Transform dialog = director.GetComponent<TweenText>().dialogBoxRoot;
			Engine.Run(0.5f);

			Press(KeyCode.F5);
			Assert.Equal(AIBehaviour.Follow, pilot.behaviour);
			Assert.Same(player.transform, pilot.combatTarget);
			Assert.True(dialog.gameObject.activeSelf);
			Assert.Equal("PORKINS: I got yer wing, boss.", dialog.GetComponentInChildren<TextMesh>().text);
			Engine.Run(2.5f);
			Assert.False(dialog.gameObject.activeSelf);

			Press(KeyCode.F6);
			Assert.Equal(AIBehaviour.AirCombat, pilot.behaviour);
			Assert.Null(pilot.combatTarget);
			Assert.Equal("PORKINS: Let's vape em!", dialog.GetComponentInChildren<TextMesh>().text);

			GameObject minimap = orders.minimapRoot.gameObject;
			Assert.True(minimap.activeSelf);
			Press(KeyCode.M);
			Assert.False(minimap.activeSelf);
			Press(KeyCode.M);
			Assert.True(minimap.activeSelf);
			NoErrors();
		}

		[Fact]
		public void F8_OptionsSurviveARestart()
		{
			TitleMenu title = Scenes.Title();
			Engine.Run(0.1f);
			Assert.False(title.invertYButton.isToggled);

			// Space opens the menu; a click on the "invert Y" toggle sends OnSetOption.
			Press(KeyCode.Space);
			Engine.Run(1.1f);
			Input.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
			Press(KeyCode.Mouse0);
			Assert.True(title.invertYButton.isToggled);
			Assert.True(GameSettings.options.invertY);

			// Next start: fresh statics and scene; PlayerPrefs read back from its file (it reloads when
			// the data folder changes).
			GameSettings.options = new GameOptions();
			Engine.Reset();
			string data = Application.dataPath;
			Application.dataPath = data + "-elsewhere";
			PlayerPrefs.HasKey("GameOptions");
			Application.dataPath = data;

			title = Scenes.Title();
			Engine.Run(0.1f);
			Assert.True(GameSettings.options.invertY);
			Assert.True(title.invertYButton.isToggled);
			Assert.False(title.invertXButton.isToggled);
			NoErrors();
		}

		[Fact]
		public void F9_CameraAndInputTools()
		{
			Fly(30f);
			// As the world level: the cinematic camera knows the controls and the HUD.
			GameObject hud = controls.GetComponent<Telemetry>().template.transform.parent.gameObject;
			CinematicCamera cinematic = rig.GetComponent<CinematicCamera>();
			cinematic.controls = controls;
			cinematic.guiRoots = new Transform[] { hud.transform };
			GameObject split = new GameObject("splitscreen");
			split.SetActive(false);
			Splitscreen splitscreen = Add<Splitscreen>(split);
			splitscreen.P1CameraHolder = CameraHolder("p1");
			splitscreen.P2CameraHolder = CameraHolder("p2");
			splitscreen.P1GUI = Add<Camera>(new GameObject("p1gui"));
			splitscreen.P2GUI = Add<Camera>(new GameObject("p2gui"));
			split.SetActive(true);
			LockedMouse locked = Object.FindObjectOfType<LockedMouse>();
			Engine.Run(1f);
			Input.SetAxis("mouse x", 0.25f);
			Input.SetAxis("mouse y", -1f);
			Engine.Step();
			Input.SetAxis("mouse x", 0f);
			Input.SetAxis("mouse y", 0f);

			// Splitscreen: player 1 on top, player 2 below, every camera of each.
			Rect top = new Rect(0f, 0.5f, 1f, 0.5f), bottom = new Rect(0f, 0f, 1f, 0.5f);
			foreach (Camera c in splitscreen.P1CameraHolder.GetComponentsInChildren<Camera>())
			{
				Assert.Equal(top, c.rect);
			}
			foreach (Camera c in splitscreen.P2CameraHolder.GetComponentsInChildren<Camera>())
			{
				Assert.Equal(bottom, c.rect);
			}
			Assert.Equal(top, splitscreen.P1GUI.rect);
			Assert.Equal(bottom, splitscreen.P2GUI.rect);
			// Back to one player: player 1 has the whole screen.
			splitscreen.RemoveSplitscreen();
			Assert.Equal(new Rect(0f, 0f, 1f, 1f), splitscreen.P1CameraHolder.GetComponentInChildren<Camera>().rect);
			Assert.Equal(new Rect(0f, 0f, 1f, 1f), splitscreen.P1GUI.rect);

			// Locked mouse: from the centre, one frame's motion of a quarter screen right; down, clamped
			// at the edge.
			Assert.True(Screen.lockCursor);
			Assert.Equal(0.75f, LockedMouse.Position.x);
			Assert.Equal(0f, LockedMouse.Position.y);
			Assert.Equal(new Vector3(LockedMouse.Position.x, 0f, 0f), locked.cursor.transform.position);

			// F10 cheats, "Cinematic Camera": mouse look and free flight instead of the flight controls.
			Press(KeyCode.F10);
			GUI.Click("Cinematic Camera");
			Engine.Step();
			MouseLook look = rig.GetComponent<MouseLook>();
			Assert.True(cinematic.enabled && look.enabled);
			Assert.False(rig.enabled || controls.enabled || hud.activeSelf);
			Vector3 start = rig.transform.position;
			Input.SetAxis("Mouse X", 0.1f);
			Input.SetKey(KeyCode.W, true);
			Engine.Run(0.5f);
			Input.SetAxis("Mouse X", 0f);
			Input.SetKey(KeyCode.W, false);
			Assert.InRange(Mathf.DeltaAngle(0f, rig.transform.eulerAngles.y), 35f, 40f);
			Assert.True(Vector3.Distance(start, rig.transform.position) > 200f);

			GUI.Click("Cinematic Camera");
			Engine.Step();
			Assert.False(cinematic.enabled || look.enabled);
			Assert.True(rig.enabled && controls.enabled && hud.activeSelf);

			// Input debug: the dots show stick, rudder and throttle; Follow keeps to the aircraft.
			GameObject debug = new GameObject("inputdebug");
			debug.SetActive(false);
			InputDebug inputDebug = Add<InputDebug>(debug);
			inputDebug.controls = controls;
			inputDebug.stickCircle = new DebugInputCircle[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject circle = new GameObject("circle");
				circle.transform.parent = debug.transform;
				new GameObject("dot").transform.parent = circle.transform;
				inputDebug.stickCircle[i] = Add<DebugInputCircle>(circle);
			}
			Add<Follow>(debug).target = controls.puppet;
			debug.SetActive(true);
			Input.SetKey(KeyCode.W, true);
			Input.SetKey(KeyCode.D, true);
			Engine.Run(0.1f);
			Input.SetKey(KeyCode.W, false);
			Input.SetKey(KeyCode.D, false);
			Assert.Equal(new Vector3(0.5f, 0f, 0f), inputDebug.stickCircle[1].transform.GetChild(0).localPosition);
			Assert.Equal(new Vector3(0f, 0.5f, 0f), inputDebug.stickCircle[2].transform.GetChild(0).localPosition);
			Assert.Equal(controls.puppet.position, debug.transform.position);
			NoErrors();
		}
	}
}
