/*
 * Turns an OnGUISubmit message, sent by Chooser or GUITextureButton, into the configured message
 * on the recipient, falling back to the Director object when no recipient is set.
 */
using UnityEngine;




public class GUIControl : MonoBehaviour {

	public void OnGUISubmit() {

		SendGUIMessage();

	}

	

	private void SendGUIMessage() {

		if (recipient == null) {

			recipient = Director.Instance.transform;

		}



		// An empty argument sends the message with no parameter.
		if (string.IsNullOrEmpty(argument))

		{

			recipient.gameObject.SendMessage(message);

		}

		else

		{

			recipient.gameObject.SendMessage(message, argument);

		}

	}



	public Transform recipient;

	public string message;

	public string argument;

}
