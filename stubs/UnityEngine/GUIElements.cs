// Stand-in for UnityEngine's GUIElement, GUIText, GUITexture and TextMesh (Unity 4 API): nothing is drawn, the values scripts set.
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// As Unity: the transform's position and scale are in viewport units, centred on the position; pixelInset adds pixels.
		public Rect GetScreenRect()
		{
			Vector3 position = transform.position;
			Vector3 scale = transform.localScale;
			float w = scale.x * Screen.width;
			float h = scale.y * Screen.height;
			float x = position.x * Screen.width - w * 0.5f + pixelInset.x;
			float y = position.y * Screen.height - h * 0.5f + pixelInset.y;
			return new Rect(x, y, w + pixelInset.width, h + pixelInset.height);
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}
}
