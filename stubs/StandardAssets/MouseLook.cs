// Stand-in for the engine's standard-asset MouseLook: turns its object about the vertical axis by "Mouse X".
using UnityEngine;

public class MouseLook : MonoBehaviour
{
	public float sensitivityX = 15;

	void Update()
	{
		transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
	}
}
