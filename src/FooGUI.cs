/*
 * Static helpers that convert between font sizes, screen pixels and world units for text sized
 * against an orthographic camera.
 */
using UnityEngine;




public class FooGUI : MonoBehaviour

{

	// Assuming bgHeight = 18, so ortho = 18/2 = 9

	public static float GetCharacterSize(float fontSize, float targetSizeInWorldUnits)

	{

		// A 1-unit target with font size 20 gives 0.5.
		return (targetSizeInWorldUnits * 10) / fontSize;

	}

	

	public static float GetOrthoSize() {

		float aspect = 18.0f;

		float orthosize = aspect;

		float screenW = Screen.width;

		float screenH = Screen.height;

		// This reduces to screen height / 36, so a 720-pixel-high screen gives 20.
		float unitSize = screenW / ((screenW/screenH) * 2 * orthosize) ;



		// http://answers.unity3d.com/questions/359322/screensize-relative-to-world-units.html

		return unitSize;

	}

	

	public static float GetFontPixelRatio(Camera cam, float characterSize)

	{

		// An ortho size of 9 on a 720-pixel-high view gives 0.025.
		float fontPixelRatio = cam.orthographicSize * 2 / cam.pixelHeight; // Font pixels per screen pixel.

		return fontPixelRatio;

	}

}
