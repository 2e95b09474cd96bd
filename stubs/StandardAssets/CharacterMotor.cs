// Stand-in for the engine's standard-asset CharacterMotor: moves the body from the axes, turned by its rotation,
// or from the passive direction, and keeps it standing on the collider below. No gravity, no collisions.
using UnityEngine;

public class CharacterMotorMovement
{
	public float maxForwardSpeed = 6;
	public Vector3 velocity;
}

public class CharacterMotor : MonoBehaviour
{
	public bool canControl = true;
	public bool passiveInput;
	public Vector3 passiveInputDirection;
	public CharacterMotorMovement movement = new CharacterMotorMovement();

	void Update()
	{
		Vector3 direction = Vector3.zero;
		if (canControl) direction = transform.rotation * new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
		else if (passiveInput) direction = passiveInputDirection;
		direction.y = 0;
		if (direction.sqrMagnitude > 1) direction.Normalize();
		movement.velocity = direction * movement.maxForwardSpeed;

		Vector3 position = transform.position + movement.velocity * Time.deltaTime;
		RaycastHit hit;
		CharacterController body = GetComponent<CharacterController>();
		if (Physics.Raycast(position, Vector3.down, out hit)) position.y = hit.point.y + (body ? body.height / 2 - body.center.y : 1);
		transform.position = position;
	}
}
