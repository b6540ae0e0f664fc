/*
 * Slides text displays in from 3 units left and out to 3 units right with iTween coroutines. Print
 * and PrintDialog set the text and run doTween, which spends two thirds of the time sliding in and
 * one third sliding out. PrintCustom passes a time of 0, so the display slides in over 2 seconds
 * and stays until HideCustom slides it out over 1 second.
 */
using UnityEngine;
using System.Collections;

public class TweenText : MonoBehaviour
{
	public TextMesh waveDisplay;
	public Transform dialogBoxRoot;
	
	void Start ()
	{
		
	}

	public void Print(string text, float time)
	{
		waveDisplay.gameObject.SetActive(true);
		waveDisplay.text = text;
		waveDisplay.transform.localPosition = Vector3.forward;
		StartCoroutine(doTween(waveDisplay.transform, time));
	}

	public void PrintDialog(string text, float time)
	{
		dialogBoxRoot.gameObject.SetActive(true);
		dialogBoxRoot.GetComponentInChildren<TextMesh>().text = text;
		StartCoroutine(doTween(dialogBoxRoot.transform, time));
	}

	public void PrintCustom(Transform display)
	{
		display.gameObject.SetActive(true);
		StartCoroutine(doTween(display, 0));
	}

	public void HideCustom(Transform display)
	{
		StartCoroutine(TweenTextOut(display, 1));
	}

	IEnumerator doTween(Transform display, float time)
	{
		Vector3 originalPos = display.position;
		// A time of 3 gives 1.998 seconds in and 0.999 seconds out.
		float textInTime = time * 0.666f;
		float textOutTime = time * 0.333f;
		// A time of zero or less means slide in over 2 seconds and never slide out.
		if (time <= 0)
		{
			textInTime = 2;
			textOutTime = 0;
		}

		// The slide-in runs on its own; this coroutine only waits out its length before starting
		// the slide-out.
		StartCoroutine(TweenTextIn(display, textInTime));
		if (textOutTime > 0)
		{
			yield return new WaitForSeconds(textInTime);
			StartCoroutine(TweenTextOut(display, textOutTime));
		}
	}

	IEnumerator TweenTextIn(Transform display, float time)
	{
		display.gameObject.SetActive(true);
		// MoveFrom starts the display 3 units left and brings it back to its current position.
		iTween.MoveFrom(display.gameObject, display.position - (Vector3.right * 3), time);
		yield return null;
	}

	IEnumerator TweenTextOut(Transform display, float time)
	{
		// Once the slide-out ends the display is parked, hidden, where it started, ready to slide
		// in again.
		Vector3 originalPos = display.position;
		iTween.MoveTo(display.gameObject, display.position + (Vector3.right * 3), time);
		yield return new WaitForSeconds(time);
		display.position = originalPos;
		iTween.Stop(display.gameObject);
		display.gameObject.SetActive(false);
	}
}
