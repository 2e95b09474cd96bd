using UnityEngine;

/// <summary>
/// Grass settings of one ground: its grass types, the blade counts of a triangle's near
/// (maxBlades) and far (minBlades) mesh, and the grass material.
/// </summary>
public class GrassOnMesh : MonoBehaviour {

	[System.Serializable]
	public class HeightMapGrassParam {
		public float width = 1f;
		public float height = 1f;
		public float heightRandom = 0.5f;
		public float heightRandomSpread = 0.1f;
		public float waveAmount = 1f;
		public float waveAmountRandom = 0.5f;
	}

	// At most 4 types: each one's weight lives in a component of GrassCell.controlColor.
	public HeightMapGrassParam[] grasses = { new HeightMapGrassParam() };
	public int maxBlades = 30;
	public int minBlades = 6;
	public Material grassMaterial;
}
