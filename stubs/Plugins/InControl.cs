// Stand-in for the InControl plug-in (input devices over Unity's Input): plain devices read from the engine stand-in's Input.
//
// Gamepad mapping (joystick device n = slot n of Input.GetJoystickNames(), n = 1..4; empty names are no device):
//   axes, Input.GetAxis("joystick n axis k"):
//     0 LeftStick X (right +), 1 LeftStick Y (up +), 2 RightStick X (right +), 3 RightStick Y (up +),
//     4 LeftTrigger (0..1), 5 RightTrigger (0..1)
//   buttons, KeyCode.Joystick{n}Button{b}:
//     0 Action1, 1 Action2, 2 Action3, 3 Action4, 4 LeftBumper, 5 RightBumper, 6 Back, 7 Start,
//     8 LeftStickButton, 9 RightStickButton, 10 DPadUp, 11 DPadDown, 12 DPadLeft, 13 DPadRight
//   Command is the Back button (the game pauses on Start and quits on Command).
// Devices: the joysticks in slot order, then one device per CustomInputDeviceProfile subclass found in the loaded
// assemblies (the game's SkyRogueKeyboardProfile: the keyboard device), as InControl's profile auto-discovery.
// A control is pressed when |value| > 0.5; WasPressed/WasReleased are the edges between two frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace InControl
{
	public enum InputControlType
	{
		LeftStickX,
		LeftStickY,
		RightStickX,
		RightStickY,
		LeftTrigger,
		RightTrigger,
		LeftBumper,
		RightBumper,
		Action1,
		Action2,
		Action3,
		Action4,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
		LeftStickButton,
		RightStickButton,
		Start,
		Back,
		// Start or Back.
		Command
	}

	public class InputControl
	{
		public readonly InputControlType Target;

		bool lastState;

		public InputControl(InputControlType target)
		{
			Target = target;
		}

		public float Value { get; private set; }

		public float LastValue { get; private set; }

		public bool HasChanged
		{
			get { return Value != LastValue; }
		}

		public bool IsPressed
		{
			get { return Mathf.Abs(Value) > 0.5f; }
		}

		public bool WasPressed
		{
			get { return IsPressed && !lastState; }
		}

		public bool WasReleased
		{
			get { return !IsPressed && lastState; }
		}

		internal void UpdateWithValue(float value)
		{
			lastState = IsPressed;
			LastValue = Value;
			Value = value;
		}
	}

	public class TwoAxisInputControl
	{
		readonly InputControl x;
		readonly InputControl y;

		public TwoAxisInputControl(InputControl x, InputControl y)
		{
			this.x = x;
			this.y = y;
		}

		public Vector2 Vector
		{
			get { return new Vector2(x.Value, y.Value); }
		}
	}

	public class InputDevice
	{
		// No device: every control reads zero.
		public static readonly InputDevice Null = new InputDevice("None", "");

		static readonly InputControlType[] buttonTypes =
		{
			InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4,
			InputControlType.LeftBumper, InputControlType.RightBumper, InputControlType.LeftStickButton,
			InputControlType.RightStickButton, InputControlType.Start, InputControlType.Back
		};

		readonly InputControl[] controls;
		readonly InputControl anyButton = new InputControl(InputControlType.Action1);

		public InputDevice(string name, string meta)
		{
			Name = name;
			Meta = meta;
			controls = new InputControl[Enum.GetValues(typeof(InputControlType)).Length];
			for (int i = 0; i < controls.Length; i++)
			{
				controls[i] = new InputControl((InputControlType)i);
			}
			LeftStick = new TwoAxisInputControl(GetControl(InputControlType.LeftStickX), GetControl(InputControlType.LeftStickY));
			RightStick = new TwoAxisInputControl(GetControl(InputControlType.RightStickX), GetControl(InputControlType.RightStickY));
		}

		public string Name { get; protected set; }

		public string Meta { get; protected set; }

		// The update count at which a control last moved or was pressed; 0 when never.
		public ulong LastChangeTick { get; private set; }

		public TwoAxisInputControl LeftStick { get; private set; }

		public TwoAxisInputControl RightStick { get; private set; }

		public InputControl LeftTrigger { get { return GetControl(InputControlType.LeftTrigger); } }

		public InputControl RightTrigger { get { return GetControl(InputControlType.RightTrigger); } }

		public InputControl LeftBumper { get { return GetControl(InputControlType.LeftBumper); } }

		public InputControl RightBumper { get { return GetControl(InputControlType.RightBumper); } }

		public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }

		public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }

		public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }

		public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }

		public InputControl DPadUp { get { return GetControl(InputControlType.DPadUp); } }

		public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }

		public InputControl DPadLeft { get { return GetControl(InputControlType.DPadLeft); } }

		public InputControl DPadRight { get { return GetControl(InputControlType.DPadRight); } }

		public InputControl RightStickButton { get { return GetControl(InputControlType.RightStickButton); } }

		// Pressed while any button (actions, bumpers, stick buttons, Start, Back) is held.
		public InputControl AnyButton
		{
			get { return anyButton; }
		}

		public InputControl GetControl(InputControlType type)
		{
			return controls[(int)type];
		}

		// The raw value of one control this frame; the device kinds below read Input.
		protected virtual float ReadValue(InputControlType type)
		{
			return 0f;
		}

		internal void Update(ulong tick)
		{
			bool used = false;
			foreach (InputControl control in controls)
			{
				if (control.Target == InputControlType.Command)
				{
					continue;
				}
				control.UpdateWithValue(ReadValue(control.Target));
				used |= control.HasChanged && control.Value != 0f;
			}
			bool command = GetControl(InputControlType.Back).IsPressed;
			GetControl(InputControlType.Command).UpdateWithValue(command ? 1f : 0f);

			bool any = false;
			foreach (InputControlType type in buttonTypes)
			{
				any |= GetControl(type).IsPressed;
			}
			anyButton.UpdateWithValue(any ? 1f : 0f);

			if (used)
			{
				LastChangeTick = tick;
			}
		}
	}

	// Joystick device n, read with the mapping at the top of this file.
	public class JoystickInputDevice : InputDevice
	{
		public readonly int JoystickNumber;

		public JoystickInputDevice(int joystickNumber, string joystickName)
			: base(joystickName, "Joystick " + joystickNumber + " (plain gamepad mapping)")
		{
			JoystickNumber = joystickNumber;
		}

		protected override float ReadValue(InputControlType type)
		{
			switch (type)
			{
				case InputControlType.LeftStickX: return Axis(0);
				case InputControlType.LeftStickY: return Axis(1);
				case InputControlType.RightStickX: return Axis(2);
				case InputControlType.RightStickY: return Axis(3);
				case InputControlType.LeftTrigger: return Axis(4);
				case InputControlType.RightTrigger: return Axis(5);
				case InputControlType.Action1: return Button(0);
				case InputControlType.Action2: return Button(1);
				case InputControlType.Action3: return Button(2);
				case InputControlType.Action4: return Button(3);
				case InputControlType.LeftBumper: return Button(4);
				case InputControlType.RightBumper: return Button(5);
				case InputControlType.Back: return Button(6);
				case InputControlType.Start: return Button(7);
				case InputControlType.LeftStickButton: return Button(8);
				case InputControlType.RightStickButton: return Button(9);
				case InputControlType.DPadUp: return Button(10);
				case InputControlType.DPadDown: return Button(11);
				case InputControlType.DPadLeft: return Button(12);
				case InputControlType.DPadRight: return Button(13);
			}
			return 0f;
		}

		float Axis(int axis)
		{
			return Input.GetAxis("joystick " + JoystickNumber + " axis " + axis);
		}

		float Button(int button)
		{
			return Input.GetKey(KeyCode.Joystick1Button0 + (JoystickNumber - 1) * 20 + button) ? 1f : 0f;
		}
	}

	// A device whose controls come from a CustomInputDeviceProfile's mappings.
	public class CustomProfileInputDevice : InputDevice
	{
		public readonly CustomInputDeviceProfile Profile;

		public CustomProfileInputDevice(CustomInputDeviceProfile profile)
			: base(profile.Name, profile.Meta)
		{
			Profile = profile;
		}

		// Several mappings to one control: the one farthest from zero wins.
		protected override float ReadValue(InputControlType type)
		{
			float value = 0f;
			foreach (InputControlMapping mapping in Profile.AnalogMappings)
			{
				value = Farther(value, mapping, type);
			}
			foreach (InputControlMapping mapping in Profile.ButtonMappings)
			{
				value = Farther(value, mapping, type);
			}
			return value;
		}

		static float Farther(float value, InputControlMapping mapping, InputControlType type)
		{
			if (mapping.Target != type)
			{
				return value;
			}
			float mapped = mapping.Source.GetValue();
			return Mathf.Abs(mapped) > Mathf.Abs(value) ? mapped : value;
		}
	}

	public interface InputControlSource
	{
		float GetValue();
	}

	// 1 while any of the keys is held.
	public class KeyCodeButtonSource : InputControlSource
	{
		readonly KeyCode[] keyCodes;

		public KeyCodeButtonSource(params KeyCode[] keyCodes)
		{
			this.keyCodes = keyCodes;
		}

		public float GetValue()
		{
			foreach (KeyCode key in keyCodes)
			{
				if (Input.GetKey(key))
				{
					return 1f;
				}
			}
			return 0f;
		}
	}

	// -1 while the negative key is held, +1 for the positive key, 0 for both or none.
	public class KeyCodeAxisSource : InputControlSource
	{
		readonly KeyCode negativeKeyCode;
		readonly KeyCode positiveKeyCode;

		public KeyCodeAxisSource(KeyCode negativeKeyCode, KeyCode positiveKeyCode)
		{
			this.negativeKeyCode = negativeKeyCode;
			this.positiveKeyCode = positiveKeyCode;
		}

		public float GetValue()
		{
			float value = 0f;
			if (Input.GetKey(negativeKeyCode))
			{
				value -= 1f;
			}
			if (Input.GetKey(positiveKeyCode))
			{
				value += 1f;
			}
			return value;
		}
	}

	// 1 while the mouse button is held.
	public class MouseButtonSource : InputControlSource
	{
		readonly int button;

		public MouseButtonSource(int button)
		{
			this.button = button;
		}

		public float GetValue()
		{
			return Input.GetMouseButton(button) ? 1f : 0f;
		}
	}

	public class InputControlMapping
	{
		public string Handle;
		public InputControlType Target;
		public InputControlSource Source;
	}

	// Base of keyboard (and other custom) profiles: a name and mappings from sources to controls.
	public class CustomInputDeviceProfile
	{
		public string Name = "";
		public string Meta = "";
		public InputControlMapping[] ButtonMappings = new InputControlMapping[0];
		public InputControlMapping[] AnalogMappings = new InputControlMapping[0];

		protected static readonly InputControlSource MouseButton0 = new MouseButtonSource(0);

		protected static InputControlSource KeyCodeButton(params KeyCode[] keyCodes)
		{
			return new KeyCodeButtonSource(keyCodes);
		}

		protected static InputControlSource KeyCodeAxis(KeyCode negativeKeyCode, KeyCode positiveKeyCode)
		{
			return new KeyCodeAxisSource(negativeKeyCode, positiveKeyCode);
		}
	}

	public static class InputManager
	{
		static readonly List<InputDevice> devices = new List<InputDevice>();
		static readonly List<Type> hiddenProfiles = new List<Type>();
		static JoystickInputDevice[] joysticks = new JoystickInputDevice[4];
		static List<CustomProfileInputDevice> profileDevices;
		static int lastUpdateFrame = -1;
		static ulong tick;

		// The device last used (a control moved or pressed); else the first device; else InputDevice.Null.
		public static InputDevice ActiveDevice
		{
			get
			{
				UpdateDevices();
				InputDevice active = devices.Count > 0 ? devices[0] : InputDevice.Null;
				foreach (InputDevice device in devices)
				{
					if (device.LastChangeTick > active.LastChangeTick)
					{
						active = device;
					}
				}
				return active;
			}
		}

		// Joysticks in slot order, then the profile devices (the keyboard).
		public static List<InputDevice> Devices
		{
			get
			{
				UpdateDevices();
				return devices;
			}
		}

		// Removes devices built from that profile type, now and later.
		public static void HideDevicesWithProfile(Type type)
		{
			if (!hiddenProfiles.Contains(type))
			{
				hiddenProfiles.Add(type);
			}
			devices.RemoveAll(device => device is CustomProfileInputDevice && ((CustomProfileInputDevice)device).Profile.GetType() == type);
		}

		// Not in Unity: host hook, forgets all devices and hidden profiles so a test starts fresh.
		public static void Reset()
		{
			devices.Clear();
			hiddenProfiles.Clear();
			joysticks = new JoystickInputDevice[4];
			profileDevices = null;
			lastUpdateFrame = -1;
			tick = 0;
		}

		// Once per frame, on the first access: attach/detach joysticks by Input.GetJoystickNames, then read every device.
		static void UpdateDevices()
		{
			if (Time.frameCount == lastUpdateFrame)
			{
				return;
			}
			lastUpdateFrame = Time.frameCount;
			tick++;

			string[] names = Input.GetJoystickNames();
			for (int i = 0; i < joysticks.Length; i++)
			{
				string name = i < names.Length ? names[i] : "";
				if (string.IsNullOrEmpty(name))
				{
					joysticks[i] = null;
				}
				else if (joysticks[i] == null || joysticks[i].Name != name)
				{
					joysticks[i] = new JoystickInputDevice(i + 1, name);
				}
			}
			if (profileDevices == null)
			{
				profileDevices = DiscoverProfiles();
			}

			devices.Clear();
			foreach (JoystickInputDevice joystick in joysticks)
			{
				if (joystick != null)
				{
					devices.Add(joystick);
				}
			}
			foreach (CustomProfileInputDevice device in profileDevices)
			{
				if (!hiddenProfiles.Contains(device.Profile.GetType()))
				{
					devices.Add(device);
				}
			}

			foreach (InputDevice device in devices)
			{
				device.Update(tick);
			}
		}

		// A device for each concrete CustomInputDeviceProfile subclass in the assemblies that reference this one, by type name.
		static List<CustomProfileInputDevice> DiscoverProfiles()
		{
			Assembly plugins = typeof(CustomInputDeviceProfile).Assembly;
			string pluginsName = plugins.GetName().Name;
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(assembly => assembly == plugins || assembly.GetReferencedAssemblies().Any(reference => reference.Name == pluginsName))
				.SelectMany(assembly => assembly.GetTypes())
				.Where(type => type.IsSubclassOf(typeof(CustomInputDeviceProfile)) && !type.IsAbstract)
				.OrderBy(type => type.FullName)
				.Select(type => new CustomProfileInputDevice((CustomInputDeviceProfile)Activator.CreateInstance(type)))
				.ToList();
		}
	}
}
