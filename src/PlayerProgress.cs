/*
 * Holds one run's save state (cash, lifetime cash, island number, kills per enemy type and
 * unlocked weapons) as JSON under one PlayerPrefs key. The static constructor makes LitJson write
 * GameObject prefabs as their names and read names back through AircraftItem.GetItemPrefab, so
 * unlockedWeapons survives a save and load.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PlayerProgress {

	private static readonly string playerPrefsName = "PlayerProgress";

	//player stats
	public int cash {get; private set;}
	public int alltimeCash {get; private set;}
	public int islandNum = 1;
	public Dictionary<string,int> killList; //count the amount of enemies killed, by type
	
	public List<GameObject> unlockedWeapons;
	public List<string> unlockedWeaponNames;

	// Prefabs go into the save by name and come back as items, like unlockedWeaponNames.
	static PlayerProgress() {
		JsonMapper.RegisterExporter<GameObject>((prefab, writer) => writer.Write(prefab.name));
		JsonMapper.RegisterImporter<string, GameObject>(AircraftItem.GetItemPrefab);
	}

	public PlayerProgress() {
		this.cash = 0;
		this.alltimeCash = 0;
		this.killList = new Dictionary<string,int>();
		this.unlockedWeapons = new List<GameObject>();
		this.unlockedWeaponNames = new List<string>();
	}
	
	#region save/load

	/// <summary>
	/// Returns null when the key is missing or DestroySave has emptied it, so callers must treat
	/// that as a new game.
	/// </summary>
	public static PlayerProgress Load() {
		string json = PlayerPrefs.GetString(playerPrefsName, string.Empty);
		if (!string.IsNullOrEmpty(json)) {
			return JsonMapper.ToObject<PlayerProgress>(json);
		}
		Debug.LogWarning ("Tried to load when there's no save data. This is a new game, right?");
		return null;
	}

	public void Save() {
		string data = JsonMapper.ToJson(this);
		PlayerPrefs.SetString(playerPrefsName, data);
	}

	public void DestroySave() {
		PlayerPrefs.SetString(playerPrefsName, string.Empty);
	}

	#endregion





	#region functionality

	public void AddKill(string key) {
		if (!killList.ContainsKey(key)) {
			killList.Add (key,1);
		}
		else {
			killList[key] += 1;
		}
		Debug.Log("kill count: " + killList[key] + " x " + key);

	}

	/// <summary>
	/// With cash 50, cost 60 returns false and leaves cash at 50, while cost 50 succeeds and leaves
	/// 0.
	/// </summary>
	public bool Buy(int cost) {
		if (cost <= this.cash) {
			this.cash -= cost;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Also raises alltimeCash, which Buy never lowers, so it totals everything earned.
	/// </summary>
	public bool AddCash(int dollabillz) {
		this.cash += dollabillz;
		this.alltimeCash += dollabillz;
		return true;
	}

	#endregion
}
