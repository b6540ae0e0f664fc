// Stand-in for Unity's procedural examples Perlin and FractalNoise, and the seeded PerlinNoise class: classic gradient noise.
using System;

// Ken Perlin's classic gradient noise (2D); the permutation and gradients are drawn from UnityEngine.Random,
// so Random.seed decides them. Values about -0.7..0.7.
public class Perlin
{
	const int B = 0x100;
	const int BM = 0xff;
	const int N = 0x1000;

	readonly int[] p = new int[B + B + 2];
	readonly float[,] g2 = new float[B + B + 2, 2];

	public Perlin()
	{
		for (int i = 0; i < B; i++)
		{
			p[i] = i;
			float gx = UnityEngine.Random.Range(-B, B) / (float)B;
			float gy = UnityEngine.Random.Range(-B, B) / (float)B;
			float length = (float)Math.Sqrt(gx * gx + gy * gy);
			if (length > 0f)
			{
				gx /= length;
				gy /= length;
			}
			g2[i, 0] = gx;
			g2[i, 1] = gy;
		}
		for (int i = B - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, B);
			int swap = p[i];
			p[i] = p[j];
			p[j] = swap;
		}
		for (int i = 0; i < B + 2; i++)
		{
			p[B + i] = p[i];
			g2[B + i, 0] = g2[i, 0];
			g2[B + i, 1] = g2[i, 1];
		}
	}

	public float Noise(float x, float y)
	{
		float tx = x + N;
		int bx0 = (int)tx & BM;
		int bx1 = (bx0 + 1) & BM;
		float rx0 = tx - (int)tx;
		float rx1 = rx0 - 1f;

		float ty = y + N;
		int by0 = (int)ty & BM;
		int by1 = (by0 + 1) & BM;
		float ry0 = ty - (int)ty;
		float ry1 = ry0 - 1f;

		int i = p[bx0];
		int j = p[bx1];
		int b00 = p[i + by0];
		int b10 = p[j + by0];
		int b01 = p[i + by1];
		int b11 = p[j + by1];

		float sx = SCurve(rx0);
		float sy = SCurve(ry0);

		float u = rx0 * g2[b00, 0] + ry0 * g2[b00, 1];
		float v = rx1 * g2[b10, 0] + ry0 * g2[b10, 1];
		float a = Lerp(sx, u, v);

		u = rx0 * g2[b01, 0] + ry1 * g2[b01, 1];
		v = rx1 * g2[b11, 0] + ry1 * g2[b11, 1];
		float b = Lerp(sx, u, v);

		return Lerp(sy, a, b);
	}

	static float SCurve(float t)
	{
		return t * t * (3f - 2f * t);
	}

	static float Lerp(float t, float a, float b)
	{
		return a + t * (b - a);
	}
}

// Musgrave's fractal sums over a Perlin noise: octave i is weighted frequency^-H, frequency growing by the lacunarity.
public class FractalNoise
{
	readonly Perlin noise;
	readonly float lacunarity;
	readonly float octaves;
	readonly int intOctaves;
	readonly float[] exponents;

	public FractalNoise(float h, float lacunarity, float octaves, Perlin noise)
	{
		this.noise = noise;
		this.lacunarity = lacunarity;
		this.octaves = octaves;
		intOctaves = (int)octaves;
		exponents = new float[intOctaves + 1];
		float frequency = 1f;
		for (int i = 0; i <= intOctaves; i++)
		{
			exponents[i] = (float)Math.Pow(frequency, -h);
			frequency *= lacunarity;
		}
	}

	// Hybrid multifractal: each octave is weighted by the running product of the signals before it (capped at 1),
	// so smooth low areas stay smooth and rough areas get rougher; stops early once the weight is spent.
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (noise.Noise(x, y) + offset) * exponents[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;
		int i;
		for (i = 1; weight > 0.001f && i < intOctaves; i++)
		{
			if (weight > 1f)
			{
				weight = 1f;
			}
			float signal = (noise.Noise(x, y) + offset) * exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}
		float remainder = octaves - intOctaves;
		if (remainder > 0f)
		{
			result += remainder * noise.Noise(x, y) * exponents[i];
		}
		return result;
	}
}

// A seeded noise whose permutation comes from System.Random(seed); the game only constructs it.
public class PerlinNoise
{
	readonly int[] permutation = new int[256];

	public PerlinNoise(int seed)
	{
		Random random = new Random(seed);
		for (int i = 0; i < 256; i++)
		{
			permutation[i] = i;
		}
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int swap = permutation[i];
			permutation[i] = permutation[j];
			permutation[j] = swap;
		}
	}
}
