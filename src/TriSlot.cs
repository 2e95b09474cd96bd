using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One triangle of a ground mesh. index is the offset of its first corner in the mesh's triangle
/// array. A dead slot with range left passes its death on to its living neighbours after
/// creepDelay seconds, each with one step less range.
/// </summary>
public class TriSlot {
	const float creepDelay = 1f;

	public int index;
	public Vector3[] verts;
	public Vector3 midpoint;
	public Edge[] edges;
	public List<int> neighbors = new List<int>();
	public State savedState = new State();
	public int range;
	public GrassCell grassCell;
	public Color grassColor;

	private MeshUtil container;
	private List<GameObject> links = new List<GameObject>();
	private bool dead;
	// -1 while stopped, otherwise the seconds since the death began to spread.
	private float creepTimer = -1;

	public TriSlot(int index) {
		this.index = index;
	}

	public int getIndex() {
		return index;
	}

	public Vector3[] getVerts() {
		return verts;
	}

	public Vector3 FindMidpoint() {
		return (verts[0] + verts[1] + verts[2]) / 3f;
	}

	public void setContainerMesh(MeshUtil m) {
		container = m;
	}

	public void AddLink(GameObject link) {
		links.Add(link);
		link.GetComponent<Link>().linkedTriSlot = this;
	}

	public void ChangeToDead() {
		dead = true;
		container.ChangeTriToDead(index);
		if(range > 0) creepTimer = 0;
	}

	public bool isDead() {
		return dead;
	}

	public void UpdateTriSlot() {
		if(creepTimer < 0) return;
		creepTimer += Time.deltaTime;
		if(creepTimer < creepDelay) return;
		TriSlot[] slots = container.GetSlotArray();
		foreach(int n in neighbors) {
			if(slots[n] != null && !slots[n].isDead()) {
				slots[n].range = range - 1;
				container.ChangeSlotToDead(n);
			}
		}
		creepTimer = -1;
	}

	public float getCreepTimer() {
		return creepTimer;
	}

	public void setCreepTimer(float t) {
		creepTimer = t;
	}

	/// <summary>
	/// Alive again with the spreading stopped; range is kept. The vertex colours are restored by
	/// the caller (MeshUtil.LoadProgressData).
	/// </summary>
	public void Reset() {
		dead = false;
		creepTimer = -1;
		foreach(GameObject link in links) {
			link.GetComponent<Link>().Reset();
		}
	}

	public bool showGrass() {
		return grassCell != null && !dead;
	}

	public void ActivateGrass(bool active) {
		grassCell.grassObj.SetActive(active);
	}
}
