/*
 * Slides a dialog box in from 3 units to the left at Start. When Action1 is pressed, it slides the
 * box 3 units right, restores its starting position, hides it and removes this component.
 */
using UnityEngine;

using System.Collections;



public class TutorialDialog : MonoBehaviour

{

	public Transform dialogBox;

	private Vector3 originalPos;



	public string text = "how do i shot web?";



	// Use this for initialization

	void Start()

	{

		StartCoroutine(TweenIn(dialogBox));

	}

	

	// Update is called once per frame

	void Update()

	{

		if (InControl.InputManager.ActiveDevice.Action1.WasPressed) {

			StartCoroutine(TweenOut(dialogBox));

		}

	}



	void OnFinished()

	{

		// Removes only this component; the dialog's GameObject stays.
		Destroy (this);

	}



	IEnumerator TweenIn(Transform display) {

		originalPos = display.position;



		display.gameObject.SetActive(true);

		// MoveFrom starts the box at the offset point and tweens it back to where it was.
		iTween.MoveFrom(display.gameObject, display.position - Vector3.right*3, 1.0f);



		yield return null;

	}

	

	IEnumerator TweenOut(Transform display) {

		display.gameObject.SetActive(true);

		iTween.MoveTo(display.gameObject, display.position + Vector3.right*3, 1.0f);

		// Waits for the one-second tween to end before resetting and hiding the box.
		yield return new WaitForSeconds(1.0f);



		display.position = originalPos;

		display.gameObject.SetActive(false);

		OnFinished();

	}

}
