// Stand-in for UnityEngine's Input and KeyCode (Unity 4 API): keys, buttons, axes and mouse come from the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Tab = 9,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		A = 97,
		D = 100,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		P = 112,
		R = 114,
		S = 115,
		W = 119,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		F2 = 283,
		F5 = 286,
		F6 = 287,
		F10 = 291,
		LeftShift = 304,
		LeftControl = 306,
		Mouse0 = 323,
		Mouse1 = 324,
		JoystickButton0 = 330,
		JoystickButton19 = 349,
		Joystick1Button0 = 350,
		Joystick1Button1 = 351,
		Joystick1Button2 = 352,
		Joystick1Button3 = 353,
		Joystick1Button4 = 354,
		Joystick1Button5 = 355,
		Joystick1Button6 = 356,
		Joystick1Button7 = 357,
		Joystick1Button8 = 358,
		Joystick1Button9 = 359,
		Joystick1Button10 = 360,
		Joystick1Button11 = 361,
		Joystick1Button12 = 362,
		Joystick1Button13 = 363,
		Joystick2Button0 = 370,
		Joystick2Button1 = 371,
		Joystick2Button2 = 372,
		Joystick2Button3 = 373,
		Joystick2Button4 = 374,
		Joystick2Button5 = 375,
		Joystick2Button6 = 376,
		Joystick2Button7 = 377,
		Joystick2Button8 = 378,
		Joystick2Button9 = 379,
		Joystick2Button10 = 380,
		Joystick2Button11 = 381,
		Joystick2Button12 = 382,
		Joystick2Button13 = 383,
		Joystick3Button0 = 390,
		Joystick3Button1 = 391,
		Joystick3Button2 = 392,
		Joystick3Button3 = 393,
		Joystick3Button4 = 394,
		Joystick3Button5 = 395,
		Joystick3Button6 = 396,
		Joystick3Button7 = 397,
		Joystick3Button8 = 398,
		Joystick3Button9 = 399,
		Joystick3Button10 = 400,
		Joystick3Button11 = 401,
		Joystick3Button12 = 402,
		Joystick3Button13 = 403,
		Joystick4Button0 = 410,
		Joystick4Button1 = 411,
		Joystick4Button2 = 412,
		Joystick4Button3 = 413,
		Joystick4Button4 = 414,
		Joystick4Button5 = 415,
		Joystick4Button6 = 416,
		Joystick4Button7 = 417,
		Joystick4Button8 = 418,
		Joystick4Button9 = 419,
		Joystick4Button10 = 420,
		Joystick4Button11 = 421,
		Joystick4Button12 = 422,
		Joystick4Button13 = 423
	}

	public static class Input
	{
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();
		static HashSet<string> buttons = new HashSet<string>();
		static HashSet<string> previousButtons = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static string[] joystickNames = new string[0];
		static Vector3 mousePositionValue;
		static bool mousePresentValue = true;

		public static Vector3 mousePosition
		{
			get { return mousePositionValue; }
		}

		public static bool mousePresent
		{
			get { return mousePresentValue; }
		}

		public static bool GetKey(KeyCode key)
		{
			return Held(keys, key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Held(keys, key) && !Held(previousKeys, key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !Held(keys, key) && Held(previousKeys, key);
		}

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttons.Contains(buttonName) && !previousButtons.Contains(buttonName);
		}

		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(KeyCode.Mouse0 + button);
		}

		public static string[] GetJoystickNames()
		{
			return (string[])joystickNames.Clone();
		}

		// Not in Unity: host hook, holds or releases a key (mouse button n is Mouse0 + n).
		public static void SetKey(KeyCode key, bool held)
		{
			if (held)
				keys.Add(key);
			else
				keys.Remove(key);
		}

		// Not in Unity: host hook, the value GetAxis returns for that name.
		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		// Not in Unity: host hook, holds or releases a virtual button.
		public static void SetButton(string buttonName, bool held)
		{
			if (held)
				buttons.Add(buttonName);
			else
				buttons.Remove(buttonName);
		}

		// Not in Unity: host hook, holds or releases a mouse button (0 left, 1 right, 2 middle).
		public static void SetMouseButton(int button, bool held)
		{
			SetKey(KeyCode.Mouse0 + button, held);
		}

		// Not in Unity: host hook, the mouse position in pixels.
		public static void SetMousePosition(Vector3 position)
		{
			mousePositionValue = position;
		}

		// Not in Unity: host hook, the joysticks GetJoystickNames reports.
		public static void SetJoystickNames(params string[] names)
		{
			joystickNames = names == null ? new string[0] : (string[])names.Clone();
		}

		// Not in Unity: loop hook after OnGUI, what is held now becomes "previous frame" for the Down/Up edges.
		internal static void EndFrame()
		{
			previousKeys = new HashSet<KeyCode>(keys);
			previousButtons = new HashSet<string>(buttons);
		}

		// Not in Unity: loop hook, clears all host input state.
		internal static void Reset()
		{
			keys.Clear();
			previousKeys.Clear();
			buttons.Clear();
			previousButtons.Clear();
			axes.Clear();
			joystickNames = new string[0];
			mousePositionValue = Vector3.zero;
			mousePresentValue = true;
		}

		// JoystickButtonN means button N of any joystick, as in Unity.
		static bool Held(HashSet<KeyCode> set, KeyCode key)
		{
			if (set.Contains(key))
				return true;
			if (key >= KeyCode.JoystickButton0 && key <= KeyCode.JoystickButton19)
			{
				for (int joystick = 0; joystick < 4; joystick++)
				{
					if (set.Contains(KeyCode.Joystick1Button0 + joystick * 20 + (key - KeyCode.JoystickButton0)))
						return true;
				}
			}
			return false;
		}
	}
}
