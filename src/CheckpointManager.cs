using UnityEngine;

/// <summary>
/// Keeps the terrain's dead triangles from the last checkpoint and restores them with the player.
/// </summary>
public class CheckpointManager : MonoBehaviour {
	private MeshProgressData[] savedProgress;

	public static CheckpointManager instance {get; private set;}

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// GetMeshProgress refills the same objects on every call, so each is copied.
	/// </summary>
	public void SaveProgress() {
		MeshProgressData[] progress = TerrainManager.instance.GetMeshProgress();
		savedProgress = new MeshProgressData[progress.Length];
		for(int i = 0; i < progress.Length; i++) {
			savedProgress[i] = new MeshProgressData(progress[i].index);
			savedProgress[i].getDeadSlots().AddRange(progress[i].getDeadSlots());
		}
	}

	public void LoadProgress() {
		TerrainManager.instance.LoadMeshProgress(savedProgress);
		GameObject player = GameplayController.instance.player;
		player.transform.position = player.GetComponent<PlayerScript>().lastCheckpoint;
	}
}
