/*
 * Fills text components from a key-value dictionary, matching each bound transform's name to a
 * key.
 */
using UnityEngine;


using System.Collections.Generic;



public class GUITemplate : MonoBehaviour

{

	public Transform[] bindings;

	

	public void OnUpdateGUI(Dictionary<string, string> data) {

		// Adds the fallback entry to the caller's dictionary so that missing keys can still be
		// looked up.
		data["<ERROR>"] = "<ERROR>";

		

		for (int i = 0; i < bindings.Length; i++) {

			Transform b = bindings[i];



			string key = b.name;

			if (!data.ContainsKey(key)) { 

				Debug.LogError("GUI: can't find key in template data: " + key);

				key = "<ERROR>";

			}

			

			TextMesh tm = b.GetComponent<TextMesh>();

			MeshRenderer mr = b.GetComponent<MeshRenderer>();

			

			// GUIText is written before TextMesh; GUITexture and mesh-only bindings are left
			// untouched.
			if (b.guiText != null) {

				b.guiText.text = data[key];

			}

			else if (tm != null) {

				tm.text = data[key];

			}

			else if (b.guiTexture != null) {

				continue;

			}

			else if (mr != null) { 

				continue; 

			}

		}

	}

}
