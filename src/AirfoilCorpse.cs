/*
 * Turns a downed aircraft into a falling wreck. Start enables gravity, frees the rigidbody,
 * removes its AIFlyer and Fighter, and attaches a damage effect. Each frame it keeps rolling, and
 * it explodes on dropping below y 0 or on hitting anything not tagged Bullet.
 */
using UnityEngine;

public class AirfoilCorpse : MonoBehaviour
{
    Airfoil airfoil;
    public GameObject boomPrefab;
    public GameObject damagePrefab;

    // Use this for initialization
    void Start ()
    {
        airfoil = GetComponent<Airfoil>();

        rigidbody.useGravity = true;
        rigidbody.isKinematic = false;
        rigidbody.constraints = RigidbodyConstraints.None;

        var AI = GetComponent<AIFlyer>();
        if(AI != null)
        {
            Destroy(AI);
        }

        var destroyable = GetComponent<Fighter>();
        if(destroyable != null)
        {
            Destroy(destroyable);
        }

        var damage = Instantiate(damagePrefab, transform.position, transform.rotation) as GameObject;
        damage.transform.parent = transform;
    }
	
    void Update ()
    {
        airfoil.Roll(1);
        // A zero throttle makes Airfoil's FixedUpdate drop airflow, and so lift, to zero, along
        // with thrust.
        airfoil.CutEngines();

        if(transform.position.y < 0f)
        {
            KillCorpse();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.CompareTag("Bullet"))
        {
            return;
        }

        KillCorpse();
    }

    void KillCorpse()
    {
        print("Splash down : " + gameObject.name);

        Instantiate(boomPrefab, transform.position, Quaternion.identity);

        Destroy(gameObject);

        // Destroy takes effect at the end of the frame, so the children are still found here.
        var particles = GetComponentsInChildren<ParticleAutodestruct>();

        foreach(var particle in particles)
        {
            particle.DestroyGracefully();
        }
    }
}
