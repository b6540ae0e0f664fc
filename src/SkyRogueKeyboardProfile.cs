using UnityEngine;
using InControl;

/// <summary>
/// The keyboard (and mouse buttons) as an InControl device named "Keyboard". Mouse steering itself
/// is read by FlightController from the cursor; this profile only maps keys and buttons.
/// </summary>
public class SkyRogueKeyboardProfile : CustomInputDeviceProfile
{
	public SkyRogueKeyboardProfile()
	{
		Name = "Keyboard";
		Meta = "Keyboard and mouse";

		ButtonMappings = new InputControlMapping[]
		{
			// Cycle targets, confirm in menus.
			new InputControlMapping { Handle = "Target", Target = InputControlType.Action1, Source = KeyCodeButton(KeyCode.Space, KeyCode.Return) },
			// Special weapon.
			new InputControlMapping { Handle = "Special", Target = InputControlType.Action2, Source = KeyCodeButton(KeyCode.LeftShift) },
			// Primary fire, held.
			new InputControlMapping { Handle = "Fire", Target = InputControlType.Action3, Source = KeyCodeButton(KeyCode.LeftControl) },
			new InputControlMapping { Handle = "Fire", Target = InputControlType.Action3, Source = MouseButton0 },
			// Switch weapon: tap cycles, hold shows the wheel.
			new InputControlMapping { Handle = "Switch Weapon", Target = InputControlType.Action4, Source = KeyCodeButton(KeyCode.Tab) },
			// Yaw.
			new InputControlMapping { Handle = "Yaw Left", Target = InputControlType.LeftBumper, Source = KeyCodeButton(KeyCode.A) },
			new InputControlMapping { Handle = "Yaw Right", Target = InputControlType.RightBumper, Source = KeyCodeButton(KeyCode.D) },
			// Weapon slots 1 to 4, in the order WeaponsController reads the d-pad.
			new InputControlMapping { Handle = "Weapon 1", Target = InputControlType.DPadUp, Source = KeyCodeButton(KeyCode.Alpha1) },
			new InputControlMapping { Handle = "Weapon 2", Target = InputControlType.DPadRight, Source = KeyCodeButton(KeyCode.Alpha2) },
			new InputControlMapping { Handle = "Weapon 3", Target = InputControlType.DPadDown, Source = KeyCodeButton(KeyCode.Alpha3) },
			new InputControlMapping { Handle = "Weapon 4", Target = InputControlType.DPadLeft, Source = KeyCodeButton(KeyCode.Alpha4) },
			new InputControlMapping { Handle = "Track Target", Target = InputControlType.RightStickButton, Source = KeyCodeButton(KeyCode.R) },
			new InputControlMapping { Handle = "Pause", Target = InputControlType.Start, Source = KeyCodeButton(KeyCode.Pause) },
		};

		AnalogMappings = new InputControlMapping[]
		{
			// Keyboard steering and menu moves.
			new InputControlMapping { Handle = "Roll", Target = InputControlType.LeftStickX, Source = KeyCodeAxis(KeyCode.LeftArrow, KeyCode.RightArrow) },
			new InputControlMapping { Handle = "Pitch", Target = InputControlType.LeftStickY, Source = KeyCodeAxis(KeyCode.DownArrow, KeyCode.UpArrow) },
			new InputControlMapping { Handle = "Look X", Target = InputControlType.RightStickX, Source = KeyCodeAxis(KeyCode.J, KeyCode.L) },
			new InputControlMapping { Handle = "Look Y", Target = InputControlType.RightStickY, Source = KeyCodeAxis(KeyCode.K, KeyCode.I) },
			// The keyboard throttle is one axis on the left trigger (S -1, W +1), read by
			// FlightController.GetThrottle(false); W also pulls the right trigger so the two-trigger
			// reading gives the same throttle.
			new InputControlMapping { Handle = "Throttle", Target = InputControlType.LeftTrigger, Source = KeyCodeAxis(KeyCode.S, KeyCode.W) },
			new InputControlMapping { Handle = "Throttle Up", Target = InputControlType.RightTrigger, Source = KeyCodeButton(KeyCode.W) },
		};
	}
}
