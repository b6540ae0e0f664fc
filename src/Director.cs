using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a game scene: launches the player's fighter, keeps the list of live targets and the
/// run's progress, plays the music, and ends the round on the player's death or a won island.
/// Sits on one object with TweenText, SkyRoguePlayer, Server, Client and a NetworkView.
/// </summary>
public class Director : MonoBehaviour
{
	public static Director Instance;

	public Fighter player;
	// Every live Destroyable; each one adds and removes itself.
	public List<Destroyable> targets = new List<Destroyable>();
	public List<GameObject> startingAeros;
	public Transform menuChooser;
	public bool gameOver;

	public PlayerProgress playerData;
	PlayerPermanentProgress permanentProgress;

	public AudioClip menuMusic;
	public AudioClip battleMusic;
	public AudioClip landingMusic;
	public float musicVolume = 1f;
	public float fadeOutTime = 2f;

	public float restartDelay = 3f;
	public float nextIslandDelay = 5f;

	bool fadingOut;

	void Awake()
	{
		Instance = this;

		// A run without a save starts fresh; permanent unlocks are copied into it either way.
		playerData = PlayerProgress.Load();
		if (playerData == null)
		{
			playerData = new PlayerProgress();
		}
		permanentProgress = PlayerPermanentProgress.Load();
		if (permanentProgress == null)
		{
			permanentProgress = new PlayerPermanentProgress();
		}
		permanentProgress.UpdateUnlocks(playerData);
	}

	void Start()
	{
		// After every Awake on this object, so SkyRoguePlayer keeps the same progress object
		// and what the workshop buys shows up in its weapon list.
		GetComponent<SkyRoguePlayer>().progress = playerData;
	}

	void Update()
	{
		if (fadingOut)
		{
			audio.volume -= musicVolume * Time.deltaTime / fadeOutTime;
			if (audio.volume <= 0f)
			{
				audio.Stop();
				audio.volume = musicVolume;
				fadingOut = false;
			}
		}
	}

	public List<GameObject> GetAvailableWeaponPrefabs()
	{
		return GetComponent<SkyRoguePlayer>().GetAvailableWeaponPrefabs();
	}

	public void OnLaunchPlayer(Transform spawnPoint, FlightController controls, Loadout loadout)
	{
		Fighter fighter = AirbaseSpawner.SpawnFighter(loadout.aeroPrefab, spawnPoint.position, spawnPoint.rotation, 1, loadout, null);
		SetupPlayerFighter(spawnPoint, controls, fighter);
	}

	/// <summary>
	/// Makes the fighter the player's and puts it on the catapult; controls may be null (a
	/// network player).
	/// </summary>
	public void SetupPlayerFighter(Transform spawnPoint, FlightController controls, Fighter fighter)
	{
		player = fighter;
		fighter.gameObject.tag = "Player";

		// The fighter rides the spawn point (the airbase platform) until Fighter.OnDoLaunch
		// unparents it.
		fighter.transform.parent = spawnPoint;

		// Every controller on the controls object takes the puppet: FlightController flies it,
		// WeaponsController fires its weapons.
		if (controls != null)
		{
			controls.SendMessage("SetPuppet", fighter.transform);
		}
		Camera.main.transform.parent.GetComponent<FlightCamera>().SetPuppet(fighter.transform);

		// Fighter.Start runs the launch sequence, and the airbase owning this spawn point
		// tilts its platform.
		fighter.launching = true;
		foreach (AirbaseLanding airbase in FindObjectsOfType<AirbaseLanding>())
		{
			if (airbase.spawnPoint == spawnPoint)
			{
				airbase.SendMessage("OnBeginLaunch");
			}
		}
	}

	public void TryQuit()
	{
		if (Input.GetKeyDown(KeyCode.Escape)
			|| InControl.InputManager.ActiveDevice.GetControl(InControl.InputControlType.Command).WasPressed)
		{
			// The title is level 0.
			Application.LoadLevel(0);
		}
	}

	void OnPlayerDeath(GameObject deadPuppet)
	{
		if (gameOver)
		{
			return;
		}
		gameOver = true;
		Invoke("RestartLevel", restartDelay);
	}

	void RestartLevel()
	{
		// FighterChooser.Awake reads this and launches the last fighter straight away.
		PlayerPrefs.SetInt("doQuickRestart", 1);
		Application.LoadLevel(Application.loadedLevel);
	}

	void OnCommandCenterDeath()
	{
		OnEndIsland();
	}

	void OnEndIsland()
	{
		if (gameOver)
		{
			return;
		}
		gameOver = true;
		playerData.islandNum++;
		SaveProgress();
		SendMessage("OnLevelComplete", SendMessageOptions.DontRequireReceiver);
		Invoke("NextIsland", nextIslandDelay);
	}

	void NextIsland()
	{
		// Reloading the level generates a new continent; difficulty follows islandNum.
		Application.LoadLevel(Application.loadedLevel);
	}

	void OnMenuMusic()
	{
		PlayMusic(menuMusic);
		// Sent when the player has landed and reached the airbase menu.
		SaveProgress();
	}

	void OnBeginMusic()
	{
		PlayMusic(battleMusic);
	}

	void OnPlayerIsLanding()
	{
		PlayMusic(landingMusic);
	}

	void OnFadeOutMusic()
	{
		fadingOut = true;
	}

	void PlayMusic(AudioClip clip)
	{
		fadingOut = false;
		audio.volume = musicVolume;
		if (!GameSettings.options.music)
		{
			return;
		}
		audio.clip = clip;
		audio.Play();
	}

	void SaveProgress()
	{
		playerData.Save();
		// Special items are permanent upon purchase: they outlive the run's save.
		foreach (string itemName in playerData.unlockedWeaponNames)
		{
			GameObject prefab = AircraftItem.GetItemPrefab(itemName);
			if (prefab != null && prefab.GetComponent<AircraftItem>().slot == AircraftSlot.Special
				&& !permanentProgress.unlockedItemNames.Contains(itemName))
			{
				permanentProgress.unlockedItemNames.Add(itemName);
			}
		}
		permanentProgress.Save();
		SendMessage("OnProgressSaved", SendMessageOptions.DontRequireReceiver);
	}

	void OnDestroyed(DamageEvent deathEvent)
	{
		// Only kills by the player's fighter (its bullets carry it as owner) pay out; ramming
		// also kills the player with itself as owner, which is not a kill.
		if (player == null || deathEvent.owner != player.gameObject || deathEvent.victim == player.gameObject)
		{
			return;
		}
		KillReward reward = deathEvent.victim.GetComponent<KillReward>();
		if (reward != null)
		{
			playerData.AddCash(reward.cash);
		}
		playerData.AddKill(deathEvent.victim.name);
	}
}
