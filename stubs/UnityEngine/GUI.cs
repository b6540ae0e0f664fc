// Stand-in for UnityEngine's immediate-mode GUI and GUILayout (Unity 4 API): draws nothing; buttons answer the host's clicks.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static List<string> pendingClicks = new List<string>();

		public static Color color = Color.white;

		public static void Label(Rect position, string text)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return TakeClick(text);
		}

		public static bool Toggle(Rect position, bool value, string text)
		{
			return TakeClick(text) ? !value : value;
		}

		// Not in Unity: host hook, the next Button (or Toggle) drawn with this label is clicked.
		public static void Click(string label)
		{
			pendingClicks.Add(label);
		}

		// A pending click is consumed by the first Button drawn with its label: that call returns true, later ones false.
		internal static bool TakeClick(string label)
		{
			return pendingClicks.Remove(label);
		}

		// Not in Unity: loop hook after OnGUI; clicks are removed when consumed, so nothing is left to forget.
		internal static void EndFrame()
		{
		}

		// Not in Unity: loop hook, drops the clicks no Button has consumed.
		internal static void Reset()
		{
			pendingClicks.Clear();
		}
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static void Box(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.TakeClick(text);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return GUI.TakeClick(text) ? !value : value;
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}
	}

	public sealed class GUILayoutOption
	{
	}
}
