using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Marks a terrain mesh. TerrainManager.Initialize gives it the player and its MeshUtil; while the
/// player stands over it, it keeps PlayerScript's playerMeshData up to date.
/// </summary>
public class Ground : MonoBehaviour {
	public GameObject playerObj;
	public MeshUtil meshUtil;
	public List<GameObject> linksList = new List<GameObject>();

	void Update() {
		if(!meshUtil) return;
		if(hasPlayer()) {
			PlayerScript playerScript = playerObj.GetComponent<PlayerScript>();
			PlayerMeshData d = playerScript.playerMeshData;
			meshUtil.UpdatePlayerMeshData(ref d);
			playerScript.SetMeshData(d);
		}
	}

	/// <summary>
	/// True when the ray down from the player hits this ground first.
	/// </summary>
	public bool hasPlayer() {
		RaycastHit hit;
		return Physics.Raycast(playerObj.transform.position, playerObj.transform.TransformDirection(Vector3.down), out hit) && hit.collider.gameObject == gameObject;
	}
}
