using UnityEngine;
using System.Collections.Generic;
using InControl;

/// <summary>
/// Processes player input during vehicle simulation.
/// Try not to trip over the spaghetti.
/// </summary>
public class VehicleController : MonoBehaviour
{

	public Transform puppet;

	// if true, use mouse control
	public bool mouseControls = false;

	public Transform[] weaponGroups;

	public static float deadZone = 0.2f;

	// should controller sticks be scaled so that they can yield sqrt(2) out
	public static bool circularizeInput = true;

	// damage needed for one unit of camera shake
	private float damagePerSecondOfShake = 50.0f;

	// private references
	private GroundVehicle vehicle;
	private LockOn lockon;

	private Vector2 stick = Vector2.zero;
	private Vector3 oldMousePosition = Vector3.zero;
	private Vector3 virtualMousePosition = Vector3.zero;

	// how often to scan the scene for other fighters
	private float detectionUpdateRate = 0.2f;
	private int currentWeaponGroupIndex;

	// sounds the user should hear
	public AudioClip targetSound;
	public AudioClip weaponSelectSound;
	public AudioClip lockedOnSound;

	// prefabs for display icons
	public GameObject targetReticlePrefab;
	public GameObject detectedReticlePrefab;
	public GameObject incomingReticlePrefab;
	public GameObject friendlyReticlePrefab;
	public GUITexture lockonReticle;
	public HUDWeaponWheel weaponWheel;

	private GUIText targetRange;
	private GUIText targetName;
	private Transform targetReticle;

	private int activeWeaponGroup;
	private List<Destroyable> previousTargets;
	private Dictionary<GameObject, Transform> detectedReticles;
	private Dictionary<GameObject, Transform> incomingReticles;

	// Time of last update. FixedUpdate will work, but definitely put
	//  this computation on a slower clock. They don't move that fast.
	private float lastDetectionUpdate;
	private float lastSwitchWeaponsPressed;
	private float quickSwitchWindow = 0.15f; // 150ms to double tap for quick switch

	void Awake()
	{
		SetPuppet(puppet);

		// With no joysticks reported at start-up, mouse steering is forced on; Update can still
		// switch back when the left stick moves.
		if (Input.GetJoystickNames().Length <= 0)
		{
			mouseControls = true;
		}
	}

	
	public static float GetThrottle() {
		// Two or more InControl devices means the triggers are read as separate axes; otherwise
		// the combined trigger axis is returned as is.
		return GetThrottle(InputManager.Devices.Count > 1);
	}

	public static float GetThrottle(bool twoTriggers) {
		Vector2 triggers = ControlInput.GetRawStick(EStick.Triggers);
		if (twoTriggers) {

			// Right trigger wins when both are held, so pressing both still throttles up.
			if (triggers.y > 0.0f) {
				return triggers.y; // right trigger = throttle up
			} else if (triggers.x > 0.0f) {
				return -triggers.x; // left trigger = throttle down
			}
		}

		// Reached in two-trigger mode only when neither trigger is positive, giving the raw x
		// value, often zero.
		return triggers.x;
	}
	
	private Vector3 UpdateMouseDelta()
	{
		Vector3 delta = Input.mousePosition - oldMousePosition;
		oldMousePosition = Input.mousePosition;
		return delta;
	}
	
	void Update()
	{
		// A destroyed puppet reads as null here; SetPuppet(null) disables this component so Update
		// stops running.
		if (puppet == null) {
			// nothing to control
			SetPuppet(null);
			return;
		}

		// Releasing the left mouse button hands control to the mouse, and any left-stick movement
		// hands it back.
		if (Input.mousePresent && Input.GetMouseButtonUp(0)) {
			mouseControls = true;
		} else if( ControlInput.GetRawStick(EStick.Left) != Vector2.zero) {
			mouseControls = false;
		}

		if (mouseControls) {
			// normalized midpoint
			stick = FlightController.GetMouseStick();
		} else {
			stick = ControlInput.GetRawStick(EStick.Left);
		}
		
		// Inversion is applied after the source is chosen, so it affects mouse and stick alike.
		if (GameSettings.options.invertX) {
			stick.x *= -1;
		}
		
		if (GameSettings.options.invertY) {
			stick.y *= -1;
		}
		
		// emergency stop
		if (InputManager.ActiveDevice.Action4.IsPressed) {
			stick = Vector2.zero;
		}
		
		// Yaw comes from the bumpers and bypasses the inversion and emergency-stop zeroing applied
		// to the stick.
		vehicle.Yaw(ControlInput.GetRawStick(EStick.Bumpers).x);
		vehicle.Roll(stick.x);
		vehicle.Pitch(stick.y);
		
		// In mouse mode the combined trigger axis is used, so the two-trigger split only applies
		// to gamepad play.
		float throttle = GetThrottle(!this.mouseControls);
		// Zero throttle skips Thrust entirely rather than sending a zero command.
		if (throttle != 0.0f){
			vehicle.Thrust(throttle);
		}
		
		if (InputManager.ActiveDevice.Action2.WasPressed) {
			puppet.Find("aeromod").BroadcastMessage("Fire");
		}

		if (InputManager.ActiveDevice.GetControl(InputControlType.DPadUp).WasPressed) {
			Camera.main.transform.parent.BroadcastMessage("SwitchCameraMode", EFlightCameraMode.FlyBy);
		} else if (InputManager.ActiveDevice.RightStickButton.WasPressed) {
			Camera.main.transform.parent.BroadcastMessage("SwitchCameraMode", EFlightCameraMode.TrackTarget);
		}
	}

	// Destroyable is telling us we died
	void OnKill()
	{
		// The puppet is read before this object is destroyed, since the Director needs its
		// GameObject.
		Director.Instance.SendMessage("OnPlayerDeath", puppet.gameObject);
		
		enabled = false;
		Destroy(gameObject);
	}

	private void OnPuppetDamaged(DamageEvent d)
	{
		// Damage is scaled to shake units and clamped, so 25 damage gives 0.5 and 500 damage caps
		// at 2.0; tiny hits still give 0.1.
		float shakeVal = Mathf.Clamp(d.damage / damagePerSecondOfShake, 0.1f, 2.0f);
		Camera.main.GetComponent<Shake>().DoEffect(shakeVal);
	}

	public void SetPuppet(Transform newPuppet)
	{
		puppet = newPuppet;
		
		if (puppet == null)
		{
			enabled = false;
		}
		else
		{
			enabled = true;
			// Parenting to the puppet at zero local offset keeps this controller moving with the
			// vehicle.
			transform.parent = puppet;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			vehicle = puppet.GetComponent<GroundVehicle>();
			lockon = puppet.GetComponent<LockOn>();

			var dest = puppet.GetComponent<Destroyable>();
			// Each call subscribes again, so setting the same puppet twice shakes the camera twice
			// per hit.
			dest.OnDamagedEvent += OnPuppetDamaged;
			
			// Groups are found by child name; a missing child leaves a null entry in its slot.
			weaponGroups = new Transform[4]{puppet.Find("primary"),
											puppet.Find("secondary"),
											puppet.Find("weapongroup_3"),
											puppet.Find("weapongroup_4"),
											};
			
			activeWeaponGroup = 0;
		}
	}

	private void OnLockOnTarget(Transform enemy)
	{
		audio.PlayOneShot(lockedOnSound);
	}
}
