/*
 * Player-side behaviour that owns a fresh PlayerProgress, pauses and resumes on the controller's
 * Start button, and, in the editor or with GameSettings.debug, shows an F10 cheat panel. Each
 * frame Update handles those inputs and then, until the Director reports game over, asks it to try
 * quitting. GetAvailableWeaponPrefabs combines the starting prefabs with prefabs looked up from
 * the progress's unlocked weapon names.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkyRoguePlayer : MonoBehaviour {

	public Transform debugGUI;
	public Transform pausedScreen;

	public List<GameObject> startingWeaponPrefabs;

	public PlayerProgress progress;

	void Awake() {
		// Awake starts from an empty progress and does not read the save.
		progress = new PlayerProgress();
	}

	/// <summary>
	/// Update flips this on F10, and OnGUI draws the cheat buttons only while it is true.
	/// </summary>
	private bool showCheats = false;
	
	// Update is called once per frame
	void Update () {
		//turn on debug mode
		if ((Application.isEditor || GameSettings.debug) && Input.GetKeyDown(KeyCode.F10)) {
			showCheats = !showCheats;
			this.debugGUI.gameObject.SetActive(showCheats);
			// The cursor is locked during play and freed while the panel is up, so its buttons can
			// be clicked.
			Screen.lockCursor = !showCheats;
		}

		//pause game
		if (InControl.InputManager.ActiveDevice.GetControl(InControl.InputControlType.Start).WasPressed) {
			// A timeScale of zero means paused, so the one button both pauses and resumes.
			if (Time.timeScale > 0) {
				OnPauseGame(true);
			}
			else {
				OnPauseGame(false);
			}
		}

		//if we haven't died, try to quit.
		if (!Director.Instance.gameOver) {
			Director.Instance.TryQuit();
		}
	}

	void OnPauseGame(bool paused) {
		if (paused) {
			this.pausedScreen.gameObject.SetActive(true);
			Time.timeScale = 0;
		}
		else {
			this.pausedScreen.gameObject.SetActive(false);
			Time.timeScale = 1f;
		}
	}

	void OnGUI() {
		if (showCheats) {
			int buttonCount = 12;
			int buttonSize = 20;
			// The area is 12 rows of 20 pixels, so it is 240 pixels tall.
			GUILayout.BeginArea(new Rect(10, 10, 100, buttonCount * buttonSize));
			GUILayout.BeginVertical();
			if (GUILayout.Button("+$1000")) {
				Director.Instance.playerData.AddCash(1000);
			}
			if (GUILayout.Button("God Mode")) {
				Destroyable d = Director.Instance.player.GetComponent<Destroyable>();
				d.enabled = !d.enabled;
			}
			if (GUILayout.Button("Circularize input")) {
				FlightController.circularizeInput = !FlightController.circularizeInput;
			}
			if (GUILayout.Button("I R WINNAR!")) {
				Director.Instance.SendMessage("OnEndIsland");
			}
			if (GUILayout.Button("Reset tutorial")) {
				PlayerPrefs.SetInt("TutorialComplete",0);
				PlayerPrefs.SetInt("Tutorial_currentTaskIndex",0);
			}
			if (GUILayout.Button ("Delete savegame")) {
				// These are the keys PlayerProgress and PlayerPermanentProgress save under, so
				// emptying them makes their Load return null.
				PlayerPrefs.SetString("PlayerProgress",string.Empty);
			}
			if (GUILayout.Button ("Delete PERMANENT savegame")) {
				PlayerPrefs.SetString("PlayerPermanentProgress",string.Empty);
			}
			if (GUILayout.Button ("Cinematic Camera")) {
				CinematicCamera c = Camera.main.transform.parent.GetComponent<CinematicCamera>();
				if (!c.enabled) {
					c.OnEnable();
				}
				else {
					c.OnDisable();
				}
			}
			if (GUILayout.Button ("SERVER")) {
				Director.Instance.GetComponent<Server>().StartServer();
			}
			if (GUILayout.Button ("CLIENT")) {
				Director.Instance.GetComponent<Client>().TryConnect();
			}

			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}

	public List<GameObject> GetAvailableWeaponPrefabs() {
		List<GameObject> prefabs = new List<GameObject>();
		prefabs.AddRange(this.startingWeaponPrefabs);
		foreach (string weaponName in this.progress.unlockedWeaponNames) {
			prefabs.Add(AircraftItem.GetItemPrefab(weaponName));
		}
		return prefabs;
	}
}
