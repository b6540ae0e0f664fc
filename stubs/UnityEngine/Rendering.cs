// Stand-in for UnityEngine's renderers, materials, textures, meshes, lights and render settings (Unity 4 API): data holders.
using System;
using System.Collections.Generic;
using BigGustave;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5,
		RGB24 = 3
	}

	public enum FilterMode
	{
		Point,
		Bilinear
	}

	public class Shader : Object
	{
		// Every name is found: the stand-in has no shader files.
		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		// The renderer whose renderer.material made this instance.
		internal Renderer owner;

		public Material(Shader shader)
		{
			this.shader = shader;
			colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color color;
			colors.TryGetValue(propertyName, out color);
			return color;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;

		// As Unity: the first read copies the shared material; later reads return that copy.
		public Material material
		{
			get
			{
				if (sharedMaterial != null && sharedMaterial.owner != this)
				{
					Material instance = new Material(sharedMaterial);
					instance.name = sharedMaterial.name + " (Instance)";
					instance.owner = this;
					sharedMaterial = instance;
				}
				return sharedMaterial;
			}
		}

		// No cameras cull here: an enabled renderer counts as seen.
		public bool isVisible
		{
			get { return enabled; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public void SetPosition(int index, Vector3 position)
		{
		}

		public void SetColors(Color start, Color end)
		{
		}
	}

	public class Texture : Object
	{
		protected int textureWidth;
		protected int textureHeight;
		public FilterMode filterMode = FilterMode.Bilinear;

		public int width
		{
			get { return textureWidth; }
		}

		public int height
		{
			get { return textureHeight; }
		}
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			textureWidth = width;
			textureHeight = height;
			this.format = format;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = Stored(pixels[i]);
			}
		}

		// Coordinates outside the texture repeat, as with Unity's default wrap mode.
		int Index(int x, int y)
		{
			x %= textureWidth;
			y %= textureHeight;
			if (x < 0)
			{
				x += textureWidth;
			}
			if (y < 0)
			{
				y += textureHeight;
			}
			return y * textureWidth + x;
		}

		// Eight bits a channel, as the formats hold them; RGB24 has no alpha and reads back 1.
		Color Stored(Color c)
		{
			c.r = Mathf.Round(Mathf.Clamp01(c.r) * 255f) / 255f;
			c.g = Mathf.Round(Mathf.Clamp01(c.g) * 255f) / 255f;
			c.b = Mathf.Round(Mathf.Clamp01(c.b) * 255f) / 255f;
			c.a = format == TextureFormat.RGB24 ? 1f : Mathf.Round(Mathf.Clamp01(c.a) * 255f) / 255f;
			return c;
		}

		public Color GetPixel(int x, int y)
		{
			return pixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels[Index(x, y)] = Stored(color);
		}

		// Row by row from the bottom row, as Unity.
		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length < pixels.Length)
			{
				throw new ArgumentException("Texture2D.SetPixels: array size is too small (" + colors.Length + " for " + textureWidth + "x" + textureHeight + ")");
			}
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = Stored(colors[i]);
			}
		}

		// Nothing to upload: the pixels are already what GetPixel reads.
		public void Apply()
		{
		}

		public byte[] EncodeToPNG()
		{
			// Always RGBA: BigGustave writes few-coloured RGB images as palette PNGs it cannot read back.
			PngBuilder builder = PngBuilder.Create(textureWidth, textureHeight, true);
			for (int y = 0; y < textureHeight; y++)
			{
				for (int x = 0; x < textureWidth; x++)
				{
					Color c = pixels[y * textureWidth + x];
					// PNG rows run from the top; Unity's from the bottom.
					builder.SetPixel(new Pixel(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a), false), x, textureHeight - 1 - y);
				}
			}
			return builder.Save();
		}

		// Takes the PNG's size and pixels; leaves the texture as it was and returns false when the data is no PNG.
		public bool LoadImage(byte[] data)
		{
			Png png;
			try
			{
				png = Png.Open(data);
			}
			catch (Exception)
			{
				return false;
			}
			textureWidth = png.Width;
			textureHeight = png.Height;
			format = TextureFormat.ARGB32;
			pixels = new Color[textureWidth * textureHeight];
			for (int y = 0; y < textureHeight; y++)
			{
				for (int x = 0; x < textureWidth; x++)
				{
					Pixel p = png.GetPixel(x, textureHeight - 1 - y);
					pixels[y * textureWidth + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
				}
			}
			return true;
		}

		static byte ToByte(float f)
		{
			return (byte)Mathf.RoundToInt(f * 255f);
		}
	}

	public class Mesh : Object
	{
		Vector3[] meshVertices = new Vector3[0];
		Vector3[] meshNormals = new Vector3[0];
		Vector2[] meshUV = new Vector2[0];
		int[] meshTriangles = new int[0];
		public Bounds bounds;
		// The filter whose MeshFilter.mesh made or took this mesh as its own.
		internal MeshFilter owner;

		// The array properties hand out and take copies, as Unity does.
		public Vector3[] vertices
		{
			get { return (Vector3[])meshVertices.Clone(); }
			set { meshVertices = (Vector3[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])meshNormals.Clone(); }
			set { meshNormals = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])meshUV.Clone(); }
			set { meshUV = (Vector2[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])meshTriangles.Clone(); }
			set { meshTriangles = (int[])value.Clone(); }
		}

		public int vertexCount
		{
			get { return meshVertices.Length; }
		}

		internal Mesh Copy()
		{
			Mesh copy = new Mesh();
			copy.name = name;
			copy.meshVertices = meshVertices;
			copy.meshNormals = meshNormals;
			copy.meshUV = meshUV;
			copy.meshTriangles = meshTriangles;
			copy.bounds = bounds;
			return copy;
		}

		public void RecalculateBounds()
		{
			if (meshVertices.Length == 0)
			{
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = meshVertices[0];
			Vector3 max = meshVertices[0];
			foreach (Vector3 v in meshVertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Each vertex gets the normalised sum of the normals of the triangles that use it.
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[meshVertices.Length];
			for (int i = 0; i + 2 < meshTriangles.Length; i += 3)
			{
				int a = meshTriangles[i], b = meshTriangles[i + 1], c = meshTriangles[i + 2];
				Vector3 n = Vector3.Cross(meshVertices[b] - meshVertices[a], meshVertices[c] - meshVertices[a]).normalized;
				sums[a] += n;
				sums[b] += n;
				sums[c] += n;
			}
			for (int i = 0; i < sums.Length; i++)
			{
				sums[i] = sums[i].normalized;
			}
			meshNormals = sums;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		// As Unity: the first read copies the shared mesh (or makes an empty one); later reads return it.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
				{
					sharedMesh = new Mesh();
					sharedMesh.owner = this;
				}
				else if (sharedMesh.owner != this)
				{
					sharedMesh = sharedMesh.Copy();
					sharedMesh.owner = this;
				}
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				if (value != null)
				{
					value.owner = this;
				}
			}
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }
	}
}
