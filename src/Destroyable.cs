using UnityEngine;

/// <summary>
/// Hit points and team of anything that can be shot. Takes "OnDamage" and "OnHeal", reports
/// damage, and on reaching zero reports the kill once; the GameObject itself stays.
/// </summary>
public class Destroyable : MonoBehaviour
{
	public delegate void OnDamaged(DamageEvent d);
	public event OnDamaged OnDamagedEvent;
	public event System.Action<Destroyable> OnDestroyableKilled;

	public int hitPoints = 100;
	public int currentHitPoints;
	// 1 is the player's side, 2 is hostile.
	public int team;

	bool killed;

	void Start()
	{
		// Set here so changes to hitPoints made before Start (aero mods) count.
		currentHitPoints = hitPoints;
		// Menus and single-job scenes have no Director.
		if (Director.Instance != null)
		{
			Director.Instance.targets.Add(this);
		}
		// Spawned objects take their team's colours here, once the spawner has set the team.
		if (TeamSettings.Instance != null)
		{
			TeamSettings.Instance.SetTeamMaterial(gameObject, team);
		}
	}

	void OnDestroy()
	{
		if (Director.Instance != null)
		{
			Director.Instance.targets.Remove(this);
		}
	}

	void OnDamage(DamageEvent d)
	{
		// SendMessage also reaches a disabled component: switched off, it takes no damage (god mode).
		if (!enabled || killed)
		{
			return;
		}
		currentHitPoints = Mathf.Clamp(currentHitPoints - d.damage, 0, hitPoints);
		if (d.damage > 0)
		{
			if (OnDamagedEvent != null)
			{
				OnDamagedEvent(d);
			}
			SendMessage("OnDamaged", d, SendMessageOptions.DontRequireReceiver);
		}
		if (currentHitPoints == 0)
		{
			Kill(d);
		}
	}

	void OnHeal(int amount)
	{
		if (!killed)
		{
			currentHitPoints = Mathf.Clamp(currentHitPoints + amount, 0, hitPoints);
		}
	}

	void Kill(DamageEvent d)
	{
		killed = true;
		d.victim = gameObject;
		if (OnDestroyableKilled != null)
		{
			OnDestroyableKilled(this);
		}
		// The Director pays for the kill first: a command centre's OnKill ends the island and saves.
		if (Director.Instance != null)
		{
			Director.Instance.SendMessage("OnDestroyed", d, SendMessageOptions.DontRequireReceiver);
		}
		// Reaches Fighter, AITower, CommandCenter, AirbaseSpawner and the controllers parented
		// under the aircraft.
		BroadcastMessage("OnKill", SendMessageOptions.DontRequireReceiver);
		// The killer's controllers sit under its aircraft, so the message is broadcast.
		if (d.owner != null)
		{
			d.owner.BroadcastMessage("OnKillAdded", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
