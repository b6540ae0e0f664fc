/*
 * Records a generated item as strings: prefab and builder names, mesh resource paths and colors.
 * StoreMeshes and StoreColors fill the arrays, and GetMeshes and GetColors rebuild objects from
 * them, so each getter needs its array set first.
 */
using UnityEngine;

namespace Calnolor.Data
{
	public class GeneratedItemData : SerializedData.BaseData
	{
		public string baseItemPrefabName;

		// this is kind of messy, but mesh building is basically spaghetti code anyway.
		public string builderClass;

		public string[] meshNames;

		public string[] colors;

		public GeneratedItemData () { }

		/// <summary>
		/// An entry whose path loads nothing, or loads something that is not a GameObject, comes
		/// back null.
		/// </summary>
		public GameObject[] GetMeshes () {
			GameObject[] meshes = new GameObject[meshNames.Length];
			for (int i = 0; i < meshNames.Length; i ++) {
				meshes[i] = Resources.Load(meshNames[i]) as GameObject;
			}
			return meshes;
		}

		public void StoreMeshes (string resourceRoot, GameObject[] meshObjects) {
			meshNames = new string[meshObjects.Length];
			for (int i = 0; i < meshObjects.Length; i ++) {
				// Plain concatenation, so a root of "Items/" and a name of "Sword" give
				// "Items/Sword".
				meshNames[i] = resourceRoot + meshObjects[i].name;
			}
		}

		public void StoreColors (Color[] newColors) {
			colors = new string[newColors.Length];
			for (int i = 0; i < newColors.Length; i ++) {
				colors[i] = SerializedData.BaseData.StoreHTMLColor(newColors[i]);
			}
		}

		public Color[] GetColors () {
			Color[] newColors = new Color[colors.Length];
			for (int i = 0; i < colors.Length; i ++) {
				newColors[i] = SerializedData.BaseData.ConvertHTMLColor(colors[i]);
			}
			return newColors;
		}
	}
}
