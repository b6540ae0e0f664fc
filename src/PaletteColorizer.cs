/*
 * Sets this object's UVs to palette color colorIndex on awake, and again whenever the index is
 * changed later.
 */
using UnityEngine;

public class PaletteColorizer : MonoBehaviour
{
	public PaletteTexture palette;
	public int colorIndex;
	
	private int lastColorIndex;

	void Awake()
	{
		palette.SetUVsToColor(this.gameObject, colorIndex);
		lastColorIndex = colorIndex;
	}

	// Update is called once per frame
	void Update()
	{
		if (colorIndex != lastColorIndex)
		{
			Awake();
		}
	}
}
