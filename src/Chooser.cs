/*
 * Runs a horizontal carousel of choice prefabs for a menu. SetupVisuals clones each prefab's
 * graphics under the pivot, names each clone by its index and spaces the clones along world right.
 * SelectChoice slides the pivot to center one clone and fills the text labels from that prefab.
 * Start builds the carousel and sends OnGUIFocus to itself. While enabled, Update cycles choices
 * with the horizontal menu stick, hands vertical stick moves to MenuList, submits on Action1 and
 * spins the shown clone with the right stick; focus messages from MenuList switch Update on and
 * off.
 */
using System.Collections;

using UnityEngine;

using System.Collections.Generic;



public class Chooser : MonoBehaviour

{

	public string graphicsLocation = "graphics/mesh";

	public Transform pivot;

	public TextMesh label_name, label_desc, label_loadoutStats, label_weaponStats;

	public List<GameObject> choicePrefabs;

	

	public MenuList menuList;



	public AudioClip moveSound;



	// UNITS

	public float spacing = 2.0f;

	

	// FIELDS

	

	protected bool enableMove = true;

	protected int currentIndex;

	protected Vector3 originalPosition;

	/// <summary>
	/// pivotOrigin is the pivot's starting local position; lastDestination is the target of the
	/// newest slide, so each new slide starts from there.
	/// </summary>
	protected Vector3 pivotOrigin, lastDestination;

	

	protected Transform currentVisual;

	protected readonly float visualRotateSpeed = 180.0f;

	

	protected AudioSource audioSource;



	/// <summary>
	/// Returns the configured prefab for the current index, not the bullet prefab that visuals and
	/// labels use for weapons.
	/// </summary>
	public GameObject currentSelectedPrefab

	{

		get { return choicePrefabs[currentIndex]; }

	}



	void Start()

	{

		originalPosition = this.transform.position;

		pivotOrigin = pivot.transform.localPosition;

		lastDestination = pivotOrigin;

		

		// Sound falls back from this object's AudioSource, to the MenuList's, to the first one
		// under the root; PickNext needs the one found here.
		if (this.audio != null)

		{

			audioSource = this.audio;

		}

		else if (menuList != null && menuList.audio != null) 

		{

			audioSource = menuList.audio;

		}

		else

		{

			audioSource = transform.root.GetComponentInChildren<AudioSource>();

		}

		

		SetupVisuals();

		this.gameObject.SendMessage("OnGUIFocus");

	}

	

	void Update()

	{

		ControlInput.UpdateMenuStick();

		Vector2 menuDir = ControlInput.GetMenuStick();

		if (menuDir.x != 0.0f)

		{

			// The cast truncates toward zero, so only stick values of magnitude 1 or more step the
			// choice.
			PickNext((int)(menuDir.x));

		}

		

		if (menuList != null) 

		{

			if (menuDir.y > 0.0f) {

				// Stick up moves to the previous chooser, stick down to the next.
				menuList.NextChooser(-1);

			} else if (menuDir.y < 0.0f) {

				menuList.NextChooser(1);

			}

		}



		if (InControl.InputManager.ActiveDevice.Action1.WasPressed) {

			Submit();

			// Submit runs first, then OnGUISubmit reaches components on this object such as
			// GUIControl; no receiver is required.
			this.gameObject.SendMessage("OnGUISubmit", SendMessageOptions.DontRequireReceiver);

		}

		

		if (currentVisual != null)

		{

			Vector2 rs = ControlInput.GetRawStick(EStick.Right);

			// Stick y turns about the local x axis and stick x about y, at up to 180 degrees per
			// second; full deflection held for 0.5 s turns 90 degrees.
			Vector3 rsStick = new Vector3(rs.y, rs.x, 0.0f) * visualRotateSpeed * Time.deltaTime;

			currentVisual.Rotate(rsStick, Space.Self);

		}

	}



	// ========================================

	// CALLBACKS

	// ========================================

	public void OnGUIFocus()

	{

		this.enabled = true;

		this.gameObject.SetActive(true);

		// Clamping keeps the index valid if choicePrefabs shrank while this chooser was unfocused.
		currentIndex = Mathf.Clamp(currentIndex, 0, choicePrefabs.Count - 1);

		SelectChoice(currentIndex);

	}



	public void OnGUILoseFocus()

	{

		// Disabling stops Update, so an unfocused chooser ignores input; the visual's rotation is
		// reset for the next focus.
		this.enabled = false;



		if (currentVisual != null) {

			currentVisual.localRotation = Quaternion.identity;

		}

	}



	// ========================================

	// PUBLIC

	// ========================================

	public void SetupVisuals()

	{

		// Clears the earlier clones before rebuilding.
		foreach (Transform t in pivot)

		{

			Destroy(t.gameObject);

		}

		

		for (int i = 0; i < choicePrefabs.Count; i++)

		{

			GameObject go = choicePrefabs[i];

			

			// The slot is read from the base prefab, before weapons swap to their bullet prefab.
			AircraftItem ai = go.GetComponent<AircraftItem>();



			Weapon w = go.GetComponent<Weapon>();

			if (w != null) { 

				go = w.bulletPrefab;

			}

			

			// graphicsLocation is a path of child names that each prefab must contain, or Find
			// returns null.
			GameObject src = go.transform.Find(graphicsLocation).gameObject;



			var obj = Instantiate(src, pivot.position, pivot.rotation) as GameObject;

			

			// Naming the clone after its index is how SelectChoice finds it with pivot.Find.
			obj.name = i.ToString();

			

			obj.renderer.enabled = true;

			

			obj.transform.parent = pivot;

			obj.transform.localScale = Vector3.one;

			// Item i sits i * spacing units to the world right of the pivot; with spacing 2, item
			// 3 is 6 units over.
			obj.transform.Translate(Vector3.right * i * spacing, Space.World); // Horizontal




			SetLayerRecursively(obj, LayerMask.NameToLayer("GUI"));



			// Check AircraftItem of the base prefab to see where it's supposed to go.

			if (ai == null || ai.slot != AircraftSlot.Skin) 

			{

				// Skins keep their own material; every other item gets the team material from
				// TeamSettings.
				TeamSettings.Instance.SetTeamMaterial(obj, 1);

			}

		}

	}



	public virtual void SelectChoice(int index)

	{

		// Out-of-range indices are clamped, not wrapped.
		index = Mathf.Clamp(index, 0, choicePrefabs.Count - 1);

		

		if (currentVisual != null) {

			currentVisual.localRotation = Quaternion.identity;

		}



		currentVisual = pivot.Find(index.ToString());

		



		if (currentVisual != null)

		{

			GameObject cv = currentVisual.gameObject; // our current choice visual.

			GameObject newPrefab = choicePrefabs[index];

			

			// Calculate how far to the side the pivot must move to center the object.

			Vector3 _moveTo = (pivotOrigin - Vector3.right * index * spacing) * transform.localScale.x;



			// With pivotOrigin at zero, spacing 2, index 3 and an x scale of 1, the target is (-6,
			// 0, 0), which brings clone 3 back to the pivot's start.
			Hashtable args = new Hashtable();

			args.Add("position", _moveTo);

			args.Add("islocal", true);

			args.Add("time", 1.0f);

			pivot.transform.localPosition = lastDestination; // Warp to the pivot so we can iTween-slide it to its not-so-random positon.

			lastDestination = _moveTo;

			// iTween moves the pivot's local position to the target over one second.
			iTween.MoveTo(pivot.gameObject, args);

			

			Weapon weapon = newPrefab.GetComponent<Weapon>();

			AircraftItem item = newPrefab.GetComponent<AircraftItem>();

			if (weapon != null)

			{

				// Weapons take their Description from the bullet prefab, while their stats still
				// come from the original prefab's components.
				newPrefab = weapon.bulletPrefab;

			}

			Description desc = newPrefab.GetComponent<Description>();

			

			// Every shown prefab needs a Description; the format puts the quoted short name before
			// the full name.
			label_name.text = string.Format("'{1}' {0}", desc.fullName, desc.shortName);

			label_desc.text = desc.description;



			// Stats labels are optional; each one shows its stats, or is cleared when the prefab
			// lacks that component.
			if (label_loadoutStats != null) {

				if (item != null) {

					label_loadoutStats.text = item.GetStats();

				} else {

					label_loadoutStats.text = string.Empty;

				}

			}

			

			if (label_weaponStats != null) {

				if (weapon != null) {

					label_weaponStats.text = weapon.GetStats();

				} else {

					label_weaponStats.text = string.Empty;

				}

			}

		}

	}



	// ========================================

	// PRIVATE FUNCTIONS

	// ========================================



	#region ====== Visuals

	private void PickNext(int increment)

	{

		// Wraps around: stepping past the last choice returns to 0, and stepping before the first
		// goes to the last.
		currentIndex += increment;

		

		if (currentIndex >= choicePrefabs.Count) {

			currentIndex = 0;

		}

		else if (currentIndex < 0) {

			currentIndex = choicePrefabs.Count - 1;

		}

		

		audioSource.PlayOneShot(moveSound);

		SelectChoice(currentIndex);

	}

	#endregion



	#region ====== Submissions

	/// <summary>
	/// Empty hook run on Action1 before OnGUISubmit; derived classes can override it.
	/// </summary>
	public virtual void Submit()

	{

	}

	#endregion

	/// <summary>
	/// Sets the layer on obj and on every descendant, depth first; a null obj does nothing.
	/// </summary>
	public static void SetLayerRecursively(GameObject obj, int newLayer)

	{

		if (null == obj)

		{

			return;

		}

		

		obj.layer = newLayer;

		

		foreach (Transform child in obj.transform)

		{

			if (null == child)

			{

				continue;

			}

			SetLayerRecursively(child.gameObject, newLayer);

		}

	}

}
