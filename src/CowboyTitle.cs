/*
 * Runs the title screen. Players join by pressing a button. Once both have joined, or one has
 * after Action4 chose single player, a countdown runs and then loads the next level with the
 * player count set.
 */
using UnityEngine;
using InControl;

public class CowboyTitle : MonoBehaviour {
	public float countDown = 5.0f;
	public AudioClip activateSound;
	public Transform P1Graphics;
	public Transform P2Graphics;
	public Transform singleplayerInstructions;
	public GUIText countDownDisplay;
	public bool starting = false;

	float countDownRemaining;
	bool forceSingleplayer = false;

	void Awake() {
		P1Graphics.gameObject.SetActive(false);
		P2Graphics.gameObject.SetActive(false);
		// Removes any stored duel score whenever the title screen loads.
		PlayerPrefs.DeleteKey("duel_score");
	}

	void Start() {
		GameSettings.options.lockMouse = false;
	}

	void Update() {
		if (InputManager.ActiveDevice.Action4.WasPressed) {
			forceSingleplayer = true;
		}

		if (forceSingleplayer) {
			if (InputManager.ActiveDevice.AnyButton.WasPressed && !P1Graphics.gameObject.activeSelf) {
				P1Graphics.gameObject.SetActive(true);
				audio.PlayOneShot(activateSound);
			}
		} else if (InputManager.Devices.Count > 1) {
			InputDevice p1 = ControlInput.GetPlayerInput(1);
			InputDevice p2 = ControlInput.GetPlayerInput(2);
			if (p1.AnyButton.WasPressed && !P1Graphics.gameObject.activeSelf) {
				P1Graphics.gameObject.SetActive(true);
				audio.PlayOneShot(activateSound);
			}
			if (p2.AnyButton.WasPressed && !P2Graphics.gameObject.activeSelf) {
				P2Graphics.gameObject.SetActive(true);
				audio.PlayOneShot(activateSound);
			}
		}

		// Sets starting again every frame while the join condition holds; nothing in this method
		// hides a joined player again.
		if (P1Graphics.gameObject.activeSelf) {
			if (P2Graphics.gameObject.activeSelf || forceSingleplayer) {
				countDownRemaining = countDown;
				starting = true;
			}
		}
		
		if (starting) {
			singleplayerInstructions.gameObject.SetActive(false);
			countDownDisplay.gameObject.SetActive(true);
			// countDown itself is decremented and shown rounded up, e.g. 4.3 s remaining displays
			// 5.
			countDownDisplay.text = string.Format("GET READY\n{0}", Mathf.CeilToInt(countDown));

			countDown -= Time.deltaTime;
			if (countDown <= 0) {
				if (forceSingleplayer) {
					GameSettings.playerCount = 1;
				} else {
					GameSettings.playerCount = 2;
				}

				// Loads the scene that follows this one in build order.
				Application.LoadLevel(Application.loadedLevel + 1);
			}
		}
	}
}
