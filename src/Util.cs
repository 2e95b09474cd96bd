using UnityEngine;

public class Util : MonoBehaviour {

	public static Util instance {get; private set;}

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Puts obj on the first collider straight below the position, turned at random about the
	/// vertical axis when rotate is set. When nothing is below, obj stays where it was.
	/// </summary>
	public void PhysicsPlaceObject(Vector3 position, GameObject obj, bool rotate = true) {
		RaycastHit hit;
		if(Physics.Raycast(position, Vector3.down, out hit)) {
			obj.transform.position = hit.point;
		}
		if(rotate) {
			obj.transform.Rotate(RandomRotation());
		}
	}

	/// <summary>
	/// Euler angles of a random turn about the vertical axis.
	/// </summary>
	public Vector3 RandomRotation() {
		return new Vector3(0, Random.Range(0f, 360f), 0);
	}
}
