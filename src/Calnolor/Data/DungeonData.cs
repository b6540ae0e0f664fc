using UnityEngine;
using System.Collections.Generic;

namespace Calnolor.Data
{	
	public class DungeonData : SerializedData.BaseData
	{
		public string name;

		public uint siteId;

		/// <summary>
		/// currentFloor defaults to 1, while lastFloor is left at 0.
		/// </summary>
		public int currentFloor = 1;

		public int lastFloor;

		public List<FloorData> floors;
		
		public DungeonData () {}
	}

	/** Each floor is a set of rooms. */
	public class FloorData : SerializedData.BaseData
	{
		public List<RoomData> rooms;
		
		public FloorData () {}
	}

	/** RoomData refers to a prefab in some specified Resources directory. 
	 *  which it is instantiated using position, yRot, and sideRotation */
	public class RoomData : SerializedData.BaseData
	{
		public string roomTypeName;
		
		public int[] position;

		/// <summary>
		/// Both rotation values are whole-number angles.
		/// </summary>
		public int yRotation;
		
		public int sideRoomRot;
		
		public RoomData () {}
	}
}
