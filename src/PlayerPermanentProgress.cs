/*
 * Keeps unlocks that outlast a single run, stored as JSON under its own PlayerPrefs key, apart
 * from PlayerProgress. Load rebuilds it from that key or returns null, Save writes it back, and
 * UpdateUnlocks copies its unlocked item names into a run's weapon list.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PlayerPermanentProgress {
	
	private static readonly string playerPrefsName = "PlayerPermanentProgress";
	
	public List<string> schemas;
	public List<string> unlockedItemNames;
	public List<string> unlockedAeroNames;

	public PlayerPermanentProgress() {
		this.schemas = new List<string>();
		this.unlockedItemNames = new List<string>();
		this.unlockedAeroNames = new List<string>();
	}

	/// <summary>
	/// Adds only the names the run lacks, so repeated calls leave no duplicates.
	/// </summary>
	public void UpdateUnlocks(PlayerProgress playerData) {
		foreach (string itemName in this.unlockedItemNames) {
			if (!playerData.unlockedWeaponNames.Contains(itemName)) {
				playerData.unlockedWeaponNames.Add(itemName);
			}
		}
	}
	
	public static PlayerPermanentProgress Load() {
		string json = PlayerPrefs.GetString(playerPrefsName, string.Empty);
		if (!string.IsNullOrEmpty(json)) {
			return JsonMapper.ToObject<PlayerPermanentProgress>(json);
		}
		Debug.LogWarning ("Tried to load permanent progress when there's no save data.");
		return null;
	}
	
	public void Save() {
		string data = JsonMapper.ToJson(this);
		PlayerPrefs.SetString(playerPrefsName, data);
	}
}
