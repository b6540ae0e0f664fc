/*
 * Per-weapon tally of shots fired, shots hit and damage dealt.
 */
using UnityEngine;

public class WeaponStats {
	public string weaponName;
	public int shotsFired;
	public int shotsHit;
	public int damageDealt;

	public WeaponStats
	(

	) {}
}
