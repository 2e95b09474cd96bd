using UnityEngine;

/// <summary>
/// On the main camera: while translate is set the camera sits at the followed head (the override
/// once one is given), and takes its rotation too while rotate is set.
/// </summary>
public class HeadFollow : MonoBehaviour {
	public bool translate;
	public bool rotate;
	public Transform head;
	private GameObject overrideParent;

	public void setOverrideParent(GameObject parent) {
		overrideParent = parent;
	}

	void LateUpdate() {
		if(!translate) return;
		Transform target = overrideParent ? overrideParent.transform : head;
		transform.position = target.position;
		if(rotate) transform.rotation = target.rotation;
	}
}
