/// <summary>
/// States representing which combinations of controller sticks are in use
/// by a player.
/// </summary>
public enum EStick
{
	/// <summary>
	/// Each value names a different mapping of camera, aim and power to the controller inputs.
	/// </summary>
	Left,	//Camera control set to the left stick, aiming set to the right.
	Right,	//Aiming control and power control set the left stick, camera control set to right stick
	Triggers,	//Camera control set to left stick, aiming control and power control set to left bumper and right bumpers respectively.
	/// <summary>
	/// Bumpers puts aiming and power on the triggers, while Triggers puts them on the bumpers.
	/// </summary>
	Bumpers,	//Camera control set to left stick, power control set to left trigger, aiming set to right trigger and back button to flip the aircraft
}
