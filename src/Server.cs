/*
 * Hosts the network game: it opens the server, shares its random seed with every joining client,
 * and spawns players on remote peers. Spawn sends a JSON loadout and a new view ID to the other
 * peers. They build the fighter in SpawnPlayer and record it by player guid.
 */
using UnityEngine;
using System.Collections.Generic;

public class Server : MonoBehaviour {

    public Dictionary<string, Transform> players;

    private string typeName = "SkyRogue";
    private string gameName = "Test";

    void Start()
    {
        players = new Dictionary<string, Transform>();
    }

	public void StartServer () {
        // Up to 4 connections on port 25052, with NAT punch-through used when there is no public
        // address.
        Network.InitializeServer(4, 25052, !Network.HavePublicAddress());
    }

    void OnServerInitialized()
    {
        Debug.Log("NETWORK: Server Online");
        SkyRogueContinentGenerator.syncSeed = Random.seed;
    }

    void OnPlayerConnected(NetworkPlayer player)
    {
        Debug.Log("NETWORK: Synced seed with client: " + SkyRogueContinentGenerator.syncSeed);
        // RPCMode.Others sends the seed to all other peers, not only the one that just joined.
        networkView.RPC("SyncSeed", RPCMode.Others, SkyRogueContinentGenerator.syncSeed);
    }
	
    public void Spawn(NetworkPlayer networkPlayer, Loadout loadout, Transform spawnPoint)
    {
        var jsonLoadout = loadout.ToJson();

        networkView.RPC("SpawnPlayer", RPCMode.Others,
            networkPlayer, Network.AllocateViewID(),
            jsonLoadout, spawnPoint.position, spawnPoint.rotation);

        string output = string.Format("{0} has spawned.", networkPlayer.guid);
        Debug.Log(output);
    }

    [RPC]
    void SpawnPlayer(NetworkPlayer networkPlayer, NetworkViewID networkViewID, 
        string loadoutJson, Vector3 spawnPosition, Quaternion spawnRotation)
    {
        // A guid already in players is ignored, so a repeated RPC spawns nothing.
        if (players.ContainsKey(networkPlayer.guid) == false)
        {
            var loadout = Loadout.FromJson(loadoutJson);

            Transform tempSpawnPoint = new GameObject().transform;
            tempSpawnPoint.name = "_tempSpawnPoint";
            tempSpawnPoint.position = spawnPosition;
            tempSpawnPoint.rotation = spawnRotation;

            Fighter newPlayer = AirbaseSpawner.SpawnFighter(loadout.aeroPrefab, spawnPosition, spawnRotation, 
                players.Count + 1, loadout, null);

            Director.Instance.SetupPlayerFighter(tempSpawnPoint, null, newPlayer);

            // Every receiver gets the same allocated view ID, so the copies share one network
            // identity.
            newPlayer.networkView.viewID = networkViewID;
            players.Add(networkPlayer.guid, newPlayer.transform);
        }
    }
}
