using UnityEngine;

/// <summary>
/// No behaviour is defined yet.
/// </summary>
public class YouDiedAnimation: MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
