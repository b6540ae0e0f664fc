/*
 * Drives a cockpit HUD each frame from the components of one controlled aircraft, the puppet.
 * SetPuppet caches the puppet's Airfoil, Fighter, Destroyable and LockOn and shows or hides the
 * HUD root. Start then finds the indicator transforms by name under the template. LateUpdate reads
 * flight and weapon state, fills a string dictionary for template.OnUpdateGUI, moves bars and
 * indicators, and keeps two dictionaries of arrow objects, one for incoming missiles and one for
 * radar contacts, in step with the fighter. The alert handlers keep counters that decide when the
 * warning indicators switch off.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Telemetry : MonoBehaviour
{
	/// <summary>
	/// The aircraft whose components feed the display; setting it to null disables this behaviour
	/// and hides the HUD root.
	/// </summary>
	public Transform puppet;
	public Camera cam;
	/// <summary>
	/// Its parent's game object is the HUD root that SetPuppet and OnDestroy switch on and off, and
	/// its children are looked up by name in Start.
	/// </summary>
	public GUITemplate template;
	public AudioClip missileAlertSound;
	public AudioClip diveAlertSound;
	public AudioClip lockedOnSound;
	public GameObject detectedPrefab;
	public GameObject detectedArrowPrefab;
	public GameObject incomingArrowPrefab;
	
	/// <summary>
	/// Multiplies world height before truncation to an int for the altitude text; with scale 1, a
	/// height of 123.7 shows as 123.
	/// </summary>
	public float unitScale = 1;

	Airfoil airfoil;
	Fighter fighter;
	Destroyable destroyable;
	LockOn lockOn;

	Transform incoming;
	/// <summary>
	/// Raised by OnMissileAlert and lowered by OnMissileAlertEnded; the incoming indicator hides
	/// once it reaches zero or below.
	/// </summary>
	int incomingMissileCount;
	Transform lockonwarning;
	/// <summary>
	/// Count of enemy lock-ons, kept from going below zero by OnLockOnAlertEnded.
	/// </summary>
	int lockOnCount;
	/// <summary>
	/// Transform of the latest attacker to lock on; LateUpdate treats null together with a positive
	/// lockOnCount as a lock that ended unseen.
	/// </summary>
	Transform currentEnemyLock;
	Transform diveWarning;
	Transform speed;
	Transform attitude;
	Transform horizon;
	Transform throttle;
	Transform ceiling;
	Transform stall;
	Transform targetDirection;
	Transform bombsight;
	Transform cone;
	Transform hitpoints;
	Transform fuel;
	Transform reload;
	Transform special;
	MeshFilter weaponIcon;
	MeshFilter specialIcon;
	GUITexture lockonReticle;
	GUIText targetRange;
	GUIText targetName;
	
	ExpandingReticle bombsightReticle;

	/// <summary>
	/// Maps each tracked missile to its arrow instance, which is parented under the template.
	/// </summary>
	private Dictionary<GuidedMissile, GameObject> incomingArrows;
	/// <summary>
	/// Maps each radar contact's game object to its arrow instance.
	/// </summary>
	private Dictionary<GameObject, GameObject> incomingDetected;

	private PlayerProgress playerData;

	public void SetPuppet(Transform newPuppet)
	{
		puppet = newPuppet;
		if (puppet == null)
		{
			enabled = false;
			// Hides the whole HUD root, the template's parent, not only the template.
			template.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			enabled = true;
			template.transform.parent.gameObject.SetActive(true);
			// LateUpdate dereferences airfoil, destroyable and fighter without null checks, so the
			// puppet needs all of these components.
			airfoil = puppet.GetComponent<Airfoil>();
			fighter = puppet.GetComponent<Fighter>();
			destroyable = puppet.GetComponent<Destroyable>();
			lockOn = puppet.GetComponent<LockOn>();
		}
	}

	void OnDestroy()
	{
		// Unity reports a destroyed template as null, so this skips hiding when the template is
		// unassigned or already gone.
		if (template != null)
		{
			template.transform.parent.gameObject.SetActive(false);
		}
	}

	void Awake()
	{
		// Created in Awake so the alert handlers and LateUpdate always find both dictionaries.
		incomingArrows = new Dictionary<GuidedMissile, GameObject>();
		incomingDetected = new Dictionary<GameObject, GameObject>();
	}

	void Start ()
	{
		// Reapplies the inspector-assigned puppet so the cached components and HUD visibility
		// match it before any update runs.
		SetPuppet(puppet);
		speed = template.transform.Find("indicator_speed");
		attitude = template.transform.Find("indicator_attitude");
		horizon = template.transform.Find("indicator_horizon");
		throttle = template.transform.Find("indicator_throttle");
		ceiling = template.transform.Find("indicator_ceiling");
		stall = template.transform.Find("indicator_stall");
		incoming = template.transform.Find("indicator_incoming");
		lockonwarning = template.transform.Find("indicator_lockonwarning");
		diveWarning = template.transform.Find("indicator_divewarning");
		targetDirection = template.transform.Find("indicator_targetDirection");
		bombsight = template.transform.Find("reticle_bombsight");
		hitpoints = template.transform.Find("bar_hitpoints");
		fuel = template.transform.Find("bar_fuel");
		// The first child of bar_reload is what LateUpdate slides sideways to show reload
		// progress.
		reload = template.transform.Find("bar_reload").GetChild(0);
		special = template.transform.Find("bar_special");
		// Looked up under this object's own transform, not under the template.
		cone = transform.Find("reticle_targettingcone");
		weaponIcon = template.transform.Find("weapon_graphics/mesh").GetComponent<MeshFilter>();
		specialIcon = template.transform.Find("special_icon/graphics").GetComponent<MeshFilter>();
		bombsightReticle = template.transform.Find("reticle_bombsight").GetComponent<ExpandingReticle>();
		lockonReticle = template.transform.Find("reticle_lockon").guiTexture;
		// Warnings and reticles start hidden; LateUpdate and the alert handlers turn them on.
		stall.gameObject.SetActive(false);
		incoming.gameObject.SetActive(false);
		lockonwarning.gameObject.SetActive(false);
		diveWarning.gameObject.SetActive(false);
		bombsight.gameObject.SetActive(false);
		lockonReticle.gameObject.SetActive(false);

		playerData = Director.Instance.playerData;
	}
	
	void LateUpdate ()
	{
		if (puppet == null)
		{
			// A destroyed puppet compares equal to null, so this disables the behaviour and hides
			// the HUD.
			SetPuppet(null);
			return;
		}
		if (!template.gameObject.activeInHierarchy)
		{
			return;
		}

		// sometimes lockons end while we're out of range, making the indicator stuck on
		if (currentEnemyLock == null && lockOnCount > 0)
		{
			OnLockOnAlertEnded(null);
		}

		// Keys consumed by template.OnUpdateGUI; the weapon and special keys are added only when
		// the current weapon info is valid.
		Dictionary<string, string> stringParams = new Dictionary<string, string>()
		{
			{ "airspeed", airfoil.airspeedScalar.ToString() },
			{ "altitude", ((int)(airfoil.transform.position.y*unitScale)).ToString() },
			{ "scrap", Director.Instance.playerData.cash.ToString() },
		};

		// Casting both to float gives a fraction, so 30 of 120 hit points gives 0.25, the bar's x
		// scale.
		float hpPercent = (float)destroyable.currentHitPoints / (float)destroyable.hitPoints;
		float fuelPercent = airfoil.fuel / airfoil.maxFuel;
		UpdateBar(hitpoints, hpPercent);
		UpdateBar(fuel, fuelPercent);

		if (fighter.currentWeaponInfo != null && fighter.currentWeaponInfo.isValid)
		{
			// Refreshes the description before its reload percent and ammo are read.
			fighter.currentWeaponInfo.UpdateData();
			
			WeaponDescription weaponInfo = fighter.currentWeaponInfo;
			float reloadPercent = weaponInfo.reloadPercent;
			// Slides the reload child from x 0 to x -0.275; a reloadPercent of 0.5 puts it at
			// -0.1375.
			reload.localPosition = Vector3.Lerp(Vector3.zero, Vector3.right * -0.275f, reloadPercent);
			
			stringParams.Add("weapon_shortName", weaponInfo.shortName);
			stringParams.Add("weapon_clipSize", weaponInfo.clipSize.ToString());

			string specialAmmoString = string.Empty;
			if (fighter.specialInfo != null)
			{
				special.gameObject.SetActive(true);
				specialIcon.transform.parent.gameObject.SetActive(true);
				fighter.specialInfo.UpdateData();
				// Inverts the special reload value, so a reloadPercent of 0.25 draws 0.75, while a
				// reloadPercent of 0 gives 1, which is drawn as an empty bar.
				float specialPercent = 1-fighter.specialInfo.reloadPercent;
				if (specialPercent == 1) specialPercent = 0;
				UpdateBar(special, specialPercent);
				int ammo = fighter.specialInfo.ammo;
				// Three rounds give the text x3.
				specialAmmoString = "x"+ammo;
				if (fighter.specialInfo.bulletMesh != null && specialIcon != null)
				{
					specialIcon.sharedMesh = fighter.specialInfo.bulletMesh;
					// The icon takes the material of the puppet's team, indexed by
					// destroyable.team.
					specialIcon.renderer.sharedMaterial = TeamSettings.Instance.teamMaterials[destroyable.team];
				}
			}
			else
			{
				special.gameObject.SetActive(false);
				specialIcon.transform.parent.gameObject.SetActive(false);
			}
			// Added even without a special weapon, as an empty string, so the key is present for
			// every valid weapon.
			stringParams.Add("special_clipSize", specialAmmoString);

			// A negative ammo count is shown as three dashes; zero and above are shown as the
			// number.
			if (weaponInfo.ammo > -1)
			{
				stringParams.Add("weapon_ammo", weaponInfo.ammo.ToString());
			}
			else
			{
				stringParams.Add("weapon_ammo", "---");
			}
			if (fighter.currentWeaponInfo.bulletMesh != null && weaponIcon != null)
			{
				weaponIcon.sharedMesh = fighter.currentWeaponInfo.bulletMesh;
				weaponIcon.renderer.sharedMaterial = TeamSettings.Instance.teamMaterials[destroyable.team];
			}

			if (weaponInfo.isBomb)
			{
				bombsight.gameObject.SetActive(true);
				cone.gameObject.SetActive(false);
				// The predicted impact point is projected into viewport coordinates, and the
				// reticle transform is placed at that 0 to 1 position.
				Vector3 bombPoint = Weapon.BombPrediction(airfoil.transform, airfoil.rigidbody.velocity);
				Vector3 viewpoint = Camera.main.WorldToViewportPoint(bombPoint);
				bombsight.position = viewpoint;
				// The reticle spreads with the aircraft's recent motion.
				bombsightReticle.expansion = airfoil.recentMotion;
				Debug.DrawLine(airfoil.transform.position, bombPoint, Color.yellow);
			}
			else
			{
				bombsight.gameObject.SetActive(false);
				cone.gameObject.SetActive(true);

				// Comparing first skips reassigning the same texture every frame.
				if (fighter.currentWeaponInfo.targetConeTexture != null && cone.renderer.material.mainTexture != fighter.currentWeaponInfo.targetConeTexture)
				{
					cone.renderer.material.mainTexture = fighter.currentWeaponInfo.targetConeTexture;
				}
				float adjacent = fighter.currentWeaponInfo.targetCone * 0.01745329f; // degrees * toRadians
				// The tangent of the half-angle times the cone's depth gives its radius at that
				// depth; 10 degrees at z 5 gives about 0.88, so the uniform scale is the diameter,
				// about 1.76.
				adjacent = Mathf.Tan(adjacent) * cone.transform.localPosition.z;
				cone.localScale = Vector3.one * 2 * adjacent;
			}
		}

		// update gui template

		if (template.gameObject.activeSelf)
		{
			template.OnUpdateGUI(stringParams);
		}
		
		if (horizon.gameObject.active)
		{
			Vector3 cameraEuler = Camera.main.transform.rotation.eulerAngles;
			// Counter-rotates by the camera roll so the horizon line stays level with the world.
			horizon.rotation = Quaternion.Euler(0, 0, -cameraEuler.z);
			// The horizon moves by the camera pitch divided by half the field of view. With a 60
			// degree view, a pitch of 15 gives an offset of 0.5. Euler angles range from 0 to 360,
			// so a small upward pitch, near 360, is taken as the small negative angle it is.
			horizon.localPosition = new Vector3(0, Mathf.DeltaAngle(0, cameraEuler.x) / (Camera.main.fieldOfView/2), 1);
		}
		// A throttle of 1 puts the marker at y 0 and a throttle of 0.75 puts it at -0.25.
		throttle.localPosition = new Vector3(throttle.localPosition.x, airfoil.throttle - 1, 1);
		// Height as a fraction of the ceiling, centred on zero: at half the ceiling the marker
		// sits at 0.
		ceiling.localPosition = new Vector3(ceiling.localPosition.x, airfoil.transform.position.y / airfoil.ceiling - 0.5f, 1);
		
		// Zero at stall speed and one at maximum speed; with stall 50, max 250 and airspeed 150
		// the value is 0.5, so the marker sits at y 0.
		float speedPercent = (airfoil.airspeed - airfoil.stallAirspeed) / (airfoil.maxSpeed - airfoil.stallAirspeed);
		speed.localPosition = new Vector3(speed.localPosition.x, speedPercent - 0.5f, 1);
		// A climb angle of 90 degrees puts the marker at 0.5.
		attitude.localPosition = new Vector3(attitude.localPosition.x, airfoil.climbAngle / 180, 1);

		if (airfoil.isStalling)
		{
			// The sound plays only as the indicator turns on, so a sustained stall sounds once.
			if (!stall.gameObject.activeSelf)
			{
				audio.PlayOneShot(diveAlertSound);
			}
			stall.gameObject.SetActive(true);
		}
		else if (stall.gameObject.activeSelf)
		{
			stall.gameObject.SetActive(false);
		}

		if (airfoil.isDiveDanger)
		{
			// As with the stall, the alert sounds only on the frame the warning first appears.
			if (!diveWarning.gameObject.activeSelf)
			{
				audio.PlayOneShot(diveAlertSound);
			}
			diveWarning.gameObject.SetActive(true);
		}
		else if (diveWarning.gameObject.activeSelf)
		{
			diveWarning.gameObject.SetActive(false);
		}

		if (fighter != null && fighter.guidedTarget != null)
		{
			if (lockOn.isLockingOn)
			{
				lockonReticle.gameObject.SetActive(true);
				// Places the lock-on reticle at the fighter's position plus the lock-on vector,
				// projected to the viewport.
				lockonReticle.transform.position = Camera.main.WorldToViewportPoint(fighter.transform.position + lockOn.lockonVector);
			}
			else
			{
				lockonReticle.gameObject.SetActive(false);
			}
		}
		else
		{
			lockonReticle.gameObject.SetActive(false);
		}
		
		// Points the dedicated arrow at the guided target; it hides when there is no target or the
		// target is on screen.
		UpdateDirectionalArrow(targetDirection, fighter.guidedTarget);
		UpdateIncomingMissiles();
		
		// Air contacts within radar range are reduced to game objects so they can key the arrow
		// dictionary.
		List<Destroyable> radarContacts = fighter.GetDetected(GuidanceAspect.Air, fighter.radarRange);
		List<GameObject> newArrowDetected = radarContacts.Select(d => d.gameObject).ToList();
		UpdateDetectedArrows(detectedArrowPrefab, newArrowDetected, incomingDetected);
	}
	
	/// <summary>
	/// Behind the camera (z at or below 0) counts as outside; x and y must lie within 0 to 1
	/// inclusive, so a viewport point of (0.5, 1.2, 10) is outside.
	/// </summary>
	public static bool PointInViewport(Camera cam, Vector3 worldPoint)
	{
		Vector3 viewportPoint = cam.WorldToViewportPoint(worldPoint);
		if (viewportPoint.z <= 0
		    || viewportPoint.x < 0 || viewportPoint.x > 1
		    || viewportPoint.y < 0 || viewportPoint.y > 1)
			return false;
		return true;
	}

	/// <summary>
	/// Shows the arrow only for an off-screen target, rotated by the angle
	/// Utils.GetLocalAngleTowards gives from the cam transform.
	/// </summary>
	void UpdateDirectionalArrow(Transform targetDirection, Transform target)
	{
		if (target != null && !PointInViewport(cam, target.position))
		{
			targetDirection.gameObject.SetActive(true);
			float angle = Utils.GetLocalAngleTowards(cam.transform, target.position);
			targetDirection.localRotation = Quaternion.Euler(0, 0, angle);
		}
		else
		{
			targetDirection.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Every lock-on raises the count, shows the warning and plays the missile alert.
	/// </summary>
	void OnLockOnAlert(Fighter attacker)
	{
		currentEnemyLock = attacker.transform;
		lockOnCount++;
		lockonwarning.gameObject.SetActive(true);
		audio.PlayOneShot(missileAlertSound);
	}

	void OnLockOnAlertEnded(Fighter attacker)
	{
		currentEnemyLock = null;
		// The count is kept from going negative, and the warning hides once it reaches zero; the
		// attacker argument is not read.
		if (lockOnCount > 0)
		{
			lockOnCount--;
			if (lockOnCount <= 0)
			{
				lockonwarning.gameObject.SetActive(false);
			}
		}
	}

	void OnMissileAlert()
	{
		// Each alert adds one to the count, so overlapping missiles keep the indicator on until
		// all have ended.
		incomingMissileCount++;
		incoming.gameObject.SetActive(true);
		audio.PlayOneShot(missileAlertSound);
	}

	void OnMissileAlertEnded()
	{
		incomingMissileCount--;
		if (incomingMissileCount <= 0)
		{
			incoming.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Scales along x by default.
	/// </summary>
	public static void UpdateBar(Transform bar, float percent)
	{
		UpdateBar(bar, percent, Vector3.right);
	}

	/// <summary>
	/// Each axis with a nonzero direction component gets the percent with that component's sign,
	/// and the other axes are left alone; direction (0, -1, 0) with 0.4 sets y to -0.4, flipping
	/// the bar.
	/// </summary>
	public static void UpdateBar(Transform bar, float percent, Vector3 direction)
	{
		Vector3 localScale = bar.localScale;
		if (direction.x != 0)
		{
			localScale.x = percent * Mathf.Sign(direction.x);
		}
		if (direction.y != 0)
		{
			localScale.y = percent * Mathf.Sign(direction.y);
		}
		if (direction.z != 0)
		{
			localScale.z = percent * Mathf.Sign(direction.z);
		}
		bar.localScale = localScale;
	}

	void OnDrawGizmos()
	{
		if (puppet == null)
			return;
	}

	void UpdateWarnings()
	{

	}

	/// <summary>
	/// First adds an arrow for each missile listed on the fighter, then drops arrows whose missile
	/// is destroyed or no longer listed and points the rest.
	/// </summary>
	void UpdateIncomingMissiles()
	{
		foreach(GameObject missileObj in fighter.incomingMissiles)
		{
			GuidedMissile incoming = missileObj.GetComponent<GuidedMissile>();
			if (!incomingArrows.ContainsKey(incoming))
			{
				incomingArrows.Add(incoming, SpawnArrow(incomingArrowPrefab, template.transform));
			}
		}
		// Entries are copied into a list, so a missile that has ended can lose its entry with its arrow.
		foreach (var trackings in incomingArrows.ToList())
		{
			if (trackings.Key == null || !fighter.incomingMissiles.Contains(trackings.Key.gameObject))
			{
				Destroy(trackings.Value);
				incomingArrows.Remove(trackings.Key);
			}
			else
			{
				UpdateDirectionalArrow(trackings.Value.transform, trackings.Key.transform);
			}
		}
	}
	
	/// <summary>
	/// Spawns a reticle at the target, attaches it to follow the target through GUIWorldToScreen,
	/// and links any child HealthBar to the target's Destroyable.
	/// </summary>
	GameObject SpawnReticle(GameObject prefab, Transform target)
	{
		GameObject reticle = Instantiate(prefab, target.position, Quaternion.identity) as GameObject;
		reticle.GetComponent<GUIWorldToScreen>().AttachTo(target, Vector3.zero);
		HealthBar health = reticle.GetComponentInChildren<HealthBar>();
		if (health != null)
		{
			health.destroyable = target.GetComponent<Destroyable>();
		}
		return reticle;
	}

	GameObject SpawnArrow(GameObject arrowPrefab, Transform newParent)
	{
		// Spawned at the parent's position and rotation, so after parenting it sits at the
		// parent's origin.
		GameObject arrow = Instantiate(arrowPrefab, newParent.position, newParent.rotation) as GameObject;
		arrow.transform.parent = newParent;
		return arrow;
	}

	/// <summary>
	/// Works in three passes: add arrows for new contacts, collect stale keys into a list so the
	/// dictionary is not changed while it is enumerated, then point the remaining arrows.
	/// </summary>
	void UpdateDetectedArrows(GameObject arrowPrefab, List<GameObject> newDetected, Dictionary<GameObject, GameObject> reticleMap)
	{
		foreach(GameObject obj in newDetected)
		{
			if (!reticleMap.ContainsKey(obj))
			{
				reticleMap.Add(obj, SpawnArrow(arrowPrefab, template.transform));
			}
		}
		
		List<GameObject> deletedKeys = reticleMap.Keys
			.Where(key => !newDetected.Contains(key) || reticleMap[key] == null)
				.ToList();
		foreach(GameObject deleted in deletedKeys)
		{
			// Destroy is skipped for arrows that are already gone; the entry is removed either
			// way.
			if (reticleMap[deleted] != null)
			{
				Destroy(reticleMap[deleted]);
			}
			reticleMap.Remove(deleted);
		}
		
		foreach(var pair in reticleMap)
		{
			if (pair.Key.transform == fighter.guidedTarget)
			{
				// The guided target's arrow is hidden because targetDirection already points at
				// it.
				pair.Value.SetActive(false);
			}
			else
			{
				UpdateDirectionalArrow(pair.Value.transform, pair.Key.transform);
			}
		}
	}

	void OnMissileAlert(GuidedMissile incoming)
	{
		// Adds an arrow for a missile not yet tracked; a missile already tracked keeps its arrow.
		if (!incomingArrows.ContainsKey(incoming))
		{
			incomingArrows.Add(incoming, SpawnArrow(incomingArrowPrefab, template.transform));
		}
	}

	void OnMissileAlertEnded(GuidedMissile incoming)
	{
		if (incomingArrows.ContainsKey(incoming))
		{
			Destroy(incomingArrows[incoming]);
		}
		// Removing a key that is absent returns false and leaves the dictionary unchanged.
		incomingArrows.Remove(incoming);
	}

	/// <summary>
	/// Plays the locked-on sound, shows the lock-on reticle's first child, resets its expansion to
	/// 1 and starts its animation.
	/// </summary>
	void OnLockOnTarget(Transform enemy)
	{
		audio.PlayOneShot(lockedOnSound);
		Transform lockon = lockonReticle.transform.GetChild(0);
		lockon.gameObject.SetActive(true);
		lockon.GetComponent<ExpandingReticle>().expansion = 1;
		Animation anim = lockon.animation;
		anim.gameObject.SetActive(true);
		anim.Play();
	}
	
	/// <summary>
	/// Resets the expansion, stops the animation and hides the reticle's first child.
	/// </summary>
	void OnLockOnTargetEnded(Transform enemy)
	{
		Transform lockon = lockonReticle.transform.GetChild(0);
		lockon.GetComponent<ExpandingReticle>().expansion = 1;
		Animation anim = lockon.animation;
		anim.gameObject.SetActive(true);
		anim.Stop();
		lockon.gameObject.SetActive(false);
	}
}
