/*
 * Sets this object's uniform scale once at Start from the screen height: height / targetPixels
 * times 0.5 times 0.0005, so 1024 pixels with targetPixels 32 gives 0.008.
 */
using UnityEngine;




public class PixelPerfectText : MonoBehaviour {

	public int targetPixels = 32;



	void Start() {

		float textTrash = 0.5f; // True for every single piece of text.

		float massiveTrash = 0.0005f;

		float heightInPixels = Screen.height;

		float desiredScaleFactor = heightInPixels / targetPixels;



		transform.localScale = (Vector3.one * desiredScaleFactor) * textTrash * massiveTrash;

	}

}
