/*
 * Two-state button whose isToggled setter swaps the GUITexture between the on and off textures;
 * OnClicked flips the state.
 */
using UnityEngine;




public class GUIToggleButton : MonoBehaviour

{

	public Texture2D onTexture;

	public Texture2D offTexture;

	

	public bool toggled = false;



	public bool isToggled

	{

		get { return toggled; }

		set {

			toggled = value;

			

			if (toggled) {

				guiTexture.texture = onTexture;

			}

			else {

				guiTexture.texture = offTexture;

			}

		}

	}



	// Use this for initialization

	void Start()

	{

		// Runs the setter once so the texture matches the inspector value of toggled.
		isToggled = toggled;

	}

	

	public void OnClicked()

	{

		isToggled = !isToggled;

	}

}
