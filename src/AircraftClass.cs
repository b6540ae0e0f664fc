/// <summary>
/// Aircraft categories with fixed integer values, where Any is zero and so the default.
/// </summary>
public enum AircraftClass
{
	Any		= 0,
	
	Fighter	= 1,
	Intercetpor	= 2,
	Bomber	= 3,
	Megabomber = 4,
	Utility = 5,
}
