using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Shows the selected fighter's loadout slot by slot. A loadout comes from saved data or, failing
/// that, from the fighter's WeaponSpawner defaults.
/// </summary>
public class GUISlotAssigner : MonoBehaviour {
	public MenuController controller;

	public FighterChooser fighterChooser;
	public Chooser selectedSlotChooser;
	public GUITemplate loadoutInfo;


	public GameObject emptyItem;
	public GameObject defaultAeroMod;
	public GameObject defaultSkin;

	public AudioClip openChooserSound;
	public AudioClip addComponentSound;
	public AudioClip removeComponentSound;

	public Loadout loadout;

	int currentSlot = 0;
	GameObject fighterPrefab;
	
	Chooser chooser;
	List<GameObject> modSkins;
	
	// Use this for initialization
	void Start () {
	}

	void OnGUIFocus() {
		OnFighterChanged();
	}

	void OnFighterChanged() {
		// Reload only when the fighter changes, so refocusing the screen keeps the loadout already
		// in memory.
		if (fighterPrefab != fighterChooser.currentSelectedPrefab) {
			fighterPrefab = fighterChooser.currentSelectedPrefab;
			loadout = Loadout.Load(fighterPrefab.name);
			// With no saved loadout, fall back to the spawner's current loadout and add the aero
			// prefab by hand.
			if (loadout == null) {
				loadout = fighterPrefab.GetComponent<WeaponSpawner>().GetCurrentLoadout();
				loadout.aeroPrefab = Loadout.GetAeroPrefab(fighterPrefab.name);
			}
			
			SetupVisuals();
			UpdateChassisInfo();

			Debug.Log("Updated GUISlotAssigner fighter: "+ fighterPrefab.name );
		}
	}

	void UpdateChassisInfo() {
		GameObject fighter = fighterChooser.currentSelectedPrefab;
		LoadoutChassis stats = fighter.GetComponent<LoadoutChassis>();
		Description desc = fighter.GetComponent<Description>();
		// A fighter without LoadoutChassis has no payload or avionics limits, so no chassis info shows.
		loadoutInfo.gameObject.SetActive(stats != null);
		if (stats == null) {
			return;
		}

		Dictionary<string, string> updateData = new Dictionary<string, string>()
		{
			{ "chassis", string.Format("{0}\n{1}", desc.shortName, desc.fullName) },
			{ "avionics_max", string.Format("{0} / {1}", loadout.TotalAvionics, stats.baseAvionics) },
			{ "avionics_free", string.Format("free : {0}", stats.baseAvionics - loadout.TotalAvionics) },
			{ "payload_max", string.Format("{0} / {1}", loadout.TotalPayload, stats.basePayload) },
			{ "payload_free", string.Format("free : {0}", stats.basePayload - loadout.TotalPayload) },
			{ "chassis_stats", string.Empty }
		};
		loadoutInfo.SendMessage("OnUpdateGUI", updateData);

		// update bars
		Transform avionicsBar = loadoutInfo.transform.Find("bar_avionics");
		Transform payloadBar = loadoutInfo.transform.Find("bar_payload");

		// A bar ratio of 1 means the limit is reached. For example, 6 avionics used out of 8 gives
		// 0.75.
		float avionicsRatio = (float)loadout.TotalAvionics / (float)stats.baseAvionics;
		float payloadRatio = (float)loadout.TotalPayload / (float)stats.basePayload;

		Telemetry.UpdateBar(avionicsBar, avionicsRatio);
		Telemetry.UpdateBar(payloadBar, payloadRatio);
	}

	void ActivateSlotChooser(string slotName) {
		Debug.Log("slot chooser activated! "+ slotName);

		// slotName must be an integer string, or int.Parse throws. It is a 0-based index into
		// staticSlotTypes.
		int slot = int.Parse(slotName);
		currentSlot = slot;

		WeaponSpawner spawner = fighterPrefab.GetComponent<WeaponSpawner>();
		AircraftSlot slotType = spawner.staticSlotTypes[slot];

		// populate chooser with weapons of appropriate type
		PopulateChooser(selectedSlotChooser, slotType);

		controller.audio.PlayOneShot(openChooserSound);
		selectedSlotChooser.gameObject.SetActive(true);
		selectedSlotChooser.SendMessage("OnGUIFocus");

		// The controller stays unfocused while the chooser is open; AssignItemToSlot gives focus
		// back.
		controller.OnGUILoseFocus();
	}

	bool AssignItemToSlot() {
		bool success = true;

		Debug.Log("assign item to slot: "+ selectedSlotChooser.currentSelectedPrefab.name);

		// re-build the loadout
		GameObject newWeapon = selectedSlotChooser.currentSelectedPrefab;

		// Edits go to a copy, so a rejected change leaves the current loadout untouched.
		Loadout updatedLoadout = new Loadout(loadout);

		// Picking emptyItem clears the slot; an empty slot is stored as null.
		if (newWeapon == emptyItem) { newWeapon = null; }
		updatedLoadout.slotPrefabs[currentSlot] = newWeapon;

		// check for completed loadout for this chassis
		LoadoutChassis chassis = fighterPrefab.GetComponent<LoadoutChassis>();
		// A fighter without LoadoutChassis skips the payload and avionics check, so any change is
		// accepted.
		if (chassis != null && !updatedLoadout.isValid(chassis.basePayload, chassis.baseAvionics)) {
			success = false;
		} else {		
			loadout = updatedLoadout;
			loadout.Save(fighterPrefab.name);

			// now refresh the visuals for this current slot
			Transform guiSlot = transform.Find("controls/slot_"+ (currentSlot+1));
			SetupVisuals(guiSlot, newWeapon);

			// update chassis info
			UpdateChassisInfo();

			// play sound
			if (newWeapon != null) {
				controller.audio.PlayOneShot(addComponentSound);
			} else {
				controller.audio.PlayOneShot(removeComponentSound);
			}
		}

		// The chooser closes and the controller regains focus whether the change was accepted or
		// rejected.
		selectedSlotChooser.SendMessage("OnGUILoseFocus");
		selectedSlotChooser.gameObject.SetActive(false);
		
		controller.OnGUIFocus();

		return success;
	}

	void PopulateChooser(Chooser chooser, AircraftSlot slotType) {
		List<GameObject> weaponPrefabs = Director.Instance.GetAvailableWeaponPrefabs();
		// Skins from Mod/Skins are built from the default skin once per scene.
		if (modSkins == null) {
			modSkins = ModLoader.LoadSkins(defaultSkin);
		}
		weaponPrefabs.AddRange(modSkins);
		List<GameObject> filteredPrefabs = weaponPrefabs.Where(item => Loadout.isValidForSlot(item.GetComponent<AircraftItem>().slot, slotType)).ToList();

		// emptyItem goes first, so the first choice always clears the slot.
		filteredPrefabs.Insert(0, emptyItem);
		chooser.choicePrefabs = filteredPrefabs;
		chooser.SetupVisuals();
	}

	public void SetupVisuals() {
		int i=0;
		// The children of "controls" must be in loadout slot order and no more numerous than
		// slotPrefabs.
		foreach(Transform guiSlot in transform.Find("controls")) {
			GameObject prefab = null;

			// query the current slot choice
			prefab = loadout.slotPrefabs[i];

			// setup defaults
			if (i == 5 && prefab == null) {
				prefab = defaultSkin;
			}

			SetupVisuals(guiSlot, prefab);

			i++;
		}
	}

	// the GUI slot selector should show all components already added
	// to the plane, so we must find the weapon prefabs for each chosen slot,
	// then list that prefab's prefab (weird) so that the graphics can be
	// extracted and displayed
	public void SetupVisuals(Transform slot, GameObject prefab) {
		Transform mesh = slot.transform.Find("graphics/mesh");
						
		// find child objects we need to change at runtime
		Transform shortNameLabel = slot.transform.Find("shortName");

		if (prefab != null) {			
			// create the graphic and parent it to the button
			AircraftItem item = prefab.GetComponent<AircraftItem>();
			Weapon weapon = prefab.GetComponent<Weapon>();
			
			// For weapons, the mesh and label come from bulletPrefab. The slot check below still
			// uses the weapon's own AircraftItem.
			if (weapon != null) {
				prefab = weapon.bulletPrefab;
			}
			
			mesh.gameObject.SetActive(true);
			
			// grab item graphics and auto assign to GUI
			Mesh itemMesh = prefab.transform.Find("graphics").GetComponent<MeshFilter>().sharedMesh;
			mesh.GetComponent<MeshFilter>().sharedMesh = itemMesh;
			
			// special handling for skins - use the shared material in item
			if (item.slot == AircraftSlot.Skin) {
				Material skinMaterial = prefab.transform.Find("graphics").renderer.sharedMaterial;
				TeamSettings.Instance.SetSkin(mesh.gameObject, skinMaterial);
			} else {
				TeamSettings.Instance.SetTeamMaterial(mesh.gameObject, 1);
			}
			
			// update the label
			Description desc = prefab.GetComponent<Description>();
			shortNameLabel.gameObject.SetActive(true);
			
			Dictionary<string, string> updateData = new Dictionary<string, string>()
			{
				{ "shortName", desc.shortName }
			};
			slot.SendMessage("OnUpdateGUI", updateData);			
		} else {
			mesh.gameObject.SetActive(false);
			shortNameLabel.gameObject.SetActive(false);
		}
	}

}
