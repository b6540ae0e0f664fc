// Stand-in for UnityEngine's Terrain and TerrainData (Unity 4 API): a height grid, nothing drawn.
namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		public TerrainData terrainData;
	}

	public class TerrainData : Object
	{
		float[,] heights = new float[33, 33];

		public int heightmapWidth
		{
			get { return heights.GetLength(1); }
		}

		public int heightmapHeight
		{
			get { return heights.GetLength(0); }
		}

		// As Unity: heights are [y, x], from 0 to 1, written from (xBase, yBase).
		public void SetHeights(int xBase, int yBase, float[,] heights)
		{
			for (int y = 0; y < heights.GetLength(0); y++)
			{
				for (int x = 0; x < heights.GetLength(1); x++)
				{
					this.heights[yBase + y, xBase + x] = Mathf.Clamp01(heights[y, x]);
				}
			}
		}

		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			float[,] result = new float[height, width];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					result[y, x] = heights[yBase + y, xBase + x];
				}
			}
			return result;
		}
	}
}
