/*
 * Scales an aircraft's Airfoil and Destroyable stats by per-stat factors when Load is called,
 * which must come after Awake has cached both components; each call multiplies again, so loading
 * twice compounds.
 */
using UnityEngine;

public class AeroMod : MonoBehaviour
{
    public float hitpoints = 1;
    public float thrust = 1;
    public float acceleration = 1;
    public float maneuver = 1;
    public float climbRate = 1;
    public float diveRate = 1;
    private Airfoil airfoil;
    private Destroyable destroyable;

    public System.Collections.Generic.Dictionary<string, float> multipliers;

    void Awake() {
        airfoil = GetComponent<Airfoil>();
        destroyable = GetComponent<Destroyable>();
    }
    
    public void Load() {
        // Hit points are floored, so 25 at factor 1.5 becomes 37.
        destroyable.hitPoints = Mathf.FloorToInt(destroyable.hitPoints * hitpoints);
        airfoil.maxThrust *= thrust;
        airfoil.maxSpeed *= thrust;
        airfoil.throttleChangeSpeed *= acceleration;
        airfoil.yprSpeed *= maneuver;
        airfoil.climbPerformance *= climbRate;
        airfoil.divePerformance *= diveRate;
    }
}
