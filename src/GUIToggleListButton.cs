/*
 * Cycles a GUITexture through a list of textures on each OnClicked and, when a recipient is set,
 * sends the message with the argument at the same index.
 */
using UnityEngine;



public class GUIToggleListButton : MonoBehaviour

{

	public Texture2D[] textures;

	public Transform recipient;

	public string message;

	public string[] arguments;

	

	public int currentTexture = 0;

	

	// Use this for initialization

	void Start()

	{

		guiTexture.texture = textures[currentTexture];

	}

	

	public void OnClicked()

	{

		currentTexture++;

		

		if (currentTexture >= textures.Length)

		{

			currentTexture = 0;

		}



		guiTexture.texture = textures[currentTexture];



		if (recipient != null) 

		{

			// arguments needs at least as many entries as textures, since both arrays share
			// currentTexture.
			recipient.gameObject.SendMessage(message, arguments[currentTexture]);

		}

	}

}
