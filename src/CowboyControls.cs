/*
 * Reads one player's gamepad and drives the puppet aircraft held by its FlightController. Holding
 * Action1 thrusts, and a quick tap fires the special mount. Action3 fires weapon group 0. Action2
 * charges a weapon group 1 shot that fires only if it is released inside a window after charging;
 * otherwise it fizzles. Health regenerates once stick input and damage have both been quiet for
 * healDelay seconds, and kills of Player-tagged victims are tallied on the puppet's kill-count
 * text.
 */
using UnityEngine;
using InControl;

public class CowboyControls : MonoBehaviour {
	public float throttleDownTurnThreshhold = .8f;
	public float throttleDownSpeed = .5f;
	public float secondaryChargeTime = 1;
	public float secondaryFireWindow = .5f;
	public float healDelay = 10.0f;
	public int healPerSecond = 10;

	public AudioClip secondaryChargeUp;
	public AudioClip secondaryChargeFizzle;
	public AudioClip secondaryChargeReadySound;
	public GameObject secondaryChargeEffectPrefab;
	public GameObject secondaryChargeReadyPrefab;
	
	Transform secondaryChargeEffect;
	bool secondaryChargeReady = false;
	float secondaryChargeAmount = 0;

	Transform puppet;
	Destroyable puppetDestroyable;
	FlightController controller;
	Fighter fighter;
	Airfoil airfoil;
	Transform specialMount;
	TextMesh killCountText;

	float lastThrustPressedTime = 0;
	float lastSecondaryPressedTime = 0;
	public int cowboyKills {
		get {
			return _cowboyKills;
		}
		set {
			_cowboyKills = value;
			if (killCountText != null) {
				string s = string.Empty;
				// Rebuilds the text from scratch on each set, e.g. 3 kills show "x x x ".
				for (int i = 0; i < _cowboyKills; i ++) {
					s += "x ";
				}
				killCountText.text = s;
			}
		}
	}
	int _cowboyKills = 0;
	float lastStickMotion = 0;

	void Awake() {
		controller = GetComponent<FlightController>();
		puppet = controller.puppet;
		fighter = puppet.GetComponent<Fighter>();
		airfoil = puppet.GetComponent<Airfoil>();
		puppetDestroyable = puppet.GetComponent<Destroyable>();
		// Being hit resets the same timer as stick motion, so damage also postpones healing.
		puppetDestroyable.OnDamagedEvent += OnPuppetDamaged;
		specialMount = puppet.transform.Find("special");
		killCountText = (puppet.transform.Find("graphics/killcount") as Transform).GetComponent<TextMesh>();

		cowboyKills = 0;
	}

	void Start() {
	}

	void Update() {
		Vector2 controlStick = controller.GetCurrentStick(controller.input);
		if (controlStick != Vector2.zero) {
			lastStickMotion = Time.time;
		}

		if (controller.input.Action1.WasPressed) {
			lastThrustPressedTime = Time.time;
		}
		if (controller.input.Action1.IsPressed) {
			airfoil.Thrust(1.0f);
		} else if (controller.input.Action1.WasReleased) {
			// A press and release within 0.2 s counts as a tap; the thrust applied while the
			// button was held still happens.
			if (Time.time - lastThrustPressedTime <= .2f) {
				specialMount.BroadcastMessage("Fire", SendMessageOptions.DontRequireReceiver);
			}
		} else if (Mathf.Abs(controlStick.y) > throttleDownTurnThreshhold) {
			airfoil.Thrust(-throttleDownSpeed);
		}

		float total = lastSecondaryPressedTime + secondaryChargeTime + secondaryFireWindow;
		// Primary fire is held back while the secondary is charging.
		if (controller.input.Action3.IsPressed && !controller.input.Action2.IsPressed) {
			(fighter.weaponInfos[0].weaponGroupRoot as Transform).BroadcastMessage("Fire");
		}

		// Each press spawns a fresh charge effect at the first child of weapon group 1, parented
		// to this object so it follows the aircraft.
		if (controller.input.Action2.WasPressed) {
			Debug.Log("charging mah laser");

			Vector3 pos = fighter.weaponInfos[1].weaponGroupRoot.GetChild(0).position;
			Quaternion rot = fighter.weaponInfos[1].weaponGroupRoot.GetChild(0).rotation;
			GameObject go = Instantiate(secondaryChargeEffectPrefab, pos, rot) as GameObject;
			
			secondaryChargeEffect = go.transform;
			secondaryChargeEffect.parent = transform;
			lastSecondaryPressedTime = Time.time;

			secondaryChargeEffect.audio.clip = secondaryChargeUp;
			secondaryChargeEffect.audio.Play();
			secondaryChargeReady = false;
		}
		// After a fizzle the effect is gone: nothing charges or fires until the next press.
		if (controller.input.Action2.IsPressed && secondaryChargeEffect != null) {
			float total2 = secondaryChargeTime + secondaryFireWindow;

			// With charge time 1 and window 0.5, total2 is 1.5. At 0.5 s v is 0.5, which gives
			// particle size 2.5, glow emission 50 and pitch 1.0. At 1 s the shot is ready, and
			// holding past 1.5 s fizzles.
			if (secondaryChargeAmount < total2) {
				secondaryChargeAmount += Time.deltaTime;
				if (!secondaryChargeReady) {
					float v = secondaryChargeAmount / secondaryChargeTime;
					float emission = 100.0f;
					float startSize = 5.0f;

					ParticleSystem psMain = secondaryChargeEffect.particleSystem;
					ParticleSystem psGlow = secondaryChargeEffect.GetChild(0).particleSystem;
					psMain.startSize = startSize * v;
					psGlow.emissionRate = emission * v;

					float pitch = 0.5f + v;
					secondaryChargeEffect.audio.pitch = pitch;
				}

				// Runs once per charge: the ready flag stops repeats and also ends the size and
				// pitch ramp above.
				if (secondaryChargeAmount >= secondaryChargeTime && !secondaryChargeReady) { 
					secondaryChargeReady = true;
					Vector3 pos = fighter.weaponInfos[1].weaponGroupRoot.GetChild(0).position;
					Quaternion rot = fighter.weaponInfos[1].weaponGroupRoot.GetChild(0).rotation;
					GameObject go = Instantiate(secondaryChargeReadyPrefab, pos, rot) as GameObject;
					go.transform.parent = transform;

					secondaryChargeEffect.audio.pitch = 1;
					
					secondaryChargeEffect.audio.Stop();
					secondaryChargeEffect.audio.PlayOneShot(secondaryChargeReadySound);
				}
			} else if (secondaryChargeAmount > 0.0f) {
				Debug.Log("FIZZLE! too late...");
				Destroy(secondaryChargeEffect.gameObject);
				audio.PlayOneShot(secondaryChargeFizzle);
				secondaryChargeAmount = 0.0f;
				secondaryChargeReady = false;
			}

		} else if (controller.input.Action2.WasReleased && secondaryChargeEffect != null) {
			// A release fires only if the ready point was reached and the window had not yet run
			// out, because running out destroys the effect.
			if (secondaryChargeReady) {
				Debug.Log("FIRING mah laser");
				// fire!
				fighter.weaponInfos[1].weaponGroupRoot.BroadcastMessage("Fire");

				Destroy(secondaryChargeEffect.gameObject);
			} else {
				Debug.Log("FIZZLE! firing too soon...");
				Destroy(secondaryChargeEffect.gameObject);
				audio.Stop();
				audio.PlayOneShot(secondaryChargeFizzle);
			}
			secondaryChargeAmount = 0.0f;
			secondaryChargeReady = false;
		}
	}

	void FixedUpdate() {
		// Heals only below full hit points, and only after healDelay seconds without stick input
		// or damage.
		if (Time.fixedTime - lastStickMotion >= healDelay && puppetDestroyable.currentHitPoints < puppetDestroyable.hitPoints) {
			DamageEvent heal = new DamageEvent();
			// Negative damage heals; CeilToInt gives at least 1 point per physics step, e.g. 10 ×
			// 0.02 = 0.2 rounds up to 1.
			heal.damage = -Mathf.CeilToInt(healPerSecond * Time.fixedDeltaTime);
			heal.owner = puppet.gameObject;
			heal.team = puppetDestroyable.team;
			puppetDestroyable.SendMessage("OnDamage", heal);
		}
	}

	void OnPuppetDamaged(DamageEvent d) {
		lastStickMotion = Time.fixedTime;
	}
	
	void OnKillAdded(GameObject victim) {
		// Only victims tagged Player add to the tally.
		if (victim.CompareTag("Player")) {
			cowboyKills ++;
		}
	}
}
