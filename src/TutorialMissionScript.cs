/*
 * Base tutorial task that stays disabled until OnSetMission supplies the director and shows its
 * dialog. Completing hides the dialog, notifies the director, then removes the component.
 */
using UnityEngine;

public class TutorialMissionScript : MonoBehaviour {
	public Transform dialogBox;

	private MissionDirector mission;

	void Awake() {
		enabled = false;
	}

	void OnSetMission(MissionDirector newMission) {
		mission = newMission;
		mission.GetComponent<TweenText>().PrintCustom(dialogBox);
		enabled = true;
	}

	protected virtual void OnTaskBegin() {
		enabled = true;
	}

	protected void OnTaskCompleted() {
		mission.GetComponent<TweenText>().HideCustom(dialogBox);
		mission.SendMessage("OnTaskCompleted", this);
		Destroy(this);
	}
}
