using UnityEngine;

/// <summary>
/// One hit: how much, who fired it, what carried it and on which team; the victim is filled in
/// when the hit kills. Negative damage heals.
/// </summary>
public class DamageEvent
{
	public int damage;
	public GameObject owner;
	public GameObject bullet;
	public int team;
	public GameObject victim;
}
