using UnityEngine;

public class DebugInputCircle : MonoBehaviour {
	public float extents = .5f;
	public Vector2 inputVector;

	Transform dot;

	void Start () {
		dot = transform.GetChild(0);
	}
	
	// Update is called once per frame
	void Update () {
		// The dot sits at input times extents, so a full stick deflection puts it 0.5 units out.
		dot.localPosition = inputVector * extents;
	}
}
