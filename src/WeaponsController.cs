/*
 * Turns controller input into weapon, targeting and camera actions for whichever aircraft
 * transform is set as the puppet. SetPuppet parents this object to the puppet, caches its Airfoil,
 * Fighter and LockOn components and subscribes to its damage event; Update relies on those caches
 * and disables itself when the puppet is gone. Target cycling keeps a history of picked targets
 * and owns one target reticle, while detected aircraft and incoming missiles get reticles kept in
 * two maps that are rebuilt on a timer. OnDestroy destroys every reticle it spawned and detaches
 * from the puppet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WeaponsController : MonoBehaviour
{
    public Transform puppet;

    public Transform[] weaponGroups;
    public AudioClip targetSound;
    public AudioClip weaponSelectSound;
 
    public GameObject targetReticlePrefab;
    public GameObject detectedReticlePrefab;
    public GameObject incomingReticlePrefab;
    public GameObject friendlyReticlePrefab;
    public HUDWeaponWheel weaponWheel;

    private Airfoil airfoil;
    private Fighter fighter;
    private LockOn lockon;

    /// <summary>
    /// Found in Awake; its sensitivity may be overwritten from controls.ini.
    /// </summary>
    private LockedMouse lockedMouse;
    private int currentWeaponGroupIndex;
    private GUIText targetRange;
    private GUIText targetName;
    private Transform targetReticle;
    private Transform invalidReticle;
    /// <summary>
    /// Index into fighter.weaponInfos of the group fired by Action3.
    /// </summary>
    private int activeWeaponGroup;

    private Vector2 stick = Vector2.zero;
    /// <summary>
    /// Targets already picked by OnCycleTargets, passed to GetLookTarget so cycling moves on to
    /// other targets.
    /// </summary>
    private List<Destroyable> previousTargets;
    /// <summary>
    /// Maps each detected air target to its reticle; entries are added and removed by
    /// RefreshDetectedReticles.
    /// </summary>
    private Dictionary<GameObject, Transform> detectedReticles;
    private Dictionary<GameObject, Transform> incomingReticles;
    private Transform specialMount;

    private float lastDetectionUpdate;
    /// <summary>
    /// Seconds between reticle refreshes.
    /// </summary>
    private float detectionUpdateRate = 0.2f;
    private float lastSwitchWeaponsPressed = 0.0f;
    /// <summary>
    /// A switch button released within this many seconds of being pressed counts as a tap that
    /// cycles weapons instead of using the wheel.
    /// </summary>
    private float quickSwitchWindow = 0.15f;

    /// <summary>
    /// Damage that produces one unit of camera shake.
    /// </summary>
    private float damagePerSecondOfShake = 50.0f;

    public static float deadZone = .2f;
    public static bool circularizeInput = true;

    void Awake()
    {
        SetPuppet(puppet);

        previousTargets = new List<Destroyable>();
        detectedReticles = new Dictionary<GameObject, Transform>();
        incomingReticles = new Dictionary<GameObject, Transform>();

        lockedMouse = FindObjectOfType<LockedMouse>();
        Dictionary<string, Hashtable> controlSettings = IniFile.LoadFile("controls.ini");
        if (controlSettings != null)
        {
            // The entry is unboxed with a cast, so it must already hold a float.
            lockedMouse.sensitivity = (float)controlSettings["Mouse"]["LockedMouseSensitivity"];
            Debug.Log("mouse sensitivity set from controls.ini: " + lockedMouse.sensitivity);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
        foreach(KeyValuePair<GameObject, Transform> pair in detectedReticles.Concat(incomingReticles))
        {
            if (pair.Value != null)
                Destroy(pair.Value.gameObject);
        }
        if (targetReticle != null)
            Destroy(targetReticle.gameObject);

        // Applies whatever slot the wheel shows and hides the wheel before the puppet is released.
        OnSwitchWeaponEnd();
        // Unsubscribes from the puppet's damage event and disables the component.
        SetPuppet(null);
    }

    // Update is called once per frame
    void Update()
    {
        if (puppet == null)
        {
            SetPuppet(null);
            return;
        }

        // Held fire broadcasts Fire to the active group every frame. Because these branches form
        // an else-if chain, a switch press or release in a frame where fire is held is not
        // handled.
        if (InControl.InputManager.ActiveDevice.Action3.IsPressed)
        {
            fighter.weaponInfos[activeWeaponGroup].weaponGroupRoot.BroadcastMessage("Fire");
        }

        else if (InControl.InputManager.ActiveDevice.Action4.WasPressed)
        {
            OnSwitchWeapon();
            lastSwitchWeaponsPressed = Time.time;
        }
        else if (InControl.InputManager.ActiveDevice.Action4.WasReleased)
        {

            // Tap: cycle to the next valid group and hide the wheel; hold: take the slot chosen on
            // the wheel.
            if (Time.time - lastSwitchWeaponsPressed <= quickSwitchWindow)
            {
                SwitchToWeapon(-1);

                if (weaponWheel != null)
                    weaponWheel.gameObject.SetActive(false);
            }
            else
            {
                OnSwitchWeaponEnd();
            }

        }

        // D-pad directions pick groups 0 to 3 directly.
        if(InControl.InputManager.ActiveDevice.DPadUp.WasPressed)
            SwitchToWeapon(0);
        else if (InControl.InputManager.ActiveDevice.DPadRight.WasPressed)
            SwitchToWeapon(1);
        else if (InControl.InputManager.ActiveDevice.DPadDown.WasPressed)
            SwitchToWeapon(2);
        else if (InControl.InputManager.ActiveDevice.DPadLeft.WasPressed)
            SwitchToWeapon(3);

        // special weapons don't have an aesthetic to cycle yet, but we can fire them
        if (InControl.InputManager.ActiveDevice.Action2.IsPressed)
        {
            specialMount.BroadcastMessage( "Fire",  SendMessageOptions.DontRequireReceiver );
        }

        if (InControl.InputManager.ActiveDevice.RightStickButton.WasPressed)
        {
            Camera.main.transform.parent.BroadcastMessage("SwitchCameraMode", EFlightCameraMode.TrackTarget);
        }
        else if (InControl.InputManager.ActiveDevice.Action1.WasPressed)
        {
            OnCycleTargets();
        }

        if (fighter != null)
        {
            if (fighter.guidedTarget != null)
            {
                Vector3 offset = (fighter.guidedTarget.position - airfoil.transform.position);
                float range = offset.magnitude;
                // Distance in world units, truncated to a whole number.
                targetRange.text = ((int)range).ToString();
            }
            else
            {
                // With no guided target, a new pick is attempted every frame until one is found.
                OnCycleTargets();
            }
        }

        if (fighter != null && Time.time - lastDetectionUpdate > detectionUpdateRate)
        {
            List<Destroyable> detected = fighter.GetDetected(GuidanceAspect.All, fighter.radarRange);

            // Only objects Airfoil treats as air targets get detected reticles.
            List<GameObject> newDetected = detected.Where(target => Airfoil.IsAirTarget(target.gameObject)).Select(target => target.gameObject).ToList<GameObject>();
            RefreshDetectedReticles(detectedReticlePrefab, newDetected, detectedReticles);

            List<GameObject> newIncoming = fighter.incomingMissiles;
            RefreshDetectedReticles(incomingReticlePrefab, newIncoming, incomingReticles);
            lastDetectionUpdate = Time.time;
        }
    }

    void OnCycleTargets()
    {
        // Any lock in progress is dropped before a new target is chosen.
        lockon.Reset();
        gameObject.SendMessage("OnLockOnTargetEnded", transform);

        if (fighter.currentWeaponInfo == null)
            return;

        bool targetGround = fighter.currentWeaponInfo.guidanceAspect == GuidanceAspect.Ground;
        bool targetAir = fighter.currentWeaponInfo.guidanceAspect == GuidanceAspect.Air;
        List<Destroyable> detected = fighter.GetDetected(GuidanceAspect.All, fighter.radarRange);

        // Once previous picks cover every detected object, the history is cleared so cycling wraps
        // around instead of running out of candidates.
        if (detected != null && previousTargets != null && previousTargets.Count >= detected.Count)
        {
            previousTargets.Clear();
        }

        // The camera's forward direction, the detected list and the pick history are passed in to
        // choose the next target.
        Transform target = fighter.GetLookTarget(Camera.main.transform.forward, detected, previousTargets);
        if (target != null)
        {
            previousTargets.Add(target.GetComponent<Destroyable>());
            fighter.guidedTarget = target;

            if (targetReticle != null)
            {
                // Only one target reticle exists at a time.
                Destroy(targetReticle.gameObject);
            }

            GameObject spawnedReticle = SpawnReticle(targetReticlePrefab, fighter.guidedTarget);
             
            targetReticle = spawnedReticle.transform;
            // The reticle prefab must have children named reticle_invalid, label_target and
            // label_name; label_target is later written with the range by Update.
            invalidReticle = spawnedReticle.transform.Find("reticle_invalid");
            targetRange = targetReticle.Find("label_target").guiText;
            targetName = targetReticle.Find("label_name").guiText;
            targetName.text = fighter.guidedTarget.GetComponent<Description>().shortName;

            UpdateTargetAspect(fighter.currentWeaponInfo.guidanceAspect);

            audio.PlayOneShot(targetSound);

            target.SendMessage("OnTargetted", fighter, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Shows the invalid marker when a Ground weapon targets an air object or an Air weapon targets
    /// a non-air one; any other aspect shows the target as valid.
    /// </summary>
    void UpdateTargetAspect(GuidanceAspect newAspect)
    {
        bool targetGround = newAspect == GuidanceAspect.Ground;
        bool targetAir = newAspect == GuidanceAspect.Air;
        bool targetIsAir = Airfoil.IsAirTarget(fighter.guidedTarget.gameObject);

        if ((targetGround && targetIsAir) || (targetAir && !targetIsAir))
        {
            invalidReticle.gameObject.SetActive(true);
        }
        else
        {
            invalidReticle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Disables first so Update does not run again before the object is destroyed.
    /// </summary>
    void OnKill()
    {
        enabled = false;
        Destroy(gameObject);
    }

    void OnSwitchWeapon()
    {
        if (fighter == null || weaponWheel == null)
            return;

        weaponWheel.gameObject.SetActive(true);
    }

    void OnSwitchWeaponEnd()
    {
        if (fighter == null || weaponWheel == null)
            return;
        
        // The wheel's slot is offset by one, so slot 1 selects group 0 and slot 0 passes -1, which
        // cycles to the next group.
        SwitchToWeapon(weaponWheel.activeSlot - 1);

        if (weaponWheel != null)
            weaponWheel.gameObject.SetActive(false);
    }

    /// <summary>
    /// A group is usable only if its index is within weaponInfos and its entry is not null.
    /// </summary>
    bool IsWeaponGroupValid(int groupId)
    {
        if (fighter == null)
            return false;

        if (groupId >= fighter.weaponInfos.Length || groupId < 0 || fighter.weaponInfos[groupId] == null)
            return false;

        return true;
    }

    void SwitchToWeapon(int groupId)
    {
        // Picking the already active group does nothing, so no sound plays.
        if(fighter.weaponInfos.Length > 0 && groupId != activeWeaponGroup)
        {
            if (groupId == -1)
            {
                // next group
                groupId = activeWeaponGroup + 1;
                // Example: with four groups, group 2 null and group 1 active, the search tries 2,
                // skips it and lands on 3; from the last group the index wraps to 0.
                while (!IsWeaponGroupValid(groupId))
                {
                    groupId++;
                    if (groupId >= fighter.weaponInfos.Length)
                        groupId = 0;
                }
            }

            activeWeaponGroup = groupId;

            // An explicit id outside the array or on a null entry falls back to group 0.
            if (!IsWeaponGroupValid(activeWeaponGroup))
                activeWeaponGroup = 0;

            GuidanceAspect currentAspect = fighter.currentWeaponInfo.guidanceAspect;

            fighter.currentWeaponInfo = fighter.weaponInfos[activeWeaponGroup];
            // The fighter is told about the new weapon before the reticle's validity is rechecked
            // for its aspect.
            fighter.SendMessage("OnSwitchedWeapon", fighter.currentWeaponInfo);

            GuidanceAspect newAspect = fighter.currentWeaponInfo.guidanceAspect;

            if (fighter.guidedTarget != null)
                UpdateTargetAspect(newAspect);

            audio.PlayOneShot(weaponSelectSound);
        }

    }

    void OnLostTarget()
    {
        targetReticle.parent = null;
        targetReticle.gameObject.SetActive(false);
    }

    void OnPuppetDamaged(DamageEvent d)
    {
        // Example: 25 damage gives 0.5 shake; 2 damage gives 0.04, raised to 0.10; 500 gives 10,
        // capped at 2.
        float amount = Mathf.Clamp(d.damage / damagePerSecondOfShake, 0.10f, 2f);
        Camera.main.GetComponent<Shake>().DoEffect(amount);
    }

    public void SetPuppet(Transform newPuppet)
    {
        // The old puppet's damage stops shaking the camera through this controller.
        if (puppet != null)
            puppet.GetComponent<Destroyable>().OnDamagedEvent -= new Destroyable.OnDamaged(this.OnPuppetDamaged);
        puppet = newPuppet;

        if (puppet == null)
            enabled = false;
        else
        {
            enabled = true;
            // The controller sits at the puppet's origin and follows it.
            transform.parent = puppet;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            airfoil = puppet.GetComponent<Airfoil>();

            fighter = puppet.GetComponent<Fighter>();
            lockon = fighter.GetComponent<LockOn>();

            Destroyable d = puppet.GetComponent<Destroyable>();
            // Subscribed while this is the puppet; a new puppet or OnDestroy unsubscribes it.
            d.OnDamagedEvent += new Destroyable.OnDamaged(this.OnPuppetDamaged);

            // Weapon groups are looked up by fixed child names; Find leaves a slot null if the
            // child is missing.
            weaponGroups = new Transform[4];
            weaponGroups[0] = puppet.Find("primary");
            weaponGroups[1] = puppet.Find("secondary");
            weaponGroups[2] = puppet.Find("weapongroup_3");
            weaponGroups[3] = puppet.Find("weapongroup_4");

            // Each new puppet starts on its first weapon group.
            activeWeaponGroup = 0;

            specialMount = puppet.transform.Find("special");

            this.GetComponent<Telemetry>().SetPuppet(newPuppet);
        }
    }

    GameObject SpawnReticle(GameObject prefab, Transform target)
    {
        GameObject reticle = Instantiate(prefab, target.position, Quaternion.identity) as GameObject;
        // The reticle follows the target's screen position from then on.
        reticle.GetComponent<GUIWorldToScreen>().AttachTo(target, Vector3.zero);

        HealthBar healthBar = reticle.GetComponentInChildren<HealthBar>();
        // Only prefabs that contain a HealthBar get the target's Destroyable.
        if (healthBar != null)
        {
            healthBar.destroyable = target.GetComponent<Destroyable>();
        }

        return reticle;
    }

    void RefreshDetectedReticles(GameObject reticlePrefab, List<GameObject> newDetected, Dictionary<GameObject, Transform> reticleMap)
    {
        if (reticlePrefab == null)
            return;

        foreach (GameObject detected in newDetected)
        {
            if (!reticleMap.ContainsKey(detected))
            {
                GameObject spawnedReticle = SpawnReticle(reticlePrefab, detected.transform);

                reticleMap.Add(detected, spawnedReticle.transform);
            }
        }

        // Keys are gathered first because the dictionary cannot be changed while its keys are
        // enumerated. Entries whose reticle was destroyed elsewhere are dropped too, so a target
        // still detected gets a fresh reticle on the next refresh.
        List<GameObject> toBeDestroyed = reticleMap.Keys.Where(key => (!newDetected.Contains(key) || reticleMap[key] == null)).ToList<GameObject>();
        
        foreach (GameObject objectToDestroy in toBeDestroyed)
        {
            if (reticleMap[objectToDestroy] != null)
                Destroy(reticleMap[objectToDestroy].gameObject);

            reticleMap.Remove(objectToDestroy);
        }

    }
}
