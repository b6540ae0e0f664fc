using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Menus, HUD and game flow (jobs M1-M9).
	/// </summary>
	public class MenuTests : GameTest
	{
		// The recipient of the menu controls' messages: keeps each argument ("" for none).
		class Recorder : MonoBehaviour
		{
			public List<string> got = new List<string>();

			void Got()
			{
				got.Add("");
			}

			void Got(string argument)
			{
				got.Add(argument);
			}
		}

		[Fact]
		public void M1_TitleMenu()
		{
			// The levels only record that they were built (the world's own jobs are tested elsewhere).
			List<string> built = new List<string>();
			Scenes.RegisterLevels();
			Application.RegisterLevel("tutorial", () => built.Add("tutorial"));
			Application.RegisterLevel("world", () => built.Add("world"));
			GameSettings.gameMode = GameMode.PvP_Duel;
			new GameOptions { invertY = true, music = false }.Save();
			Input.SetJoystickNames("Pad");
			TitleMenu title = Scenes.Title();
			Assert.Equal("Alpha " + GameSettings.version, title.versionText.text);
			Assert.StartsWith("Gamepad: 'Pad'", title.gamepadInfoText.text);
			Assert.True(title.invertYButton.isToggled);
			Assert.False(title.invertXButton.isToggled);
			Assert.False(title.musicButton.isToggled);
			Assert.True(title.lockButton.isToggled);
			Assert.False(title.audio.isPlaying);

			// Action1 (Space) opens the menu; on "start" it begins the game in the Default mode.
			Engine.Step();
			Assert.False(title.menuRoot.gameObject.activeSelf);
			Press(KeyCode.Space);
			Assert.True(title.menuRoot.gameObject.activeSelf);
			Assert.False(title.titleLogo.gameObject.activeSelf);
			Press(KeyCode.Space);
			Assert.Equal(GameMode.Default, GameSettings.gameMode);

			// A first run goes to the tutorial, once the white fade is over.
			Engine.Run(0.9f);
			Assert.True(title != null);
			Assert.True(title.whiteOut.guiTexture.color.a > 0.9f);
			Engine.Run(0.1f);
			Assert.True(title == null);
			Assert.Equal(new[] { "tutorial" }, built);

			// With the tutorial done it goes to the world; a name that is no mode keeps the mode.
			PlayerPrefs.SetInt("TutorialComplete", 1);
			Scenes.Title().SendMessage("doBeginGame", "world");
			Engine.Run(1.04f);
			Assert.Equal(new[] { "tutorial", "world" }, built);
			Assert.Equal(GameMode.Default, GameSettings.gameMode);

			Scenes.Title().SendMessage("OnQuit");
			Assert.True(Application.quitRequested);
			NoExceptions();
		}

		[Fact]
		public void M2_FighterChooser()
		{
			// A saved loadout for the drone: the gun and a rocket pod.
			Scenes.Kit kit = Scenes.Assets();
			kit.drone.GetComponent<Destroyable>().hitPoints = 60;
			Loadout saved = new Loadout();
			saved.aeroPrefab = kit.drone;
			saved.slotPrefabs[0] = kit.gun;
			saved.slotPrefabs[1] = kit.rocketPod;
			saved.Save(kit.drone.name);
			FighterChooser chooser = LoadHangar(kit.drone);
			Assert.StartsWith("Durability:   100\n", chooser.label_stats.text);

			// Right steps to the drone and shows its stats; Submit launches it from the airbase.
			Press(KeyCode.RightArrow);
			Assert.Equal("'DRN' Drone", chooser.label_name.text);
			Assert.StartsWith("Durability:   60\n", chooser.label_stats.text);
			Press(KeyCode.Return);
			Engine.Run(1.1f);
			Fighter player = Director.Instance.player;
			Assert.True(player != null);
			Assert.Equal("Drone(Clone)", player.name);
			Near(chooser.spawnPoint.position, player.transform.position);
			Assert.Equal("rocketpod(Clone)", player.transform.Find("secondary/hardpoint").GetChild(0).name);
			Assert.Same(player.transform, chooser.controls.puppet);
			Assert.False(chooser.transform.parent.gameObject.activeSelf);

			// A quick restart launches the last choice at once.
			PlayerPrefs.SetInt("doQuickRestart", 1);
			LoadHangar(kit.drone);
			Engine.Step();
			Assert.Equal("Drone(Clone)", Director.Instance.player.name);
			Assert.Equal(0, PlayerPrefs.GetInt("doQuickRestart"));
			NoExceptions();
		}

		[Fact]
		public void M3_Workshop()
		{
			LoadHangar(null);
			Director director = Director.Instance;
			WorkshopChooser shop = director.menuChooser.GetComponentInChildren<WorkshopChooser>();
			GameObject cannon = shop.choicePrefabs[0];
			Press(KeyCode.DownArrow);
			Press(KeyCode.DownArrow);
			Assert.True(shop.enabled);
			Assert.Equal("cost: 500", shop.label_cost.text);

			// 400 scrap does not buy a 500 item.
			director.playerData.AddCash(400);
			Press(KeyCode.Return);
			Assert.Equal(400, director.playerData.cash);
			Assert.DoesNotContain(cannon, director.GetAvailableWeaponPrefabs());

			// 600 does, once.
			director.playerData.AddCash(200);
			Press(KeyCode.Return);
			Press(KeyCode.Return);
			Assert.Equal(100, director.playerData.cash);
			Assert.Equal("scrap: 100", shop.label_player_scrap.text);
			Assert.Contains(cannon, director.GetAvailableWeaponPrefabs());
			NoExceptions();
		}

		[Fact]
		public void M4_LoadoutEditor()
		{
			// The cannon is unlocked and weighs the whole payload (4).
			Scenes.Kit kit = Scenes.Assets();
			kit.cannon.GetComponent<AircraftItem>().payload = 4;
			UnityEngine.Object.DestroyImmediate(kit.drone.GetComponent<LoadoutChassis>());
			LoadHangar(kit.drone);
			Director.Instance.playerData.unlockedWeaponNames.Add("cannon");
			GUISlotAssigner assigner = Director.Instance.menuChooser.GetComponentInChildren<GUISlotAssigner>();
			Press(KeyCode.DownArrow);
			Assert.True(assigner.controller.enabled);

			// The cannon in place of the gun, beside the rocket pod, is too heavy: refused.
			Press(KeyCode.Return);
			Assert.True(assigner.selectedSlotChooser.gameObject.activeSelf);
			Press(KeyCode.RightArrow);
			Press(KeyCode.RightArrow);
			Assert.Same(kit.cannon, assigner.selectedSlotChooser.currentSelectedPrefab);
			Press(KeyCode.Return);
			Assert.False(assigner.selectedSlotChooser.gameObject.activeSelf);
			Assert.Same(kit.gun, assigner.loadout.slotPrefabs[0]);
			Assert.Null(Loadout.Load(kit.fighter.name));

			// With the rocket pod taken off, the cannon fits; the loadout is saved for this aircraft.
			Press(KeyCode.RightArrow);
			Press(KeyCode.Return);
			Press(KeyCode.LeftArrow);
			Press(KeyCode.Return);
			Assert.Null(assigner.loadout.slotPrefabs[1]);
			Press(KeyCode.LeftArrow);
			Press(KeyCode.Return);
			Press(KeyCode.RightArrow);
			Press(KeyCode.RightArrow);
			Press(KeyCode.Return);
			Loadout saved = Loadout.Load(kit.fighter.name);
			Assert.Same(kit.cannon, saved.slotPrefabs[0]);
			Assert.Null(saved.slotPrefabs[1]);
			Assert.Equal("CAN", assigner.transform.Find("controls/slot_1/shortName").GetComponent<TextMesh>().text);

			// The drone has no LoadoutChassis: no chassis info shows, and a change is taken and closes the chooser.
			Press(KeyCode.UpArrow);
			Press(KeyCode.RightArrow);
			Assert.False(assigner.loadoutInfo.gameObject.activeSelf);
			Press(KeyCode.DownArrow);
			Press(KeyCode.Return);
			Press(KeyCode.Return);
			Assert.False(assigner.selectedSlotChooser.gameObject.activeSelf);
			NoExceptions();
		}

		[Fact]
		public void M5_MenuNavigation()
		{
			// The menu stick is static: read it once outside any frame so nothing is left from earlier.
			ControlInput.UpdateMenuStick();
			Recorder recorder = new GameObject("Recipient", typeof(Recorder)).GetComponent<Recorder>();
			GameObject list = new GameObject("MenuList");
			list.SetActive(false);
			list.AddComponent<AudioSource>();
			MenuList menuList = list.AddComponent<MenuList>();
			MenuController main = Menu("Main", menuList, recorder, "play", "quit");
			MenuController back = Menu("Back", menuList, recorder, "back");
			MenuController last = Menu("Last", menuList, recorder, "last");
			main.downExit = main.root.GetChild(1);
			back.enabled = false;
			last.enabled = false;
			menuList.choosers = new Transform[] { main.transform, back.transform, last.transform };
			list.SetActive(true);
			Engine.Step();

			// Down moves the marker to the next control; Action1 submits it.
			Press(KeyCode.DownArrow);
			Engine.Run(0.3f);
			Assert.Equal("quit", main.currentControl.name);
			Near(new Vector3(0f, -1f, 5f), main.selected.position);

			// Right finds no control straight above, in the menu and in a loadout chooser alike.
			Press(KeyCode.RightArrow);
			Assert.Equal("quit", main.currentControl.name);
			LoadoutChooser loadoutChooser = recorder.gameObject.AddComponent<LoadoutChooser>();
			loadoutChooser.enabled = false;
			Assert.Null(loadoutChooser.FindNextControl(new Vector2(1f, 0f), main.currentControl, main.root));
			Press(KeyCode.Space);
			Assert.Equal(new[] { "quit" }, recorder.got);

			// Down from the bottom exit hands focus to the next menu, up hands it back, one step each;
			// the list moves up a step per menu down.
			Press(KeyCode.DownArrow);
			Assert.False(main.enabled);
			Assert.True(back.enabled);
			Press(KeyCode.UpArrow);
			Assert.True(main.enabled);
			Assert.False(back.enabled);
			Press(KeyCode.DownArrow);
			Assert.True(back.enabled);
			Assert.False(last.enabled);
			Engine.Run(0.6f);
			Near(new Vector3(0f, 2f, 0f), list.transform.position);
			Press(KeyCode.Space);
			Assert.Equal(new[] { "quit", "back" }, recorder.got);

			// Clicked GUI textures: a toggle, a toggle list and a triggered sender, each with its GUIControl.
			recorder.got.Clear();
			GUIToggleButton toggle = Button(0.2f, recorder, "music").AddComponent<GUIToggleButton>();
			toggle.onTexture = new Texture2D(1, 1);
			GUIToggleListButton cycle = Button(0.5f, recorder, "list").AddComponent<GUIToggleListButton>();
			cycle.textures = new Texture2D[] { new Texture2D(1, 1), new Texture2D(1, 1) };
			cycle.recipient = recorder.transform;
			cycle.message = "Got";
			cycle.arguments = new[] { "easy", "hard" };
			GUITriggeredSender sender = Button(0.8f, recorder, "trigger").AddComponent<GUITriggeredSender>();
			sender.recipient = recorder.transform;
			sender.message = "Got";
			Engine.Step();
			Click(0.2f);
			Assert.True(toggle.isToggled);
			Assert.Same(toggle.onTexture, toggle.guiTexture.texture);
			Click(0.5f);
			Assert.Same(cycle.textures[1], cycle.guiTexture.texture);
			Click(0.8f);
			Assert.Equal(new[] { "music", "hard", "list", "", "trigger" }, recorder.got);

			// The title's buttons, one by one down the keyboard and back up.
			Engine.Reset();
			TitleMenu title = Scenes.Title();
			Engine.Step();
			Press(KeyCode.Space);
			MenuController titleMenu = title.menuRoot.GetComponent<MenuController>();
			string[] buttons = { "start", "invertX", "invertY", "music", "lockMouse", "quit" };
			Assert.Equal("start", titleMenu.currentControl.name);
			for (int i = 1; i < buttons.Length; i++)
			{
				Press(KeyCode.DownArrow);
				Assert.Equal(buttons[i], titleMenu.currentControl.name);
			}
			for (int i = buttons.Length - 2; i >= 0; i--)
			{
				Press(KeyCode.UpArrow);
				Assert.Equal(buttons[i], titleMenu.currentControl.name);
			}

			// At the airbase: down into the loadout row, and up from its first slot back to the fighter chooser.
			FighterChooser fighters = LoadHangar(null);
			GUISlotAssigner assigner = Director.Instance.menuChooser.GetComponentInChildren<GUISlotAssigner>();
			Press(KeyCode.DownArrow);
			Assert.True(assigner.controller.enabled);
			Press(KeyCode.RightArrow);
			Press(KeyCode.LeftArrow);
			Press(KeyCode.UpArrow);
			Assert.False(assigner.controller.enabled);
			Assert.True(fighters.enabled);

			// A chooser twice as wide, whose menu list has no audio source, plays the menu's other
			// source, and each slide starts where the last one ended.
			Engine.Reset();
			Director hangar = Scenes.Hangar();
			UnityEngine.Object.DestroyImmediate(hangar.menuChooser.audio);
			hangar.menuChooser.Find("fighters").localScale = new Vector3(2f, 1f, 1f);
			hangar.startingAeros.Add(Scenes.Assets().drone);
			Engine.Step();
			Press(KeyCode.RightArrow);
			Engine.Run(1.1f);
			Press(KeyCode.RightArrow);
			Assert.True(hangar.menuChooser.Find("fighters/pivot").localPosition.x < -2f);
			NoExceptions();
		}

		[Fact]
		public void M6_TextAndHudHelpers()
		{
			// A dialog line slides in and out and is parked, hidden, where it started: every time.
			Scenes.CameraRig();
			TweenText tween = Scenes.DirectorObject().GetComponent<TweenText>();
			Vector3 start = tween.dialogBoxRoot.position;
			TextMesh line = tween.dialogBoxRoot.Find("text").GetComponent<TextMesh>();
			for (int i = 0; i < 2; i++)
			{
				tween.PrintDialog("Follow me " + i, 3f);
				Engine.Run(1f);
				Assert.True(tween.dialogBoxRoot.gameObject.activeSelf);
				Assert.Equal("Follow me " + i, line.text);
				Engine.Run(2.1f);
				Assert.False(tween.dialogBoxRoot.gameObject.activeSelf);
				Near(start, tween.dialogBoxRoot.position);
			}

			// A template writes each value into the label named by its key.
			GUITemplate template = Make("Slot", null, Vector3.zero, typeof(GUITemplate)).GetComponent<GUITemplate>();
			TextMesh shortName = Make("shortName", template.transform, Vector3.zero, typeof(TextMesh)).GetComponent<TextMesh>();
			GUIText ammo = Make("ammo", template.transform, Vector3.zero, typeof(GUIText)).GetComponent<GUIText>();
			TextMesh range = Make("range", template.transform, Vector3.zero, typeof(TextMesh)).GetComponent<TextMesh>();
			template.bindings = new[] { shortName.transform, ammo.transform, range.transform };
			template.OnUpdateGUI(new Dictionary<string, string> { { "shortName", "MSL" }, { "ammo", "12" } });
			Assert.Equal("MSL", shortName.text);
			Assert.Equal("12", ammo.text);
			Assert.Equal("<ERROR>", range.text);

			// A target's reticle, spawned as the HUD does, follows it on screen; its bar shows the hit points.
			Camera cam = Camera.main;
			Destroyable enemy = Make("Enemy", null, new Vector3(0f, 0f, 20f), typeof(Destroyable)).GetComponent<Destroyable>();
			GameObject reticle = (GameObject)UnityEngine.Object.Instantiate(Scenes.Assets().targetReticle, enemy.transform.position, Quaternion.identity);
			reticle.GetComponent<GUIWorldToScreen>().AttachTo(enemy.transform, Vector3.zero);
			HealthBar bar = reticle.GetComponentInChildren<HealthBar>();
			bar.destroyable = enemy;
			Texture2D[] bars = bar.barTextures;
			Engine.Step();
			Near(new Vector3(0.5f, 0.5f, 20f), reticle.transform.position);
			Assert.False(bar.guiTexture.enabled);
			enemy.transform.position = new Vector3(5f, 2f, 20f);
			enemy.SendMessage("OnDamage", new DamageEvent { damage = 40 });
			Engine.Step();
			Near(cam.WorldToViewportPoint(enemy.transform.position), reticle.transform.position);
			Near(reticle.transform.position, bar.transform.position);
			Assert.True(bar.guiTexture.enabled);
			Assert.Same(bars[2], bar.guiTexture.texture);
			enemy.SendMessage("OnDamage", new DamageEvent { damage = 30 });
			enemy.transform.position = new Vector3(0f, 0f, -20f);
			Engine.Step();
			Assert.Same(bars[1], bar.guiTexture.texture);
			Assert.Equal(9999.9f, reticle.transform.position.x);

			// Clamped to the edge, a target behind the camera is shown at an edge, one in front where it is.
			reticle.GetComponent<GUIWorldToScreen>().clampToEdge = true;
			Engine.Step();
			Assert.Equal(1f, Mathf.Max(reticle.transform.position.x, reticle.transform.position.y));
			enemy.transform.position = new Vector3(5f, 2f, 20f);
			Engine.Step();
			Near(cam.WorldToViewportPoint(enemy.transform.position), reticle.transform.position);

			// Pixel-perfect text scales to the screen; the CRT quad covers it, one texel a pixel.
			GameObject text = Make("Text", null, Vector3.zero);
			text.AddComponent<PixelPerfectText>().targetPixels = 36;
			GameObject crt = Make("CRT", null, Vector3.zero);
			crt.SetActive(false);
			crt.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
			crt.renderer.sharedMaterial.mainTexture = new Texture2D(64, 32);
			crt.AddComponent<CRTEffect>();
			crt.SetActive(true);
			Engine.Step();
			Near(Vector3.one * (Screen.height / 36f * 0.5f * 0.0005f), text.transform.localScale);
			Near(new Vector3(2f * Screen.width / Screen.height, 2f, 2f), crt.transform.localScale);
			Assert.Equal(new Vector2(Screen.width / 64f, Screen.height / 32f), crt.renderer.material.mainTextureScale);
			NoExceptions();
		}

		[Fact]
		public void M7_Telemetry()
		{
			// The player flies a guided missile launcher (it locks on) and the rocket pod.
			Scenes.Kit kit = Scenes.Assets();
			GameObject missile = Scenes.Bullet("bullet_missile", "MSL", 50, 500f, kit.explosion);
			GuidedMissile guidance = missile.AddComponent<GuidedMissile>();
			guidance.guidance = GuidanceMethod.SemiActive;
			guidance.targettingCone = 45f;
			guidance.lockOnSpeed = 180f;
			GameObject launcher = Scenes.Gun("missiles", missile, AircraftSlot.PrimaryWeapon, 0);
			Resources.Register("Weapons/missiles", launcher);
			Loadout loadout = new Loadout();
			loadout.aeroPrefab = kit.fighter;
			loadout.slotPrefabs[0] = launcher;
			loadout.slotPrefabs[1] = kit.rocketPod;
			loadout.Save(kit.fighter.name);
			LoadHangar(null);
			Press(KeyCode.Return);
			Engine.Run(5.5f);
			Director director = Director.Instance;
			Fighter player = director.player;
			Airfoil airfoil = player.GetComponent<Airfoil>();
			Transform hud = UnityEngine.Object.FindObjectOfType<Telemetry>().template.transform;
			Assert.True(player.transform.parent == null);
			director.playerData.AddCash(250);
			player.SendMessage("OnDamage", new DamageEvent { damage = 25 });
			Engine.Step();
			Assert.Equal(airfoil.airspeedScalar.ToString(), Text(hud, "airspeed"));
			Assert.Equal(((int)player.transform.position.y).ToString(), Text(hud, "altitude"));
			Assert.Equal("250", Text(hud, "scrap"));
			Assert.Equal("MSL", Text(hud, "weapon_shortName"));
			Assert.Equal("10", Text(hud, "weapon_clipSize"));
			Assert.Equal("---", Text(hud, "weapon_ammo"));
			Assert.Equal(0.75f, hud.Find("bar_hitpoints").localScale.x, 3);
			Assert.Equal(airfoil.fuel / airfoil.maxFuel, hud.Find("bar_fuel").localScale.x, 3);
			Assert.False(hud.Find("reticle_lockon").gameObject.activeSelf);
			Assert.False(hud.Find("indicator_stall").gameObject.activeSelf);

			// An enemy site ahead is targetted and the launcher locks on: the lock-on reticle shows.
			GameObject enemy = (GameObject)UnityEngine.Object.Instantiate(kit.commandCenter, player.transform.position + player.transform.forward * 600f, Quaternion.identity);
			Engine.Run(0.1f);
			Assert.Same(enemy.transform, player.guidedTarget);
			Assert.True(hud.Find("reticle_lockon").gameObject.activeSelf);

			// Above its ceiling the wings lose their airflow: the stall warning shows.
			airfoil.ceiling = 500f;
			Engine.Step();
			Assert.True(hud.Find("indicator_stall").gameObject.activeSelf);

			// A missile homing on the player: its alert reaches the Telemetry overload that takes the
			// missile, and an incoming arrow appears on the HUD.
			int arrows = hud.childCount;
			GameObject incoming = (GameObject)UnityEngine.Object.Instantiate(missile, player.transform.position + player.transform.forward * 300f, Quaternion.identity);
			incoming.GetComponent<Bullet>().owner = enemy;
			incoming.GetComponent<GuidedMissile>().guidedTarget = player.transform;
			Engine.Step();
			Assert.Equal(arrows + 1, hud.childCount);
			Assert.Equal("arrow(Clone)", hud.GetChild(arrows).name);

			// Once the missile has ended, its arrow is gone.
			incoming.SendMessage("OnKill");
			Engine.Step();
			Assert.Equal(arrows, hud.childCount);

			// With the camera pitched a little up, the horizon sits a little below the middle.
			Camera.main.transform.rotation = Quaternion.Euler(-5f, 0f, 0f);
			Engine.Step();
			Assert.InRange(hud.Find("indicator_horizon").localPosition.y, -0.5f, 0f);
			NoExceptions();
		}

		[Fact]
		public void M8_GameFlow()
		{
			// Saved progress is loaded on the next start.
			PlayerProgress progress = new PlayerProgress();
			progress.AddCash(300);
			progress.islandNum = 2;
			progress.Save();
			LoadHangar(null);
			Director director = Director.Instance;
			Assert.Equal(300, director.playerData.cash);
			Assert.Equal(2, director.playerData.islandNum);

			// The player launches; its death ends the game and the level restarts with the fighter launched at once.
			Press(KeyCode.Return);
			Engine.Run(1.1f);
			Assert.True(director.player != null);
			director.player.SendMessage("OnDamage", new DamageEvent { damage = 1000 });
			Assert.True(director.gameOver);
			Engine.Run(director.restartDelay - 0.1f);
			Assert.True(director != null);
			Engine.Run(0.2f);
			Assert.True(director == null);
			director = Director.Instance;
			Assert.False(director.gameOver);
			Assert.True(director.player != null);

			// The command centre's death wins the island: one island further, saved, and on to the next one.
			GameObject command = (GameObject)UnityEngine.Object.Instantiate(Scenes.Assets().commandCenter, new Vector3(0f, 0f, 3000f), Quaternion.identity);
			Engine.Step();
			command.SendMessage("OnDamage", new DamageEvent { damage = 5000 });
			Assert.Equal(3, director.playerData.islandNum);
			Assert.Equal(3, PlayerProgress.Load().islandNum);
			Engine.Run(director.nextIslandDelay + 0.1f);
			Assert.True(director == null);
			director = Director.Instance;
			Assert.Equal(3, director.playerData.islandNum);
			Assert.True(director.player == null);

			// The quit key goes back to the title (level 0).
			Press(KeyCode.Escape);
			Assert.True(director == null);
			Assert.Equal(0, Application.loadedLevel);
			NoExceptions();
		}

		[Fact]
		public void M9_PauseAndCheats()
		{
			LoadHangar(null);
			Press(KeyCode.Return);
			Engine.Run(1.1f);
			Director director = Director.Instance;
			Destroyable player = director.player.GetComponent<Destroyable>();
			SkyRoguePlayer rogue = director.GetComponent<SkyRoguePlayer>();

			// A gamepad's Start pauses (the game stays in the level) and resumes.
			Input.SetJoystickNames("Pad");
			Press(KeyCode.Joystick1Button7);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(rogue.pausedScreen.gameObject.activeSelf);
			Assert.True(director != null);
			Press(KeyCode.Joystick1Button7);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(rogue.pausedScreen.gameObject.activeSelf);

			// F10 shows the cheat menu; its buttons add cash and switch damage off.
			Press(KeyCode.F10);
			Assert.True(rogue.debugGUI.gameObject.activeSelf);
			GUI.Click("+$1000");
			GUI.Click("God Mode");
			Engine.Step();
			Assert.Equal(1000, director.playerData.cash);
			director.player.SendMessage("OnDamage", new DamageEvent { damage = 50 });
			Assert.Equal(player.hitPoints, player.currentHitPoints);
			NoExceptions();
		}

		[Fact]
		public void HUDWeaponWheel_MousePicksItsDominantDirection()
		{
			// All four weapon groups loaded; the mouse steers (not locked).
			Scenes.Kit kit = Scenes.Assets();
			Loadout loadout = new Loadout();
			loadout.aeroPrefab = kit.fighter;
			for (int i = 0; i < 4; i++)
			{
				loadout.slotPrefabs[i] = i == 0 ? kit.gun : kit.rocketPod;
			}
			loadout.Save(kit.fighter.name);
			GameSettings.options.lockMouse = false;
			LoadHangar(null);
			Press(KeyCode.Return);
			Engine.Run(1.1f);
			Fighter player = Director.Instance.player;
			HUDWeaponWheel wheel = player.GetComponentInChildren<FlightController>().weaponWheel;

			// Far to the left and a little up is left (slot 4); holding Tab shows the wheel, releasing takes it.
			Input.SetMousePosition(new Vector3(0f, 0.8f * Screen.height, 0f));
			Input.SetKey(KeyCode.Tab, true);
			Engine.Run(0.3f);
			Assert.Equal(4, wheel.activeSlot);
			Input.SetKey(KeyCode.Tab, false);
			Engine.Step();
			Assert.Equal("weapongroup_4", player.currentWeaponInfo.weaponGroupRoot.name);
			NoExceptions();
		}

		// ---- scene pieces, built as the scenes hold them ----

		// Loads the hangar as a level (as the game's restart does), with extra as a second starting aircraft.
		static FighterChooser LoadHangar(GameObject extra)
		{
			ControlInput.UpdateMenuStick();
			Scenes.RegisterLevels();
			Application.RegisterLevel("hangar", () => Scenes.Hangar());
			Application.LoadLevel("hangar");
			Engine.Step();
			if (extra != null)
			{
				Director.Instance.startingAeros.Add(extra);
			}
			Engine.Step();
			return UnityEngine.Object.FindObjectOfType<FighterChooser>();
		}

		// A stick-driven menu under parent: one control per argument, top to bottom, each sending "Got" to recipient.
		static MenuController Menu(string name, MenuList parent, Recorder recipient, params string[] arguments)
		{
			GameObject menu = Make(name, parent.transform, Vector3.zero, typeof(AudioSource));
			MenuController controller = menu.AddComponent<MenuController>();
			controller.menuList = parent;
			controller.root = Make("Controls", menu.transform, Vector3.zero).transform;
			controller.selected = Make("Marker", menu.transform, new Vector3(0f, 0f, 5f)).transform;
			for (int i = 0; i < arguments.Length; i++)
			{
				GUIControl control = Make(arguments[i], controller.root, new Vector3(0f, -i, 0f), typeof(GUIControl)).GetComponent<GUIControl>();
				control.recipient = recipient.transform;
				control.message = "Got";
				control.argument = arguments[i];
			}
			return controller;
		}

		// A clickable GUI texture at viewport x (y 0.5) whose GUIControl sends "Got" with argument.
		static GameObject Button(float x, Recorder recipient, string argument)
		{
			GameObject button = Make("Button " + argument, null, new Vector3(x, 0.5f, 0f), typeof(GUITexture), typeof(GUITextureButton));
			button.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
			GUIControl control = button.GetComponent<GUIControl>();
			control.recipient = recipient.transform;
			control.message = "Got";
			control.argument = argument;
			return button;
		}

		static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			go.transform.parent = parent;
			go.transform.position = position;
			return go;
		}

		// ---- input and checks ----

		// Holds the key for one frame, then releases it for one.
		// A left click at viewport (x, 0.5).
		static void Click(float x)
		{
			Input.SetMousePosition(new Vector3(x * Screen.width, 0.5f * Screen.height, 0f));
			Input.SetMouseButton(0, true);
			Engine.Step();
			Input.SetMouseButton(0, false);
			Engine.Step();
		}

		static void Near(Vector3 expected, Vector3 actual)
		{
			Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", was " + actual);
		}

		static string Text(Transform template, string key)
		{
			return template.Find(key).guiText.text;
		}

		// The loop logs what a message or coroutine throws.
		static void NoExceptions()
		{
			Assert.DoesNotContain(Debug.lines, l => l.StartsWith("Error: ") && l.Contains("Exception"));
		}
	}
}
