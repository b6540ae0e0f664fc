/*
 * A flight model driving an aircraft's rigidbody. Thrust, Yaw, Roll and Pitch are called between
 * physics steps: they rotate the transform directly, record surface angles and throttle change,
 * and build up recentMotion. FixedUpdate then eases the throttle toward 1 when no thrust input
 * came, regenerates fuel, derives climb and bank angles, adjusts drag by climb, turns toward the
 * bank, and applies thrust and lift. It then updates airflow, which drops at low speed or above
 * the ceiling and forces a dive. LateUpdate poses the rudders and elevons from the stored angles.
 */
using UnityEngine;

public class Airfoil : MonoBehaviour
{
    public float maxThrust = 1000;
    public float maxSpeed = 100;
    public float throttleChangeSpeed = .5f;
    public float maxFuel = 10;
    public float bankSpeed = 1f;
    public float stallAirspeed = 10;
    public float wingArea = 15;
    public float baseDrag = 2;

    public float climbPerformance = 3;
    public float divePerformance = 1.5f;
    public float dragCoefficient = .05f;
    public float ceiling = 1000f;
    public Vector3 yprSpeed = Vector3.one;

    public AnimationCurve liftCoefficient;
    public GUIText telemetry;
    public Transform afterburnerTrail;
    public Transform airbrake;
    public AnimationCurve afterburnerFlicker;
    public AudioSource engineAudio;

    public Transform[] rudders;
    public Transform[] leftElevons;
    public Transform[] rightElevons;

    const float recentMotionScalar = .02f;
    const float recentMotionDecay = .2f;
    const float recentMotionMax = 1f;

    const float p = 1.225f; // air density

    /// <summary>
    /// In Start, maxLevelAirspeed = maxThrust * airspeedRatio; the default 1000 thrust gives
    /// 14.222, the divisor of airspeedScalar.
    /// </summary>
    readonly float airspeedRatio = 14.222f/1000f;
    float maxLevelAirspeed;
    float airflow = 1f;
    float yprBonus = 1f;
    float fuelRegenRate = 2f;
    float effectiveDragCoefficient;

    float lastFuelDepleted = -1;
    float fuelDepletedDelay = 2;
    float diveDangerRatio = -.3f;
    float dragLerpSpeed = .5f;

    float _throttle = 1;
    bool thrusting;
    float throttleDiff;

    float aileronAngle;
    float elevatorAngle;
    float rudderAngle;

    public float airspeed { get { return rigidbody.velocity.magnitude;} }
    public float bankAngle { get; private set; }
    public float climbAngle { get; private set; }
    public bool isStalling { get { return airflow <= .8f; } }
    /// <summary>
    /// This compares vertical speed to altitude. At 100 m up, descending faster than 30 m/s counts
    /// as dive danger.
    /// </summary>
    public bool isDiveDanger { get { return rigidbody.velocity.y/transform.position.y < diveDangerRatio; } }
    public float fuel { get; private set; }
    public float airspeedScalar { get { return airspeed/maxLevelAirspeed; } }
    public float recentMotion { get; private set; }

    public float throttle 
    { 
        get 
        { 
            return _throttle;
        }
        set
        {
            // Any assignment lands in 0.5..1.5, so only CutEngines, which writes the field
            // directly, reaches 0, and that skips the audio and trail updates.
            _throttle = Mathf.Clamp(value,.5f,1.5f);

            if(engineAudio != null)
            {
                // Engine pitch is 0.75 at throttle 0.5, 1 at 1 and 1.25 at 1.5.
                engineAudio.pitch = 1 + (_throttle - 1)*.5f;
            }

            if( afterburnerTrail != null && airbrake != null)
            {
                if(_throttle > 1)
                {
                    afterburnerTrail.gameObject.SetActive(true);

                    var x = recentMotionDecay;

                    var y = (_throttle - 1) * 2;

                    var local = afterburnerTrail.localScale;
                    // Trail length is (throttle-1)*2 with a floor of 0.2. Throttle 1.05 gives 0.2,
                    // and 1.5 gives 1.
                    local.z = Mathf.Max(x,y);

                    afterburnerTrail.localScale = local;
            
                    airbrake.gameObject.SetActive(false);
                }
                else
                {
                    afterburnerTrail.gameObject.SetActive(false);
                    airbrake.gameObject.SetActive(_throttle < 1);
                }
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
        // The Inspector baseDrag is replaced by the rigidbody's own drag, which becomes the
        // reference for climb and dive drag.
        baseDrag                = rigidbody.drag;
        fuel                    = maxFuel;
        maxLevelAirspeed        = maxThrust * airspeedRatio;
    }

    public void CutEngines()
    {
        _throttle = 0f;
    }
    
    public void Thrust( float amount )
    {
        // With no fuel, input is ignored entirely, so FixedUpdate eases the throttle back to 1.
        if(fuel <= 0)
        {
            return;
        }

        throttleDiff = amount * throttleChangeSpeed * Time.deltaTime;

        throttle += throttleDiff;

        thrusting = true;

        if(throttleDiff > 0)
        {
            // Fuel burns one unit per second only while the throttle is rising.
            fuel -= Time.deltaTime;
        }
    }

    public void Yaw( float amount )
    {
        var amt = (amount * Time.deltaTime * yprSpeed.y * yprBonus);

        transform.Rotate(0, amt, 0);

        // Surface angles are only stored here for UpdateFlaps. An input of ±1 gives ±30° of
        // rudder, ±45° of aileron and ∓45° of elevator.
        rudderAngle = amount * 30;

        recentMotion += Mathf.Abs(amt) * recentMotionScalar;
    }

    public void Roll( float amount )
    {
        var amt = -amount * Time.deltaTime * yprSpeed.z * yprBonus;

        transform.Rotate(0, 0, amt);

        aileronAngle = amount * 45;

        recentMotion += Mathf.Abs(amt) * recentMotionScalar;
    }

    public void Pitch( float amount )
    {
        // Pitch is scaled by airflow, so a fully stalled aircraft cannot pitch.
        var amt = amount * airflow * Time.deltaTime * yprSpeed.x * yprBonus;

        transform.Rotate(amt, 0, 0);

        elevatorAngle = amount * -45;

        recentMotion += Mathf.Abs(amt) * recentMotionScalar;
    }

    public void Dive( float amount )
    {
        if(climbAngle > -175f)
        {
            // The axis is the right vector flattened to horizontal and reversed when upside down.
            // Dive uses fixedDeltaTime, unlike the other control methods.
            var vec = transform.right;
            vec.y = 0;

            if(transform.up.y < 0f)
            {
                vec *= -1;
            }

            transform.RotateAround(vec, amount * Time.fixedDeltaTime);
        }
    }

	// Update is called once per frame
	void LateUpdate ()
	{
        UpdateFlaps();
	}

	void FixedUpdate ()
    {
        // With no input this frame, throttle eases back to 1 and snaps there within 0.01; cut
        // engines stay cut.
        if(throttleDiff == 0f && _throttle > 0)
        {
    		throttle = Mathf.Lerp(throttle, 1, Time.fixedDeltaTime * throttleChangeSpeed * 2);

            if(Mathf.Abs(throttle - 1) < .01f)
            {
                throttle = 1;
            }
        }

        // Fuel regenerates on any step without rising throttle. A regen rate of 2 refills 10 units
        // from empty in 5 s.
        if(throttleDiff <= 0 && fuel < maxFuel)
        {
            fuel += Time.fixedDeltaTime * fuelRegenRate;
        }

        recentMotion = Mathf.Clamp(recentMotion, 0, recentMotionMax);

        if(recentMotion > 0)
        {
            recentMotion -= Time.fixedDeltaTime * recentMotionDecay;
        }

        var airspeed = this.airspeed;
        // This works out to 2 - throttle: throttle 0.5 gives 1.5× turn rate, and 1.5 gives 0.5×.
        yprBonus = Mathf.Clamp(1 - throttle + 1, .5f, 1.5f);
        // Lift depends on airflow, not airspeed. With wingArea 15 and default gravity, full
        // airflow gives about 147.
        var lift = airflow * -Physics.gravity.y * wingArea;

        var thrust = maxThrust * throttle;

        // Calculate climb angle
        var flatForward = transform.forward;
        flatForward.y = 0;

        // The angle between forward and its horizontal projection gets its sign from forward.y, so
        // it is negative when nose-down.
        climbAngle =
            Vector3.Angle(flatForward, transform.forward);

        if(transform.forward.y < 0)
        {
            climbAngle *= -1;
        }

        float bias = 1;

        if(lift > 0)
        {
                if(climbAngle > 0)
                {
                    // For example, with baseDrag 2 and climbPerformance 3, climbing at 45° aims
                    // drag at lerp(2, 0.667, 0.5) ≈ 1.33. Drag then drifts there at dragLerpSpeed.
                    bias = Mathf.Lerp(baseDrag, baseDrag/climbPerformance, climbAngle/90f);
                }
                else
                {
                    bias = Mathf.Lerp(baseDrag, baseDrag/divePerformance, -climbAngle/90f);
                }

            rigidbody.drag = Mathf.Lerp(rigidbody.drag, bias, Time.fixedDeltaTime*dragLerpSpeed);
        }

        // Calculate bank angle
        bankAngle = transform.rotation.eulerAngles.z;
        if(bankAngle > 180)
        {
            // Euler z is mapped into -180..180 and negated, so z=350 gives 10 and z=20 gives -20.
            bankAngle = -(360 - bankAngle);
        }
        bankAngle *= -1;
        

        // Calculate Bank
        if(Mathf.Abs(bankAngle) <= 90) // arbitrary wings level max bank angle
        {
            // A bank of 45° yaws about world up at half of bankSpeed per second. Past ±90°, a dive
            // of 0.2 is applied instead.
            var yaw = bankAngle/90.0f;

            transform.Rotate(0, (yaw * bankSpeed) * Time.fixedDeltaTime, 0, Space.World);
        }
        else
        {
            var dive = recentMotionDecay;

            Dive(dive);
        }

        // VECTORS

        var thrust_vec = new Vector3(0, 0, thrust);
        thrust_vec = transform.TransformDirection(thrust_vec);
        
        var lift_vec = new Vector3(0, lift, 0);

        // APPLY FORCES
        rigidbody.AddForce(thrust_vec * Time.fixedDeltaTime);
        rigidbody.AddForce(lift_vec * Time.fixedDeltaTime);

        // AIRFLOW
        if(transform.position.y >= ceiling || _throttle <= 0)
        {
            airflow = 0;
        }
        else
        if(airspeed < stallAirspeed)
        {
            airflow -= Time.fixedDeltaTime;
            airflow = Mathf.Clamp(airflow, 0, 1);  
        }
        else if(airflow < 1)
        {
            airflow += Time.fixedDeltaTime;
            airflow = Mathf.Clamp(airflow, 0, 1);  
        }

        if(airflow < 1)
        {
            // Any airflow loss adds a dive of 1 - airflow, and a full stall gives the strongest
            // dive.
            Dive(1-airflow);
        }

        // UTILITY
        if(telemetry != null)
        {
            telemetry.text = "lift: " + lift
            + "\n" + "thrust: " + thrust
            + "\n" + "climb: " + climbAngle
            + "\n" + "bank: " + bankAngle;
        }
        
        Debug.DrawLine(transform.position, transform.position + thrust_vec, Color.white);
        Debug.DrawLine(transform.position, transform.position + lift_vec, Color.green);
        Debug.DrawLine(transform.position, transform.position + rigidbody.velocity, Color.magenta);
        
        // Clearing throttleDiff makes the next step ease the throttle unless Thrust is called
        // again first.
        throttleDiff = 0f;
        thrusting = false;
    }

    public static float GetLiftForce(float airspeed, float planformArea, float liftCoefficient)
    {
        // This is the lift form ½ρv²SC with ρ = 1.225 (sea-level air). FixedUpdate does not call
        // either helper.
        return .5f * p * Mathf.Pow(airspeed, 2) * planformArea * liftCoefficient;
    }

    public static float GetDragForce(float airspeed, float planformArea, float dragCoefficient)
    {
        return .5f * p * Mathf.Pow(airspeed, 2) * planformArea * dragCoefficient;
    }

    public static bool IsAirTarget(GameObject target)
    {
        var af = target.GetComponent<Airfoil>();
        return af != null;
    }

    void UpdateFlaps()
    {
        foreach(var rud in rudders)
        {
            // Only the local y angle of each rudder is replaced; the other axes are kept.
            var ang = rud.localRotation.eulerAngles;
            ang.y = rudderAngle;
            rud.localRotation = Quaternion.Euler(ang);
        }

        // Elevons mix elevator with ± aileron and are clamped to ±45°. A full roll with no pitch
        // sets the two sides to opposite 45° angles.
        var left = aileronAngle + elevatorAngle;
        var right = -aileronAngle + elevatorAngle;
        
        foreach(var leftElevon in leftElevons)
        {
            var rot = leftElevon.localRotation.eulerAngles;
            rot.x = Mathf.Clamp(right, -45, 45);
            leftElevon.localRotation = Quaternion.Euler(rot);
        }

        foreach(var rightElevon in rightElevons)
        {
            var rot = rightElevon.localRotation.eulerAngles;
            rot.x = Mathf.Clamp(left, -45, 45);
            rightElevon.localRotation = Quaternion.Euler(rot);
        }
    }
}
