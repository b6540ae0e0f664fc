using UnityEngine;

/// <summary>
/// Destroys its GameObject once time (seconds, counted down from now) runs out.
/// </summary>
public class DestroyTimer : MonoBehaviour
{
	public float time;

	void Update()
	{
		time -= Time.deltaTime;
		if (time <= 0)
		{
			Destroy(gameObject);
		}
	}
}
