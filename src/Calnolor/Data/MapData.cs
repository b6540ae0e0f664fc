using UnityEngine;

namespace Calnolor.Data
{
	/* A site in the world, such as a village or tower, with an optional dungeon. */
	public class SiteData : SerializedData.BaseData
	{
		public uint id;

		public string name;

		/// <summary>
		/// Position layout is not fixed in this class.
		/// </summary>
		public int[] position;

		// For example, village, tower, bandit camp, 
		public string siteType;

		public DungeonData dungeon;
		
		public SiteData () {}
	}
	
	/* Stores a height map, but the data is all generic and can be used in multiple ways. */
	public class MapData : SerializedData.BaseData
	{
		// all maps are square
		public int width;
		/// <summary>
		/// Nothing here forces width to equal height; LoadMap reads width × height values in row
		/// order.
		/// </summary>
		public int height;
		// export height map to a file.
		public int[] heightPixels;
		
		public MapData () {}
		
		/**
		 * Load height map from the pixel data we created.
		 * We write all grayscale pixel channels to 0-100 to make this work with readable and writable textures.
		 */
		public float[,] LoadMap() {
			int width = this.width;
			int height = this.height;
			float[,] grid = new float[width, height];
			
			int p = 0;
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					// ConvertFakeFloat reads the 0-100 integers that StoreMap writes.
					grid[x,y] = ConvertFakeFloat(heightPixels[p]);
					p++;
				}
			}
			return grid;
		}
		
		/* Store our new pixel map data. */
		public int[] StoreMap (Texture2D texture) {
			Color[] pixels = texture.GetPixels();
			int[] grayPixels = new int[pixels.Length];
			for (int p = 0; p < grayPixels.Length; p ++) {
				// Keeps only the red channel scaled to 0-100, truncated, so 0.557 becomes 55.
				grayPixels[p] = (int)(pixels[p].r * 100);
			}
			return grayPixels;
		}
	}
}
