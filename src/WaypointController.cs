using UnityEngine;

public class WaypointController : MonoBehaviour {
	public GameObject waypointUI;

	public static WaypointController instance {get; private set;}

	void Awake() {
		instance = this;
	}

	public void EnableUI(bool show) {
		waypointUI.SetActive(show);
	}
}
