/*
 * Drives a stick-navigated menu. Each frame it moves a selection marker between the children of
 * root and sends OnGUISubmit to the current control when Action1 is pressed. Pushing up on upExit
 * or down on downExit switches menuList to the previous or next chooser, and so does a vertical
 * push with no control in that direction. A move tweens the marker over 0.2 seconds, keeps the
 * marker's depth and plays moveSound.
 */
using UnityEngine;

public class MenuController : MonoBehaviour
{
	public MenuList menuList;

	public Transform selected;
	public Transform root;
	public Transform currentControl;

	public Transform upExit;
	public Transform downExit;
	public Transform leftExit;
	public Transform rightExit;

	public AudioClip moveSound;

	#region Unity Overrides

	void Update() {
		ControlInput.UpdateMenuStick();
		Vector2 menuStick = ControlInput.GetMenuStick();

		if (currentControl == null) {
			currentControl = root.GetChild(0);
		}
		
		Transform nextControl = null;
		if (menuStick != Vector2.zero) {
			nextControl = FindNextControl(menuStick, currentControl, root);
		}

		// These checks run before the move, so the exits hand off to the menu list even when a
		// control lies beyond them. Returning here also skips Submit for that frame.
		if (currentControl == upExit && menuStick.y > 0) {
			menuList.NextChooser(-1);
			// up switches between different MenuListers
			return;
		} else if (currentControl == downExit && menuStick.y < 0) {
			menuList.NextChooser(1);
			// down switches between different MenuListers
			return;
		}

		if (nextControl != null) {
			currentControl = nextControl;
			Vector3 newPos = new Vector3(nextControl.position.x, nextControl.position.y, selected.position.z);
			iTween.MoveTo(selected.gameObject, newPos, 0.2f);
			audio.PlayOneShot(moveSound);
		} else if (menuList != null) {
			if (menuStick.y > 0) {
				menuList.NextChooser(-1);
				return;
			} else if (menuStick.y < 0) {
				menuList.NextChooser(1);
				return;
			}
		}

		if (InControl.InputManager.ActiveDevice.Action1.WasPressed) {
			Submit();
		}
	}

	public Transform FindNextControl(Vector2 menuStick, Transform currentControl, Transform controlRoot) {
		Transform nextControl = null;
		float shortestDistance = float.PositiveInfinity;
		// The dead zone is compared with the squared distance, so it rules out controls closer
		// than 0.1 units.
		float deadZone = 0.01f; // controls within this distance will NOT be valid, useful when multiple controls are squished on top of each other (loadout menu)

		foreach (Transform candidateControl in controlRoot) {
			if (candidateControl == currentControl) { continue; }
			Vector3 candidateVector = candidateControl.position - currentControl.position;
			float candidateMagnitude = candidateVector.sqrMagnitude;
			if (candidateMagnitude > deadZone && candidateMagnitude < shortestDistance) {
				if (candidateVector.x * menuStick.x > 0 || candidateVector.y * menuStick.y > 0) {
					shortestDistance = candidateMagnitude;
					nextControl = candidateControl;
				}
			}
		}

		return nextControl;
	}

	#endregion

	public void OnGUIFocus () {
		gameObject.SetActive(true);
		enabled = true;
	}

	public void OnGUILoseFocus() {
		enabled = false;
	}
	
	public void Submit() {
		Debug.Log("menu chooser submit!");
		currentControl.gameObject.SendMessage("OnGUISubmit");
	}
}
