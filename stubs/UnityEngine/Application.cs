// Stand-in for UnityEngine's Application and RuntimePlatform (Unity 4 API): data folder, levels built by host-registered builders, Quit recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		OSXDashboardPlayer = 4,
		LinuxPlayer = 13
	}

	public static class Application
	{
		static List<string> levelNames = new List<string>();
		static List<Action> levelBuilders = new List<Action>();
		static int pendingLevel = -1;

		// Not in Unity: the setter is a host hook (default: Data under the working directory).
		public static string dataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "Data");

		// Not in Unity: the setter is a host hook (default: a built player, not the editor).
		public static bool isEditor { get; set; }

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static int loadedLevel { get; private set; }

		public static string loadedLevelName { get; private set; } = "";

		// Not in Unity: host hook, set by Quit.
		public static bool quitRequested;

		public static void LoadLevel(string name)
		{
			int index = levelNames.IndexOf(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = index;
		}

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= levelNames.Count)
			{
				Debug.LogError("Level '' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = index;
		}

		public static void Quit()
		{
			quitRequested = true;
		}

		// Not in Unity: host hook, a level's builder; indexes follow registration order (the first is 0).
		public static void RegisterLevel(string name, Action builder)
		{
			int index = levelNames.IndexOf(name);
			if (index >= 0)
			{
				levelBuilders[index] = builder;
				return;
			}
			levelNames.Add(name);
			levelBuilders.Add(builder);
		}

		// Not in Unity: loop hook at the end of the frame, carries out a pending LoadLevel.
		internal static void EndFrame()
		{
			if (pendingLevel < 0)
				return;
			int index = pendingLevel;
			pendingLevel = -1;
			Engine.UnloadScene();
			loadedLevel = index;
			loadedLevelName = levelNames[index];
			levelBuilders[index]();
		}
	}
}
