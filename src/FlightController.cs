/*
 * Flies one player's aircraft from controller, keyboard or mouse input and keeps its targeting HUD
 * up to date. Awake calls SetPuppet, which caches the puppet's Airfoil, Fighter and LockOn; a null
 * puppet disables the component. Each Update reads the device through the input property, which
 * can also switch mouse steering on or off, and turns stick, bumper and throttle values into
 * Airfoil calls. It then handles camera and target-cycle buttons, and every detectionUpdateRate
 * seconds it syncs reticles for detected air targets and incoming missiles. OnCycleTargets,
 * UpdateTargetAspect and SwitchToWeapon share the target reticle, its invalid marker and
 * previousTargets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using InControl;

public class FlightController : MonoBehaviour
{
    /// <summary>
    /// The aircraft being flown. SetPuppet makes this object its child, and Update disables the
    /// component once the puppet is gone.
    /// </summary>
    public Transform puppet;
    public int playerNumber = 1;
    /// <summary>
    /// When true, TryOverrideMouseControls never switches to the mouse. The input getter rewrites
    /// this flag each time it is read.
    /// </summary>
    public bool disableMouseControls = false;
    public bool mouseControls = false;

    public Transform[] weaponGroups;
    public AudioClip targetSound;
    public AudioClip weaponSelectSound;
    public GameObject targetReticlePrefab;
    public GameObject detectedReticlePrefab;
    public GameObject incomingReticlePrefab;
    public GameObject friendlyReticlePrefab;
    public HUDWeaponWheel weaponWheel;
    public Camera cam;
    public int reticleLayer = 0;

    Airfoil airfoil;
    Fighter fighter;
    LockOn lockon;
    Vector2 stick = Vector2.zero;
    static public float deadZone = 0.2f;
    int currentWeaponGroupIndex = 0;

    /// <summary>
    /// When true, GetStick caps stick length at 1 and keeps its direction, and GetMouseStick scales
    /// the mouse direction by its dead-zone ramp.
    /// </summary>
    static public bool circularizeInput = true;
    /// <summary>
    /// Seconds between reticle refreshes in Update.
    /// </summary>
    float detectionUpdateRate = 0.2f;
    float quickSwitchWindow = 0.15f;
    /// <summary>
    /// Damage per second of camera shake. For example, 25 damage shakes for 0.5 s, and the result
    /// is clamped to 0.1–2 s.
    /// </summary>
    float damagePerSecondOfShake = 50.0f;
    GUIText targetRange;
    GUIText targetName;
    Transform targetReticle;
    Transform invalidReticle;
    /// <summary>
    /// Index into fighter.weaponInfos. SetPuppet resets it to 0.
    /// </summary>
    int activeWeaponGroup = 0;
    /// <summary>
    /// Targets picked since the last wrap. GetLookTarget skips them, so cycling visits each
    /// detected target before any repeats.
    /// </summary>
    List<Destroyable> previousTargets;
    /// <summary>
    /// Maps each tracked object to its spawned reticle. RefreshDetectedReticles keeps it in step
    /// with the latest detection list.
    /// </summary>
    Dictionary<GameObject, Transform> detectedReticles;
    Dictionary<GameObject, Transform> incomingReticles;
    LockedMouse lockedMouse;
    Transform specialMount;
    float lastDetectionUpdate = 0;
    float lastSwitchWeaponsPressed = 0;

    public bool canTarget = true;

    /// <summary>
    /// Reading this property has a side effect: it sets disableMouseControls from the device name;
    /// a gamepad turns mouse steering off, and a switch back to the keyboard turns it on. Otherwise
    /// the choice TryOverrideMouseControls made stands.
    /// </summary>
    public InputDevice input
    {
        get
        {
            InputDevice inputDevice = ControlInput.GetPlayerInput(playerNumber);

            if (inputDevice.Name == "Keyboard")
            {
                // Returning to the keyboard after a gamepad finds disableMouseControls set by the
                // other branch, so mouse steering comes back on. For example, disable=true,
                // mouse=false becomes mouse=true, disable=false.
                mouseControls |= disableMouseControls;
                disableMouseControls = false;
            }
            else
            {
                disableMouseControls = true;
                mouseControls = false;
            }

            return inputDevice;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Caches the inspector-assigned puppet's components before anything else reads them, or
        // disables this component if none is set.
        SetPuppet(puppet);
        previousTargets = new List<Destroyable>();
        detectedReticles = new Dictionary<GameObject, Transform>();
        incomingReticles = new Dictionary<GameObject, Transform>();
        lockedMouse = FindObjectOfType<LockedMouse>();
        // The value is cast straight to float. Reading it needs a LockedMouse in the scene and a
        // Mouse section whose LockedMouseSensitivity entry holds a float.
        Dictionary<string, Hashtable> ini = IniFile.LoadFile("controls.ini");
        if (ini != null)
        {
            lockedMouse.sensitivity = (float)ini["Mouse"]["LockedMouseSensitivity"];
            Debug.Log("mouse sensitivity set from controls.ini: " + lockedMouse.sensitivity);
        }


		// Mouse steering starts on only if the active device is the keyboard and mouse control was
		// not disabled in the inspector.
		mouseControls = !disableMouseControls && InputManager.ActiveDevice.Name == "Keyboard";
    }

    void Start()
    {
		// The cursor is locked only if all three hold: mouse steering is on, a LockedMouse was
		// found, and the lock option is set.
		if (mouseControls && lockedMouse != null && GameSettings.options.lockMouse)
		{
			lockedMouse.OnEnable();
		}
    }
    

    /// <summary>
    /// Destroys the detected, incoming and target reticles this controller spawned.
    /// </summary>
    void OnDestroy()
    {
        // Concat lets one loop clear both reticle maps. Null entries are reticles that were
        // already destroyed.
        foreach (KeyValuePair<GameObject, Transform> reticle in detectedReticles.Concat(incomingReticles))
        {
            if (reticle.Value != null)
            {
                Destroy(reticle.Value.gameObject); // destroy reticles
            }

        }
        if (targetReticle != null)
        {
            Destroy(targetReticle.gameObject);
        }
        // Commits whatever slot the weapon wheel shows and hides it. It returns early if there is
        // no fighter or wheel.
        OnSwitchWeaponEnd();
    }

    public static bool IsUsingJoystickOnMac
    {
        get
        {
            // True when any joystick is connected while running as a macOS player. It selects the
            // Mac axis names in GetStick and GetStickDown.
            return Input.GetJoystickNames().Length > 0 && (Application.platform == RuntimePlatform.OSXDashboardPlayer || Application.platform == RuntimePlatform.OSXPlayer);
        }
    }

    public static bool GetButtonDown(string buttonName)
    {
        return Input.GetButtonDown(buttonName);
    }

    static public bool GetStickDown(int stickIndex)
    {
        // Stick 0 reads the same axes on both platforms. On Mac, stick 1 is Throttle/Horizontal2
        // and stick 2 is the Mac right trigger. Elsewhere, stick 1 is Horizontal2/Vertical2 and
        // stick 2 is Throttle. Any other index returns false.
        if (IsUsingJoystickOnMac)
        {
            switch (stickIndex)
            {
                case 0:
                {
                    return Input.GetButtonDown("Horizontal") || Input.GetButtonDown("Vertical");
                }

                case 1:
                {
                    return Input.GetButtonDown("Throttle") || Input.GetButtonDown("Horizontal2");
                }

                case 2:
                {
                    return Input.GetButtonDown("RightTriggerMac");
                }

                default:
                {
                    return false;
                }
            }
        }
        else
        {
            switch (stickIndex)
            {
                case 0:
                {
                    return Input.GetButtonDown("Horizontal") || Input.GetButtonDown("Vertical");
                }

                case 1:
                {
                    return Input.GetButtonDown("Horizontal2") || Input.GetButtonDown("Vertical2");
                }

                case 2:
                {
                    return Input.GetButtonDown("Throttle");
                }

                default:
                {
                    return false;
                }
            }
        }
    }

    static public Vector2 GetStick(int stickIndex)
    {
        // Common left stick on primary controller
        Vector2 stick = Vector2.zero;

        if (IsUsingJoystickOnMac)
        {
            // Horizontal x joystick axis
            // Vertical y joystick axis
            // Throttle 3+4th axis
            // Horizontal2 z rotation (twist) of joystick
            // RightTriggerMac (no Windows) for fire based on mac only constant
            // Vertical2 
            switch (stickIndex)
            {
                case 0:
                {
                    stick.x = Input.GetAxis("Horizontal");
                    stick.y = Input.GetAxis("Vertical");
                    break;
                }

                case 1:
                 {
                     // On Mac, both axes of stick 1 are negated.
                     stick.x = -Input.GetAxis("Throttle");
                     stick.y = -Input.GetAxis("Horizontal2");
                     break;
                 }

                case 2:
                {
                    // right trigger
                    float rightTriggerMac = Input.GetAxis("RightTriggerMac");
                    // right trigger as second axis for xbox controller
                    float verticalR = Input.GetAxis("Vertical2");

                    float rightTrigger = verticalR;
                    // The Mac trigger axis is used only while Vertical2 is not positive. For
                    // example, RightTriggerMac 0.7 with Vertical2 0 gives 0.7, but Vertical2 0.4
                    // gives 0.4 whatever the Mac axis reads.
                    if (rightTriggerMac > 0 && verticalR <= 0)
                    {
                        rightTrigger = rightTriggerMac;
                    }
                    stick = new Vector2(rightTrigger, 0);
                    break;
                }
            }
        }
        else
        {
            switch (stickIndex)
            {
                case 0:
                {
                    stick.x = Input.GetAxis("Horizontal");
                    stick.y = Input.GetAxis("Vertical");
                    break;
                }

                case 1:
                {
                    stick.x = Input.GetAxis("Horizontal2");
                    stick.y = Input.GetAxis("Vertical2");   
                    break;
                }

                case 2:
                {
                    stick.x = Input.GetAxis("Throttle");
                    break;
                }
            }
        }
        // Diagonals are capped to unit length: (1,1), length 1.414, becomes (0.707,0.707), while
        // (0.3,0.4) stays as it is.
        if (circularizeInput)
        {
            float inputMagnitude = Mathf.Clamp(stick.magnitude, 0, 1.0f);
            return stick.normalized * inputMagnitude;
        }
        return stick;
    }


    static public float GetThrottle()
    {
        // Two-trigger mode is used only for devices named neither "Keyboard" nor "Custom Profile:
        // …".
        bool isKeyboardControls = InputManager.ActiveDevice.Name == "Keyboard";
        bool isAlternateProfile = InputManager.ActiveDevice.Name.StartsWith("Custom Profile: ");
        return GetThrottle(!isKeyboardControls && !isAlternateProfile); // Average remaining throttle keys if keyboard
    }

    static public float GetThrottle(bool twoTriggers)
    {
        Vector2 triggers = ControlInput.GetRawStick(EStick.Triggers);

        // In two-trigger mode the right trigger (y) wins outright, and the left trigger (x) alone
        // gives a negative value. For example, L 0.5, R 0 returns -0.5, and L 0.5, R 0.3 returns
        // 0.3. Otherwise x is returned as read.
        if (twoTriggers)
        {
            // Better? Both triggers pulled / one trigger = decel
            if (triggers.y > 0f)
            {
                return triggers.y;
            }
            if (triggers.x > 0f)
            {
                return -triggers.x;
            }
        }
        return triggers.x;
    }

    static public Vector2 GetMouseStickRaw()
    {
        Vector2 mousePos = new Vector2();
        // Screen position as a 0–1 fraction. With the lock option on, LockedMouse.Position
        // replaces it and goes through the same mapping below.
        mousePos.x = Input.mousePosition.x / Screen.width;
        mousePos.y = Input.mousePosition.y / Screen.height;
        if (GameSettings.options.lockMouse)
        {
            mousePos = LockedMouse.Position;
        }
        // Maps 0–1 to -1–1 around the screen centre. For example, x at 0.75 of the width gives
        // 0.5. Values outside the window are clamped.
        float mouseX = (mousePos.x - 0.5f) * 2.0f;
        float mouseY = (mousePos.y - 0.5f) * 2.0f;
        Vector2 mouseLocal = new Vector2(Mathf.Clamp(mouseX, -1f, 1f), Mathf.Clamp(mouseY, -1f, 1f));

        return mouseLocal;
    }

    public Vector2 GetCurrentStick(InputDevice device)
    {
        Vector2 stick = new Vector2();
        // Inversion below applies to mouse and stick alike.
        if (mouseControls)
        {
            stick = GetMouseStick();
        }
        else
        {
            stick = ControlInput.GetRawStick(device, EStick.Left);
        }

        if (GameSettings.options.invertX)
        {
            stick.x *= -1;
        }
        if (GameSettings.options.invertY)
        {
            stick.y *= -1;
        }

        // Holding Action4 zeroes steering after inversion, so roll and pitch both receive 0.
        if (device.Action4.IsPressed)
        {
            stick = Vector2.zero;
        }

        return stick;
    }

    static public Vector2 GetMouseStick()
    {
        // Length ramps from 0 at radius 0.2 to 1 at radius 1. For example, raw (0.6,0) gives
        // (0.6-0.2)/0.8 = 0.5. Holding the right mouse button returns zero.
        float deadZoneFactor = 0.2f;
        float forwardZoom = 1.0f - deadZoneFactor;

        Vector2 mouseLocal = GetMouseStickRaw();

        float mouseFwdCircle = Mathf.Clamp((mouseLocal.magnitude - deadZoneFactor) / forwardZoom, 0.0f, 1.0f);
        if (mouseFwdCircle <= 0 || Input.GetMouseButton(1))
        {
            return Vector2.zero;
        }

        if (circularizeInput)
        {
            // Circular mode keeps only the direction, so (0.6,0) becomes (0.5,0). Otherwise the
            // raw vector is scaled by the ramp, giving (0.3,0).
            mouseLocal = mouseLocal.normalized * mouseFwdCircle;
        }
        else
        {
            mouseLocal = mouseLocal * mouseFwdCircle;
        }

        return mouseLocal;
    }

    static public Vector2 GetNormalizedStick(Vector2 stick)
    {
        float inputMagnitude = stick.magnitude;
        return stick.normalized * inputMagnitude;
    }

    /// <summary>
    /// Runs only in single-player and when mouse control is not disabled. The check sees the flag
    /// as the input getter last left it.
    /// </summary>
    void TryOverrideMouseControls()
    {
        if (disableMouseControls)
        {
            return;
        }

        if (GameSettings.playerCount != 1)
        {
            return;
        }

        // Check for mouse input, if used first then immediately switch to mouse controls
        if (Input.mousePresent && Input.GetMouseButtonUp(0))
        {
            // Releasing the left mouse button switches to mouse steering, and any nonzero left
            // stick switches back and unlocks the cursor.
            mouseControls = true;
			if (GameSettings.options.lockMouse)
			{
				lockedMouse.OnEnable();
			}
        }
        else if (ControlInput.GetRawStick(input, EStick.Left) != Vector2.zero) // Joystick input
        {
            mouseControls = false;
            lockedMouse.OnDisable();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A destroyed puppet compares equal to null in Unity, so SetPuppet(null) disables this
        // component until a new puppet is set.
        if (puppet == null)
        {
            SetPuppet(null);
            return;
        }

        // Runs before the stick is read, so a click or stick move switches control mode in the
        // same frame.
        TryOverrideMouseControls();

        stick = GetCurrentStick(input);
        // Bumpers drive yaw: right gives +1 and left gives -1, with right winning if both are
        // held.
        airfoil.Yaw(ControlInput.GetRawStick(input, EStick.Bumpers).x);
        airfoil.Roll(stick.x);
        airfoil.Pitch(stick.y);

        float throttle = GetThrottle();
        // Mouse steering always reads throttle in single-axis mode, whatever the device.
        if (mouseControls)
        {
            throttle = GetThrottle(false);
        }
        // Thrust is called only when throttle is nonzero.
        if (throttle != 0)
        {
            airfoil.Thrust(throttle);
        }

        // Cycle Targets
        if (input.GetControl(InputControlType.Start).WasPressed)
        {
            // Because this is an else-if chain, only one of Start, P and Action1 acts in a given
            // frame.
            Camera.main.transform.parent.BroadcastMessage("SwitchCameraMode", EFlightCameraMode.FlyBy);
        }
        else if (Input.GetKeyDown(KeyCode.P))
        {
            Camera.main.transform.parent.BroadcastMessage("SwitchCameraMode", EFlightCameraMode.Cockpit);
        }
        else if (input.Action1.WasPressed)
        {
            OnCycleTargets();
        }

        // Update target range
        if (fighter != null && canTarget)
        {
            // The range label shows the distance truncated to an integer, so 1234.9 shows 1234.
            // With no target, a cycle is tried every frame so the nearest valid target gets picked
            // up.
            if (fighter.guidedTarget != null)
            {
                Vector3 toTarget = fighter.guidedTarget.position - airfoil.transform.position;
                float range = toTarget.magnitude;
                targetRange.text = ((int)range).ToString();
            }
            else
            {
                OnCycleTargets();
            }
        }

        if (fighter != null && Time.time - lastDetectionUpdate > detectionUpdateRate)
        {
            List<Destroyable> detected = fighter.GetDetected(GuidanceAspect.All, fighter.radarRange);
            // Keeps only live air targets. Ground objects never get a detected reticle.
            List<GameObject> detectedGameObject = detected.Where(target => target != null && Airfoil.IsAirTarget(target.gameObject)).Select((target) => target.gameObject).ToList();

            RefreshDetectedReticles(detectedReticlePrefab, detectedGameObject, detectedReticles);

            // Incoming missiles get their own map and prefab, so they are pruned separately from
            // detected targets.
            List<GameObject> incomingGameObject = fighter.incomingMissiles;
            RefreshDetectedReticles(incomingReticlePrefab, incomingGameObject, incomingReticles);

            lastDetectionUpdate = Time.time;
        }

    }

    // Cycle to the next target 
    void OnCycleTargets()
    {
        if (!canTarget)
        {
            return;
        }

        // Lock-on is reset and OnLockOnTargetEnded is sent before the weapon check, so cycling
        // always drops the current lock, even when no new target can be chosen.
        lockon.Reset();
        gameObject.SendMessage("OnLockOnTargetEnded", transform);

        if (fighter.currentWeaponInfo == null)
        {
            return;
        }

        bool airToGround = fighter.currentWeaponInfo.guidanceAspect == GuidanceAspect.Ground;
        bool airToAir = fighter.currentWeaponInfo.guidanceAspect == GuidanceAspect.Air;

        // Add from previously targetted
        List<Destroyable> detected = fighter.GetDetected(GuidanceAspect.All, fighter.radarRange);
        // Once the previous-target list covers every detected target, it is cleared so cycling
        // wraps round instead of running out.
        if (detected != null && previousTargets != null && previousTargets.Count >= detected.Count)
        {
            previousTargets.Clear();
        }
        
        Transform next = fighter.GetLookTarget(Camera.main.transform.forward, detected, previousTargets); //find the next target that is not in the previous list
        if (next != null)
        {
            // Records the pick so the next cycle skips it until the list wraps.
            previousTargets.Add(next.GetComponent<Destroyable>());

            fighter.guidedTarget = next;

            // Only one target reticle exists at a time.
            if (targetReticle != null)
            {
                Destroy(targetReticle.gameObject);
            }
            GameObject targetReticleObject = SpawnReticle(targetReticlePrefab, fighter.guidedTarget);
            targetReticle = targetReticleObject.transform;
            // The prefab must have children named reticle_invalid, label_target and label_name,
            // and the target must carry a Description.
            invalidReticle = targetReticleObject.transform.Find("reticle_invalid");
            targetRange =  targetReticle.Find("label_target").guiText;
            targetName = targetReticle.Find("label_name").guiText;
            targetName.text = fighter.guidedTarget.GetComponent<Description>().shortName;

           
            UpdateTargetAspect(fighter.currentWeaponInfo.guidanceAspect);

            audio.PlayOneShot(targetSound);
            // DontRequireReceiver lets targets without an OnTargetted handler ignore the message.
            next.SendMessage("OnTargetted", fighter, SendMessageOptions.DontRequireReceiver);
        }
    }

    void UpdateTargetAspect(GuidanceAspect newAspect)
    {
        bool airToGround = newAspect == GuidanceAspect.Ground;
        bool airToAir = newAspect == GuidanceAspect.Air;
        bool targetIsAir = Airfoil.IsAirTarget(fighter.guidedTarget.gameObject);

        // A Ground weapon on an air target, or an Air weapon on a non-air target, is marked
        // invalid. Any other aspect, such as All, is always valid.
        if ((airToGround && targetIsAir) || (airToAir && !targetIsAir))
        {
            invalidReticle.gameObject.SetActive(true);
        }
        else
        {
            invalidReticle.gameObject.SetActive(false);
        }
    }

    void OnKill()
    {
        // The Director is told about the death with the puppet before this controller destroys
        // itself.
        Director.Instance.SendMessage("OnPlayerDeath", puppet.gameObject);
        enabled = false;
        Destroy(gameObject);
    }

    void OnSwitchWeapon()
    {
        if (fighter == null)
        {
            return;
        }
        weaponWheel.gameObject.SetActive(true);
    }

    void OnSwitchWeaponEnd()
    {
        if (fighter == null || weaponWheel == null)
        {
            return;
        }
        // A wheel slot of 0 becomes -1, which SwitchToWeapon treats as "next valid group".
        SwitchToWeapon(weaponWheel.activeSlot - 1); //use -1, "active slot" expects sprite index instead which starts at 1
        weaponWheel.gameObject.SetActive(false);
    }

    bool IsWeaponGroupValid(int groupId)
    {
        if (fighter == null)
        {
            return false;
        }
        // Out-of-range indices and empty slots in weaponInfos are both invalid.
        if (groupId >= fighter.weaponInfos.Length || groupId < 0 || fighter.weaponInfos[groupId] == null)
        {
            return false;
        }
        return true;
    }

    void SwitchToWeapon(int groupId)
    {
        // Does nothing when the fighter has no weapons or the group is already active.
        if (fighter.weaponInfos.Length > 0 && groupId != activeWeaponGroup)
        {
            if (groupId == -1)
            {
                // Searches forward from the active group and wraps to 0. For example, with 4
                // groups and active 3, it tries 4, then 5, which wraps to 0.
                groupId = activeWeaponGroup + 1;
                while (!IsWeaponGroupValid(groupId))
                {
                    groupId ++;
                    if (groupId >= fighter.weaponInfos.Length)
                    {
                        groupId = 0;
                    }
                }
            }

            activeWeaponGroup = groupId;
            // An explicit id that is invalid falls back to group 0.
            if (!IsWeaponGroupValid(activeWeaponGroup))
            {
                activeWeaponGroup = 0;
            }
            
            GuidanceAspect oldAspect = fighter.currentWeaponInfo.guidanceAspect;

            fighter.currentWeaponInfo = fighter.weaponInfos[activeWeaponGroup];
            fighter.SendMessage("OnSwitchedWeapon", fighter.currentWeaponInfo);

            GuidanceAspect newAspect = fighter.currentWeaponInfo.guidanceAspect;

            // Reticle validity is rechecked only if a target is held, because UpdateTargetAspect
            // reads guidedTarget.
            if (fighter.guidedTarget != null)
            {
                UpdateTargetAspect(newAspect);
            }

            audio.PlayOneShot(weaponSelectSound);
        }
    }

    void OnLostTarget()
    {
        // Detaches and hides the reticle. The next successful cycle destroys it and spawns a new
        // one.
        targetReticle.parent = null;
        targetReticle.gameObject.SetActive(false);
    }

    void OnPuppetDamaged(DamageEvent d)
    {
        float shakeDuration = Mathf.Clamp((float)d.damage / damagePerSecondOfShake, 0.1f, 2.0f);
        Camera.main.GetComponent<Shake>().DoEffect(shakeDuration);
    }

    /// <summary>
    /// The puppet needs Airfoil, Fighter, LockOn and Destroyable components, and this object needs
    /// a Telemetry. Each call adds another damage subscription.
    /// </summary>
    public void SetPuppet(Transform newPuppet)
    {
        puppet = newPuppet;

        if (puppet == null)
        {
            enabled = false;
            return;
        }
        enabled = true;

        // Makes this object a child of the puppet at zero offset, so it moves and turns with the
        // aircraft.
        transform.parent = puppet;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        airfoil = puppet.GetComponent<Airfoil>();
        fighter = puppet.GetComponent<Fighter>();
        lockon = fighter.GetComponent<LockOn>();

        Destroyable d = puppet.GetComponent<Destroyable>();
        d.OnDamagedEvent += new Destroyable.OnDamaged(OnPuppetDamaged);

        // Inspector-assigned weapon groups are replaced by the puppet's named children. Missing
        // children leave null entries.
        weaponGroups = new Transform[4];
        weaponGroups[0] = puppet.Find("primary");
        weaponGroups[1] = puppet.Find("secondary");
        weaponGroups[2] = puppet.Find("weapongroup_3");
        weaponGroups[3] = puppet.Find("weapongroup_4");
        activeWeaponGroup = 0;

        specialMount = puppet.transform.Find("special");
        GetComponent<Telemetry>().SetPuppet(newPuppet);

        if (weaponWheel != null)
        {
            weaponWheel.SetPuppet(this);
        }
    }

    GameObject SpawnReticle(GameObject prefab, Transform target)
    {
        // Create and attach a reticle to target
        GameObject reticle = (GameObject)Instantiate(prefab, target.position, Quaternion.identity);
        // The prefab must carry GUIWorldToScreen. The reticle tracks the target with no offset and
        // is drawn by cam.
        GUIWorldToScreen worldUI = reticle.GetComponent<GUIWorldToScreen>();
        worldUI.AttachTo(target, Vector3.zero);
        worldUI.cam = cam;
        reticle.layer = reticleLayer;
        // Iterating a Transform visits only direct children, so deeper descendants keep their own
        // layer.
        foreach (Transform t in reticle.transform)
        {
            t.gameObject.layer = reticleLayer; // not sure why, but this is required for attached objs
        }

        // If the health bar exists, connect its destroyable
        HealthBar hb = reticle.GetComponentInChildren<HealthBar>();
        if (hb != null)
        {
            // Links the health bar to the target's Destroyable.
            hb.destroyable = target.GetComponent<Destroyable>();
        }
        return reticle;
    }

    void RefreshDetectedReticles(GameObject reticlePrefab, List<GameObject> newDetected, Dictionary<GameObject, Transform> reticleMap)
    {
        // A null prefab turns that reticle category off.
        if (reticlePrefab == null)
        {
            return;
        }

        // Spawn reticles for new targets
        foreach (GameObject destroyable in newDetected)
        {
            // Each object gets exactly one reticle, however many refreshes it stays detected.
            if (!reticleMap.ContainsKey(destroyable))
            {
                GameObject reticle = SpawnReticle(reticlePrefab, destroyable.transform);
                reticleMap.Add(destroyable, reticle.transform);
            }
        }
        
        // Remove reticles for targets which are gone
        List<GameObject> reticleKeys = reticleMap.Keys.Where(key => !newDetected.Contains(key) || reticleMap[key] == null).ToList();
        foreach (GameObject key in reticleKeys)
        {
            if (reticleMap[key] != null)
            {
                Destroy(reticleMap[key].gameObject);
            }
            reticleMap.Remove(key);
        }
    }


}
