using UnityEngine;

/// <summary>
/// Selection screen: shows the chosen fighter's stats and launches it into play.
/// </summary>
public class FighterChooser : Chooser {

	public Transform spawnPoint;
	public FlightController controls;
	public TextMesh label_stats;
	
	bool submitted = false;
	
	void Awake() {
		// if we have settings that indicate we should quickly
		// send the player into a fighter, then we hide this FighterChooser
		if(PlayerPrefs.GetInt("doQuickRestart", 0) > 0) {
			PlayerPrefs.SetInt("doQuickRestart", 0);
			// Delayed so the Chooser base and the scene finish setting up before launching.
			Invoke("QuickStart", 0.001f);
		}
		
		choicePrefabs = Director.Instance.startingAeros;
	}
	
	void QuickStart() {
		if(submitted) return;
		
		submitted = true;
		currentIndex = PlayerPrefs.GetInt("lastFighterChoice", 0);
		// Lifted at once as Submit lifts it, so that doLaunch lowers the widget back to rest.
		var fighter = pivot.Find(currentIndex.ToString());
		fighter.Translate(fighter.up * 1.5f, Space.World);
		doLaunch();
	}
	
	public override void Submit() {
		// submitted guards against a second Submit or QuickStart launching twice before doLaunch
		// runs.
		if(submitted) return;
		submitted = true;
		
		PlayerPrefs.SetInt("lastFighterChoice", currentIndex);
		
		var fighter = pivot.Find(currentIndex.ToString()).gameObject;
		iTween.MoveTo(fighter, fighter.transform.position + fighter.transform.up * 1.5f, 1f);
		
		Director.Instance.SendMessage("OnFadeOutMusic");
		
		Invoke("doLaunch", 1f);
	}
	
	public override void SelectChoice(int index) {
		base.SelectChoice(index);
		
		var prefab = choicePrefabs[index];
		var info = prefab.GetComponent<Airfoil>();
		var destroyable = prefab.GetComponent<Destroyable>();
		string statsString = "Durability:   {0}\n" +
			"Speed:   {1}\n" +
			"Maneuver:   {2}\n" +
			"Acceleration:   {3}";
		// Speed shows maxThrust and Maneuver shows only the x of yprSpeed.
		label_stats.text = string.Format(statsString, destroyable.hitPoints, info.maxThrust, info.yprSpeed.x, info.throttleChangeSpeed);
		
		//send message to GUIs about how to change
		transform.parent.BroadcastMessage("OnFighterChanged");
	}
	
	// spawn script goes here
	void doLaunch() {
		var currentFighterWidget = pivot.Find(currentIndex.ToString());
		iTween.Stop(currentFighterWidget.gameObject);
		// Undoes the 1.5 unit lift from Submit, after stopping the tween so it can't keep moving
		// the widget.
		currentFighterWidget.Translate(currentFighterWidget.transform.up * -1.5f, Space.World);
		
		var loadout = transform.parent.GetComponentInChildren<GUISlotAssigner>().loadout;
		loadout.aeroPrefab = choicePrefabs[currentIndex];

		Director.Instance.OnLaunchPlayer(spawnPoint, controls, loadout);
		
		transform.parent.gameObject.SetActive(false);
		// Cleared after launch so the chooser can be used again when reactivated.
		submitted = false;
	}
	
	void UpdateTeamColor(GameObject skinPrefab) {
		var material = skinPrefab.transform.Find("graphics").renderer.sharedMaterial;
		
		foreach(Transform obj in pivot) {
			TeamSettings.Instance.SetSkin(obj.gameObject, material);
		}
	}
}
