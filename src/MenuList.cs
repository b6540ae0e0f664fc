/*
 * Moves focus along a vertical list of chooser transforms. NextChooser, called by Chooser on
 * vertical stick input, steps one entry without wrapping, slides this object 2 units per step and
 * plays a sound. SelectChoice then sends OnGUILoseFocus to every entry and OnGUIFocus to the
 * chosen one.
 */
using UnityEngine;




public class MenuList : MonoBehaviour

{

	public Transform chooserHighlight;

	public AudioClip moveSound;



	public Transform[] choosers;

	public int chooserIndex;

	

	// Properties

	private Vector3 originalPosition;

	private Vector3 lastDestination;



	private bool enableMove = true;



	// ====================================================================================

	// STANDARD CALLBACKS

	// ====================================================================================

	void Awake() {

		// Set in Awake so the position is stored before any Chooser's Start or Update can call
		// NextChooser.
		originalPosition = transform.position;

		lastDestination = originalPosition;

	}



	void Start() {

		choosers[chooserIndex].SendMessage("OnGUIFocus");

	}

	

	void Update() {

	}



	// ====================================================================================

	// PUBLIC FUNCTIONS

	// ====================================================================================

	public void NextChooser(int direction) {

		int index = chooserIndex + direction;

		// Steps past either end are ignored.
		if (index < 0 || index >= choosers.Length) {

			return;

		}



		int oldIndex = chooserIndex;



		chooserIndex += direction;



		// A step down the list moves this object up 2 units, and a step up moves it down.
		if (chooserIndex > oldIndex) {

			MoveCamera(1.0f);

		}

		else if ( oldIndex > chooserIndex ) {

			MoveCamera(-1.0f);

		}



		SelectChoice(chooserIndex);

	}



	// ====================================================================================

	// PRIVATE FUNCTIONS

	// ====================================================================================

	private void EnableLoadout(bool e) {

		for (int i = 1; i < choosers.Length; i++) {

		}

		

		Vector3 _position = originalPosition;

		

		if (e) {

			_position += Vector3.up*2;

		}



		iTween.MoveTo(this.gameObject, _position, 0.5f);

	}
	

	private void MoveCamera(float direction) {

		Vector3 _position = lastDestination;

		_position += Vector3.up*2*direction;

		// Built on the stored target, so quick steps during a tween still land on exact 2-unit
		// multiples.
		lastDestination = _position;

		iTween.MoveTo(this.gameObject, _position, 0.5f);



		audio.PlayOneShot(moveSound);

	}

	

	private void SelectChoice(int index) {

		for (int i = 0; i < choosers.Length; i++) {

			// Must do this otherwise all the enabled ones would process their input.

			choosers[i].SendMessage("OnGUILoseFocus");



			if (i == index) {

				choosers[i].SendMessage("OnGUIFocus");

				// Only entries with a Chooser move the highlight.
				if (choosers[i].GetComponent<Chooser>() != null)

				{

					chooserHighlight.position = choosers[i].position;

				}

			}

		}

	}

}
