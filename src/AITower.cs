/*
 * Turns a turret toward a target and fires once it is lined up. Start caches the owning
 * Destroyable, the initial up axis and the primary weapon's description. Update asks
 * AI.GetClosestTarget for a target only while it has none. Within weapon range, it slerps the
 * rotation toward a led aim point and broadcasts OnSetTarget and Fire when the angle falls inside
 * the weapon's cone. OnKill removes just this component.
 */
using UnityEngine;

public class AITower : MonoBehaviour
{
    public float engageRange = 20f;
    public float rotateSpeed = 1f;
    public Transform combatTarget;
    public bool leadTarget = true;
    private float angle;
    private float cone;
    private Destroyable destroyable;
    private Destroyable targetDestroyable;
    private WeaponDescription currentWeaponDescription;
    private float targetCheckRate = 5f;
    private float lastTargetCheck;
    private Vector3 up;


    void Start ()
    {
        destroyable = GetComponent<Destroyable>();
        if (destroyable == null) {
            // Falls back to the first Destroyable under the root, so a turret mounted as a child
            // still gets its owner's team.
            destroyable = transform.root.GetComponentInChildren<Destroyable>();
        }
        // Up is captured once, so LookRotation keeps using the mount's original up axis after the
        // turret has turned.
        up = transform.up;
        currentWeaponDescription = new WeaponDescription(transform.Find("primary"));
        // A random extra delay of up to targetCheckRate seconds staggers each tower's first
        // search.
        lastTargetCheck += Random.value * targetCheckRate;
    }

    void Update ()
    {
        // Once found, a target is kept until it becomes null; searching happens only without one.
        if (combatTarget == null && Time.time - lastTargetCheck > targetCheckRate) {
            combatTarget = AI.GetClosestTarget(destroyable.transform, destroyable.team, false, false);
            if (combatTarget != null) {
                targetDestroyable = combatTarget.GetComponent<Destroyable>();
            }
            lastTargetCheck = Time.time;
        }

        if (combatTarget != null && targetDestroyable.currentHitPoints > 0)
        {
            float dist = (combatTarget.position - transform.position).magnitude;

            Vector3 targetPosition = combatTarget.position;
            if (leadTarget) {
                targetPosition = Weapon.GetPredictedPosition(combatTarget, dist, 
                                                             currentWeaponDescription.speed);
            }

            Vector3 diff = targetPosition - transform.position;
            // Out of range, the tower neither turns nor fires; dist is measured to the real
            // position, not the led one.
            if (dist <= currentWeaponDescription.range) {
                // Scaled by the frame time, so the turn speed does not follow the frame rate.
                float slerpFactor = rotateSpeed * Time.deltaTime;
                Quaternion desiredRot = Quaternion.LookRotation(diff, up);
                transform.rotation = Quaternion.Slerp(transform.rotation, desiredRot, slerpFactor);

                angle = Vector3.Angle(transform.forward, diff.normalized);
                cone = currentWeaponDescription.targetCone;
                // With a 5 degree cone, an angle of 4 fires while an angle of 6 only keeps
                // turning.
                if (angle <= currentWeaponDescription.targetCone)
                {
                    BroadcastMessage("OnSetTarget", combatTarget);
                    BroadcastMessage("Fire");
                }				
            }
        }
    }

    void OnKill()
    {
        // Only this component is destroyed, so the tower stops aiming but its GameObject stays.
        Object.Destroy(this);
    }
}
