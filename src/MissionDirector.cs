using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the tutorial tasks in order and saves the index so progress persists across sessions.
/// </summary>
public class MissionDirector : MonoBehaviour {
	public List<MonoBehaviour> missionScripts;
	public int currentTaskIndex = 0;

	public float taskInterimTime = 1f;
	bool begun;

	// Use this for initialization
	void Start () {
		// A saved index beyond the list would fail in OnMissionBegin.
		currentTaskIndex = PlayerPrefs.GetInt("Tutorial_currentTaskIndex", 0);
	}

	// Sent to the Director's object when the player's fighter leaves the catapult: the tutorial
	// starts once the player is flying, and only on the first launch of the level.
	void OnBeginMusic() {
		if (!begun) {
			begun = true;
			OnMissionBegin();
		}
	}

	public void OnMissionBegin() {
		OnTaskBegin(missionScripts[currentTaskIndex]);
	}

	public void OnMissionCompleted() {
		Debug.Log("MISSION: mission complete!");
	}

	/// <summary>
	/// Coroutine: the pause runs before the index moves on. Finishing every task resets the saved
	/// progress to 0.
	/// </summary>
	public IEnumerator OnTaskCompleted(MonoBehaviour missionScript) {
		Debug.Log("MISSION: task " + currentTaskIndex + " completed! : " + missionScript.ToString());
		yield return new WaitForSeconds(taskInterimTime);
		currentTaskIndex ++;
		if (currentTaskIndex >= missionScripts.Count) {
			PlayerPrefs.SetInt("Tutorial_currentTaskIndex", 0);
			OnMissionCompleted();
		} else {
			PlayerPrefs.SetInt("Tutorial_currentTaskIndex", currentTaskIndex);
			OnTaskBegin(missionScripts[currentTaskIndex]);
		}
	}
	
	public void OnTaskBegin(MonoBehaviour missionScript) {
		Debug.Log("MISSION: beginning task " + currentTaskIndex + " : " + missionScript.ToString());
		// OnSetMission must come before OnTaskBegin so the task knows its director.
		missionScript.SendMessage("OnSetMission", this);
		missionScript.SendMessage("OnTaskBegin");
	}
}
