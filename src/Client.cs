/*
 * Joins a local or listed server as a client on the port Server listens on, and adopts the random
 * seed the server sends through SyncSeed.
 */
using UnityEngine;

public class Client : MonoBehaviour {

	void Start () {
	}

	public void TryConnect()
	{
		Network.Connect("127.0.0.1", 25052);
	}

    void JoinServer (HostData hostData)
    {
        Network.Connect(hostData);
    }

    void OnConnectedToServer()
    {
        Debug.Log("NETWORK: Joined server as client");
    }

    [RPC]
    void SyncSeed(int newSeed)
    {
        Random.seed = newSeed;
        SkyRogueContinentGenerator.syncSeed = newSeed;

        Debug.Log("NETWORK [RPC] : SyncSeed " + newSeed);
    }
}
