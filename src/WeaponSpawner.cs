/*
 * Equips a vehicle from editable weapon-group data. Awake spawns one instance of each group's
 * prefab on every hardpoint under its root, then applies aero mods, skin and decal. Load(Loadout)
 * writes slot prefabs, skin and mods into these fields but spawns nothing; SpawnWeapons must run
 * afterwards for the changes to appear. GetCurrentLoadout copies group prefabs back into a Loadout
 * by index. For the Director's player fighter, Consolidate first merges duplicate prefabs into one
 * group.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WeaponGroupData
{
	public Transform root;
	public GameObject weaponPrefab;
	public float maxClipSizeMultiplier = 1.0f;
}

public class WeaponSpawner : MonoBehaviour
{
    /// <summary>
    /// Matches Load's index scheme: 0 to 4 are weapon groups, 5 is the skin and 6 the aero mod.
    /// </summary>
    public readonly AircraftSlot[] staticSlotTypes = new AircraftSlot[] {
        AircraftSlot.PrimaryWeapon, 
        AircraftSlot.SecondaryWeapon, 
	    AircraftSlot.SecondaryWeapon, 
		AircraftSlot.SecondaryWeapon, 
		AircraftSlot.Special, 
        AircraftSlot.Skin, 
        AircraftSlot.AeroMod
        };

	public AeroMod[] mods;
    public WeaponGroupData[] weaponGroups;
    public Material skin;
    public Material decal;

    
    public Loadout GetCurrentLoadout()
    {
        Loadout ld = new Loadout();
        int i = 0;
        foreach (WeaponGroupData data in weaponGroups)
        {
            // Loadout index i mirrors weapon group i, the same order Load reads back.
            ld.slotPrefabs[i] = data.weaponPrefab;
            i++;
        }

        return ld;
    }
	
	void Awake()
	{
		SpawnWeapons();
	}
	
	public void SpawnWeapons()
	{
		// tell prefab's weapons who they'll be attached to
		var fighter = GetComponent<Fighter>();
		var isPlayer = (Director.Instance != null && Director.Instance.player != null);	//avoids errors when previewing in loadout; needed for PlayOnAwake thing, which the previous Awake function isn't doing aparently?

		// Consolidate edits weaponGroups in place, so duplicate groups are already null when the
		// spawn loop runs.
		if (fighter != null && isPlayer && fighter == Director.Instance.player) {
			// minor cheat: group duplicate weapons for player vehicles
			Consolidate();
		}
		
		foreach (WeaponGroupData data in weaponGroups)
		{
			foreach (Transform hardpoint in data.root)
			{
                //Clears out any prefabs in the editor
                while (hardpoint.childCount > 0) {
                    // Clearing each hardpoint first means a later SpawnWeapons call replaces
                    // weapons rather than stacking them.
                    DestroyImmediate(hardpoint.GetChild(0).gameObject);
                }

                if (data.weaponPrefab == null)
                {
                    continue;
                }

                GameObject newWeapon = Instantiate(data.weaponPrefab, hardpoint.position, hardpoint.rotation) as GameObject;
                newWeapon.transform.parent = hardpoint;
                // AttachTo sets Weapon.owner, which FireAt reads for team, collision ignoring and
                // inherited velocity.
                newWeapon.SendMessage("AttachTo", transform);

                Weapon weaponComponent = newWeapon.GetComponent<Weapon>();
                if (weaponComponent != null && data.maxClipSizeMultiplier > 0)
                {
                    // This runs before the new weapon's Start copies maxClipSize into clipSize.
                    // For example, 5 with multiplier 1.5 rounds 7.5 to 8; a zero or negative
                    // multiplier leaves the clip unchanged.
                    weaponComponent.maxClipSize = Mathf.RoundToInt(weaponComponent.maxClipSize * data.maxClipSizeMultiplier);
                }
			}
		}
		
		// Each mod multiplies the current values, so effects compound across mods and across
		// repeated SpawnWeapons calls.
		foreach (var mod in mods) {
			if(mod != null)
			{
				Load(mod);
			}
		}
		
		Load(skin, decal);
	}

    public void Load(Loadout loadout)
    {
        for (int i = 0; i < loadout.slotPrefabs.Count; i++)
        {
            GameObject slot = loadout.slotPrefabs[i];

            // A null slot clears the group, so that group's hardpoints stay empty on the next
            // spawn.
            if (i <= 4) {
                if (slot != null)
                {
                    weaponGroups[i].weaponPrefab = slot;
                }
                else
                {
                    weaponGroups[i].weaponPrefab = null;
                }
            } else if (i == 5 && slot != null) {
                // Takes the skin from the slot prefab's graphics renderer, and the decal from an
                // optional decals child; with no decals child the decal is null, which later hides
                // the decal renderer.
                var skinGraphics = slot.transform.Find("graphics");
                Material skinMat = skinGraphics.renderer.sharedMaterial;
                skin = skinMat;

                Material decalMat = null;
                Transform decalTransform = slot.transform.Find("decals");
                if (decalTransform != null) {
                    decalMat = decalTransform.renderer.sharedMaterial;
                }
                decal = decalMat;
            } else if (i == 6 && slot != null) {
                // Replaces the whole mods array with this single mod.
                this.mods = new AeroMod[] {slot.GetComponent<AeroMod>()};
            }
        }
    }

	public void Load(AeroMod mod) {
		
		var airfoil = GetComponent<Airfoil>();
		var destroyer = GetComponent<Destroyable>();
		
		airfoil.maxThrust *= mod.thrust;
		airfoil.maxSpeed *= mod.thrust;
		airfoil.yprSpeed *= mod.maneuver;
		// Hit points are floored: 90 with a 1.15 multiplier gives 103.5, stored as 103.
		destroyer.hitPoints = Mathf.FloorToInt(destroyer.hitPoints * mod.hitpoints);
	}

	public void Load(Material skin, Material decal)
	{
		if (skin != null) {;
            TeamSettings.Instance.SetSkin(gameObject, skin);
			int team = GetComponent<Destroyable>().team;
		    // Pushes the skin into the team's shared materials as well as onto this object.
		    TeamSettings.Instance.UpdateTeamMaterials(team, skin);
		}
		
		var decalObj = transform.Find("graphics/decals");
		if (decalObj != null) {
			if (decal != null) {
				decalObj.renderer.enabled = true;
				decalObj.renderer.sharedMaterial = decal;
			} else {
				decalObj.renderer.enabled = false;
			}
		}
	}

	// if the same weapon is assigned to multiple slots,
	// only put it in one slot, but match the clip size
	// of the multiple weapon sewn together
	public void Consolidate() {
		Dictionary<GameObject, int> weaponCounts = new Dictionary<GameObject, int>();
		
		if (weaponGroups.Length < 2) {
			return;
		}
		
		// tabulate
		foreach (var weapon in weaponGroups) {
			if (weapon.weaponPrefab != null) {
				if (!weaponCounts.ContainsKey(weapon.weaponPrefab)) {
					weaponCounts[weapon.weaponPrefab] = 0;
				}
		
				// Counts how many groups share each prefab, ignoring empty groups.
				weaponCounts[weapon.weaponPrefab]++;
			}
		}
		
		// take action on it
		foreach (KeyValuePair<GameObject, int> wCount in weaponCounts) {
			bool foundAFirst = false;
			if (wCount.Value > 1) {
				foreach (var weapon in weaponGroups) {
					if (weapon.weaponPrefab == wCount.Key) {
						if (!foundAFirst) {
							// The first matching group keeps the weapon and gains one multiplier
							// step per duplicate: three groups with one prefab turn the first
							// group's 1.0 into 3.0 and empty the other two.
							weapon.maxClipSizeMultiplier += wCount.Value - 1;
							foundAFirst = true;
						} else {
							weapon.weaponPrefab = null;
						}
					}
				}
			}
		}
	}
}
