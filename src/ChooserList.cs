/*
 * Keeps a vertical list of Chooser components, of which only the selected one is enabled. Update
 * turns vertical menu stick moves into NextChooser steps. SelectChoice disables the others with
 * OnDeactivate, enables the target with OnActivate and moves the highlight onto it. NextChooser
 * also slides this object 2 units up or down when the selection crosses index 0 or the
 * workshopIndex boundary.
 */
using UnityEngine;




public class ChooserList : MonoBehaviour

{

	// Transforms

	public Transform chooserHighlight;



	// Chief items

	public Chooser[] choosers;

	public int chooserIndex;



	// Properties

	private Vector3 originalPosition;

	private Vector3 lastDestination;

	public int workshopIndex = 5;

	

	private bool enableMove = true;

	

	// ====================================================================================

	// STANDARD CALLBACKS

	// ====================================================================================

	void Start() {

		originalPosition = transform.position;

		lastDestination = originalPosition;

		choosers[chooserIndex].enabled = true;

	}

	

	void Update() {

		ControlInput.UpdateMenuStick();

		Vector2 menuDir = ControlInput.GetMenuStick();

		if (menuDir.y != 0.0f)

		{

			// Stick up gives a negative step, which moves to the previous chooser.
			NextChooser(-(int)menuDir.y);

		}

	}



	// ====================================================================================

	// PRIVATE FUNCTIONS

	// ====================================================================================

	private void NextChooser(int direction) {

		// Stupid implementation.

		int oldIndex = chooserIndex;

		

		// Out-of-range steps are clamped to the ends rather than wrapping.
		chooserIndex += direction;



		if (chooserIndex < 0)

			chooserIndex = 0;

		else if (chooserIndex > choosers.Length-1 )

			chooserIndex = choosers.Length-1;

		

		// Leaving index 0 moves up 2 and returning to it moves down 2; with workshopIndex 5,
		// stepping from 4 to 5 moves up another 2 and stepping from 5 to 4 moves back down.
		if (oldIndex == 0 && chooserIndex != 0) {

			MoveCamera(lastDestination, 1.0f);

		}

		else if ( oldIndex != 0 && chooserIndex == 0 ) {

			MoveCamera(lastDestination, -1.0f);

		}

		

		// The switch to workshop section

		if ( oldIndex < workshopIndex && chooserIndex == workshopIndex ) {

			MoveCamera(lastDestination, 1.0f);

		}

		else if ( oldIndex >= workshopIndex && chooserIndex < workshopIndex ) {

			MoveCamera(lastDestination, -1.0f);

		}





		SelectChoice(chooserIndex);

	}



	private void EnableLoadout(bool e) {

		for (int i = 1; i < choosers.Length; i++) {

		}

		

		Vector3 _position = originalPosition;

		

		if (e) {

			_position += Vector3.up*2;

		}



		iTween.MoveTo(this.gameObject, _position, 0.5f);

	}
	

	private void MoveCamera(Vector3 lastDestination, float direction) {

		Vector3 _position = lastDestination;

		_position += Vector3.up*2*direction;

		// Each move builds on the stored target rather than the current position, so moves made
		// during a tween add up exactly.
		this.lastDestination = _position;

		iTween.MoveTo(this.gameObject, _position, 0.5f);

	}

	

	private void SelectChoice(int index) {

		for (int i = 0; i < choosers.Length; i++) {

			// Messages use the default options, so each chooser's object needs OnDeactivate and
			// OnActivate receivers; the target is deactivated and activated again if it was
			// already enabled.
			if (choosers[i].enabled)

			{

				choosers[i].SendMessage("OnDeactivate");

				choosers[i].enabled = false;

			}



			if (i == index) {

				choosers[i].enabled = true;

				choosers[i].SendMessage("OnActivate");

				chooserHighlight.position = choosers[i].transform.position;

			}

		}

	}

}
