/// <summary>
/// Types of AI behaviour for both AI and player.
/// Player will have access to a select set to allow them to change what they're doing as mission runs on.
/// </summary>
public enum AIBehaviour
{
	None,
	Fly,
	AirCombat,
	LevelBombing,
	Follow,
	/// <summary>
	/// Max marks the count and is not a behaviour.
	/// </summary>
	Max
}
