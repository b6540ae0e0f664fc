using UnityEngine;

/// <summary>
/// Drives one puppet aircraft each frame: stall and dive recovery first, then a periodic target
/// search, then one behaviour chosen by priority (crash avoidance, air combat, level bombing, fly
/// to a point, circling).
/// </summary>
public class AIFlyer : MonoBehaviour
{
    public float minAltitude = 20f;
    public AIBehaviour behaviour = AIBehaviour.AirCombat;
    const float maxClimbAngle = 45f;
    const float turnspeedWhenSlerpingRatio = 0.4f;
    public Transform puppet;
    public Vector3 destination;
    public Transform combatTarget;
    public float engageRange = 20f;
    public float engageTime = 10f;
    public float leadAmount;
    public float bombingRadius = 1f;
    public int salvoSize = 2;
    public bool useAllWeapons;
    private Airfoil airfoil;
    private Fighter fighter;
    private LockOn lockOnComputer;
    private Destroyable targetDestroyable;
    private float lookForTargetsRate = 3f;
    private float levelTime;
    private float combatBankTime;
    private float lastFireTime;
    private float lastTargetTime;
    private int firedBullets;

    /// <summary>
    /// Passing null disables this component, so Update never runs against a missing airfoil or
    /// fighter. The puppet must carry Fighter and Airfoil, and a child named "primary", because all
    /// of them are read without null checks.
    /// </summary>
    public void SetPuppet(Transform newPuppet) {
        puppet = newPuppet;
        if (puppet == null) {
            enabled = false;
            return;
        }
        enabled = true;

        fighter = puppet.GetComponent<Fighter>();
        airfoil = puppet.GetComponent<Airfoil>();
        airfoil.throttle = 1;
        lockOnComputer = puppet.GetComponent<LockOn>();

        fighter.currentWeaponInfo = new WeaponDescription(fighter.transform.Find("primary"));
        // The engage range starts out as the primary weapon's range, so the AI closes in until
        // that weapon can reach.
        engageRange = fighter.currentWeaponInfo.range;
    }

    void Start() {
        SetPuppet(puppet);
    }

    /// <summary>
    /// Flies level at the given altitude over the target and releases the secondary weapon once the
    /// predicted bomb impact point lines up with the target.
    /// </summary>
    void LevelBombing(Transform target, float altitude) {

        destination = target.position;
        destination.y = altitude;

        // steer towards target
        Vector3 destDir = destination - airfoil.transform.position;
        // The approach only runs while far out or after enough level flight. Inside engage range
        // the plane first levels off and builds up levelTime.
        float dist = destDir.magnitude;

        // time to start adjusting approach
        if (dist > engageRange || levelTime >= engageTime) {

            // which way to steer to line up with target?
            BankTo(destination);

            // calculate angle needed from plane (to bomb target)
            Vector3 predictedPos = Weapon.BombPrediction(airfoil.transform, airfoil.rigidbody.velocity);
            Debug.DrawLine(airfoil.transform.position, predictedPos, Color.yellow);
            // Both vectors point from the impact point or target back to the plane, so their angle
            // is the aiming error in degrees, compared against bombingRadius. For example, with a
            // radius of 1, a 0.8 degree error drops bombs.
            Vector3 predictPosDir = airfoil.transform.position - predictedPos;
            Vector3 idealDir = airfoil.transform.position - target.position;
            Debug.DrawLine(airfoil.transform.position, target.position, Color.gray);
            
            float angle = Vector3.Angle(predictPosDir, idealDir);

            if (angle <= bombingRadius) {
                // This fires on every frame the angle stays inside the radius, with no salvo limit
                // or cooldown of its own.
                fighter.transform.Find("secondary").BroadcastMessage("Fire");
                Debug.Log(gameObject.name + " : Bombs Away!");
            }
        } else {
            LevelOff();
            airfoil.Thrust(1);
            levelTime += Time.deltaTime;
        }
    }

    // AI tries getting on other fighter's tail. Very agressive since you don't 
    // "shoot" with bullets directly anyway- it's more like a bias towards a 
    // direction, so it can alter where you are AIMING, but not directly putting 
    // stuff on the enemy.
    void AirCombat() {
         
        // Once engageTime seconds pass without firing, the salvo count resets and firing is
        // allowed again.
        if (Time.time - lastFireTime >= engageTime) {
            firedBullets = 0;
        }

        // A full salvo zeroes levelTime, so the plane keeps pursuing instead of switching to the
        // level-out branch.
        if (firedBullets >= salvoSize) {
            levelTime = 0;
            combatBankTime = 0;
        }

        // can we see the opponent? If not, do a 180 to search for them.
        Vector3 opponentDir = combatTarget.position - airfoil.transform.position;
        float dist = opponentDir.magnitude;
        // The check compares headings, not the direction to the target: within 200 units and
        // facing more than 90 degrees apart, the plane circles right and cuts thrust to turn back.
        if (dist < 200f && Vector3.Angle(fighter.transform.forward, combatTarget.forward) > 90f) {
            Vector3 right = fighter.transform.TransformDirection(Vector3.right * 100f);
            BankTo(fighter.transform.position + right);
            airfoil.Thrust(-1);
            return;
        }

        
        // if they're too far, start heading towards them
        if (dist > engageRange || levelTime >= engageTime) {
            airfoil.throttle = 1;
            Vector3 leadPos = combatTarget.position;
            if (leadAmount > 0) {
                // The lead position is only used when leadAmount is positive. Otherwise the AI
                // aims at the target's current position.
                leadPos = Weapon.GetPredictedPosition(combatTarget, dist, fighter.currentWeaponInfo.speed,
                    leadAmount);
            }
            if (!BankTo(leadPos)) {
                combatBankTime += Time.deltaTime;
            }
            // let fighter know about enemy (for lock's)
            fighter.guidedTarget = combatTarget;

            // can we fire yet?
            bool canFire = false;
			
            // An enabled lock-on computer replaces the range and cone test completely, so firing
            // then needs a lock on this exact target.
            if (lockOnComputer != null && lockOnComputer.enabled) {
                if (lockOnComputer.isLockedOn && lockOnComputer.guidedTarget == combatTarget) {
                    canFire = true;
                }       
            }
            else if (dist <= fighter.currentWeaponInfo.range && Vector3.Angle (fighter.transform.forward, opponentDir) <= fighter.currentWeaponInfo.targetCone * 3) {
                canFire = true;
            }
			
            // no time to cool down
            if (firedBullets >= salvoSize) {
                // Without this, the lock-on path could keep firing past the salvo size.
                canFire = false;
            }

            if (canFire) {
                fighter.transform.Find("primary").BroadcastMessage("Fire");
                lastFireTime = Time.time;
            }
			
        } else {
            // level out
            LevelPitch();
            LevelOff();
        }
    }

    /// <summary>
    /// A target is only picked when there is none, so the current target is kept until it is
    /// cleared. Bombers ask for ground targets.
    /// </summary>
    void LookForCombatTarget() {

        if (combatTarget == null) {
            if (behaviour == AIBehaviour.LevelBombing) {
                combatTarget = fighter.GetBestTarget(true);
            } else {
                combatTarget = fighter.GetBestTarget(false);
            }
        }

        // make sure the target is valid in some way
        if (combatTarget != null) {				
            // The Destroyable is cached here. AirCombat runs only while it exists and still has
            // hit points.
            targetDestroyable = combatTarget.GetComponent<Destroyable>();
        }
    }

    /// <summary>
    /// Pitching up only starts once the wings are level. The extra 10 lifts the plane clear of
    /// minAltitude.
    /// </summary>
    void InDiveDanger() {
        // level out
        if (LevelOff()) {
            // do an "early pull up" to avoid hitting the building as soon as possible
            ClimbTo(minAltitude + 10f);
        }
    }

    void Update() {

        // recover from stalls
        if (airfoil.isStalling) {
            airfoil.Thrust(1f);
        }
			
        // pull out of spins/dives if nearly vertical
        else if (airfoil.climbAngle > 22.5f) {
            airfoil.Thrust(1f);
        } else if (airfoil.climbAngle < -22.5f) {
            airfoil.Thrust(-1f);
        }

        // ---- end recovery behaviours ----

        // look for targets every once in a while
        if (Time.time - lastTargetTime > lookForTargetsRate) {
            LookForCombatTarget();
            // pick the best weapon for the target
            if (useAllWeapons && combatTarget != null) {
                // Switching weapons also resets engageRange, which controls when AirCombat closes
                // in.
                fighter.currentWeaponInfo = GetBestWeapon(combatTarget.GetComponent<Destroyable>());
                engageRange = fighter.currentWeaponInfo.range;
            }
            lastTargetTime = Time.time;
        }

        // do we need to dodge/avoid crashing?
        if (airfoil.isDiveDanger || airfoil.transform.position.y < minAltitude) {
            InDiveDanger();
        }

        // combat maneuvers
        else if (behaviour == AIBehaviour.AirCombat && combatTarget != null && targetDestroyable != null 
            && targetDestroyable.currentHitPoints > 0) {
            AirCombat();
        }
        // lower to ground and bomb!
        else if (behaviour == AIBehaviour.LevelBombing && combatTarget != null) {
            LevelBombing(combatTarget, minAltitude + 50f);
        }
        // fly to the set point
        else if (destination != Vector3.zero) {
            if (behaviour == AIBehaviour.Follow && combatTarget != null) {
                // Follow needs combatTarget set to the leader, as OnAICommandFollow does; without
                // one the plane keeps the last destination. The offset puts the plane 10 units
                // lower and 10 units behind on each of x and z.
                destination = combatTarget.position - Vector3.one * 10;
            }
            BankTo(destination);
        }
        // if nothing left to do, just keep flying forward- circle around as necessary 
        else {		
            Vector3 right = fighter.transform.TransformDirection(Vector3.right * 100f);
            BankTo(fighter.transform.position + right);
        }

        // This runs every frame in every branch, and only a full salvo or the bombing branch's own
        // additions change it otherwise.
        levelTime += Time.deltaTime;
    }
	
    void Seek(Vector3 dest) {
        bool isLeveled = LevelOff(); // need to be level to start climbing

        if (isLeveled) {
            bool isPitched = ClimbTo(dest.y);
            BankTo(dest);
        }
    }

	
    /// <summary>
    /// Returns true once pitch is settled at the altitude or the climb angle is capped. The local
    /// minAltitude hides the field and is the dead band, here 20 units.
    /// </summary>
    bool ClimbTo(float altitude) {
        float maxAngle = maxClimbAngle; // how far we can bank up steeply
        float minAltitude = 20f; // how far away we need to be from the destination to start climbing
        float distY = altitude - airfoil.transform.position.y;
        // at altitude, straighten out pitch
        if (Mathf.Abs(distY) < minAltitude) {

            if (!Mathf.Approximately(Mathf.Abs(airfoil.climbAngle), 0f)) {
                // The climb angle is divided by the pitch speed and clamped to -1..1, which eases
                // the pitch input near level.
                float sign = Mathf.Clamp(airfoil.climbAngle / airfoil.yprSpeed.x, -1f, 1f);
                airfoil.Pitch(sign);
                return false;
            }
            return true;
        }
        // below target
        if (Mathf.Abs(airfoil.climbAngle) < maxAngle) {
            // Pitch input is the negative height error clamped to -1..1, so any gap over a unit
            // gives full input.
            airfoil.Pitch(Mathf.Clamp(-distY, -1f, 1f));
            return false;
        }
        // still below target, but we're already at a cap steep angle, so just keep pitching
        if (distY > 0f && airfoil.climbAngle < maxAngle) {
            airfoil.Pitch(-1);
            return false;
        }
        return true;
    }

    // adjust roll to face position
    bool BankTo(Vector3 pos) {
        return BankTo(pos, false);
    }

    /// <summary>
    /// Rolls until the target is within 5 degrees in local terms, then pitches toward it. Returns
    /// true once the nose points within 1 degree of the target.
    /// </summary>
    bool BankTo(Vector3 pos, bool inverse) {
        float SAFE_BANK_ANGLE = 70f;
        Vector3 destDiff = pos - airfoil.transform.position;
        // find out if the destination is below/above us relative to the way we are facing 
        // so we know when to bank up/down

        // MAKESHIFT UP vector generation
        Vector3 up = airfoil.transform.up;
        Debug.DrawLine(airfoil.transform.position, airfoil.transform.position + up, Color.blue);

        // The angle is brought back into range when it comes out below -180.
        float ang = -Utils.GetLocalAngleTowards(airfoil.transform, pos);
        if (ang < -180f) {
            ang += 360f;
        }

        if (inverse) {
            ang *= -1;
        }

        // Since up is the plane's own up, tAngle is always 0, and it is not used afterwards.
        float tAngle = Vector3.Angle(airfoil.transform.up, up) * 
            Mathf.Sign(airfoil.transform.up.y);

        float tempMinVal = 1f;
        float CLIMB_LIMIT = 20f;

        float diffY = airfoil.transform.position.y - pos.y;

        float angBetweenDirs = Vector3.Angle(airfoil.transform.forward, destDiff);

        // safety- if lower than min altitude, pull up (subordinate to other commands if airfoil is in normal heading)
        bool needsSafetyPullUp = airfoil.transform.position.y < minAltitude && Mathf.Abs(airfoil.bankAngle) > SAFE_BANK_ANGLE;

        // if needs to change directions
        if (angBetweenDirs > tempMinVal && Mathf.Abs(ang) > 5f &&  !needsSafetyPullUp) {
            float dir = Mathf.Sign(ang);
            airfoil.Roll(dir);
            return false;
        }

        // if facing right dir, climb/dive to where it is
        if (angBetweenDirs > tempMinVal) {
            // Pitch -1 is used for both climbing and diving. It relies on the roll having already
            // put the target above the plane's wings.
            airfoil.Pitch(-1f);
            return false;
        }
        return true;
    }

    // roll to be level
    bool LevelOff() {
        float EVEN_THRESHOLD = 5f;
        // Within 5 degrees of bank counts as level. Otherwise the plane rolls against the bank
        // sign.
        if (Mathf.Abs(airfoil.bankAngle) > EVEN_THRESHOLD) {
            float dir = 1f * Mathf.Sign(-airfoil.bankAngle);
            airfoil.Roll(dir);
            return false;
        } 
        return true;
    }

    // level pitch
    bool LevelPitch() {
        float pitchTolerance = 2f;
        if (Mathf.Abs(airfoil.climbAngle) > pitchTolerance) {
            float dir = 1f * Mathf.Sign(airfoil.climbAngle);
            // When the plane is inverted, the pitch direction is flipped so the input still moves
            // the nose toward the horizon.
            if (airfoil.transform.up.y < 0) {
                dir *= -1f;
            }
            airfoil.Pitch(dir);
            return false;
        } 

        return true;
    }

    /// <summary>
    /// Counts shots toward salvoSize. Fired weapons are expected to message back here.
    /// </summary>
    void OnFiredBullet(Bullet b) {
        firedBullets++;
    }

    void OnAICommandAttack() {
        behaviour = AIBehaviour.AirCombat;
        // Clearing the target makes the next periodic search pick a fresh one.
        combatTarget = null;
    }

    void OnAICommandFollow(Transform leader) {
        behaviour = AIBehaviour.Follow;
        combatTarget = leader;
        // Update only follows while a destination is set.
        destination = leader.position;
    }

    void OnAICommandGoTo(Vector3 destinationPos) {
        behaviour = AIBehaviour.Fly;
        combatTarget = null;
        destination = destinationPos;
    }

    /// <summary>
    /// Returns the last usable weapon in array order that matches the target aspect (or is
    /// Both/None) and is in range. It falls back to slot 0, which assumes at least one weapon.
    /// </summary>
    WeaponDescription GetBestWeapon(Destroyable target) {
        WeaponDescription desc = fighter.weaponInfos[0];
        
        if (fighter.weaponInfos.Length <= 1) {
            return desc;
        }

        // nothing to shoot at anyway
        if (target == null) {
            return desc;
        }

        GuidanceAspect aspect = GuidanceAspect.Ground;
        if (Airfoil.IsAirTarget(target.gameObject)) {
            aspect = GuidanceAspect.Air;
        }

        // Distance is measured from the puppet.
        float dist = Vector3.Distance(fighter.transform.position, target.transform.position);

        foreach (WeaponDescription weap in fighter.weaponInfos) {
            if (weap == null) {
                continue;
            }
            // different aspect type
            if (weap.guidanceAspect != GuidanceAspect.All
                && weap.guidanceAspect != aspect) {
                continue;
            }
            // target out of this weapon's range
            if (dist > weap.range) {
                continue;
            }
            desc = weap;
        }

        return desc;
    }
}
