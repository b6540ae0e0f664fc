using UnityEngine;
using System.Collections.Generic;

namespace Calnolor.Data
{
	public class ContinentData : SerializedData.BaseData
	{
		public int seed = 0;

		public long time = 0;

		/// <summary>
		/// The generator always saves this list empty.
		/// </summary>
		public List<string> siteFiles;

		// Not readonly: LitJson writes public static fields too and sets them again on load.
		/// <summary>
		/// Every path depends on seed, so changing the seed after saving points to a different
		/// folder.
		/// </summary>
		public static string baseFormat = "./world_{0}/{1}";

		// Called AFTER seed is set.
		public string heightMapFile {
			get { return string.Format(baseFormat, seed, "heightMap.png"); }
		}
		public string temperatureMapFile {
			get { return string.Format(baseFormat, seed, "tempMap.png"); }
		}
		public string moistureMapFile {
			get { return string.Format(baseFormat, seed, "moistMap.png"); }
		}

		public string GetRoot () {
			// Yields the folder with a trailing slash, which ChunkData's path format relies on.
			return string.Format(baseFormat, seed, string.Empty);
		}

		public ContinentData () {}

		public void SaveMapsToFile (Texture2D height, Texture2D temperature, Texture2D moisture) {
			SerializedData.BaseData.SaveTextureToFile(height, heightMapFile);
			SerializedData.BaseData.SaveTextureToFile(temperature, temperatureMapFile);
			SerializedData.BaseData.SaveTextureToFile(moisture, moistureMapFile);
		}
	}
}
