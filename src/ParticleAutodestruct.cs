/*
 * Destroys a non-looping particle object after one duration. DestroyGracefully lets any particle
 * object detach, stop looping and emitting, and be destroyed one duration later.
 */
using UnityEngine;

public class ParticleAutodestruct : MonoBehaviour
{
	void Start()
	{
		if (particleSystem.loop == false)
		{
			Destroy(gameObject, particleSystem.duration);
		}
	}
	
	public void DestroyGracefully()
	{
		DestroyGracefully(gameObject);
	}
	
	public static void DestroyGracefully(GameObject go)
	{
		go.transform.parent = null;
		go.particleSystem.loop = false;
		go.particleSystem.enableEmission = false;
		Destroy(go, go.particleSystem.duration);
	}

}
