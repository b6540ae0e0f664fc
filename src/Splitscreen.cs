/*
 * Splits the screen between two players by giving each player's cameras and GUI camera a viewport
 * rect. The default is top and bottom halves, or left and right halves when verticalSplit is set.
 */
using UnityEngine;

public class Splitscreen : MonoBehaviour {

	public FlightCamera P1CameraHolder;
	public FlightCamera P2CameraHolder;
	public Camera P1GUI;
	public Camera P2GUI;
	public bool verticalSplit;
	
	private Rect P1Rect;
	private Rect P2Rect;
	
	void Start() {
		P1Rect = new Rect(0,0.5f,1,0.5f);
		P2Rect = new Rect(0,0,1,0.5f);
		if (verticalSplit) {
			P1Rect = new Rect(0,0,0.5f,1);
			P2Rect = new Rect(0.5f,0,0.5f,1);
		}
		
		SetupSplitscreen();
	}
	
	public void RemoveSplitscreen() {
		// P1's cameras and GUI take the whole screen again.
		this.enabled = false;
		// P2Rect keeps its half, but P2's cameras are switched off, so only P1's full-screen rect
		// shows.
		P2CameraHolder.gameObject.SetActive(false);
		P2GUI.gameObject.SetActive(false);
		P1Rect = new Rect(0,0,1,1);
		SetupSplitscreen();
	}
	
	private void SetupSplitscreen() {
		foreach (Camera c in P1CameraHolder.GetComponentsInChildren<Camera>()) {
			c.rect = P1Rect;		
		}
		foreach (Camera c in P2CameraHolder.GetComponentsInChildren<Camera>()) {
			c.rect = P2Rect;
		}
		P1GUI.rect = P1Rect;
		P2GUI.rect = P2Rect;
	}
}
