/*
 * Holds one mask file name and a set of texture file names.
 */
using UnityEngine;

namespace Calnolor.Data
{
	public class BlazonData : SerializedData.BaseData
	{
		public string maskFile;

		public string[] textureFiles;
		
		public BlazonData () {}
	}
}
