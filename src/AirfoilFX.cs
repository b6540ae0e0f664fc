using UnityEngine;

[RequireComponent(typeof(Airfoil))]
public class AirfoilFX : MonoBehaviour
{
    Airfoil airfoil;

	// Use this for initialization
	void Awake ()
    {
        airfoil = GetComponent<Airfoil>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}
