/*
 * Drives the overworld scene for one character. On Start it loads or creates the CharacterData and
 * fades in, and it advances the day-night clock while the player moves. OnSaveGame writes the
 * character and leaves the save path, biome and time in PlayerPrefs. LoadLevel and doLoadLevel
 * share loadLevelName to fade out before switching scenes. The SerializedData.BaseData class below
 * supplies JSON save and load helpers, the save folder, and conversions between stored int arrays
 * and Unity vectors.
 */
using UnityEngine;
using Calnolor.Data;

public class OverworldController : MonoBehaviour
{
	public Overworld overworld;
	public string characterFile;
	public bool newCharacter;
	public Transform currentSite;
	public Transform siteGUI;
	public Transform overworldGUI;
	public DayNightCycle dayNight;
	public CharacterData data;
	
	/// <summary>
	/// Suffix for the input axis names, so 1 reads Horizontal_1 and Vertical_1.
	/// </summary>
	public int humanPlayer = 1;
	
	private string loadLevelName = string.Empty;
	
	// Use this for initialization
	void Start () {
		// OnSaveGame writes data: load the character, or start a new one.
		data = newCharacter ? new CharacterData() : SerializedData.BaseData.LoadFromFile<CharacterData>(characterFile);
		GameObject fadeIn = Resources.Load("Effects/effect_fullscreenfade_fromblack") as GameObject;
		GameObject.Instantiate(fadeIn, Vector3.zero, Quaternion.identity);
		// Calls OnTick once with zero elapsed time before any movement ticks the clock.
		dayNight.OnTick(0f);
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetAxis("Horizontal_"+humanPlayer) != 0 || Input.GetAxis("Vertical_"+humanPlayer) != 0)
		{
			// Time only passes while either axis is off zero, at twice the frame's real time.
			dayNight.OnTick(Time.deltaTime * 2);
		}
	}

	public bool OnSaveGame()
	{
		if(string.IsNullOrEmpty(characterFile))
		{
			// Without a file name, one is built from the character's name, for example
			// ../Save/character_Hero.json for a character named Hero.
			characterFile = string.Format("../Save/character_{0}.json", data.name);
		}
		
		// Only x and z are kept, rounded to ints, so (12.6, 3, 40.2) becomes [13, 40].
		data.worldPosition = SerializedData.BaseData.StoreFakeVector2(transform.position);
		data.time = dayNight.gameTime.Ticks;
		
		data.SaveToFile(characterFile);
		
		PlayerPrefs.SetString("characterFile", characterFile);
		
		// The rounded position is used directly as grid indices, so [13, 40] reads cell (13, 40).
		string biomeName = overworld.GetBiomeAt(data.worldPosition[0], data.worldPosition[1]);
		
		PlayerPrefs.SetString("currentBiomeName", biomeName);
		// PlayerPrefs stores only int, float and string values, so the tick count goes in as text.
		PlayerPrefs.SetString("currentTime", dayNight.gameTime.Ticks.ToString());

		// Reaching this point always returns true.
		return true;
	}
	
	void LoadLevel(string levelName)
	{
		loadLevelName = levelName;
		GameObject fadeIn = Resources.Load("Effects/effect_fullscreenfade_black") as GameObject;
		GameObject.Instantiate(fadeIn, Vector3.zero, Quaternion.identity);
		// doLoadLevel runs one second after the fade effect is spawned, reading the scene name
		// from loadLevelName.
		this.Invoke("doLoadLevel", 1);
	}

	void doLoadLevel()
	{
		Application.LoadLevel(loadLevelName);
	}
}
namespace SerializedData
{
	public class BaseData : IBaseData
	{	
		/// <summary>
		/// Every file name is appended to this, so a name like ../Save/x.json resolves back into
		/// the same Save folder beside the data folder.
		/// </summary>
		public static string savePath
		{
			get
			{
				return Application.dataPath + "/../Save/";
			}
		}
		public static bool FileExists(string filename)
		{
			return System.IO.File.Exists(savePath + filename);
		}
		
		public string Save()
		{
			// LitJson serialises the object's runtime type, so a subclass's public members end up
			// in the JSON.
			string json = LitJson.JsonMapper.ToJson(this);
			return json;
		}
		
		public bool SaveToFile(string filename)
		{
			string json = this.Save();
			
			string fullPath = SerializedData.BaseData.savePath + filename;

            // Missing folders on the path are created first, so the open below works for a
            // brand-new save folder.
            string directory = System.IO.Path.GetDirectoryName(fullPath);
            if (!System.IO.Directory.Exists(directory))
            {
                System.IO.Directory.CreateDirectory(directory);
            }
            
			// FileMode.Create truncates an existing file, so each save replaces the previous
			// content.
			System.IO.FileStream fs = System.IO.File.Open(fullPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
			System.Text.UTF8Encoding utf8Encoding = new System.Text.UTF8Encoding(true);
			// GetBytes returns only the encoded text; it does not write the byte-order mark
			// enabled above.
			byte[] result = utf8Encoding.GetBytes(json);
			fs.Write(result, 0, result.Length);
			fs.Close();
			Debug.Log("Wrote to "+filename);
            
			return true;
		}
		
		public static T Load<T>(string json)
		{
			return LitJson.JsonMapper.ToObject<T>(json);
		}
		public static T LoadFromFile<T>(string filename)
		{
			string path = SerializedData.BaseData.savePath+filename;
			
			// The whole file is read into memory before parsing; a missing file throws from the
			// reader.
			System.IO.StreamReader streamReader = new System.IO.StreamReader(path);
			string text = streamReader.ReadToEnd();
			streamReader.Close();
			return Load<T>(text);
		}

		/// <summary>
		/// Returns the untyped LitJson tree instead of mapping it onto a class.
		/// </summary>
		public object LoadGenericData(string json)
		{
			LitJson.JsonData data = LitJson.JsonMapper.ToObject(json);
			return data;
		}
		
		protected static string GetSavePath()
		{
			return Application.dataPath + "/../Save/";
		}
		
		protected string LoadJsonFromFile(string filename)
		{
			string path = GetSavePath()+filename;
	
			System.IO.StreamReader streamReader = new System.IO.StreamReader(path);
			string text = streamReader.ReadToEnd();
			streamReader.Close();
			
			return text;
		}
		
		public static void SaveTextureToFile(Texture2D tex, string saveAs)
		{
			byte[] bytes = tex.EncodeToPNG();
			System.IO.FileStream fs = System.IO.File.Open(GetSavePath()+saveAs, System.IO.FileMode.Create);
			fs.Write(bytes, 0, bytes.Length);
			fs.Close();
		}
		
		public static Texture2D LoadTextureFromFile(string savedImageName)
		{
			// The 2 by 2 size is a placeholder; LoadImage resizes the texture to match the image
			// data.
			Texture2D tex = new Texture2D(2, 2);
			byte[] data = System.IO.File.ReadAllBytes(GetSavePath()+savedImageName);
			tex.LoadImage(data);
			return tex;
		}
		
		public static float ConvertFakeFloat(int fakeFloat)
		{
			// Stored floats are ints in hundredths, so 250 becomes 2.5.
			return ((float)fakeFloat) / 100f;
		}
		
		public static Vector3 ConvertFakeVector3(int[] vec)
		{
			Vector3 realVec = new Vector3(vec[0], vec[1], vec[2]);
			return realVec;
		}

		public static Vector3 ConvertFakeVector2(int[] vec)
		{
			// Two stored ints become x and z on the ground plane with y set to 0; StoreFakeVector2
			// is the inverse, rounding and dropping y.
			Vector3 realVec = new Vector3(vec[0], 0, vec[1]);
			return realVec;
		}

		public static int[] StoreFakeVector2(Vector3 vec)
		{
			int[] realVec = new int[] { Mathf.RoundToInt(vec.x) , Mathf.RoundToInt(vec.z)};
			return realVec;
		}
		
		public static Color ConvertHTMLColor(string HTMLcolor)
		{
			return Utils.FromHTMLColor(HTMLcolor);
		}

		public static string StoreHTMLColor(Color color)
		{
			return Utils.ToHTMLColor(color); 
		}
	}
}
