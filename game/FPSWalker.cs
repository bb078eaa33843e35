/*
 * Drives a rigidbody from the horizontal and vertical input axes in FixedUpdate, switching drag
 * between ground and air values. OnCollisionStay sets the grounded flag, which FixedUpdate reads
 * and then clears, so the body counts as grounded only after a contact report since the last
 * physics step.
 */
using UnityEngine;

public class FPSWalker : MonoBehaviour
{
	public float groundSpeed = 7;
	public float groundDrag = 20;
	public float groundDragNoMovement = 50;
	public float jumpVelocity = 8;
	
	const float airDrag = 0;
	
	bool grounded = false;

	void FixedUpdate()
	{
		float inputX = Input.GetAxis ("Horizontal");
		float inputY = Input.GetAxis ("Vertical");
		bool hasInput = (Mathf.Abs (inputX) > 0.1f || Mathf.Abs (inputY) > 0.1f);
		
		if (grounded)
		{
			if (Input.GetButton("Jump"))
			{
				Vector3 v = rigidbody.velocity;
				v.y = jumpVelocity;
				rigidbody.velocity = v;
				rigidbody.drag = airDrag;
			}
			else
			{
				float speedX = inputX * groundSpeed;
				float speedZ = inputY * groundSpeed;
				// VelocityChange adds input times groundSpeed to the velocity every step, so drag
				// is what caps the speed; full forward input adds 7 per step.
				rigidbody.AddRelativeForce (new Vector3 (speedX, 0, speedZ), ForceMode.VelocityChange);
				if (hasInput)
				{
					rigidbody.drag = groundDrag;
				}
				else
				{
					rigidbody.drag = groundDragNoMovement;
				}
			}
		}
		else
		{
			rigidbody.drag = airDrag;
		}
		
		grounded = false;
	}

	void OnCollisionStay()
	{
		grounded = true;
	}

	void Start () {
		if (rigidbody == null)
		{
			gameObject.AddComponent ("Rigidbody");
		}
		rigidbody.freezeRotation = true;
	}
}
