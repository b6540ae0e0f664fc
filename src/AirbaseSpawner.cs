/*
 * Keeps an airbase's fighter stock. count is the number of fighters available to launch and is
 * refilled by one every resupplyRate seconds. launched tracks the live fighters already out. Every
 * spawnRate seconds Update either launches a patrol fighter while fewer than patrolCount are
 * alive, or otherwise scrambles one when the target from AI.GetClosestTarget is within
 * scrambleRange. Both go through Launch, which enforces maxCount and the stock, and then
 * SpawnFighter, which instantiates the aircraft and sets its team, loadout and AI child. About 0.1
 * s into play, LateStart applies difficulty and places patrolCount fighters directly at patrol
 * zones.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirbaseSpawner : MonoBehaviour
{
    public int team = 1;
    public Transform spawnPoint;
    public int maxCount = 3;
    public int patrolCount = 3;
    public float spawnRate = 10f;
    public float resupplyRate = 60f;
    public float scrambleRange = 2000f;

    public Transform statusLights;

    public GameObject fighterPrefab;
    public GameObject patrolPrefab;
    public GameObject aiPrefab;

    int count;
    float lastSpawnTime;
    float lastResupplyTime;

    Destroyable destroyable;
    List<Destroyable> launched;

    void Start()
    {
        destroyable = transform.parent.GetComponent<Destroyable>();
        launched = new List<Destroyable>();
        count = maxCount;
    }

    /// <summary>
    /// This makes LateStart run once, on the first Update after Time.time passes 0.1.
    /// </summary>
    bool lateStartDone;

    void LateStart()
    {
        DifficultySettings.Instance.ApplyDifficulty(this);

        PrewarmPatrolZones(patrolCount);
    }

    void Update()
    {
        if(!lateStartDone && Time.time > .1f)
        {
            LateStart();
            lateStartDone = true;
        }

        // Update lights
        if(statusLights != null)
        {
            UpdateLights(statusLights);
        }

        // Launch to patrol
        if(spawnRate > 0f && Time.time - lastSpawnTime >= spawnRate)
        {
            // Lost fighters no longer count as on patrol.
            launched.RemoveAll(IsNull);
            // launched holds scrambled and patrol fighters alike, so interceptors also count here.
            // With patrolCount 3 and two live fighters, a patrol is launched; at three the tick
            // goes to Scramble instead.
            if(launched.Count < patrolCount)
            {
                if(Launch(patrolPrefab))
                {
                    var log_msg = string.Format("{0} launching ({1}/{2}, of {3} total) fighters to patrol", transform.parent.name, launched.Count, patrolCount, maxCount);
                    Debug.Log(log_msg);
                }
            }
            else
            {
                Scramble();
            }

            // The timer resets whether or not anything launched, so a refused launch waits a full
            // spawnRate before the next try.
            lastSpawnTime = Time.time;
        }

        // Resupply; the interval counts from when the stock was last full
        if(count >= maxCount)
        {
            // While the stock is full the resupply clock is pinned to now, so the first refill
            // comes resupplyRate after stock drops. For example, with a rate of 60 and a launch at
            // t=100, count rises again at t≥160.
            lastResupplyTime = Time.time;
        }
        if(resupplyRate > 0f && Time.time - lastResupplyTime >= resupplyRate && count < maxCount)
        {
            count++;
            lastResupplyTime = Time.time;
        }
    }

    bool Scramble()
    {
        // The search uses the parent's Destroyable and team, and the range is measured from the
        // parent's position.
        var target = AI.GetClosestTarget(destroyable.transform, destroyable.team, true, false);

        if(target != null)
        {
            var diff = target.position - transform.parent.position;

            if(diff.magnitude < scrambleRange && Launch(fighterPrefab))
            {
                var log_msg = string.Format("{0} scrambling ({1}/{2}) fighters to intercept: {3}", transform.parent.name, launched.Count, maxCount, target.name);
                Debug.Log(log_msg);

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A loadout's aeroPrefab overrides the prefab argument. With a null loadout the WeaponSpawner
    /// is not touched, and with a null aiPrefab the fighter gets no AI at all.
    /// </summary>
    public static Fighter SpawnFighter(GameObject prefab, Vector3 pos, Quaternion rot, int team, Loadout loadoutChoices, GameObject aiPrefab)
    {
        if( loadoutChoices != null && loadoutChoices.aeroPrefab != null )
        {
            prefab = loadoutChoices.aeroPrefab;
        }

        var tgtObj = Instantiate(prefab, pos, rot) as GameObject;

        var tgt = tgtObj.GetComponent<Fighter>();

        tgt.SetTeam(team);

        if(loadoutChoices != null)
        {
            var weaponSpawner = tgt.GetComponent<WeaponSpawner>();

            weaponSpawner.Load(loadoutChoices);
            weaponSpawner.SpawnWeapons();

            if(weaponSpawner.skin != null)
            {
                // The skin is written into slot 1 of TeamSettings' shared team materials, not onto
                // this fighter alone.
                TeamSettings.Instance.teamMaterials[1] = weaponSpawner.skin;
            }
        }
    
        if(aiPrefab != null)
        {
            // Spawn AI
            var aiObj = Instantiate(aiPrefab, tgt.transform.position, tgt.transform.rotation) as GameObject;
            // Parenting the AI object to the fighter means it is destroyed along with the fighter.
            aiObj.transform.parent = tgt.transform;
    
            var ai = aiObj.GetComponent<AIFlyer>();
            var FCS = aiObj.GetComponent<FlightController>();
    
            if(ai != null)
            {
                ai.SetPuppet(tgt.transform);

                // Auto-pop new patrol zone destination
                var patrolZone = PatrolZone.FindClosestPatrolZone(tgt.transform.position);
                // The fighter's Destroyable is registered with the nearest patrol zone, and the
                // AI's first destination comes from that zone.
                if( patrolZone != null )
                {
                    var destroy = tgtObj.GetComponent<Destroyable>();

                    patrolZone.Register(destroy);
                    ai.destination = patrolZone.GetDestination();
                }
            }
    
            if(FCS != null)
            {
                FCS.transform.parent = tgt.transform;
                // Zeroing the local pose puts the controller exactly on the fighter's origin and
                // orientation.
                FCS.transform.localPosition = Vector3.zero;
                FCS.transform.localRotation = Quaternion.identity;
                FCS.SetPuppet(tgt.transform);
            }
        }

        return tgt;
    }

    void PrewarmPatrolZones( int numFighters )
    {
        // Each pass spawns a fighter at the destination of the zone farthest from this base, with
        // identity rotation and no loadout. It takes one from stock without going below zero, and
        // it does not check maxCount.
        for( int i = 0; i < numFighters; ++i )
        {
            var patrolZone = PatrolZone.FindFarthestPatrolZone(transform.position);

            if( patrolZone != null )
            {
                var pos = patrolZone.GetDestination();

                var tgt = SpawnFighter(
                    patrolPrefab, 
                    pos, 
                    Quaternion.identity, 
                    team, 
                    null, aiPrefab);

                launched.Add(tgt.GetComponent<Destroyable>());

                if( count > 0 )
                {
                    count--;
                }
            }
        }
    }

    bool Launch(GameObject prefab)
    {
        // Destroyed fighters are dropped first so that they free their slots.
        launched.RemoveAll(IsNull);

        // For example, with maxCount 3, count 2 and two live fighters, the launch proceeds and
        // count becomes 1. Any empty stock refuses the launch regardless of slots.
        if(launched.Count >= maxCount || count <= 0)
        {
            return false;
        }

        count -= 1;

        var spawner = SpawnFighter(prefab, spawnPoint.position, spawnPoint.rotation, team, null, aiPrefab);

        // Unlike prewarmed fighters, base launches are flagged as launching.
        spawner.launching = true;

        launched.Add(spawner.GetComponent<Destroyable>());

        return true;
    }

    void UpdateLights(Transform lightRoot)
    {
        // The light child named "depleted" is shown when the stock is empty, otherwise the one
        // named "safe"; every other child is disabled.
        string stateName = (count <= 0) ? "depleted" : "safe";

        var stateObject = lightRoot.Find(stateName).gameObject;

        if(!stateObject.activeSelf)
        {
            stateObject.SetActive(true);
        }

        foreach(Transform child in lightRoot)
        {
            if(child.gameObject != stateObject)
            {
                child.gameObject.SetActive(false);
            }
        }
    }

    void OnKill()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Used as the RemoveAll predicate. Unity's overloaded == makes destroyed components compare
    /// equal to null, so they are removed as well.
    /// </summary>
    public static bool IsNull(MonoBehaviour component)
    {
        return component == null;
    }
}

public class SpawnFighterEvent
{
    Transform spawnPoint;
    GameObject prefab;
    GameObject aiPrefab;
    int team;
    Loadout loadout;
}
