using System;

public enum AircraftSlot
{
	/// <summary>
	/// Stored numbers must keep these values, so new slots go at the end.
	/// </summary>
	Any		= 0,		//For searching for aircraft that contain an upgrade/mod/weapon in any slot.
	
	PrimaryWeapon	= 1,	//Single selectable weapon, when changed between missions it counts as a purchase.
	SecondaryWeapon	= 2,	//SubObjectOf SecondaryWeapon, Multiple unique weapons can be loaded
	Special	= 3,	//"Powerup" type item that is permanent upon purchase
	/// <summary>
	/// Behaves like Special.
	/// </summary>
	Skin	= 4,	//Like special, effectively, but a lot of room has been defined for this kind of item since they'll be used heavily for promotion of the alpha sales
	
	AeroMod = 5,	//Limited functionality, primarily handling/maneueverability but some weapons aids available, and will have drawbacks
	/// <summary>
	/// Marked obsolete but still numbered.
	/// </summary>
	Gun = 6,		//OBSOLETE: Will define this expansion in the future, currently model/aircraft type specific
}
