/*
 * Keeps a screen-space GUI element over its parent in the world. Each LateUpdate projects the
 * parent's position plus offset to viewport coordinates, writes them into this transform's
 * position, then places the recorded children relative to that point. Points behind the camera are
 * either pinned to the viewport edge or moved far off screen.
 */
using UnityEngine;




public class GUIWorldToScreen : MonoBehaviour

{

	public Camera cam;

	public bool clampToEdge;

	

	private Vector3 worldPosition;

	private Vector3 offset;

	

	private Vector3[] childOffsets;



	void Start()

	{

		worldPosition = this.transform.position;

		// The starting local position becomes the world-space offset added to the parent's
		// position.
		offset = this.transform.localPosition;

		

		if (cam == null) {

			cam = Camera.main;

		}



		if (transform.childCount > 0) {

			// Child offsets are captured once; children added later are not positioned.
			childOffsets = new Vector3[transform.childCount];

			for (int i = 0; i < transform.childCount; i++) {

				childOffsets[i] = transform.GetChild(i).localPosition;

			}

		}

	}

	

	public void AttachTo(Transform newParent, Vector3 newOffset) {

		transform.parent = newParent;

		offset = newOffset;

	}



	void LateUpdate() 

	{

		if ( transform.parent != null ) {

			Vector3 vector;

			Vector3 delta = transform.parent.position - cam.transform.position;

			vector = cam.WorldToViewportPoint(transform.parent.position + offset);

			

			if (clampToEdge) {

				// With clampToEdge the result always ends up inside 0..1. A negative dot (behind the
				// camera) forces x or y (whichever is larger) to 1.
				float dot = Vector3.Dot(cam.transform.forward, delta);



				if (dot < 0) {

					if (vector.x > vector.y) {

						vector.x = 1;

					}

					else {

						vector.y = 1;

					}

				}

				

				vector.x = Mathf.Clamp(vector.x, 0, 1);

				vector.y = Mathf.Clamp(vector.y, 0, 1);

			}

			else if (vector.z <= 0) { 

				// Without clamping, points behind the camera are moved far outside the 0..1
				// viewport.
				vector.x = 9999.9f; vector.y = 9999.9f; 

			}



			

			// Viewport x and y go straight into position, the space GUIText and GUITexture use; z
			// is the depth in front of the camera.
			transform.position = vector;

			

			if (childOffsets != null) {

				// update no-0 clldren if they exist

				for (int i = 0; i < childOffsets.Length; i++) {

					transform.GetChild(i).position = vector + childOffsets[i];

				}

			}

		}

	}

}
