/*
 * Locks the system cursor and moves a virtual cursor in normalized screen coordinates from the
 * mouse axes. The position is static, so every instance shares it and Position reads it from
 * anywhere. While the component is enabled, focus changes lock or release the system cursor.
 */
using UnityEngine;

public class LockedMouse : MonoBehaviour {
	public GUITexture cursor;

	public string xAxisName = "mouse x";
	public string yAxisName = "mouse y";
	public float sensitivity = 1f;

	private static Vector2 currentPosition;
	private static Vector2 lastPosition;
	public static Vector2 Position { get {
		return currentPosition;
	}}

	void Start () {
		Screen.lockCursor = true;
		currentPosition = new Vector2(0.5f, 0.5f);
	}

	void OnApplicationFocus(bool focus) {
		if (!enabled) { return; }
		Screen.lockCursor = focus;
	}

	void Update () {
		UpdatePosition();
	}

	void UpdatePosition() {
		Vector2 delta = new Vector2(Input.GetAxis(xAxisName), Input.GetAxis(yAxisName));
		lastPosition = currentPosition;
		// Mouse axes are this frame's motion already, so they are not scaled by frame time.
		currentPosition += delta * sensitivity;
		currentPosition.x = Mathf.Clamp(currentPosition.x, 0f, 1f);
		currentPosition.y = Mathf.Clamp(currentPosition.y, 0f, 1f);

		// GUITexture positions are in viewport space, so the clamped 0 to 1 value maps straight
		// onto the screen.
		cursor.transform.position = new Vector3(currentPosition.x, currentPosition.y, 0f);
	}

	public void OnEnable() {
		enabled = true;
		cursor.gameObject.SetActive(true);
	}
	
	public void OnDisable() {
		enabled = false;
		cursor.gameObject.SetActive(false);
	}
}
