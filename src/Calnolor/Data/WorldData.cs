/*
 * Holds a world's seed and a time value, both starting at zero.
 */
using UnityEngine;

namespace Calnolor.Data
{
	public class WorldData : SerializedData.BaseData
	{
		public int seed = 0;
		public long time = 0;
		
		public WorldData () {}
	}
}
