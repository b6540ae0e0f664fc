using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Every test starts from an empty world, fresh input, the game's statics as at start, the host's
	/// levels and its own data folder (saves, mods, PlayerPrefs).
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string dataFolder;

		protected GameTest()
		{
			Engine.Reset();
			InControl.InputManager.Reset();
			Network.Disconnect();
			Application.quitRequested = false;
			Application.isEditor = false;
			Time.timeScale = 1f;
			RenderSettings.fog = false;
			Scenes.RegisterLevels();
			// The game's own statics, as a fresh start has them.
			GameSettings.options = new GameOptions();
			GameSettings.gameMode = GameMode.Default;
			GameSettings.playerCount = 0;
			SkyRogueContinentGenerator.syncSeed = 0;
			// The engine seeds from the clock; every test draws the same numbers.
			UnityEngine.Random.seed = 12345;
			dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"), "Data");
			Directory.CreateDirectory(dataFolder);
			Application.dataPath = dataFolder;
			Debug.lines.Clear();
		}

		// One key press: down for a frame, then up for a frame.
		protected static void Press(KeyCode key)
		{
			Input.SetKey(key, true);
			Engine.Step();
			Input.SetKey(key, false);
			Engine.Step();
		}

		public void Dispose()
		{
			Engine.Reset();
			Directory.Delete(Path.GetDirectoryName(dataFolder), true);
		}
	}
}
