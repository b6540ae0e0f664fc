/*
 * Keeps player preference flags and stores them as one JSON string under a single PlayerPrefs key;
 * Load rebuilds them from that string or returns a fresh default instance when nothing has been
 * saved yet.
 */
using UnityEngine;
using LitJson;

public class GameOptions {
	public bool music = true;
	public bool lockMouse = true;
	public bool invertX = false;
	public bool invertY = false;

	static readonly string playerPrefsName = "GameOptions";

	public static GameOptions Load() {
		string jsonString = PlayerPrefs.GetString(playerPrefsName, string.Empty);

		// The key is read with an empty fallback, so an empty result means no options were ever
		// saved.
		if (!string.IsNullOrEmpty(jsonString)) {
			return JsonMapper.ToObject<GameOptions>(jsonString);
		} else {
			Debug.LogWarning("No GameOptions found, using defaults");

			return new GameOptions();
		}
	}

	public void Save() {
		string jsonString = JsonMapper.ToJson(this);
		PlayerPrefs.SetString(playerPrefsName, jsonString);

		Debug.Log(jsonString);
	}
}
