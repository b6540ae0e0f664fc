using UnityEngine;

public class XmasSettings: MonoBehaviour
{
	public bool isXmas; 
	public Texture2D[] teamPalettes;

	// feliz navidad!
	public FighterChooser fighterChooser;
	public GameObject santaFighter;

	void Awake () {
		// see if a Christmas-related event is happening
		System.DateTime now = System.DateTime.Now;
		if (!isXmas) {
			// The date check runs only when isXmas is not already set in the inspector; it covers
			// December 24 and 25 by local time.
			isXmas = (now.Month == 12 && now.Day >= 24 && now.Day <= 25);
		}
		
		if (isXmas) {
			Setup();
		} else {
			// Removes only this component, not the game object.
			Destroy (this);
		}
	}
	
	void Setup () {
		// Santa becomes the only air patrol, and the teams get the holiday palettes.
		SiteRenderer renderer = GetComponentInChildren<SiteRenderer>();
		// Needs a SiteRenderer and a TeamSettings among the children, or these lines throw.
		renderer.airPatrolPrefabs = new GameObject[] {santaFighter};
		renderer.airPatrolCount = 1;

		TeamSettings settings = GetComponentInChildren<TeamSettings>();
		settings.teamPalettes = teamPalettes;

		// and fighter chooser can select Santa
		fighterChooser.choicePrefabs.Insert(0, santaFighter);
	}
}
