/*
 * Holds a chassis's base payload and avionics figures as plain fields.
 */
using UnityEngine;

public class LoadoutChassis : MonoBehaviour {
	public int basePayload;
	public int baseAvionics;
}
