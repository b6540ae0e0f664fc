/*
 * Heals its object while it is calm. When the Airfoil's recentMotion is at or below
 * motionThreshhold and no positive damage came within lastDamageThreshhold seconds, points accrue
 * at healPerSecond. Whole points are sent as OnHeal messages.
 */
using UnityEngine;

public class AutoHeal : MonoBehaviour
{
    public bool heal;
    public float motionThreshhold = .2f;
    public float lastDamageThreshhold = 10f;
    public int healPerSecond = 1;

    Airfoil airfoil;
    Destroyable destroyable;

    /// <summary>
    /// Holds the time of the last damage, not an interval. It starts at 0, so healing waits out the
    /// first threshold of game time.
    /// </summary>
    float timeSinceLastDamage;
    float healPoints;

    public float healCharge { get; private set; }

    void Awake()
    {
        airfoil = GetComponent<Airfoil>();
        destroyable = GetComponent<Destroyable>();
    }

    void FixedUpdate ()
    {
        heal = true;

        if(airfoil.recentMotion > motionThreshhold)
        {
            heal = false;
        }
        else if(Time.fixedTime - timeSinceLastDamage < lastDamageThreshhold)
        {
            heal = false;
        }

        if(heal)
        {
            healPoints += Time.fixedDeltaTime * healPerSecond;
            // At 50 steps per second and 1 point per second, each step adds 0.02. After 50 steps
            // OnHeal(1) is sent and the remainder is kept.
            var add = Mathf.FloorToInt(healPoints);
            
            if(add > 0)
            {
                gameObject.SendMessage("OnHeal", add);    
                healPoints -= add;
            }
        }
    }

    void OnDamaged(DamageEvent d)
    {
        if(d.damage > 0)
        {
            timeSinceLastDamage = Time.fixedTime;
        }
    }
}
