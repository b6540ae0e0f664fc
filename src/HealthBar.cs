/*
 * Shows a GUITexture health bar for a Destroyable, picking one of barTextures by remaining health.
 * The bar is hidden at full health or when no Destroyable is found.
 */
using UnityEngine;




[RequireComponent(typeof(GUITexture))]

public class HealthBar : MonoBehaviour

{

	public Destroyable destroyable;

	public Texture2D[] barTextures;

	

	private int oldHitPoints;



	// Use this for initialization

	void Start()

	{

		if (destroyable == null) {

			destroyable = transform.parent.GetComponent<Destroyable>();

		}

	}

	

	// Update is called once per frame

	void Update()

	{

		if (destroyable != null)

		{

			// Work is skipped until the hit points change; oldHitPoints starts at 0.
			if (destroyable.currentHitPoints == oldHitPoints) {

				return;

			}



			oldHitPoints = destroyable.currentHitPoints;



			float healthPct = (float)destroyable.currentHitPoints / (float)destroyable.hitPoints;



			if (healthPct >= 1.0f) {

				guiTexture.enabled = false;

			}

			else {

				guiTexture.enabled = true;



				// Lower fractions pick lower indices: with 4 textures and 30 of 100 hit points,
				// floor(4 * 0.3) gives 1.
				int textureIndex = Mathf.FloorToInt(barTextures.Length * healthPct);



				guiTexture.texture = barTextures[textureIndex];

			}

		}

		else

		{

			guiTexture.enabled = false;

		}

	}

}
