using UnityEngine;

/// <summary>
/// One side of a terrain triangle. MeshUtil files it under its midpoint, and attachedTris holds the
/// slot indices of the (up to two) triangles that share it, -1 when unset.
/// </summary>
public class Edge {
	public Vector3 midPoint;
	public int[] attachedTris = { -1, -1 };

	public Edge(Vector3 a, Vector3 b) {
		midPoint = (a + b) * 0.5f;
	}
}
