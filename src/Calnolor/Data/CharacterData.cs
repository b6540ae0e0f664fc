using UnityEngine;
using System.Collections.Generic;

namespace Calnolor.Data
{
	/* Includes a player with their character's stats and progress, or an NPC with their stats. */
	public class CharacterData : SerializedData.BaseData
	{
		// default to 1
		public int gender = 1;
		
		public string name;

		public bool dead = false;

		public int[] worldPosition;

		/* "default" spawn point, a bed. */
		public int[] spawnPosition;
		
		// Stats: what the numbers say
		public Dictionary<string, int> stats;
		
		// Abilities: what you can actually DO, hard lines
		public Dictionary<string, int> abilities;
		
		public string[] skillTrees;
		
		// Inventory: non item slots
		public string[] equipped = new string[4]{ "none", "none", "none", "none" };
		
		public string[] accessories = new string[4]{ "none", "none", "none", "none" };
		
		public string[] backpack = new string[8]{ "none", "none", "none", "none", "none", "none", "none", "none" };
		
		// convenience for spell/item user, maps to a backpack index
		public string[] slots = new string[4]{ "none", "none", "none", "none" };
		
		// store the box contents
		public Dictionary<string, string> inventory;

		// so we know how old they are when we last loaded them
		public long time;

		public CharacterData () {}

		public string filename {
			// The file name depends on name, so two characters with the same name share one file.
			get { return string.Format("../Save/character_{0}.json", name); }
		}
	}
}
