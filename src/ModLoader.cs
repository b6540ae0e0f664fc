/*
 * Builds skin variants of a fighter prefab from PNG files in Mod/Skins beside the game's data
 * folder. Each non-decal PNG becomes an instantiated copy of basePrefab with the image on its
 * graphics mesh. A PNG with the same name plus _DECAL goes onto its decals mesh; without one, the
 * decals child is removed. PathToSkinName gives both files the same key, and a missing folder
 * yields an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ModLoader {

	public static List<GameObject> LoadSkins(GameObject basePrefab)
	{
		//Load skins from MOD/SKINS/*.png
		//that's relative to the game folder, which is rad
		string skinFolder = Application.dataPath + "/../Mod/Skins/";
		var skins = new List<GameObject>();
		
		if (!Directory.Exists(skinFolder))
		{
			return skins;
		}
		var files = Directory.GetFiles(skinFolder, "*.png", SearchOption.TopDirectoryOnly);
		var decals = Directory.GetFiles(skinFolder, "*_DECAL.png", SearchOption.TopDirectoryOnly);
		
		foreach (var item in files)
		{
			// Decal files also match *.png, so they are skipped here and handled only through the
			// inner loop.
			if (item.EndsWith("_DECAL.png"))
			{
				continue;
			}
			var tex = Utils.LoadTextureFromFile(item);
			string skinName = PathToSkinName(item);
			if (tex != null)
			{
				GameObject skin = (GameObject.Instantiate(basePrefab, Vector3.zero, Quaternion.identity) as GameObject);
				skin.name = "skin_" + skinName;
				skin.transform.Find("graphics").GetComponent<MeshRenderer>().material.mainTexture = tex;
				skin.GetComponent<Description>().shortName = skinName;
				bool hadDecal = false;
				foreach (var decalItem in decals)
				{
					string decalName = PathToSkinName(decalItem);
					// Example: Red_Baron_DECAL.png becomes "Red Baron DECAL", then "Red Baron",
					// which matches the skin from Red_Baron.png.
					decalName = decalName.Replace(" DECAL", string.Empty);
					//is this decal for this skin?
					if (decalName == skinName)
					{
						var decalTex = Utils.LoadTextureFromFile(decalItem);
						skin.transform.Find("decals").GetComponent<MeshRenderer>().material.mainTexture = decalTex;
						hadDecal = true;
						break;
					}
				}
				
				if (!hadDecal)
				{
					GameObject.Destroy(skin.transform.Find("decals").gameObject);
				}
				
				skins.Add(skin);
			}
		}

		return skins;
	}
	
	//Strips Mod/Skins/XXX_NAME.png to XXX NAME
	public static string PathToSkinName(string path)
	{
		string name = Path.GetFileName(path);
		name = name.Replace('_', ' ');
		name = name.Replace(".png", string.Empty);
		return name;
	}
	
	public void LoadFighters()
	{
		
	}
}
