using UnityEngine;
using InControl;

/// <summary>
/// Static input helpers over InControl shared by gameplay and menus.
/// </summary>
public class ControlInput
{
	private static bool enableMove = true;
	private static float lastMoveTime = 0;
	private static Vector2 menuStick = Vector2.zero;

	public static InputDevice GetPlayerInput(int playerNumber)
	{
		if (GameSettings.playerCount == 1)
		{
			return InputManager.ActiveDevice;
		}
		else
		{
			// More than two devices is taken to mean a keyboard profile is present; it is hidden
			// so device indices line up with player numbers.
			if (InputManager.Devices.Count > 2)
			{
				// HACK!!
				// Since the current setup of InControl hides the keyboard profiles whenever a joystick is plugged in, but we
				// want to play with a joystick and a keyboard for local co-op, we first hide all keyboard profiles (which should
				// be devices[2] if keyboard is plugged in) before fetching the device at our playerNumber.
				InputManager.HideDevicesWithProfile (typeof(SkyRogueKeyboardProfile));
			}

			// This line fetches the player device for local co-op
			int playerIndex = playerNumber - 1;
			// playerNumber is 1-based; it throws if fewer devices than players are connected.
			InputDevice temp = InputManager.Devices[playerIndex];
			return temp;
		}
	}

	public static Vector2 GetRawStick( EStick stickId )
	{
		InputDevice input = InputManager.ActiveDevice;
		return GetRawStick(input, stickId);
	}

	public static Vector2 GetRawStick(InputDevice device, EStick stickId)
	{
		if (stickId == EStick.Left)
		{
			return device.LeftStick.Vector;
		}
		else if (stickId == EStick.Right)
		{
			return device.RightStick.Vector;
		}
		else if (stickId == EStick.Triggers)
		{
			return new Vector2(device.LeftTrigger.Value, device.RightTrigger.Value);
		}
		else if (stickId == EStick.Bumpers)
		{
			// Can I use a unified API for bumper input? Right now, press and release can't be checked easily
			float bumperValue = 0;
			if (device.RightBumper.IsPressed)
			{
				bumperValue = 1.0f;
			}
			else if (device.LeftBumper.IsPressed)
			{
				bumperValue = -1.0f;
			}
			return new Vector2( bumperValue, 0 );
		}
		return Vector2.zero;
	}

	public static Vector2 GetMenuStick() 
	{
		return menuStick;
	}

	// Return if device input has occurred without repeat. Frame distance > 2
	public static void UpdateMenuStick()
	{
		// Guards against running twice in one frame, which would eat the single press.
		if (Time.time == lastMoveTime)
		{
			return;
		}

		lastMoveTime = Time.time;

		menuStick = Vector2.zero;
		InputDevice input = InputManager.ActiveDevice;
		Vector2 rawStick = GetRawStick(input, EStick.Left);
		float throttle = FlightController.GetThrottle(false);

		// Stick needs at least 0.8 deflection; any non-zero throttle or bumper counts.
		if (Mathf.Abs(rawStick.y) >= 0.8f || throttle != 0)
		{
			if (rawStick.y > 0 || throttle > 0)
			{
				menuStick.y = 1.0f;
			}
			else if (rawStick.y < 0  || throttle < 0)
			{
				menuStick.y = -1.0f;
			}
		}

		float bumper = GetRawStick(input, EStick.Bumpers).x;
		if (Mathf.Abs(rawStick.x) >= 0.8f || bumper != 0)
		{
			if (rawStick.x > 0 || bumper > 0)
			{
				menuStick.x = 1.0f;
			}
			else if (rawStick.x < 0 || bumper < 0)
			{
				menuStick.x = -1.0f;
			}
		}

		if (menuStick == Vector2.zero)
		{
			enableMove = true;
		}
		else if (!enableMove)
		{
			menuStick = Vector2.zero;
		}
		else
		{
			enableMove = false;
		}
	}
}
