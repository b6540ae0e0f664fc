/*
 * Holds a player's skill point count and their list of skill tree names.
 */
using UnityEngine;

namespace Calnolor.Data
{
	public class PlayerData : SerializedData.BaseData
	{
		// per tree
		public int skillPoints = 0;
		
		public string[] skillTrees;
		
		public PlayerData () {}
	}
}
