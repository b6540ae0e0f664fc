/// <summary>
/// Declared order sets the numeric values; Max counts the modes.
/// </summary>
public enum EFlightCameraMode
{
	/// <summary>
	/// Standard chase cam behavior, similar to a WoW camera.
	/// Keeps you focused on the front of your aircraft at a set location behind you regardless of what your head rotation is (so you can look at an enemy) but exhibits a delay
	/// when you change directions on your head controls, to give the illusion that the body of the aircraft is catching up while allowing you to more
	/// effectively engage the enemy
	/// </summary>
	Chase,
	
	/// <summary>
	/// Keeps the camera more heavily focused on the aircraft at the target location, though at a separate non-set angle maintained by you, with the option of pulling
	/// back for more information but without closing to a distance where you won't know who may be attacking you from behind.
	/// Effectively, this mode keeps the body of the aircraft in the center vertically, with the more distant targets appearing more to the top of the screen
	/// </summary>
	FlyBy,
	
	/// <summary>
	/// Permits head control as normal, with a longer delay in following where you're actually aiming, and faster pullback when not following a target (as you cannot stare at one waypoint for ever)
	/// without splitting the camera.
	/// </summary>
	TrackTarget,
	
	/// <summary>
	/// Free camera not bound to the aircraft's heading
	/// </summary>
	Orbit,
	
	/// <summary>
	/// Attached directly on the pilot, the camera cannot detach, only rotate.
	/// </summary>
	Cockpit,
	
	/// <summary>
	/// Equals the number of real modes (5), so new modes must go before it.
	/// </summary>
	Max
}
