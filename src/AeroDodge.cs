/*
 * Applies a short sideways or forward push to its owner's rigidbody. Fire checks the cooldown,
 * picks a force from stick input and plays effects. FixedUpdate then adds that force each physics
 * step until dodgeTime has passed, and disables the component again. Start needs owner set, with
 * an audio source and a FlightController beneath it.
 */
using UnityEngine;
using System.Collections;

public class AeroDodge : MonoBehaviour
{
    public Transform owner;
    public AnimationCurve forceCurve;
    public float dodgeForce = 1000f;
    public float dodgeTime = 1f;
    public float rate = 1f;
    public bool forwardBoost;
    public bool screenShake;
    public bool useRoll;
    public AudioClip sound;
    private float lastDodge;
    private Vector3 activeForce;
    private FlightController controller;
    private AudioSource audioSource;

    void Start ()
    {
        // Kept disabled so FixedUpdate pushes nothing until Fire enables it.
        enabled = false;
        audioSource = owner.audio;
        controller = owner.GetComponentInChildren<FlightController>();
    }

    void Fire ()
    {
        // With rate 1, a second Fire half a second after the first is ignored.
        if (Time.time - lastDodge > rate) {
            enabled = true;
            lastDodge = Time.time;
        } else {
            return;
        }

        // owner.right is sampled once, so the push keeps this world direction for the whole dodge
        // even if the plane turns.
        Vector3 dir = owner.right;
        Vector3 normal = owner.up;
        float rollDir = ControlInput.GetRawStick(controller.input, EStick.Bumpers).x; // for directional roll
        float thrustDir = controller.GetCurrentStick(controller.input).y;
        if (useRoll) {
            rollDir += controller.GetCurrentStick(controller.input).x;
            rollDir = Mathf.Clamp(rollDir, -1f, 1f);
        }

        if (forwardBoost) {
            // A forward boost is not divided by dodgeTime and skips the twirl.
            activeForce = owner.forward * dodgeForce;
            DoEffects();
            return;
        }

        if (rollDir != 0) {

            // Only the sign is kept, so an input of -0.3 gives a full leftward push of
            // -dodgeForce/dodgeTime, which is -1000 with the defaults.
            rollDir = Mathf.Sign(rollDir);

            float amount = rollDir * (dodgeForce / dodgeTime);
            activeForce = dir * amount;

            DoEffects();

            DoTwirl(rollDir);
        }		
    }
	
    void FixedUpdate() {
        if (Time.time - lastDodge > dodgeTime) {
            activeForce = Vector3.zero;
            enabled = false;
            return;
        }

        // The force is scaled by the fixed step, so at 0.02 s a force of 1000 becomes 20 per step.
        owner.rigidbody.AddForce(activeForce * Time.fixedDeltaTime);
    }

    void AttachTo(Transform newOwner) {
        owner = newOwner;
        Destroy(transform.Find("graphics").gameObject);
    }

    #region Effects
    void DoTwirl(float direction) {
        Transform graphics = owner.Find("graphics");
        Hashtable args = new Hashtable();
        args.Add("time", dodgeTime);

        args.Add("amount", new Vector3(0f, 0f, 360f * -direction));
        args.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.Stop(graphics.gameObject);
        // Stopping the old tween and resetting the rotation makes each twirl start level and end
        // after a full turn.
        graphics.localRotation = Quaternion.identity;
        iTween.RotateAdd(graphics.gameObject, args);
    }

    void DoEffects()
    {
        audioSource.PlayOneShot(sound);

        if (screenShake) {
            Camera.main.GetComponent<Shake>().OnShake(dodgeTime, 0.5f);
        }
    }

    #endregion
}
