using UnityEngine;

namespace Calnolor.Data
{
	/* Saves continents out in chunks. */
	public class ChunkData : MapData
	{
		// Not readonly: LitJson writes public static fields too and sets them again on load.
		/// <summary>
		/// Format arguments: root, x, y, kind; for example root/chunks/2_3_height.png.
		/// </summary>
		public static string baseFormat = "{0}chunks/{1}_{2}_{3}.png";
		
		public ContinentData continent;

		public int x;
		public int y;

		public string heightMapFile {
			get { return string.Format(baseFormat, continent.GetRoot(), x, y, "height"); }
		}
		public string colorMapFile {
			get { return string.Format(baseFormat, continent.GetRoot(), x, y, "color"); }
		}
		public string vegMapFile {
			get { return string.Format(baseFormat, continent.GetRoot(), x, y, "veg"); }
		}

		public ChunkData () {}

		public void SaveMapsToFile (Texture2D height, Texture2D color, Texture2D veg) {
			SerializedData.BaseData.SaveTextureToFile(height, heightMapFile);
			SerializedData.BaseData.SaveTextureToFile(color, colorMapFile);
			SerializedData.BaseData.SaveTextureToFile(veg, vegMapFile);
		}
	}
}
