/*
 * Destroys this object after delay seconds, with probability percentChance, checked once in Awake
 * or Start depending on onAwake.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{
    public float delay;
    public bool onAwake;
    public float percentChance = 1f;

    void Awake()
    {
        if (onAwake)
        {
            TryDestroy();
        }
    }

    void Start()
    {
        if (!onAwake)
        {
            TryDestroy();
        }
    }

    void TryDestroy()
    {
        // Random.value lies between 0 and 1, so percentChance 0.25 destroys roughly one time in
        // four.
        if (Random.value < percentChance)
        {
            Destroy(gameObject, delay);
        }
    }
}
