using UnityEngine;

/// <summary>
/// Small helpers for textures, colours, meshes and angles.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Reads the PNG at that full path; null when the file is missing or is no PNG.
	/// </summary>
	public static Texture2D LoadTextureFromFile(string path)
	{
		if (!System.IO.File.Exists(path))
		{
			return null;
		}
		// LoadImage resizes the texture to the PNG's size.
		Texture2D texture = new Texture2D(2, 2);
		if (!texture.LoadImage(System.IO.File.ReadAllBytes(path)))
		{
			return null;
		}
		return texture;
	}

	/// <summary>
	/// "#RRGGBB", two hex digits a channel; the '#' may be left out.
	/// </summary>
	public static Color FromHTMLColor(string html)
	{
		int rgb = System.Convert.ToInt32(html.TrimStart('#'), 16);
		return new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f);
	}

	public static string ToHTMLColor(Color color)
	{
		return string.Format("#{0:X2}{1:X2}{2:X2}",
			Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255),
			Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255),
			Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255));
	}

	// Draws a grayscale texture from a float map where values are any value, one pixel a cell.
	public static Texture2D DrawGridOnTexture(float[,] grid)
	{
		Texture2D texture = new Texture2D(grid.GetLength(0), grid.GetLength(1), TextureFormat.RGB24, false);
		texture.filterMode = FilterMode.Point;
		for(int y = 0; y < grid.GetLength(1); y++)
		{
			for(int x = 0; x < grid.GetLength(0); x++)
			{
				// Values above 1 are capped, and negative values are left as they are.
				float fade = Mathf.Min(grid[x,y], 1);
				// height map is always 0-1, normalized
				texture.SetPixel(x,y, new Color(fade, fade, fade, fade));
			}
		}
		texture.Apply();
		return texture;
	}

	/// <summary>
	/// Points every UV of the object's own mesh (not the shared one) at the palette cell at offset.
	/// </summary>
	public static void SetUVs(GameObject obj, Vector2 offset)
	{
		Mesh mesh = obj.GetComponentInChildren<MeshFilter>().mesh;
		Vector2[] uvs = new Vector2[mesh.vertexCount];
		for (int i = 0; i < uvs.Length; i++)
		{
			uvs[i] = offset;
		}
		mesh.uv = uvs;
	}

	/// <summary>
	/// Signed degrees from the transform's local up to the target, on its local XY plane;
	/// positive turns toward local left (as a positive roll about z does).
	/// </summary>
	public static float GetLocalAngleTowards(Transform from, Vector3 target)
	{
		Vector3 local = from.InverseTransformDirection(target - from.position);
		return Mathf.Atan2(-local.x, local.y) * Mathf.Rad2Deg;
	}
}
