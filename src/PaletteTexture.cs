/*
 * Holds a color palette texture laid out colorsPerRow cells across, and maps a color index to the
 * UV offset of its cell.
 */
using UnityEngine;

public class PaletteTexture : MonoBehaviour
{
	public int colorsPerRow = 4;
	public Material baseMaterial;
	public Texture2D palette;
	
	static PaletteTexture singleton;
	
	void Awake()
	{
		singleton = this;
	}
	
	public static PaletteTexture Instance { get { return singleton; } }

	public void SetUVsToColor(GameObject obj, int colorIndex)
	{
		Utils.SetUVs(obj, GetColorOffset(colorIndex));
	}

	Vector2 GetColorOffset(int colorIndex)
	{
		Vector2 colorOffset;
		colorOffset = new Vector2();

		// With 4 per row, index 6 gives row 1, x = (6 - 4) * 0.25 = 0.5 and y = 1 - 1/4 = 0.75.
		float yIndex = Mathf.Floor((float)(colorIndex / colorsPerRow));
		float spacing = 1f / colorsPerRow;
		colorOffset.x = (colorIndex - yIndex * colorsPerRow) * spacing;
		colorOffset.y = 1f - yIndex / colorsPerRow;
		return colorOffset;
	}
}
