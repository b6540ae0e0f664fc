/*
 * Describes one aircraft's equipment as prefab references, checks it against payload and avionics
 * limits, and saves and restores it as JSON in PlayerPrefs under a key built from the aircraft
 * name. Only names are stored: the aircraft name and one entry per slot, with null for an empty
 * slot. Loading turns those names back into prefabs through Resources and
 * AircraftItem.GetItemPrefabs.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

[System.Serializable]
public class Loadout {
	private const int slotCount = 7;
	public GameObject aeroPrefab;
	public GameObject aeroMod;
	public GameObject skin;
	public GameObject[] weaponPrefabs = new GameObject[4];
	public List<GameObject> slotPrefabs;

	// Use this for initialization
	public Loadout () {
		slotPrefabs = new List<GameObject>();
		for (int i = 0; i < slotCount; i++) {
			slotPrefabs.Add(null);
		}
	}

	/// <summary>
	/// Needs at least five entries: the first four become the weapons and the fifth becomes the
	/// aero mod.
	/// </summary>
	public Loadout(GameObject[] choices) : this() {
		weaponPrefabs[0] = choices[0];
		weaponPrefabs[1] = choices[1];
		weaponPrefabs[2] = choices[2];
		weaponPrefabs[3] = choices[3];

		aeroMod = choices[4];
	}

	/// <summary>
	/// Copies only the aircraft and the slots, into a new list; weapons, aero mod and skin keep
	/// their defaults.
	/// </summary>
	public Loadout(Loadout other) {
		this.aeroPrefab = other.aeroPrefab;
		this.slotPrefabs = new List<GameObject>(other.slotPrefabs);
	}

	public static Loadout Load(string aeroName) {
		return FromJson(PlayerPrefs.GetString("Loadout_aero_" + aeroName));
	}

	public void Save(string aeroName) {
		string save = ToJson();
		PlayerPrefs.SetString("Loadout_aero_" + aeroName, save);
	}

	public string ToJson() {
		LoadoutData data = new LoadoutData();
		data.aeroName = aeroPrefab.name;

		data.slotPrefabNames = new List<string>();
		foreach (GameObject item in slotPrefabs) {
			if (item != null) {
				data.slotPrefabNames.Add(item.name);
			} else {
				data.slotPrefabNames.Add(null);
			}
		}
		return JsonMapper.ToJson(data);
	}

	public static Loadout FromJson(string json) {
		// PlayerPrefs returns an empty string for a missing key, so Load gives null rather than an
		// empty loadout.
		if (string.IsNullOrEmpty(json)) { return null; }
		LoadoutData data = JsonMapper.ToObject<LoadoutData>(json);

		Loadout result = new Loadout();
		result.aeroPrefab = GetAeroPrefab(data.aeroName);
		result.slotPrefabs = AircraftItem.GetItemPrefabs(data.slotPrefabNames);
		return result;
	}

	public static GameObject GetAeroPrefab(string aeroName) {
		if (string.IsNullOrEmpty(aeroName)) { return null; }
		return Resources.Load("Aeroplane/" + aeroName) as GameObject;
	}

	/// <summary>
	/// A loadout slot of Any accepts every item slot; otherwise the two slots must be equal.
	/// </summary>
	public static bool isValidForSlot(AircraftSlot itemSlot, AircraftSlot loadoutSlot) {
		if (loadoutSlot == AircraftSlot.Any || loadoutSlot == itemSlot) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both limits are inclusive, so totals equal to the targets still pass.
	/// </summary>
	public bool isValid(int targetPayload, int targetAvionics) {
		// if exceeds payload limit
		if (TotalPayload > targetPayload) { return false; }

		// if exceeds avionics limit
		if (TotalAvionics > targetAvionics) { return false; }

		return true;
	}
	public int TotalPayload {
		get {
			int total = 0;
			foreach (GameObject item in this.slotPrefabs) {
				if (item != null) {
					AircraftItem script = item.GetComponent<AircraftItem>();
					total += script.payload;
				}
			}
			return total;
		}
	}
	public int TotalAvionics {
		get {
			int total = 0;
			foreach (GameObject item in this.slotPrefabs) {
				if (item != null) {
					AircraftItem script = item.GetComponent<AircraftItem>();
					total += script.avionics;
				}
			}
			return total;
		}
	}
}

public class LoadoutData {
	public string loadoutName;
	public string aeroName;
	public List<string> slotPrefabNames;
}
