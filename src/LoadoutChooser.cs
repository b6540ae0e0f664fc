/*
 * Moves a selection marker between the children of root using the menu stick. The current control
 * falls back to root's first child. On any stick input, the nearest child in the stick's direction
 * becomes current, and the marker snaps to it while keeping its own depth.
 */
using UnityEngine;

public class LoadoutChooser : MonoBehaviour
{
	public Chooser selectedSlotChooser;

	public Chooser primaryWeaponChooser;
	public Chooser[] secondaryWeaponChoosers;
	public Chooser aeromodChooser;

	public TextMesh label_stats;
	public TextMesh label_cost;
	public TextMesh label_player_scrap;

	public Transform selected;
	public Transform root;
	public Transform currentControl;

	public Transform upExit;
	public Transform downExit;
	public Transform leftExit;
	public Transform rightExit;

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

		if (nextControl != null) {
			currentControl = nextControl;
			selected.position = new Vector3(nextControl.position.x, nextControl.position.y, selected.position.z);
		}
	}

	/// <summary>
	/// A candidate qualifies if it lies on the stick's side along either axis, and the closest one
	/// by squared distance wins. For example, with stick (1,0) and current control at (0,0), (2,1)
	/// beats (3,0) because 5 &lt; 9. Returns null when nothing qualifies.
	/// </summary>
	public Transform FindNextControl(Vector2 menuStick, Transform currentControl, Transform controlRoot) {
		Transform nextControl = null;
		float shortestDistance = float.PositiveInfinity;

		foreach (Transform candidateControl in controlRoot) {
			if (candidateControl == currentControl) { continue; }
			Vector3 candidateVector = candidateControl.position - currentControl.position;
			float candidateMagnitude = candidateVector.sqrMagnitude;
			if (candidateMagnitude < shortestDistance) {
				if (candidateVector.x * menuStick.x > 0 || candidateVector.y * menuStick.y > 0) {
					shortestDistance = candidateMagnitude;
					nextControl = candidateControl;
				}
			}
		}

		return nextControl;
	}

	#endregion

	public void OnActivate() {
	}

	public void Submit() {
	}
}
