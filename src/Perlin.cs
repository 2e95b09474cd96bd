using System;

/// <summary>
/// 2D gradient noise over a fixed permutation (always the same seed).
/// </summary>
public static class Perlin {

	static readonly int[] perm = BuildPermutation();

	static int[] BuildPermutation() {
		int[] p = new int[256];
		for(int i = 0; i < 256; i++) p[i] = i;
		System.Random rng = new System.Random(1);
		for(int i = 255; i > 0; i--) {
			int j = rng.Next(i + 1);
			int tmp = p[i];
			p[i] = p[j];
			p[j] = tmp;
		}
		int[] doubled = new int[512];
		for(int i = 0; i < 512; i++) doubled[i] = p[i & 255];
		return doubled;
	}

	/// <summary>
	/// Smooth noise in 0..1, 0.5 at whole coordinates.
	/// </summary>
	public static float NoiseNormalized(float x, float y) {
		float n = (Noise(x, y) + 1) * 0.5f;
		return Math.Min(1f, Math.Max(0f, n));
	}

	/// <summary>
	/// Noise in about -1..1.
	/// </summary>
	static float Noise(float x, float y) {
		int xf = (int)Math.Floor(x);
		int yf = (int)Math.Floor(y);
		int xi = xf & 255;
		int yi = yf & 255;
		x -= xf;
		y -= yf;
		float u = Fade(x);
		float v = Fade(y);
		int aa = perm[perm[xi] + yi];
		int ab = perm[perm[xi] + yi + 1];
		int ba = perm[perm[xi + 1] + yi];
		int bb = perm[perm[xi + 1] + yi + 1];
		float bottom = Lerp(Grad(aa, x, y), Grad(ba, x - 1, y), u);
		float top = Lerp(Grad(ab, x, y - 1), Grad(bb, x - 1, y - 1), u);
		return Lerp(bottom, top, v);
	}

	static float Fade(float t) {
		return t * t * t * (t * (t * 6 - 15) + 10);
	}

	static float Lerp(float a, float b, float t) {
		return a + (b - a) * t;
	}

	// One of eight directions: the four diagonals and the four axes.
	static float Grad(int hash, float x, float y) {
		switch(hash & 7) {
			case 0: return x + y;
			case 1: return -x + y;
			case 2: return x - y;
			case 3: return -x - y;
			case 4: return x;
			case 5: return -x;
			case 6: return y;
			default: return -y;
		}
	}
}
