/*
 * Sets up the ground meshes under this object and coordinates them. Initialize attaches a MeshUtil
 * to each Ground, numbers the grounds, ties each Link to the ground below it, and initialises the
 * meshes with terrain updates paused. Later calls fan out to all grounds: they toggle updates,
 * fade flowers, grass and pillars, report whether any ground holds the player, and collect or
 * restore progress by ground index. Awake publishes the static instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

public class TerrainManager : MonoBehaviour {
	public List<GameObject> grounds;
	public GameObject player;
	public bool enableGrass = false;

	private MeshProgressData[] meshProgressData;
	private LinkProgressData[] linkProgressData;
	public GameObject flowerParent;
	public GameObject grassParent;

	public static TerrainManager instance {get; private set;}

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Also the groundIndex given to each MeshUtil, so grounds[i] has index i when the list starts
	/// empty.
	/// </summary>
	int groundCt = 0;
	public void Initialize() {

		Debug.Log ("locating ground meshes...");

		
			// The default GetComponentsInChildren skips inactive children and includes this object
			// itself.
			foreach(Transform c in GetComponentsInChildren<Transform>()) {
				if(c.gameObject.GetComponent<Ground>()) {
					Debug.Log("ground!!!");
					grounds.Add(c.gameObject);
					c.gameObject.AddComponent<MeshUtil>();
					c.gameObject.GetComponent<MeshUtil>().playerObj = player;
					c.gameObject.GetComponent<MeshUtil>().camera = player.GetComponent<PlayerScript>().camera;
					c.gameObject.GetComponent<MeshUtil>().groundIndex = groundCt;
					c.gameObject.GetComponent<Ground>().playerObj = player;
					c.gameObject.GetComponent<Ground>().meshUtil = c.gameObject.GetComponent<MeshUtil>();
					groundCt++;
				}
			}

			Debug.Log("GROUND COUNT " + groundCt);
			// One slot per ground, filled later by GetMeshProgress.
			meshProgressData = new MeshProgressData[groundCt];

			Debug.Log("Mesh progress data " + meshProgressData.Length);

			//get the links associated with each mesh
			AssignLinks();

			foreach(GameObject g in grounds){
				g.GetComponent<MeshUtil>().Initialize();
				g.GetComponent<MeshUtil>().EnableTerrainUpdate(false); //waits for gameplaycontroller to start updating
			}
			if(enableGrass) GetComponent<GrassOnMeshManager>().enabled = true;
			GC.Collect();

	}

	public void EnableTerrainUpdate(bool enable) {
		foreach(GameObject g in grounds){
			Debug.Log("setting terrain update to " + enable);
			g.GetComponent<MeshUtil>().EnableTerrainUpdate(enable);
		}
	}
	#region Update Mesh Appearance

	public void FadeShow(bool show, bool fast = false, Action callback = null) {
		StartCoroutine(FadeShowCoro(show, fast, callback));
	}

	/// <summary>
	/// Normal timing: pillars move over 2.5 s and grass fades over 5.5 s. Flowers start after 1.2 s
	/// and fade over 3 s, and the callback runs 5.5 s after that, about 6.7 s in all. Fast timing
	/// uses 0.5 s, 0.2 s and a 0.1 s wait, so the callback comes after about 0.3 s.
	/// </summary>
	IEnumerator FadeShowCoro(bool show, bool fast, Action callback) {
		float time = fast ? 0.2f : 5.5f;
		GameplayController.instance.MoveAllPillars(show, fast ? 0.5f : 2.5f);
		GetComponent<GrassOnMeshManager>().FadeGrassMaterial(show, time);
		yield return new WaitForSeconds(fast ? 0.1f : 1.2f);
		foreach(GameObject g in grounds){
			g.GetComponent<MeshUtil>().FadeFlowers(show, fast ? time : 3f);
		}

		yield return new WaitForSeconds(time);
		if(callback != null) callback();
	}

	/// <summary>
	/// Pillars are deactivated whichever way show goes. The grass parent is looked up by name only
	/// when no reference is set.
	/// </summary>
	public void Show(bool show) {
		flowerParent.SetActive(show);
		GameplayController.instance.DeactivatePillars(true);
		if(enableGrass) {
			if(!grassParent) {
				grassParent = GameObject.Find("Generated Grass");
			}
			if(grassParent) grassParent.SetActive(show);
		}
	}

	/// <summary>
	/// Each ground's hasPlayer is called before the OR, so every ground is queried. An empty list
	/// gives false.
	/// </summary>
	public bool HasPlayer() {
		bool hasPlayer = false;
		foreach (GameObject g in grounds) {
			hasPlayer = g.GetComponent<Ground>().hasPlayer() || hasPlayer;
		}
		return hasPlayer;
	}
	#endregion

	/// <summary>
	/// Writes each ground's non-null triangle slots, with index, neighbours and saved state, to
	/// trislots.xml under Application.dataPath, one MeshData per ground in grounds order.
	/// </summary>
	void GenerateMeshMetadata() {
		TriSlotContainer trisContainer = new TriSlotContainer();
		foreach(GameObject g in grounds) {
			MeshData meshData = new MeshData(new List<TriSlotData>());
			TriSlot[] tris = g.GetComponent<MeshUtil>().GetSlotArray(); //all the triangles' data in an array

				for(int i = 0; i < tris.Length; i++) {
					if(tris[i] == null) continue;
				TriSlotData data = new TriSlotData(tris[i].index, tris[i].neighbors, tris[i].savedState);
					meshData.TriSlots.Add(data);
				}
				
			trisContainer.Meshes.Add(meshData);
		}
		 
    	// Save path.
        trisContainer.Save(System.IO.Path.Combine(Application.dataPath, "Resources/trislots.xml"));
	}

	/// <summary>
	/// Casts along each link's local down axis from its position. A hit on a Ground registers the
	/// link with both its MeshUtil and Ground. A hit on anything else is only logged, and a cast
	/// that hits nothing is ignored.
	/// </summary>
	void AssignLinks() {
		Link[] links = FindObjectsOfType<Link>();

		linkProgressData = new LinkProgressData[links.Length];
		Debug.Log(links.Length);

		foreach(Link l in links) {
			GameObject link = l.gameObject;
			Vector3 origin = link.transform.position; //centroid of triangle
			RaycastHit hit;
			if(Physics.Raycast(origin, link.transform.TransformDirection(Vector3.down), out hit)) {
				if(hit.collider.gameObject.GetComponent<Ground>()) { // checks if it's the ground
					hit.collider.gameObject.GetComponent<MeshUtil>().AddLink(link);// cache by Ground (this is a little proprietary, but mesh util should be a holder of the link)
					hit.collider.gameObject.GetComponent<Ground>().linksList.Add(link);
				} else {
					Debug.Log("didn't successfully connect with ground!~~");
				}
			}
		}
	}

	/// <summary>
	/// Entries are refreshed by list position, so meshProgressData[i] comes from grounds[i].
	/// </summary>
	public MeshProgressData[] GetMeshProgress() {
		for(int i = 0; i < meshProgressData.Length; i++) {
			meshProgressData[i] = grounds[i].GetComponent<MeshUtil>().GetProgressData();
		}
		return meshProgressData;
	}

	/// <summary>
	/// Each entry picks its ground by d.index, so array order does not matter, but every index must
	/// be below the ground count.
	/// </summary>
	public void LoadMeshProgress(MeshProgressData[] data) {
		Debug.Log(data.Length);
		foreach(MeshProgressData d in data) {
			Debug.Log("loading mesh progress per ground!");
			grounds[d.index].GetComponent<MeshUtil>().LoadProgressData(d);
		}
	}
}
