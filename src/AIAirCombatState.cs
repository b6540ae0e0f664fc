/// <summary>
/// The air combat state; the dogfighting itself is done by AIFlyer, so it keeps the base hooks.
/// </summary>
public class AIAirCombatState : AIState
{
	public AIAirCombatState()
	{
		behaviour = AIBehaviour.AirCombat;
	}
}
