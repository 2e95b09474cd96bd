using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Makes the grass: on start, one GrassCell for each triangle of each ground that has a
/// GrassOnMesh, each on its own object under "Generated Grass". Disabled until
/// TerrainManager.Initialize enables it (enableGrass).
/// </summary>
public class GrassOnMeshManager : MonoBehaviour {

	// The grass materials in use; all cells of a ground share one, so a fade reaches them all.
	private List<Material> grassMaterials = new List<Material>();

	void Start() {
		GameObject grassParent = new GameObject("Generated Grass");
		foreach(GameObject g in TerrainManager.instance.grounds) {
			GrassOnMesh grass = g.GetComponent<GrassOnMesh>();
			if(!grass) continue;
			MeshUtil meshUtil = g.GetComponent<MeshUtil>();

			float maxWidth = 0, maxHeight = 0, maxWave = 0;
			foreach(GrassOnMesh.HeightMapGrassParam p in grass.grasses) {
				maxWidth = Mathf.Max(maxWidth, p.width);
				maxHeight = Mathf.Max(maxHeight, p.height + p.heightRandom);
				maxWave = Mathf.Max(maxWave, p.waveAmount + p.waveAmountRandom);
			}

			Vector3[] verts = meshUtil.getVerts();
			int[] tris = meshUtil.getTris();
			TriSlot[] slots = meshUtil.GetSlotArray();
			for(int i = 0; i < slots.Length; i++) {
				if(slots[i] == null) continue;

				GrassCell cell = new GrassCell();
				for(int k = 0; k < 3; k++) {
					cell.srcTriVerts[k] = g.transform.rotation * verts[tris[i + k]] + g.transform.position;
				}
				cell.worldSpaceCenter = (cell.srcTriVerts[0] + cell.srcTriVerts[1] + cell.srcTriVerts[2]) / 3f;
				cell.grasses = grass.grasses;
				cell.grassTypeCount = grass.grasses.Length;
				for(int t = 0; t < cell.grassTypeCount; t++) {
					cell.controlColor[t] = 1;
				}
				cell.maxBlades = grass.maxBlades;
				cell.minBlades = grass.minBlades;
				cell.m_InvMaxWidth = 1 / maxWidth;
				cell.m_InvMaxHeight = 1 / maxHeight;
				cell.m_InvMaxWaveAmount = 1 / maxWave;
				cell.triIndex = i;
				cell.InitializeGrassMeshProps();

				GameObject obj = new GameObject("Grass " + i);
				obj.transform.SetParent(grassParent.transform);
				obj.AddComponent<MeshFilter>().mesh = cell.GetGrassMesh();
				obj.AddComponent<MeshRenderer>().material = grass.grassMaterial;
				cell.grassObj = obj;
				meshUtil.AddCellToSlot(cell, i);
			}
			meshUtil.grassOnMesh = grass;
			if(!grassMaterials.Contains(grass.grassMaterial)) grassMaterials.Add(grass.grassMaterial);
		}
	}

	/// <summary>
	/// Fades the alpha of the grass materials from 0 to 1 (show) or 1 to 0 over time seconds. With
	/// no grass made there is nothing to fade.
	/// </summary>
	public void FadeGrassMaterial(bool show, float time) {
		StartCoroutine(FadeGrassMaterialCoro(show, time));
	}

	IEnumerator FadeGrassMaterialCoro(bool show, float time) {
		float from = show ? 0 : 1;
		float to = show ? 1 : 0;
		for(float t = 0; t < time; t += Time.deltaTime) {
			SetGrassAlpha(Mathf.Lerp(from, to, t / time));
			yield return null;
		}
		SetGrassAlpha(to);
	}

	void SetGrassAlpha(float alpha) {
		foreach(Material m in grassMaterials) {
			Color c = m.color;
			c.a = alpha;
			m.color = c;
		}
	}
}
