/*
 * Makes a GUITexture clickable: releasing the left mouse button over its screen rect broadcasts
 * OnClicked and then OnGUISubmit to this object and its children. GUIControl is required so that
 * OnGUISubmit always has a receiver.
 */
using UnityEngine;




[RequireComponent(typeof(GUIControl))]

public class GUITextureButton : MonoBehaviour {



	void Update() {

        if ( Input.GetMouseButtonUp(0) ) {

            if( guiTexture.GetScreenRect().Contains( Input.mousePosition ) ) {

                Debug.Log("Clicked " + this.name);

                gameObject.BroadcastMessage("OnClicked");

				gameObject.BroadcastMessage("OnGUISubmit");

            }

        }

	}

}
