// The host's part: builds in code what the game's scenes hold (blank placeholder art: empty meshes
// and materials), registers what the game loads by path, and registers a builder per level.
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	/// <summary>The prefabs (assets) the scenes and the game use; Assets() builds them once per world.</summary>
	public class Kit
	{
		public GameObject explosion, damageTrail, charge, bullet, rocket, heavyBullet, gun, rocketPod, cannon, emptyItem, defaultSkin;
		public GameObject fighter, drone, aiPilot, targetReticle, detectedReticle, incomingReticle, arrow;
		public GameObject airbase, home, commandCenter, tower, site, patrolZone, chunk, fade;
	}

	static Kit kit;

	// ---- helpers ----

	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		Engine.MarkPrefab(go);
		return go;
	}

	// A scene object built switched off; Show turns it on once filled in, so Awake sees it as in a scene.
	static GameObject Hidden(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static T Show<T>(GameObject go, T result)
	{
		go.SetActive(true);
		return result;
	}

	static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	static Material Mat(string name)
	{
		Material m = new Material(Shader.Find("Diffuse"));
		m.name = name;
		return m;
	}

	// Blank art: an empty mesh and a "palette" material, which team colours replace.
	static GameObject Art(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		Mesh mesh = new Mesh();
		mesh.name = name;
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterial = Mat("palette");
		return go;
	}

	// "graphics" and "graphics/mesh": what Chooser, WeaponDescription and GUISlotAssigner read.
	static void Graphics(GameObject parent)
	{
		Art(Art(parent, "graphics"), "mesh");
	}

	static TextMesh Label(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<TextMesh>();
	}

	static GUIText Text(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<GUIText>();
	}

	static Description Describe(GameObject go, string fullName, string shortName)
	{
		Description d = go.AddComponent<Description>();
		d.fullName = fullName;
		d.shortName = shortName;
		d.description = fullName;
		return d;
	}

	static Texture2D[] Textures(int count)
	{
		Texture2D[] textures = new Texture2D[count];
		for (int i = 0; i < count; i++)
		{
			textures[i] = new Texture2D(4, 4);
		}
		return textures;
	}

	// ---- prefabs ----

	/// <summary>A particle effect that removes itself (ParticleAutodestruct); a looping one lasts until DestroyGracefully.</summary>
	public static GameObject Effect(string name, bool loop)
	{
		GameObject go = Prefab(name);
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		ps.loop = loop;
		ps.duration = 1f;
		go.AddComponent<ParticleAutodestruct>();
		return go;
	}

	/// <summary>A round: tag "Bullet", Rigidbody without gravity, small trigger SphereCollider, Bullet, Description, graphics.</summary>
	public static GameObject Bullet(string name, string shortName, int damage, float speed, GameObject boom)
	{
		GameObject go = Prefab(name);
		go.tag = "Bullet";
		go.AddComponent<Rigidbody>().useGravity = false;
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = 0.25f;
		sphere.isTrigger = true;
		Bullet b = go.AddComponent<Bullet>();
		b.damage = damage;
		b.speed = speed;
		b.boomPrefab = boom;
		Describe(go, name, shortName);
		Graphics(go);
		return go;
	}

	/// <summary>A weapon item: Weapon firing the bullet from its "muzzle" child, AircraftItem for the slot and price.</summary>
	public static GameObject Gun(string name, GameObject bullet, AircraftSlot slot, int cost)
	{
		GameObject go = Prefab(name);
		Weapon w = go.AddComponent<Weapon>();
		w.bulletPrefab = bullet;
		w.maxClipSize = 10;
		w.rate = 0.1f;
		w.reloadRate = 0.2f;
		w.accuracy = 1f;
		AircraftItem item = go.AddComponent<AircraftItem>();
		item.slot = slot;
		item.cost = cost;
		item.payload = 1;
		item.avionics = 1;
		Child(go, "muzzle", 0f, 0f, 1f);
		return go;
	}

	/// <summary>
	/// An aircraft: Rigidbody, BoxCollider, Airfoil, AirfoilFX, Fighter, Destroyable, LockOn, WeaponSpawner with the
	/// groups "primary", "secondary", "weapongroup_3", "weapongroup_4", "special" (one "hardpoint" each; primary and
	/// secondary loaded), Description, KillReward, LoadoutChassis, AudioSource, NetworkView and "graphics".
	/// </summary>
	public static GameObject Fighter(string name, string shortName, int team, GameObject primary, GameObject secondary, GameObject boom, GameObject trail)
	{
		GameObject go = Prefab(name);
		Rigidbody body = go.AddComponent<Rigidbody>();
		// Lift (gravity times wing area, per fixed step) carries this mass in level flight.
		body.mass = 0.3f;
		body.drag = 2f;
		go.AddComponent<BoxCollider>().size = new Vector3(3f, 1f, 3f);
		Airfoil airfoil = go.AddComponent<Airfoil>();
		airfoil.ceiling = 3000f;
		// A fighter's turn rates, degrees a second.
		airfoil.yprSpeed = new Vector3(60f, 30f, 90f);
		airfoil.liftCoefficient = new AnimationCurve();
		airfoil.afterburnerFlicker = new AnimationCurve();
		airfoil.afterburnerTrail = Child(go, "afterburner", 0f, 0f, -1.5f).transform;
		airfoil.airbrake = Child(go, "airbrake").transform;
		airfoil.rudders = new Transform[0];
		airfoil.leftElevons = new Transform[0];
		airfoil.rightElevons = new Transform[0];
		airfoil.engineAudio = go.AddComponent<AudioSource>();
		go.AddComponent<AirfoilFX>();
		Fighter fighter = go.AddComponent<Fighter>();
		fighter.boomPrefab = boom;
		fighter.damageTrail = trail;
		go.AddComponent<Destroyable>().team = team;
		go.AddComponent<LockOn>();
		WeaponSpawner spawner = go.AddComponent<WeaponSpawner>();
		string[] groups = { "primary", "secondary", "weapongroup_3", "weapongroup_4", "special" };
		spawner.weaponGroups = new WeaponGroupData[groups.Length];
		for (int i = 0; i < groups.Length; i++)
		{
			GameObject root = Child(go, groups[i], 0f, 0f, 1.5f);
			Child(root, "hardpoint");
			spawner.weaponGroups[i] = new WeaponGroupData();
			spawner.weaponGroups[i].root = root.transform;
		}
		spawner.weaponGroups[0].weaponPrefab = primary;
		spawner.weaponGroups[1].weaponPrefab = secondary;
		spawner.mods = new AeroMod[0];
		Describe(go, name, shortName);
		go.AddComponent<KillReward>().cash = 100;
		LoadoutChassis chassis = go.AddComponent<LoadoutChassis>();
		chassis.basePayload = 4;
		chassis.baseAvionics = 4;
		go.AddComponent<NetworkView>();
		Graphics(go);
		return go;
	}

	/// <summary>The AI pilot SpawnFighter parents under an aircraft: AIFlyer.</summary>
	public static GameObject AIPilot()
	{
		GameObject go = Prefab("AI");
		go.AddComponent<AIFlyer>();
		return go;
	}

	/// <summary>
	/// A screen marker that follows its target (GUITexture, GUIWorldToScreen); a target reticle also holds
	/// "reticle_invalid", "label_target", "label_name" and a HealthBar.
	/// </summary>
	public static GameObject Reticle(string name, bool target)
	{
		GameObject go = Prefab(name);
		go.AddComponent<GUITexture>();
		go.AddComponent<GUIWorldToScreen>();
		if (target)
		{
			Child(go, "reticle_invalid").AddComponent<GUITexture>();
			Text(go, "label_target");
			Text(go, "label_name");
			Child(go, "healthbar").AddComponent<HealthBar>().barTextures = Textures(4);
		}
		return go;
	}

	/// <summary>A site that can be shot: Destroyable, BoxCollider, Description, KillReward, graphics.</summary>
	static GameObject Site(string name, int team, int hitPoints, Vector3 size)
	{
		GameObject go = Prefab(name);
		Destroyable d = go.AddComponent<Destroyable>();
		d.team = team;
		d.hitPoints = hitPoints;
		go.AddComponent<BoxCollider>().size = size;
		Describe(go, name, name.ToUpperInvariant().Substring(0, 3));
		go.AddComponent<KillReward>().cash = hitPoints / 4;
		Graphics(go);
		return go;
	}

	/// <summary>
	/// An airbase: a site with a "spawnpoint", a "landing" trigger (AirbaseLanding) and, given a fighter, a "spawner"
	/// (AirbaseSpawner with status lights) that patrols and scrambles with AI pilots.
	/// </summary>
	public static GameObject Airbase(string name, int team, GameObject fighter, GameObject aiPilot)
	{
		GameObject go = Site(name, team, 2000, new Vector3(40f, 10f, 80f));
		go.AddComponent<AudioSource>();
		Transform spawn = Child(go, "spawnpoint", 0f, 15f, 20f).transform;
		GameObject landing = Child(go, "landing", 0f, 10f, -30f);
		BoxCollider trigger = landing.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(40f, 20f, 20f);
		AirbaseLanding al = landing.AddComponent<AirbaseLanding>();
		al.airbaseParent = go.transform;
		al.spawnPoint = spawn;
		al.platformAnimation = new AnimationCurve();
		AnimationClip tilt = new AnimationClip();
		tilt.length = 2f;
		go.AddComponent<Animation>().AddClip(tilt, "airbase_platform_tilt");
		if (fighter != null)
		{
			GameObject s = Child(go, "spawner");
			AirbaseSpawner spawner = s.AddComponent<AirbaseSpawner>();
			spawner.team = team;
			spawner.spawnPoint = spawn;
			spawner.fighterPrefab = fighter;
			spawner.patrolPrefab = fighter;
			spawner.aiPrefab = aiPilot;
			GameObject lights = Child(s, "lights");
			Child(lights, "safe");
			Child(lights, "depleted");
			spawner.statusLights = lights.transform;
		}
		return go;
	}

	/// <summary>An AA tower: a site with a kinematic Rigidbody, WeaponSpawner (gun in "primary") and AITower.</summary>
	public static GameObject Tower(GameObject gun)
	{
		GameObject go = Site("tower", 2, 200, new Vector3(4f, 10f, 4f));
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		WeaponSpawner spawner = go.AddComponent<WeaponSpawner>();
		GameObject primary = Child(go, "primary", 0f, 6f, 0f);
		Child(primary, "hardpoint");
		spawner.weaponGroups = new WeaponGroupData[] { new WeaponGroupData() };
		spawner.weaponGroups[0].root = primary.transform;
		spawner.weaponGroups[0].weaponPrefab = gun;
		spawner.mods = new AeroMod[0];
		go.AddComponent<AITower>();
		return go;
	}

	/// <summary>Every prefab the scenes use, built once per world (Engine.Reset drops them) and registered with Resources.</summary>
	public static Kit Assets()
	{
		if (kit != null && kit.fighter != null)
		{
			return kit;
		}
		Kit k = new Kit();
		k.explosion = Effect("effect_explosion", false);
		k.damageTrail = Effect("effect_damagetrail", true);
		// The duel's laser charge: a sound, and a glow as its first child.
		k.charge = Effect("effect_charge", true);
		k.charge.AddComponent<AudioSource>();
		Child(k.charge, "glow").AddComponent<ParticleSystem>();
		k.bullet = Bullet("bullet_gun", "GUN", 10, 3000f, k.explosion);
		k.rocket = Bullet("bullet_rocket", "RKT", 40, 2000f, k.explosion);
		k.heavyBullet = Bullet("bullet_cannon", "CAN", 25, 3000f, k.explosion);
		k.gun = Gun("gun", k.bullet, AircraftSlot.PrimaryWeapon, 0);
		k.rocketPod = Gun("rocketpod", k.rocket, AircraftSlot.SecondaryWeapon, 0);
		k.rocketPod.GetComponent<Weapon>().rate = 1f;
		k.cannon = Gun("cannon", k.heavyBullet, AircraftSlot.PrimaryWeapon, 500);
		k.emptyItem = Prefab("empty");
		Describe(k.emptyItem, "Empty", "---");
		Graphics(k.emptyItem);
		k.defaultSkin = Prefab("skin_default");
		k.defaultSkin.AddComponent<AircraftItem>().slot = AircraftSlot.Skin;
		Describe(k.defaultSkin, "Factory finish", "STOCK");
		Graphics(k.defaultSkin);
		Art(k.defaultSkin, "decals");
		k.fighter = Fighter("Kestrel", "KST", 2, k.gun, k.rocketPod, k.explosion, k.damageTrail);
		k.drone = Fighter("Drone", "DRN", 2, k.gun, null, k.explosion, k.damageTrail);
		k.aiPilot = AIPilot();
		k.targetReticle = Reticle("reticle_target", true);
		k.detectedReticle = Reticle("reticle_detected", false);
		k.incomingReticle = Reticle("reticle_incoming", false);
		k.arrow = Reticle("arrow", false);
		k.airbase = Airbase("airbase", 2, k.fighter, k.aiPilot);
		k.home = Airbase("home", 1, null, null);
		k.commandCenter = Site("commandcenter", 2, 1000, new Vector3(20f, 20f, 20f));
		k.commandCenter.AddComponent<CommandCenter>();
		k.tower = Tower(k.gun);
		k.site = Prefab("site");
		Graphics(k.site);
		k.patrolZone = Prefab("patrolzone");
		k.patrolZone.AddComponent<PatrolZone>();
		k.chunk = Prefab("chunk");
		Art(k.chunk, "graphics");
		k.fade = Prefab("effect_fullscreenfade");
		k.fade.AddComponent<GUITexture>();
		k.fade.AddComponent<Destroyer>().delay = 1f;
		Resources.Register("Aeroplane/" + k.fighter.name, k.fighter);
		Resources.Register("Aeroplane/" + k.drone.name, k.drone);
		foreach (GameObject weapon in new[] { k.gun, k.rocketPod, k.cannon })
		{
			Resources.Register("Weapons/" + weapon.name, weapon);
		}
		Resources.Register("Effects/effect_fullscreenfade_fromblack", k.fade);
		Resources.Register("Effects/effect_fullscreenfade_black", k.fade);
		kit = k;
		return k;
	}

	// ---- scene objects ----

	/// <summary>"TeamSettings": TeamSettings with a "palette" base material and three team palettes (teams 0, 1, 2).</summary>
	public static TeamSettings TeamColours()
	{
		GameObject go = Hidden("TeamSettings");
		TeamSettings ts = go.AddComponent<TeamSettings>();
		ts.baseTeamMaterial = Mat("palette");
		ts.baseContrailMaterial = Mat("contrail");
		ts.teamPalettes = Textures(3);
		ts.impactEffectPrefabs = new GameObject[0];
		return Show(go, ts);
	}

	/// <summary>
	/// "CameraRig" (FlightCamera, CinematicCamera and MouseLook switched off) with the child "Main Camera", tagged
	/// "MainCamera", holding Camera and Shake.
	/// </summary>
	public static FlightCamera CameraRig()
	{
		GameObject rig = Hidden("CameraRig");
		FlightCamera flight = rig.AddComponent<FlightCamera>();
		flight.guiRoots = new Transform[0];
		rig.AddComponent<MouseLook>().enabled = false;
		CinematicCamera cinematic = rig.AddComponent<CinematicCamera>();
		cinematic.enabled = false;
		cinematic.guiRoots = new Transform[0];
		GameObject cam = Child(rig, "Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<Shake>();
		return Show(rig, flight);
	}

	/// <summary>
	/// The player's "FlightControls" (FlightController, Telemetry, WeaponsController, PlayerControls, AudioSource and the
	/// child "reticle_targettingcone"), the "HUD" root with Telemetry's GUITemplate "template" (every gauge Telemetry
	/// finds), the HUDWeaponWheel with four slots, a "minimap", and a "LockedMouse" with its cursor.
	/// </summary>
	public static FlightController FlightControls(Camera cam, Transform pausedScreen)
	{
		Kit k = Assets();
		FlightController controls = Cockpit(cam);
		GameObject go = controls.gameObject;
		WeaponsController weapons = go.AddComponent<WeaponsController>();
		weapons.targetReticlePrefab = k.targetReticle;
		weapons.detectedReticlePrefab = k.detectedReticle;
		weapons.incomingReticlePrefab = k.incomingReticle;
		weapons.friendlyReticlePrefab = k.detectedReticle;
		weapons.weaponWheel = controls.weaponWheel;
		PlayerControls player = go.AddComponent<PlayerControls>();
		player.pausedScreen = pausedScreen;
		player.minimapRoot = controls.weaponWheel.transform.parent.Find("minimap");
		player.wingmen = new Fighter[0];
		return Show(go, controls);
	}

	// The HUD, the LockedMouse and "FlightControls" (switched off) with FlightController and Telemetry.
	static FlightController Cockpit(Camera cam)
	{
		Kit k = Assets();
		GameObject mouse = Hidden("LockedMouse");
		GameObject cursor = Child(mouse, "cursor");
		mouse.AddComponent<LockedMouse>().cursor = cursor.AddComponent<GUITexture>();
		mouse.SetActive(true);

		GameObject hud = Hidden("HUD");
		GameObject template = Child(hud, "template");
		GUITemplate gauges = template.AddComponent<GUITemplate>();
		string[] keys = { "airspeed", "altitude", "scrap", "weapon_shortName", "weapon_clipSize", "special_clipSize", "weapon_ammo" };
		gauges.bindings = new Transform[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			gauges.bindings[i] = Text(template, keys[i]).transform;
		}
		foreach (string name in new[] { "indicator_speed", "indicator_attitude", "indicator_horizon", "indicator_throttle",
			"indicator_ceiling", "indicator_stall", "indicator_incoming", "indicator_lockonwarning", "indicator_divewarning",
			"indicator_targetDirection", "bar_hitpoints", "bar_fuel", "bar_special" })
		{
			Child(template, name);
		}
		Child(Child(template, "bar_reload"), "fill");
		Child(template, "reticle_bombsight").AddComponent<ExpandingReticle>();
		Art(Child(template, "weapon_graphics"), "mesh");
		Art(Child(template, "special_icon"), "graphics");
		GameObject lockon = Child(template, "reticle_lockon");
		lockon.AddComponent<GUITexture>();
		GameObject lockonInner = Child(lockon, "lockon");
		lockonInner.AddComponent<ExpandingReticle>();
		lockonInner.AddComponent<Animation>();

		GameObject wheelObject = Child(hud, "weaponwheel");
		HUDWeaponWheel wheel = wheelObject.AddComponent<HUDWeaponWheel>();
		wheel.slots = new GUITemplate[4];
		for (int i = 0; i < 4; i++)
		{
			GameObject slot = Child(wheelObject, "slot_" + (i + 1));
			Art(Child(slot, "graphics"), "mesh");
			wheel.slots[i] = slot.AddComponent<GUITemplate>();
			wheel.slots[i].bindings = new Transform[] { Label(slot, "shortName").transform };
		}
		wheel.selectedGUI = Child(wheelObject, "selected").transform;
		Child(hud, "minimap");
		hud.SetActive(true);

		GameObject go = Hidden("FlightControls");
		go.AddComponent<AudioSource>();
		Art(go, "reticle_targettingcone").transform.localPosition = new Vector3(0f, 0f, 5f);
		FlightController controls = go.AddComponent<FlightController>();
		controls.cam = cam;
		controls.targetReticlePrefab = k.targetReticle;
		controls.detectedReticlePrefab = k.detectedReticle;
		controls.incomingReticlePrefab = k.incomingReticle;
		controls.friendlyReticlePrefab = k.detectedReticle;
		controls.weaponWheel = wheel;
		// WeaponsController beside it picks the targets.
		controls.canTarget = false;
		Telemetry telemetry = go.AddComponent<Telemetry>();
		telemetry.cam = cam;
		telemetry.template = gauges;
		telemetry.detectedPrefab = k.detectedReticle;
		telemetry.detectedArrowPrefab = k.arrow;
		telemetry.incomingArrowPrefab = k.arrow;
		return controls;
	}

	/// <summary>
	/// "Director": Director (startingAeros: the fighter), TweenText (a "wave" TextMesh and a "dialog" box), SkyRoguePlayer
	/// ("debugGUI" and "pausedScreen" children, switched off; the gun and rocket pod to start with), Server, Client,
	/// NetworkView, AudioSource, AchievementTracker.
	/// </summary>
	public static Director DirectorObject()
	{
		Kit k = Assets();
		GameObject go = Hidden("Director");
		Director director = go.AddComponent<Director>();
		director.startingAeros = new List<GameObject> { k.fighter };
		TweenText tween = go.AddComponent<TweenText>();
		tween.waveDisplay = Label(go, "wave");
		GameObject dialog = Child(go, "dialog");
		Label(dialog, "text");
		tween.dialogBoxRoot = dialog.transform;
		SkyRoguePlayer player = go.AddComponent<SkyRoguePlayer>();
		player.debugGUI = Child(go, "debugGUI").transform;
		player.debugGUI.gameObject.SetActive(false);
		player.pausedScreen = Child(go, "pausedScreen").transform;
		player.pausedScreen.gameObject.SetActive(false);
		player.startingWeaponPrefabs = new List<GameObject> { k.gun, k.rocketPod };
		go.AddComponent<Server>();
		go.AddComponent<Client>();
		go.AddComponent<NetworkView>();
		go.AddComponent<AudioSource>();
		go.AddComponent<AchievementTracker>();
		return Show(go, director);
	}

	static void ChooserParts(Chooser chooser, MenuList list)
	{
		GameObject go = chooser.gameObject;
		chooser.pivot = Child(go, "pivot").transform;
		chooser.label_name = Label(go, "label_name");
		chooser.label_desc = Label(go, "label_desc");
		chooser.label_loadoutStats = Label(go, "label_loadoutStats");
		chooser.label_weaponStats = Label(go, "label_weaponStats");
		chooser.menuList = list;
	}

	/// <summary>
	/// The airbase menu "Menu" (MenuList, AudioSource) over three choosers: "fighters" (FighterChooser launching at
	/// spawnPoint with controls), "loadout" (MenuController and GUISlotAssigner over "controls/slot_1".."slot_7", an
	/// "info" template and a "slotchooser"), "workshop" (WorkshopChooser selling the cannon). The two last start off.
	/// </summary>
	public static Transform MenuRoot(Transform spawnPoint, FlightController controls)
	{
		Kit k = Assets();
		GameObject root = Hidden("Menu");
		root.AddComponent<AudioSource>();
		MenuList list = root.AddComponent<MenuList>();
		list.chooserHighlight = Child(root, "highlight").transform;

		GameObject fighters = Child(root, "fighters");
		FighterChooser fighterChooser = fighters.AddComponent<FighterChooser>();
		ChooserParts(fighterChooser, list);
		fighterChooser.label_stats = Label(fighters, "label_stats");
		fighterChooser.spawnPoint = spawnPoint;
		fighterChooser.controls = controls;

		GameObject loadout = Child(root, "loadout", 0f, -2f, 0f);
		loadout.AddComponent<AudioSource>();
		MenuController menu = loadout.AddComponent<MenuController>();
		menu.enabled = false;
		menu.menuList = list;
		menu.selected = Child(loadout, "selected").transform;
		GUISlotAssigner assigner = loadout.AddComponent<GUISlotAssigner>();
		assigner.controller = menu;
		assigner.fighterChooser = fighterChooser;
		assigner.emptyItem = k.emptyItem;
		assigner.defaultSkin = k.defaultSkin;
		GameObject slots = Child(loadout, "controls");
		menu.root = slots.transform;
		for (int i = 0; i < 7; i++)
		{
			GameObject slot = Child(slots, "slot_" + (i + 1), i, 0f, 0f);
			Art(Child(slot, "graphics"), "mesh");
			slot.AddComponent<GUITemplate>().bindings = new Transform[] { Label(slot, "shortName").transform };
			GUIControl control = slot.AddComponent<GUIControl>();
			control.recipient = loadout.transform;
			control.message = "ActivateSlotChooser";
			control.argument = i.ToString();
		}
		// Up from the first slot goes back to the fighter chooser.
		menu.upExit = slots.transform.Find("slot_1");
		GameObject info = Child(loadout, "info");
		assigner.loadoutInfo = info.AddComponent<GUITemplate>();
		string[] keys = { "chassis", "avionics_max", "avionics_free", "payload_max", "payload_free", "chassis_stats" };
		assigner.loadoutInfo.bindings = new Transform[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			assigner.loadoutInfo.bindings[i] = Label(info, keys[i]).transform;
		}
		Child(info, "bar_avionics");
		Child(info, "bar_payload");
		GameObject slotChooser = Child(loadout, "slotchooser");
		assigner.selectedSlotChooser = slotChooser.AddComponent<Chooser>();
		ChooserParts(assigner.selectedSlotChooser, list);
		assigner.selectedSlotChooser.choicePrefabs = new List<GameObject> { k.emptyItem };
		GUIControl assign = slotChooser.AddComponent<GUIControl>();
		assign.recipient = loadout.transform;
		assign.message = "AssignItemToSlot";
		slotChooser.SetActive(false);

		GameObject workshop = Child(root, "workshop", 0f, -4f, 0f);
		workshop.AddComponent<AudioSource>();
		WorkshopChooser shop = workshop.AddComponent<WorkshopChooser>();
		shop.enabled = false;
		ChooserParts(shop, list);
		shop.label_stats = Label(workshop, "label_stats");
		shop.label_cost = Label(workshop, "label_cost");
		shop.label_player_scrap = Label(workshop, "label_player_scrap");
		shop.choicePrefabs = new List<GameObject> { k.cannon };

		list.choosers = new Transform[] { fighters.transform, loadout.transform, workshop.transform };
		return Show(root, root.transform);
	}

	/// <summary>
	/// The continent "Continent": SkyRogueContinentGenerator (new world), SiteGenerator, Overworld (chunks under
	/// "scenery", following focus), PaletteTexture and SiteRenderer with the site, command centre, tower, airbase and
	/// patrol zone prefabs, placing the enemy away from playerStart.
	/// </summary>
	public static SkyRogueContinentGenerator Continent(Transform playerStart, Transform focus)
	{
		Kit k = Assets();
		GameObject go = Hidden("Continent");
		SkyRogueContinentGenerator generator = go.AddComponent<SkyRogueContinentGenerator>();
		generator.generateNew = true;
		go.AddComponent<SiteGenerator>().continentGenerator = generator;
		Transform scenery = Child(go, "scenery").transform;
		Overworld overworld = go.AddComponent<Overworld>();
		overworld.continentGen = generator;
		overworld.scenery = scenery;
		overworld.focus = focus;
		overworld.chunkSize = new Vector2(100f, 100f);
		overworld.maxElevation = 200f;
		overworld.chunkPrefab = k.chunk;
		PaletteTexture palette = go.AddComponent<PaletteTexture>();
		palette.baseMaterial = Mat("palette");
		palette.palette = new Texture2D(4, 4);
		SiteRenderer sites = go.AddComponent<SiteRenderer>();
		sites.sceneryRoot = scenery;
		sites.overworld = overworld;
		sites.playerStartRoot = playerStart;
		sites.commandPrefabs = new[] { k.commandCenter };
		sites.spotPrefabs = new[] { k.site };
		sites.seaPrefabs = new[] { k.site };
		sites.airbasePrefabs = new[] { k.airbase };
		sites.carrierPrefabs = new[] { k.airbase };
		sites.airPatrolPrefabs = new[] { k.patrolZone };
		sites.defensePrefabs = new[] { k.tower };
		sites.bonfirePrefabs = new[] { k.site };
		sites.aiPrefab = k.aiPilot;
		sites.landSites = 20;
		sites.seaSites = 5;
		sites.airbaseCount = 2;
		sites.airPatrolCount = 3;
		return Show(go, generator);
	}

	// ---- levels ----

	static GameObject Button(GameObject parent, string name, float y, Transform recipient, string message, string argument)
	{
		GameObject go = Child(parent, name, 0.5f, y, 0f);
		go.transform.localScale = new Vector3(0.2f, 0.05f, 1f);
		go.AddComponent<GUITexture>();
		go.AddComponent<GUITextureButton>();
		GUIControl control = go.GetComponent<GUIControl>();
		control.recipient = recipient;
		control.message = message;
		control.argument = argument;
		return go;
	}

	static GUIToggleButton Toggle(GameObject parent, string option, float y, Transform recipient)
	{
		GUIToggleButton toggle = Button(parent, option, y, recipient, "OnSetOption", option).AddComponent<GUIToggleButton>();
		toggle.onTexture = new Texture2D(4, 4);
		toggle.offTexture = new Texture2D(4, 4);
		return toggle;
	}

	/// <summary>
	/// The title (level 0): a "Main Camera" and "Title" with TitleMenu, AudioSource, logo, instructions, "whiteout",
	/// version and gamepad texts, and the "menu" (MenuController) of buttons: start (doBeginGame "Default"), the four
	/// option toggles (OnSetOption) and quit (OnQuit).
	/// </summary>
	public static TitleMenu Title()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject go = Hidden("Title");
		go.AddComponent<AudioSource>();
		TitleMenu title = go.AddComponent<TitleMenu>();
		title.titleLogo = Child(go, "logo").transform;
		title.instructions = Child(go, "instructions").transform;
		title.whiteOut = Child(go, "whiteout").transform;
		title.whiteOut.gameObject.AddComponent<GUITexture>();
		title.whiteOut.gameObject.SetActive(false);
		title.versionText = Text(go, "version");
		title.gamepadInfoText = Text(go, "gamepad");
		GameObject menu = Child(go, "menu");
		menu.AddComponent<AudioSource>();
		MenuController controller = menu.AddComponent<MenuController>();
		controller.selected = Child(menu, "selected").transform;
		GameObject buttons = Child(menu, "buttons");
		controller.root = buttons.transform;
		// 0.15 apart: MenuController skips controls nearer than 0.1.
		Button(buttons, "start", 0.8f, go.transform, "doBeginGame", "Default");
		title.invertXButton = Toggle(buttons, "invertX", 0.65f, go.transform);
		title.invertYButton = Toggle(buttons, "invertY", 0.5f, go.transform);
		title.musicButton = Toggle(buttons, "music", 0.35f, go.transform);
		title.lockButton = Toggle(buttons, "lockMouse", 0.2f, go.transform);
		Button(buttons, "quit", 0.05f, go.transform, "OnQuit", null);
		menu.SetActive(false);
		title.menuRoot = menu.transform;
		return Show(go, title);
	}

	/// <summary>
	/// The world level without its continent: team colours, camera rig, Director, flight controls and HUD, and the
	/// player's home airbase ("home", team 1) with the airbase menu launching from it. Returns the Director.
	/// </summary>
	public static Director Hangar()
	{
		Kit k = Assets();
		TeamColours();
		FlightCamera rig = CameraRig();
		Director director = DirectorObject();
		FlightController controls = FlightControls(rig.GetComponentInChildren<Camera>(), director.GetComponent<SkyRoguePlayer>().pausedScreen);
		GameObject home = (GameObject)Object.Instantiate(k.home, new Vector3(3200f, 600f, -300f), Quaternion.identity);
		home.name = "home";
		Transform spawnPoint = home.transform.Find("spawnpoint");
		rig.transform.position = spawnPoint.position;
		director.menuChooser = MenuRoot(spawnPoint, controls);
		return director;
	}

	/// <summary>
	/// The "world" level: the hangar, the HUD hidden by the fly-by camera and the cinematic camera, and the continent
	/// with its enemy sites south of it. Returns the Director.
	/// </summary>
	public static Director World()
	{
		Director director = Hangar();
		FlightCamera rig = Camera.main.transform.parent.GetComponent<FlightCamera>();
		FlightController controls = Object.FindObjectOfType<FlightController>();
		rig.guiRoots = new Transform[] { controls.GetComponent<Telemetry>().template.transform.parent };
		rig.GetComponent<CinematicCamera>().controls = controls;
		rig.GetComponent<CinematicCamera>().guiRoots = rig.guiRoots;
		Continent(GameObject.Find("home").transform, Camera.main.transform.parent);
		return director;
	}

	/// <summary>
	/// The "tutorial" level: the world without AA towers, airbases or air patrols, plus a MissionDirector on the Director object running the TutorialMission_*
	/// tasks in order, each on its own child with a "dialog" box (the drones come from the drone prefab).
	/// </summary>
	public static MissionDirector Tutorial()
	{
		Director director = World();
		// No AA towers: the first task makes the command centre friendly, and towers would shoot it down.
		SiteRenderer sites = Object.FindObjectOfType<SiteRenderer>();
		sites.defensePrefabs = new GameObject[0];
		// No airbases (nor carriers) or air patrols: the lessons' drones are the only enemy aircraft.
		sites.airbaseCount = 0;
		sites.airPatrolCount = 0;
		GameObject go = director.gameObject;
		MissionDirector mission = go.AddComponent<MissionDirector>();
		mission.missionScripts = new List<MonoBehaviour>();
		System.Type[] tasks = { typeof(TutorialMission_move), typeof(TutorialMission_look), typeof(TutorialMission_throttle),
			typeof(TutorialMission_target), typeof(TutorialMission_focus), typeof(TutorialMission_weapon),
			typeof(TutorialMission_shoot), typeof(TutorialMission_drones), typeof(TutorialMission_command), typeof(TutorialMission_end) };
		foreach (System.Type type in tasks)
		{
			GameObject task = Child(go, type.Name);
			GameObject dialog = Child(task, "dialog");
			Label(dialog, "text").text = type.Name;
			dialog.SetActive(false);
			TutorialMissionScript script = (TutorialMissionScript)task.AddComponent(type);
			script.dialogBox = dialog.transform;
			mission.missionScripts.Add(script);
			if (script is TutorialMission_shoot)
			{
				((TutorialMission_shoot)script).targetDronePrefab = kit.drone;
			}
			if (script is TutorialMission_target)
			{
				((TutorialMission_target)script).targetDronePrefab = kit.drone;
			}
		}
		return mission;
	}

	/// <summary>The "duel" title: CowboyTitle with AudioSource, the "p1" and "p2" join marks, "instructions" and "countdown".</summary>
	public static CowboyTitle DuelTitle()
	{
		GameObject go = Hidden("Title");
		go.AddComponent<AudioSource>();
		CowboyTitle title = go.AddComponent<CowboyTitle>();
		title.P1Graphics = Child(go, "p1").transform;
		title.P2Graphics = Child(go, "p2").transform;
		title.singleplayerInstructions = Child(go, "instructions").transform;
		title.countDownDisplay = Text(go, "countdown");
		return Show(go, title);
	}

	/// <summary>
	/// The "arena", the level after "duel": the Director and, for players 1 and 2, a camera rig and a fighter in the air
	/// (tagged "Player", on team 1 or 2, CowboyFighter with "smoke" and "killcount" under "graphics") flown from that
	/// player's own device by flight controls with CowboyControls. Player 1's fighter is the Director's player.
	/// </summary>
	public static Director Arena()
	{
		Kit k = Assets();
		TeamColours();
		Director director = DirectorObject();
		for (int p = 1; p <= 2; p++)
		{
			FlightCamera rig = CameraRig();
			// Head to head, 600 apart.
			GameObject plane = (GameObject)Object.Instantiate(k.fighter, new Vector3(0f, 500f, p == 1 ? -300f : 300f), Quaternion.Euler(0f, p == 1 ? 0f : 180f, 0f));
			plane.tag = "Player";
			plane.GetComponent<Fighter>().SetTeam(p);
			plane.rigidbody.velocity = plane.transform.forward * 30f;
			GameObject graphics = plane.transform.Find("graphics").gameObject;
			Label(graphics, "killcount");
			Child(graphics, "smoke").AddComponent<ParticleSystem>().emissionRate = 20f;
			plane.AddComponent<CowboyFighter>().damageTrailPrefab = k.damageTrail;
			rig.SetPuppet(plane.transform);
			FlightController controls = Cockpit(rig.GetComponentInChildren<Camera>());
			controls.puppet = plane.transform;
			controls.playerNumber = p;
			CowboyControls cowboy = controls.gameObject.AddComponent<CowboyControls>();
			cowboy.secondaryChargeEffectPrefab = k.charge;
			cowboy.secondaryChargeReadyPrefab = k.explosion;
			Show(controls.gameObject, controls);
			if (p == 1)
			{
				director.player = plane.GetComponent<Fighter>();
			}
		}
		return director;
	}

	/// <summary>Registers the levels the code loads, in level order: "title" (0), "world", "tutorial", "duel", "arena".</summary>
	public static void RegisterLevels()
	{
		Application.RegisterLevel("title", () => Title());
		Application.RegisterLevel("world", () => World());
		Application.RegisterLevel("tutorial", () => Tutorial());
		Application.RegisterLevel("duel", () => DuelTitle());
		Application.RegisterLevel("arena", () => Arena());
	}
}
