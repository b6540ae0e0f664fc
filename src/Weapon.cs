using UnityEngine;
using System.Collections;

public class Weapon : MonoBehaviour
{
    public Transform owner;
    public GameObject bulletPrefab;
    
    public int maxClipSize = 5;
    /// <summary>
    /// A negative maxAmmo means unlimited ammo: ammo starts negative, never decrements and never
    /// reaches zero.
    /// </summary>
    public int maxAmmo = -1;
    public float rate = 1.0f;
    public float reloadRate = 0.5f;
	public float accuracy = 0.0f;
	public bool fullClipReload = false;
    public bool replaceMaterial = true;
	public Texture2D targetConeTexture;

    public Transform guidedTarget;
    public Transform[] hotspots;

    private float range;
    private Bullet prefabBulletComponent;
	private Transform muzzle;
    private float lastShotTime;

    public int clipSize { get; private set; }
    public int ammo { get; private set; }
    public float reloadCooldown { get; private set; }
	
	// Use this for initialization
	void Start ()
	{
		// pool it!
		prefabBulletComponent = bulletPrefab.GetComponent<Bullet>();
		// Pools are per bullet prefab, so this must run before the first Spawn in FireAt.
		prefabBulletComponent.CreatePool();
		
		muzzle = transform.Find("muzzle");
		if (muzzle == null) {
			muzzle = transform;
		}

		range = prefabBulletComponent.range;

		clipSize = maxClipSize;
        ammo = maxAmmo;

		reloadCooldown = reloadRate;
	}

    // reload the clip over time
    void FixedUpdate()
    {
        // Reload stops when ammo reaches zero, but unlimited ammo stays negative and always
        // reloads.
        if (clipSize < maxClipSize && ammo != 0)
        {
            if (reloadCooldown <= 0)
            {
				if (fullClipReload) {
					clipSize = maxClipSize;
				} else {
					clipSize += 1;
				}
                if (clipSize >= maxClipSize)
                {
                    reloadCooldown = reloadRate;
                }
                else
                {
                    // Adding rather than setting keeps leftover time from the previous step, so
                    // reload pace doesn't drift with the fixed timestep.
                    reloadCooldown += reloadRate;
                }
            }
            else
            {
                reloadCooldown -= Time.fixedDeltaTime;
            }
        }
    }

    void AttachTo(Transform newOwner)
    {
        owner = newOwner;
    }

    void OnSetTarget(Transform target)
    {
        guidedTarget = target;
    }

    public Bullet Fire()
    {
        return FireAt(transform.position + transform.forward);
    }

    Bullet FireAt(Vector3 aimPos)
    {
		// rate is the minimum seconds between shots, not shots per second; finite ammo that has
		// run out stops firing.
		if (Time.time - lastShotTime < rate || clipSize <= 0 || ammo == 0) {
            return null;
        }

		lastShotTime = Time.time;

		// The owner must carry Destroyable, Collider and Rigidbody; the team and velocity come
		// from it.
		Destroyable dest = owner.GetComponent<Destroyable>();

		GameObject bulletObj = prefabBulletComponent.Spawn(muzzle.position, muzzle.rotation).gameObject;
			
		// ignore collisions between bullet and owner
		if (bulletObj.collider.enabled) {
			// Without this, a bullet spawned inside the owner's collider would hit the shooter
			// immediately.
			Physics.IgnoreCollision(owner.collider, bulletObj.collider);
		}

		// bullets inherit velocity from owner
		bulletObj.rigidbody.velocity = owner.rigidbody.velocity;

		// Aiming happens after velocity is copied, so only the orientation turns; the inherited
		// velocity stays the owner's.
		bulletObj.transform.LookAt(aimPos);

	    if (replaceMaterial) {
		    TeamSettings.Instance.SetTeamMaterial(bulletObj, dest.team);
	    }

		// apply accuracy
		if (accuracy > 0.0f) {
			Vector3 randAngle = Random.insideUnitSphere;

			// Z rotation is not useful if we're shooting forward
			// projectile mapping lays on XY
			randAngle.z = 0.0f;
			// The spread axis lies in the local XY plane, so bullets deviate up to accuracy
			// degrees off forward without spinning around it.
			bulletObj.transform.Rotate(randAngle, accuracy, Space.Self);
		}
		
		//set shooter/target data
		Bullet bulletComponent = bulletObj.GetComponent<Bullet>();
		bulletComponent.team = dest.team;
		bulletComponent.owner = owner.gameObject;

		GuidedMissile missile = bulletObj.GetComponent<GuidedMissile>();
		if (missile != null) {
            LockOn lockon = owner.GetComponent<LockOn>();
            if (lockon != null) {
                // A LockOn on the owner overrides any target set by message, including with null.
                guidedTarget = lockon.guidedTarget;
            }
			missile.guidedTarget = guidedTarget;
		}
			
		clipSize -= 1;
		// Only finite ammo pools are counted down.
		if (maxAmmo > 0) {
			ammo -= 1;
		}
		owner.BroadcastMessage("OnFiredBullet", bulletComponent,
		                         SendMessageOptions.DontRequireReceiver);

        return bulletComponent;
    }

    IEnumerator SetTimer(Vector3 aimPos, GameObject missile)
    {
        yield return new WaitForSeconds(0.1f);

        if (missile == null)
            yield return null;
        else
        {
            float distance = (aimPos - muzzle.position).magnitude;
            DestroyTimer destroyer = missile.GetComponent<DestroyTimer>();
            destroyer.time = distance / missile.rigidbody.velocity.magnitude;
        }
    }
	
	void OnLockOnTarget(Transform target) {
		guidedTarget = target;
	}
	
	// best reference to figure this out:
	// http://en.wikipedia.org/wiki/Trajectory_of_a_projectile#Angle_required_to_hit_coordinate_.28x.2Cy.29
    public static Vector3 BombPrediction(Transform aircraft, Vector3 aircraftVelocity)
    {
        float b = aircraft.position.y; //intial position is positive
        float Velocity = aircraftVelocity.magnitude;
      	float a = Physics.gravity.y * 0.5f; // recall this is a negative number            
        float c = aircraftVelocity.y;

		// this is the x^2 + x + I part of the equation
		float underRadical = Mathf.Pow(c, 2) - 4*a*b;

		// basic quadratic
		float t;
				
		// + solution
        t = (-c  + Mathf.Sqrt(underRadical))/(2*a);
	
		// want positive time, use - solution then
        if (t < 0.0f) {
            t = (-c  - Mathf.Sqrt(underRadical))/(2*a);
        }
		
        // Speed times fall time; the result is a horizontal distance along the aircraft's forward
        // axis, flattened to ground height zero.
        float distance = Velocity*t;
        Vector3 bombLandingPos = aircraft.position + aircraft.forward*distance;
        bombLandingPos.y = 0;
        return bombLandingPos;         
    }

	// some code here adapted from:
	// http://en.wikipedia.org/wiki/Trajectory_of_a_projectile#Angle_required_to_hit_coordinate_.28x.2Cy.29
	public static Vector3 GetPredictedPosition(Transform guidedTarget, float distance, float bulletSpeed) {
		return GetPredictedPosition(guidedTarget, distance, bulletSpeed, 1.0f);
	}

    public static Vector3 GetPredictedPosition(Transform guidedTarget,
                                                float distance, 
		                                        float bulletSpeed,
		                                        float leadAmount)
    {
		//get all the data needed to draw the arc
        if (guidedTarget.rigidbody != null)
            return GetPredictedPosition(guidedTarget.position,
                                           guidedTarget.rigidbody.velocity,
                                           distance,
                                           bulletSpeed,
		                                   leadAmount);
        
        return guidedTarget.position;
    }

    public static Vector3 GetPredictedPosition(Vector3 pos,
                                                Vector3 vel,
                                                float distance, 
		                                        float bulletSpeed,
		                                        float leadAmount)
    {
        if (vel == Vector3.zero) {
            return pos;
        }

        // Lead grows with distance over a fortieth of bullet speed, e.g. 400 units at speed 800
        // gives 20 times the target velocity.
        float leadMultiplier = distance / (bulletSpeed / 40);

        return pos + leadMultiplier * vel * leadAmount;
    }

	public static WeaponDescription [] DiscoverAllWeapons(Transform[] weaponGroups) {
		var weapons = new WeaponDescription[weaponGroups.Length];

		for (int i = 0; i < weaponGroups.Length; i++) {
			weapons[i] = DiscoverWeapon(weaponGroups[i]);
		}

		return weapons;
	}

	// return info about a weapon: does 2 things at once
	// 1) prepare and populate a WeaponDescription
	// 2) checks that the weapon group holds a valid weapon
	public static WeaponDescription DiscoverWeapon(Transform weaponGroup) {
        // Returning null for an invalid group lets callers test slots with a null check.
        WeaponDescription weaponDescription = new WeaponDescription(weaponGroup);

		if (weaponDescription.isValid) {
			return weaponDescription;
		} else {
			return null;
		}
	}

	// puts together strings for weapons menus
	public string GetStats()
	{
		Bullet bullet = bulletPrefab.GetComponent<Bullet>();
		
		string damageString = bullet.damage.ToString();
		
		// Treats the bullet prefab as a carrier of a sub-weapon, whose bullets and clip size give
		// the listed damage as "clip x damage".
		var weapon = bullet.GetComponent<Weapon>();
		if (weapon != null) {
			Bullet spawnBullet = weapon.bulletPrefab.GetComponent<Bullet>();
			if (weapon.maxClipSize <= 1) {
				damageString = spawnBullet.damage.ToString();
			} else {
				damageString = string.Format("{0}x{1}",weapon.maxClipSize, spawnBullet.damage);
			}
		}

		string s = "Ammo:   {0}\nDamage:   {1}\nRange:   {2}\nSpeed:   {3}";
		return string.Format(s, maxClipSize, damageString, bullet.range, bullet.speed);
	}
}
