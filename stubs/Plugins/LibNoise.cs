// Stand-in for the libnoise port Graphics.Tools.Noise: improved Perlin noise, the Billow filter and the plane noise-map builder.
using System;

namespace Graphics.Tools.Noise
{
	public enum NoiseQuality
	{
		// Linear interpolation between lattice points.
		Fast,
		// Cubic s-curve (3t^2 - 2t^3).
		Standard,
		// Quintic s-curve (6t^5 - 15t^4 + 10t^3), as Perlin's improved noise.
		Best
	}

	public interface IModule2D
	{
	}

	public interface IModule3D
	{
		float GetValue(float x, float y, float z);
	}
}

namespace Graphics.Tools.Noise.Primitive
{
	// Ken Perlin's improved noise (2002); the permutation is shuffled from Seed with System.Random. Values about -1..1.
	public class ImprovedPerlin : IModule2D, IModule3D
	{
		readonly int[] p = new int[512];
		int seed;

		public ImprovedPerlin()
		{
			Quality = NoiseQuality.Standard;
			Seed = 0;
		}

		public NoiseQuality Quality { get; set; }

		public int Seed
		{
			get { return seed; }
			set
			{
				seed = value;
				int[] permutation = new int[256];
				for (int i = 0; i < 256; i++)
				{
					permutation[i] = i;
				}
				Random random = new Random(seed);
				for (int i = 255; i > 0; i--)
				{
					int j = random.Next(i + 1);
					int swap = permutation[i];
					permutation[i] = permutation[j];
					permutation[j] = swap;
				}
				for (int i = 0; i < 512; i++)
				{
					p[i] = permutation[i & 255];
				}
			}
		}

		public float GetValue(float x, float y, float z)
		{
			float fx = (float)Math.Floor(x);
			float fy = (float)Math.Floor(y);
			float fz = (float)Math.Floor(z);
			int X = (int)fx & 255;
			int Y = (int)fy & 255;
			int Z = (int)fz & 255;
			x -= fx;
			y -= fy;
			z -= fz;
			float u = Curve(x);
			float v = Curve(y);
			float w = Curve(z);
			int A = p[X] + Y;
			int AA = p[A] + Z;
			int AB = p[A + 1] + Z;
			int B = p[X + 1] + Y;
			int BA = p[B] + Z;
			int BB = p[B + 1] + Z;
			return Lerp(w,
				Lerp(v,
					Lerp(u, Grad(p[AA], x, y, z), Grad(p[BA], x - 1, y, z)),
					Lerp(u, Grad(p[AB], x, y - 1, z), Grad(p[BB], x - 1, y - 1, z))),
				Lerp(v,
					Lerp(u, Grad(p[AA + 1], x, y, z - 1), Grad(p[BA + 1], x - 1, y, z - 1)),
					Lerp(u, Grad(p[AB + 1], x, y - 1, z - 1), Grad(p[BB + 1], x - 1, y - 1, z - 1))));
		}

		float Curve(float t)
		{
			switch (Quality)
			{
				case NoiseQuality.Fast:
					return t;
				case NoiseQuality.Standard:
					return t * t * (3f - 2f * t);
			}
			return t * t * t * (t * (t * 6f - 15f) + 10f);
		}

		static float Lerp(float t, float a, float b)
		{
			return a + t * (b - a);
		}

		// One of the 12 cube-edge gradients (4 repeated) picked by the low 4 bits of the hash.
		static float Grad(int hash, float x, float y, float z)
		{
			int h = hash & 15;
			float u = h < 8 ? x : y;
			float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
			return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
		}
	}
}

namespace Graphics.Tools.Noise.Filter
{
	// libnoise's billow: per octave the signal 2|noise| - 1 (plus Offset), each octave's amplitude 1/Gain of the one
	// before (Gain 2 = libnoise's persistence 0.5), the frequency Lacunarity times higher; a fractional OctaveCount
	// adds that part of one more octave. The sum + 0.5 is then scaled: value * Scale + Bias.
	public class Billow : IModule3D
	{
		public IModule2D Primitive2D;
		public IModule3D Primitive3D;
		public float Frequency = 1f;
		public float Lacunarity = 2f;
		public float OctaveCount = 6f;
		public float Offset = 0f;
		public float Gain = 2f;
		public float Bias = 0f;
		public float Scale = 1f;

		public float GetValue(float x, float y, float z)
		{
			return Sum(Primitive3D.GetValue, x, y, z);
		}

		float Sum(Func<float, float, float, float> noise, float x, float y, float z)
		{
			x *= Frequency;
			y *= Frequency;
			z *= Frequency;
			float value = 0f;
			float amplitude = 1f;
			int octaves = (int)OctaveCount;
			for (int octave = 0; octave < octaves; octave++)
			{
				value += Signal(noise(x, y, z)) * amplitude;
				x *= Lacunarity;
				y *= Lacunarity;
				z *= Lacunarity;
				amplitude /= Gain;
			}
			float remainder = OctaveCount - octaves;
			if (remainder > 0f)
			{
				value += remainder * Signal(noise(x, y, z)) * amplitude;
			}
			return (value + 0.5f) * Scale + Bias;
		}

		float Signal(float noise)
		{
			return 2f * Math.Abs(noise) - 1f + Offset;
		}
	}
}

namespace Graphics.Tools.Noise.Builder
{
	// A grid of noise values, x across and y down.
	public class NoiseMap
	{
		float[,] values = new float[0, 0];

		public void SetSize(int width, int height)
		{
			values = new float[width, height];
		}

		public float GetValue(int x, int y)
		{
			return values[x, y];
		}

		public void SetValue(int x, int y, float value)
		{
			values[x, y] = value;
		}
	}

	// Samples SourceModule on the plane y = 0 from (lowerX, lowerZ) to (upperX, upperZ) into a width x height NoiseMap;
	// seamless blends the four shifted copies (as libnoise) so opposite edges match.
	public class NoiseMapBuilderPlane
	{
		readonly float lowerX;
		readonly float upperX;
		readonly float lowerZ;
		readonly float upperZ;
		readonly bool seamless;
		int width;
		int height;

		public IModule3D SourceModule;
		public NoiseMap NoiseMap;

		public NoiseMapBuilderPlane(double lowerX, double upperX, double lowerZ, double upperZ, bool seamless)
		{
			this.lowerX = (float)lowerX;
			this.upperX = (float)upperX;
			this.lowerZ = (float)lowerZ;
			this.upperZ = (float)upperZ;
			this.seamless = seamless;
		}

		public void SetSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public void Build()
		{
			NoiseMap.SetSize(width, height);
			float xExtent = upperX - lowerX;
			float zExtent = upperZ - lowerZ;
			for (int z = 0; z < height; z++)
			{
				float zCur = lowerZ + z * zExtent / height;
				for (int x = 0; x < width; x++)
				{
					float xCur = lowerX + x * xExtent / width;
					float value;
					if (!seamless)
					{
						value = SourceModule.GetValue(xCur, 0f, zCur);
					}
					else
					{
						float sw = SourceModule.GetValue(xCur, 0f, zCur);
						float se = SourceModule.GetValue(xCur + xExtent, 0f, zCur);
						float nw = SourceModule.GetValue(xCur, 0f, zCur + zExtent);
						float ne = SourceModule.GetValue(xCur + xExtent, 0f, zCur + zExtent);
						float xBlend = 1f - (xCur - lowerX) / xExtent;
						float zBlend = 1f - (zCur - lowerZ) / zExtent;
						float z0 = sw + xBlend * (se - sw);
						float z1 = nw + xBlend * (ne - nw);
						value = z0 + zBlend * (z1 - z0);
					}
					NoiseMap.SetValue(x, z, value);
				}
			}
		}
	}
}
