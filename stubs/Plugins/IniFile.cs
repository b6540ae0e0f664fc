// Stand-in for the IniFile plug-in: reads an .ini file into section -> key -> value; parsing by the ini-parser package.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using IniParser;
using IniParser.Model;

public class IniFile
{
	// Null when the file is missing; values that read as numbers are boxed floats, the rest strings.
	public static Dictionary<string, Hashtable> LoadFile(string path)
	{
		if (!File.Exists(path))
		{
			return null;
		}
		IniData data = new FileIniDataParser().ReadFile(path);
		Dictionary<string, Hashtable> sections = new Dictionary<string, Hashtable>();
		foreach (SectionData section in data.Sections)
		{
			Hashtable values = new Hashtable();
			foreach (KeyData key in section.Keys)
			{
				float number;
				if (float.TryParse(key.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				{
					values[key.KeyName] = number;
				}
				else
				{
					values[key.KeyName] = key.Value;
				}
			}
			sections[section.SectionName] = values;
		}
		return sections;
	}
}
