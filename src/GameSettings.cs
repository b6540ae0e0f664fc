/*
 * Static, game-wide settings: version label, debug flag, player count, game mode and the current
 * GameOptions, which stay at their defaults until LoadSettingsFromFile replaces them with stored
 * values.
 */
using UnityEngine;

public class GameSettings {
	static GameSettings singleton;

	// game version
	public static int version = 20;

	// debug status
	public static bool debug = true;
	/// <summary>
	/// For example, version 20 gives "Alpha 20".
	/// </summary>
	public static string versionName { get { return string.Format("Alpha {0}", version); } }

	public static bool musicDisabled = false;

	// normal | coop | multiplayer
	public static int playerCount = 0;

	// game options
	public static GameOptions options = new GameOptions();
	
	// game mode
	public static GameMode gameMode = GameMode.Default;

	/// <summary>
	/// Resets options to defaults, so calling this after LoadSettingsFromFile discards the loaded
	/// values.
	/// </summary>
	public void Awake() {
		singleton = this;

		options = new GameOptions();
	}

	public static GameSettings GetSingleton() {
		return singleton;
	}

	public static void LoadSettingsFromFile(){
		options = GameOptions.Load();
	}
}
