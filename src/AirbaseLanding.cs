/*
 * Lets a same-team aircraft land on an airbase trigger and, for the player, opens the fighter
 * chooser menu five seconds later. Awake copies the team from the airbase's Destroyable and stops
 * the platform animation. OnTriggerEnter checks team and attitude through CanLand, stores the
 * lander and sends it OnBeginLanding. OnEnterAirbase, run by Invoke, shows the menu, points its
 * chooser at spawnPoint, detaches the FlightControls child and destroys the lander. OnBeginLaunch
 * plays the tilt clip and holds isLaunching for its length, and landings are refused during that
 * time.
 */
using UnityEngine;
using System.Collections;

public class AirbaseLanding : MonoBehaviour
{
    public Transform airbaseParent;
    public Transform spawnPoint;

    public Airfoil lander;
    public int team;
    public AnimationCurve platformAnimation;

    bool isLaunching;

    void Awake()
    {
        var destroyable = airbaseParent.GetComponent<Destroyable>();
        if(destroyable != null)
        {
            team = destroyable.team;
        }

        if( airbaseParent.animation != null )
        {
            var platformAnimNameTilt = "airbase_platform_tilt";

            // The animation is stopped only when the tilt clip exists; otherwise an error is
            // logged and it is left running.
            if( airbaseParent.animation.GetClip(platformAnimNameTilt) != null )
            {
                airbaseParent.animation.Stop();
            }
            else
            {
                Debug.LogError("-- Animation not found! --");
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(isLaunching)
        {
            Debug.LogWarning("Tried to land while launching!");
            return;
        }

        var other_AF = other.GetComponent<Airfoil>();
        var other_DS = other.GetComponent<Destroyable>();

        // Only one lander is taken at a time. The field is never cleared here, so another aircraft
        // is accepted only after the first is destroyed and Unity's null comparison then reports
        // the field as null.
        if(lander == null && other_AF != null && other_DS != null && other_DS.team == team)
        {
            if(CanLand(other_AF))
            {
                Debug.Log("Engaging landing sequence");
                lander = other_AF;
                lander.gameObject.SendMessage("OnBeginLanding");

                // Only the player gets the menu callback; an accepted AI lander stays in lander
                // and is not destroyed by this script.
                if(other.gameObject == Director.Instance.player.gameObject)
                {
                    Invoke("OnEnterAirbase",5f);
                }
            }
        }
    }

    IEnumerator OnBeginLaunch()
    {
        if( airbaseParent.animation != null )
        {
            var animName = "airbase_platform_tilt";

            airbaseParent.animation.Play(animName);
            airbaseParent.audio.Play();

            isLaunching = true;

            // Waiting the clip's length keeps isLaunching true for exactly one play of the tilt
            // animation.
            yield return new WaitForSeconds(airbaseParent.animation[animName].length);

            isLaunching = false;
        }
    }

    void OnEnterAirbase()
    {
        if(lander == null)
        {
            return;
        }

        var menu = Director.Instance.menuChooser;

        menu.gameObject.SetActive(true);

        if(spawnPoint != null)
        {
            menu.GetComponentInChildren<FighterChooser>().spawnPoint = spawnPoint;
        }

        if(lander.gameObject.CompareTag("Player"))
        {
            Director.Instance.SendMessage("OnMenuMusic");
        }

        // Unparenting FlightControls first keeps that child alive, because destroying a GameObject
        // also destroys its children.
        lander.transform.Find("FlightControls").parent = null;

        Destroy(lander.gameObject); 
    }

    bool CanLand(Airfoil air)
    {
        // For example, throttle 1.0 with climb -10° and bank 20° passes. A bank of 50°, or a
        // throttle of 1.2 in the afterburner range, fails.
        return air.enabled && air.throttle <= 1.1f && Mathf.Abs(air.climbAngle) < 30f && Mathf.Abs(air.bankAngle) < 45f;
    }
}
