/*
 * Runs the title screen. Awake shows the version and gamepad details, loads the saved settings
 * into four toggle buttons, starts or stops the music, and resets two PlayerPrefs keys. Update
 * opens the menu on the confirm button and, on back or Escape, closes it or quits when it is
 * already closed. doBeginGame sets the game mode, slides the menu away behind a white fade, and
 * loads the tutorial or the world scene. OnSetOption writes the toggles back to the options and
 * saves them.
 */
using UnityEngine;
using System.Collections;

public class TitleMenu : MonoBehaviour
{
	public Transform titleLogo;
	public Transform instructions;
	public Transform whiteOut;
	public Transform menuRoot;
	public GUIToggleButton invertXButton;
	public GUIToggleButton invertYButton;
	public GUIToggleButton musicButton;
	public GUIToggleButton lockButton;
	public GUIText versionText;
	public GUIText gamepadInfoText;

	void Awake ()
	{
		versionText.text = GameSettings.versionName;
		// The device name and profile are shown only when more than one input device is listed.
		if (InControl.InputManager.Devices.Count > 1)
		{
			gamepadInfoText.text = string.Format("Gamepad: '{0}'\nProfile: {1}",
			                                     InControl.InputManager.ActiveDevice.Name,
			                                     InControl.InputManager.ActiveDevice.Meta);
		}
		else
		{
			gamepadInfoText.text = "No gamepad detected";
		}
		
		// Settings are loaded before the buttons read them, so the toggles match the saved file.
		GameSettings.LoadSettingsFromFile();
		invertXButton.isToggled = GameSettings.options.invertX;
		invertYButton.isToggled = GameSettings.options.invertY;
		musicButton.isToggled = GameSettings.options.music;
		lockButton.isToggled = GameSettings.options.lockMouse;
		if (GameSettings.options.music)
		{
			audio.Play();
		}
		else
		{
			audio.Stop();
		}

		Stats.Init(gameObject);
		Stats.Event("game_test", "title", "start");

		// Clears the quick-restart flag and the last fighter choice on every visit to the title.
		PlayerPrefs.SetInt("doQuickRestart", 0);
		PlayerPrefs.SetInt("lastFighterChoice", 0);

		StartCoroutine(doTitleAnimation());
	}

	IEnumerator doTitleAnimation()
	{
		yield return new WaitForSeconds(1);
	}

	void Update ()
	{
		if (InControl.InputManager.ActiveDevice.Action1.WasPressed)
		{
			// Confirm opens the menu only while it is hidden; pressing it with the menu open does
			// nothing.
			if (!menuRoot.gameObject.activeSelf)
			{
				EnableMenu(true);
			}
		}
		else if (InControl.InputManager.ActiveDevice.GetControl(InControl.InputControlType.Command).WasPressed
		         || Input.GetKeyDown(KeyCode.Escape))
		{
			// Back or Escape quits from the bare title but only closes the menu when it is open.
			if (!menuRoot.gameObject.activeSelf)
			{
				Application.Quit();
			}
			else
			{
				EnableMenu(false);
			}
		}
	}

	IEnumerator doBeginGame(string gameModeString)
	{
		try
		{
			// Enum.Parse throws on an unknown name, so a string such as Foo lands in the catch,
			// which logs the error and keeps the current mode.
			GameMode newGameMode = (GameMode)System.Enum.Parse(typeof(GameMode), gameModeString);
			GameSettings.gameMode = newGameMode;
			Debug.Log("Game mode set to: " + GameSettings.gameMode);
		}
		catch
		{
			Debug.LogError("Can't set gamemode to '" + gameModeString + "', using existing mode: " + GameSettings.gameMode);
		}

		if (menuRoot.gameObject.activeSelf)
		{
			Vector3 toPos = menuRoot.position;
			toPos.x += 3;
			// The menu slides 3 units right over one second while the white-out fades to opaque
			// over the same second, and the coroutine waits for both.
			iTween.MoveTo(menuRoot.gameObject, toPos, 1);
		}
		whiteOut.gameObject.SetActive(true);
		iTween.FadeTo(whiteOut.gameObject, 1f, 1f);
		yield return new WaitForSeconds(1);

		Debug.Log("Tutorial Status: "+PlayerPrefs.GetInt("TutorialComplete"));
		// GetInt returns 0 when the key was never saved, so a first run goes to the tutorial.
		if (PlayerPrefs.GetInt("TutorialComplete") == 0)
		{
			Application.LoadLevel("tutorial");
		}
		else
		{
			Application.LoadLevel("world");
		}
	}
	
	void EnableMenu(bool enable)
	{
		// The logo and instructions are always in the opposite state to the menu.
		titleLogo.gameObject.SetActive(!enable);
		instructions.gameObject.SetActive(!enable);
		menuRoot.gameObject.SetActive(enable);
		if (enable)
		{
			Vector3 fromPos = menuRoot.position;
			fromPos.x -= 3;
			// MoveFrom starts the menu 3 units left of where it is and slides it back into place
			// over one second.
			iTween.MoveFrom(menuRoot.gameObject, fromPos, 1);
		}
	}

	void OnQuit()
	{
		Application.Quit();
	}
	/// <summary>
	/// The option name is not read; all four toggles are copied and saved on each call.
	/// </summary>
	void OnSetOption(string optionName)
	{
		GameSettings.options.invertX = invertXButton.isToggled;
		GameSettings.options.invertY = invertYButton.isToggled;
		GameSettings.options.music = musicButton.isToggled;
		GameSettings.options.lockMouse = lockButton.isToggled;

		if (musicButton.isToggled)
		{
			// Play on a source that already plays would start the track over.
			if (!audio.isPlaying)
			{
				audio.Play();
			}
		}
		else
		{
			audio.Stop();
			Stats.Event("game_test", "title", "musicStopped");
		}

		GameSettings.options.Save();
	}
}
