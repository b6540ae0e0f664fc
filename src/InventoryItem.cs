using UnityEngine;

/// <summary>
/// Placeholder component with no behaviour; the empty Start and Update hooks do nothing.
/// </summary>
public class InventoryItem : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
