using UnityEngine;

/// <summary>
/// Barycentric coordinates (summing to 1) for placing grass blades on a triangle.
/// </summary>
public static class GrassUtil {

	/// <summary>
	/// A uniformly random point of the triangle.
	/// </summary>
	public static Vector3 RandomBarycenter() {
		float u = Random.value;
		float v = Random.value;
		// Folds the far half of the unit square back onto the triangle.
		if(u + v > 1) {
			u = 1 - u;
			v = 1 - v;
		}
		return new Vector3(1 - u - v, u, v);
	}

	/// <summary>
	/// The same point for the same i and count: i / count picks the distance from the first
	/// corner (evenly by area) and a golden-ratio step the place across, so the points spread
	/// over the triangle as i runs up to count.
	/// </summary>
	public static Vector3 NotRandomBarycenter(int i, int count) {
		float u = (i + 0.5f) / count;
		float v = (i * 0.618034f) % 1f;
		float a = Mathf.Sqrt(u);
		return new Vector3(1 - a, a * (1 - v), a * v);
	}
}
