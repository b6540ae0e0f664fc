// The start: plays the host's part. Usage: Play [--data <folder>] [scene] [seconds] [keys...]
// Sets the data folder (default: Data beside the program, PlayerPrefs.txt next to it), registers the levels
// (Scenes), loads the scene (default: the title), holds the given keys (KeyCode names), runs the loop, then prints
// a summary (the Debug log goes to the console as it is written).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		List<string> rest = args.ToList();
		int data = rest.IndexOf("--data");
		Application.dataPath = Path.GetFullPath(data >= 0 ? rest[data + 1] : Path.Combine(AppContext.BaseDirectory, "Data"));
		if (data >= 0)
		{
			rest.RemoveRange(data, 2);
		}
		Directory.CreateDirectory(Application.dataPath);
		string scene = rest.Count > 0 ? rest[0] : "title";
		float seconds = rest.Count > 1 ? float.Parse(rest[1], CultureInfo.InvariantCulture) : 10f;

		Scenes.RegisterLevels();
		Application.LoadLevel(scene);
		Engine.Step();
		foreach (string key in rest.Skip(2))
		{
			Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), key, true), true);
		}
		if (scene == "world" || scene == "tutorial")
		{
			// The player at the airbase menu presses Submit (Return) to launch the first fighter.
			Engine.Run(0.5f);
			Input.SetKey(KeyCode.Return, true);
			Engine.Step();
			Input.SetKey(KeyCode.Return, rest.Skip(2).Any(k => k.Equals("Return", StringComparison.OrdinalIgnoreCase)));
		}
		Engine.Run(seconds - Time.time);

		Director director = Director.Instance;
		Fighter player = director != null ? director.player : null;
		Console.WriteLine("---- summary ----");
		Console.WriteLine("scene: {0} (level {1}), time {2:0.0} s, {3} log lines ({4} errors)", Application.loadedLevelName,
			Application.loadedLevel, Time.time, Debug.lines.Count, Debug.lines.Count(l => l.StartsWith("Error")));
		if (player != null)
		{
			Destroyable hp = player.GetComponent<Destroyable>();
			Console.WriteLine("player: {0} at {1}, speed {2:0.0}, hit points {3}/{4}", player.name, player.transform.position,
				player.rigidbody.velocity.magnitude, hp.currentHitPoints, hp.hitPoints);
		}
		else
		{
			Console.WriteLine("player: none");
		}
		if (director != null)
		{
			Console.WriteLine("cash: {0}, kills: {1}, island: {2}", director.playerData.cash,
				director.playerData.killList.Values.Sum(), director.playerData.islandNum);
		}
		AIFlyer[] pilots = UnityEngine.Object.FindObjectsOfType<AIFlyer>();
		Console.WriteLine("AI fighters: {0}, mean airspeed {1:0.0}", pilots.Length,
			pilots.Select(p => p.puppet.rigidbody.velocity.magnitude).DefaultIfEmpty(0f).Average());
		if (Application.quitRequested)
		{
			Console.WriteLine("quit requested");
		}
	}
}
