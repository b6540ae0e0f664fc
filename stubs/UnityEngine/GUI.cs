// Stand-in for UnityEngine's immediate-mode GUI and GUILayout (Unity 4 API): draws nothing; buttons answer the host's clicks.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static List<string> pendingClicks = new List<string>();

		// Not in Unity: host hook, the next Button drawn with this label is clicked.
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
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUI.TakeClick(text);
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
	}

	public sealed class GUILayoutOption
	{
	}
}
