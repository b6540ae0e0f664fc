/*
 * Relays this object's death to the Director as OnCommandCenterDeath.
 */
using UnityEngine;

public class CommandCenter : MonoBehaviour {
	void Start () {
	}

	void OnKill() {
		Director.Instance.SendMessage("OnCommandCenterDeath");
	}
}
