using UnityEngine;

/// <summary>
/// Copies the target's position, not rotation, every frame; target must be set.
/// </summary>
public class Follow : MonoBehaviour
{
	public Transform target;
	
	// Update is called once per frame
	void Update()
	{
		transform.position = target.position;
	}
}
