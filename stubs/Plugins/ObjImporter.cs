// Stand-in for the ObjImporter script: reads a Wavefront .obj (v, vt, vn, f; polygons fan-triangulated) into a Mesh.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public class ObjImporter
{
	public Mesh ImportFile(string filePath)
	{
		List<Vector3> positions = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<Vector3> normals = new List<Vector3>();

		// Each distinct v/vt/vn corner becomes one mesh vertex.
		Dictionary<string, int> corners = new Dictionary<string, int>();
		List<Vector3> vertices = new List<Vector3>();
		List<Vector2> vertexUVs = new List<Vector2>();
		List<Vector3> vertexNormals = new List<Vector3>();
		List<int> triangles = new List<int>();
		bool hasNormals = false;

		foreach (string rawLine in File.ReadAllLines(filePath))
		{
			string[] parts = rawLine.Trim().Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				continue;
			}
			switch (parts[0])
			{
				case "v":
					positions.Add(new Vector3(Number(parts[1]), Number(parts[2]), Number(parts[3])));
					break;
				case "vt":
					uvs.Add(new Vector2(Number(parts[1]), Number(parts[2])));
					break;
				case "vn":
					normals.Add(new Vector3(Number(parts[1]), Number(parts[2]), Number(parts[3])));
					break;
				case "f":
					int[] face = new int[parts.Length - 1];
					for (int i = 1; i < parts.Length; i++)
					{
						int index;
						if (!corners.TryGetValue(parts[i], out index))
						{
							string[] refs = parts[i].Split('/');
							index = vertices.Count;
							corners.Add(parts[i], index);
							vertices.Add(positions[Index(refs[0], positions.Count)]);
							vertexUVs.Add(refs.Length > 1 && refs[1] != "" ? uvs[Index(refs[1], uvs.Count)] : Vector2.zero);
							if (refs.Length > 2 && refs[2] != "")
							{
								vertexNormals.Add(normals[Index(refs[2], normals.Count)]);
								hasNormals = true;
							}
							else
							{
								vertexNormals.Add(Vector3.zero);
							}
						}
						face[i - 1] = index;
					}
					for (int i = 1; i + 1 < face.Length; i++)
					{
						triangles.Add(face[0]);
						triangles.Add(face[i]);
						triangles.Add(face[i + 1]);
					}
					break;
			}
		}

		Mesh mesh = new Mesh();
		mesh.name = Path.GetFileNameWithoutExtension(filePath);
		mesh.vertices = vertices.ToArray();
		mesh.uv = vertexUVs.ToArray();
		mesh.triangles = triangles.ToArray();
		if (hasNormals)
		{
			mesh.normals = vertexNormals.ToArray();
		}
		else
		{
			mesh.RecalculateNormals();
		}
		mesh.RecalculateBounds();
		return mesh;
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	// OBJ indices are 1-based; negative ones count back from the last element read.
	static int Index(string text, int count)
	{
		int index = int.Parse(text, CultureInfo.InvariantCulture);
		return index < 0 ? count + index : index - 1;
	}
}
