using UnityEngine;

/// <summary>
/// Stretches a quad to cover the screen and tiles its texture one texel per pixel.
/// </summary>
public class CRTEffect : MonoBehaviour
{
    public float scaling = 1.0f; //set this to less to zoom in

	// Use this for initialization
	void Awake()
    {
        float aspectRatio = (float)Screen.width / (float)Screen.height;
        transform.localScale = new Vector3(aspectRatio, 1f, 1f) * 2f; //*2 to fill the screen

        Texture texture = renderer.material.mainTexture;
        // E.g. 1920x1080 over a 256x256 texture tiles 7.5 by 4.2 times; scaling below 1 enlarges
        // it.
        Vector2 textureScale = new Vector2(Screen.width * (1f / texture.width), Screen.height * (1f / texture.height));
        renderer.material.mainTextureScale = textureScale * scaling;
	}
}
