/*
 * Drives one car along a graph of RoadNodes. Each frame it sets its speed from a front and a back
 * CollisionSensor, steers toward the current target node and moves along its own forward axis. On
 * reaching a node it picks a random outgoing edge. At a dead end, or when stuck off screen for
 * longer than failsafeTime, it drops below the scene and flags itself; on the next frame it
 * notifies its CarSpawnManager and destroys its object. Visibility comes from Unity's renderer
 * callbacks, either directly or through a VisibilityNotifier added to a child renderer.
 */
using UnityEngine;

public class CarDriving : MonoBehaviour
{
	/// <summary>
	/// Speeds are in units per second. accelerator, decelerator and reverserator are fractions of
	/// maxSpeed gained or lost per second, and failsafeTime is in seconds.
	/// </summary>
	float maxSpeed = 6f;
	float maxReverseSpeed = -1;
	float accelerator = 0.3f;
	float decelerator = 3f;
	float reverserator = 0.03f;
	float failsafeTime = 60f;
	
	/// <summary>
	/// Distance at which a target node counts as reached, shared by every car.
	/// </summary>
	static float arrivalDistance = 2f;
	
	RoadNode targetNode;
	
	bool visible = false;
	float currentSpeed = 0f;
	/// <summary>
	/// Signed angle in degrees, measured when a new node is picked. Soft turns rotate at this fixed
	/// rate instead of the shrinking current angle.
	/// </summary>
	float initialAngleToTarget = 0f;
	bool softTurn = false;
	bool turning = false;
	/// <summary>
	/// Time of the last node reached, or of Start; Failsafe compares against it.
	/// </summary>
	float timeAtLastWP;
	
	public CarSpawnManager owner
	{
		get
		{
			return spawnManager;
		}
		set
		{
			spawnManager = value;
		}
	}
	CarSpawnManager spawnManager;
	
	Transform _cachedTransform;
	public Transform cachedTransform
	{
		get
		{
			if (!_cachedTransform)
				_cachedTransform = transform;
			return transform;	
		}
	}
	
	CollisionSensor frontSensor;
	CollisionSensor backSensor;
	
	bool flagedForDestruction = false;
	
	void OnDrawGizmos()
	{
		if (targetNode != null)
		{
			Gizmos.color = turning == false ? Color.white : Color.blue;
			Gizmos.DrawLine(cachedTransform.position, targetNode.cachedTransform.position);
		}
	}

	void Start() {
		timeAtLastWP = Time.time;
		
		// Grab collision sensors
		if (GetComponentsInChildren(typeof(CollisionSensor))[0].name == "CarCollisionSensor") {
			// At least two CollisionSensor children are needed. The first is the front sensor when
			// it is named CarCollisionSensor; otherwise the second is.
			frontSensor = (CollisionSensor)GetComponentsInChildren(typeof(CollisionSensor))[0];
			backSensor = (CollisionSensor)GetComponentsInChildren(typeof(CollisionSensor))[1];
		} else {
			frontSensor = (CollisionSensor)GetComponentsInChildren(typeof(CollisionSensor))[1];
			backSensor = (CollisionSensor)GetComponentsInChildren(typeof(CollisionSensor))[0];
		}
		
		Component renderer = GetComponentInChildren(typeof(Renderer));
		if (renderer != null) {
			// Unity sends OnBecameVisible and OnBecameInvisible only to scripts on the renderer's
			// own object, so a child renderer gets a VisibilityNotifier whose callbacks point
			// here.
			if (renderer.gameObject != gameObject) {
				VisibilityNotifier visibilityNotifier = renderer.gameObject.AddComponent(typeof(VisibilityNotifier)) as VisibilityNotifier;
				visibilityNotifier.becameVisible = OnBecameVisible;
				visibilityNotifier.becameInvisible = OnBecameInvisible;
			}
		} else {
			Debug.LogWarning("No renderer found on car", this);	
		}
	}

	void Update()
	{
		// Removal takes two frames: the frame that flags the car moves it below the scene, and
		// this branch then tells the owner and destroys it, so owner must be set by then.
		if (flagedForDestruction) {
			owner.CarDestroyed();
			Destroy(gameObject);
		} else {
			
			// If stuck
			if (Failsafe() && visible == false) {
				// Stuck means no node reached for more than failsafeTime seconds; a visible car is
				// kept however long it is stuck.
				Vector3 carPos = cachedTransform.position;
				carPos.y = -100f; // Move the stuck car out of the way before removing it
				cachedTransform.position = carPos;
				flagedForDestruction = true;
			} else {
			
				// Speed manipulation
				float currentSpeedTemp = 0f;
				// With maxSpeed 6 and accelerator 0.3 the car gains 1.8 units/s each second, so it
				// reaches full speed from rest in about 3.3 s, clamped at maxSpeed.
				if (frontSensor.isActive == false) { // Is the road clear ?
					if (currentSpeed < maxSpeed) {
						currentSpeedTemp = currentSpeed + maxSpeed * accelerator * Time.deltaTime;
						currentSpeed = currentSpeedTemp < maxSpeed ? currentSpeedTemp : maxSpeed;
					}
				} else { // We need to break
					if (backSensor.isActive == false) { // Is the back free
						if (currentSpeed > 0) { // Going forwards
							// Braking removes 18 units/s per second (6 × 3), so full speed falls
							// to 0 in about a third of a second, clamped at 0.
							currentSpeedTemp = currentSpeed - maxSpeed * decelerator * Time.deltaTime;
							currentSpeed = currentSpeedTemp > 0 ? currentSpeedTemp : 0;
						} else { // Already breaking
							// Only a car in front makes a stopped car back up, and slowly: 0.18
							// units/s per second down to -1, taking about 5.6 s.
							if (currentSpeed > maxReverseSpeed && frontSensor.blockedByCar) { // If front is blocked by a car and we havent reached max reverse speed
								currentSpeedTemp = currentSpeed - maxSpeed * reverserator * Time.deltaTime;
								currentSpeed = currentSpeedTemp > maxReverseSpeed ? currentSpeedTemp : maxReverseSpeed;
							} else { // Reverse stopping
								if (currentSpeed != 0) {
									// Speed moves toward zero by 18 units/s per second. The
									// product test catches a sign change, e.g. -0.1 + 18 × 0.02 =
									// 0.26, and sets 0 instead of overshooting.
									currentSpeedTemp = currentSpeed + maxSpeed * decelerator * Time.deltaTime * (currentSpeed > 0 ? -1 : 1);
									currentSpeed = currentSpeedTemp * currentSpeed > 0 ? currentSpeedTemp : 0;
								}
							}
						}
					} else { // The back is blocked, full brake
						// Nothing may move either way, so the speed is brought to zero with the
						// same overshoot guard.
						if (currentSpeed != 0) {
							currentSpeedTemp = currentSpeed + maxSpeed * decelerator * Time.deltaTime * (currentSpeed > 0 ? -1 : 1);
							currentSpeed = currentSpeedTemp * currentSpeed > 0 ? currentSpeedTemp : 0;
						}
					}
				}
			
				// Node and turning
				float angleToTarget;
				// Dereferences targetNode, so SetTargetNode must have been called before the first
				// Update.
				Vector3 toTarget = targetNode.cachedTransform.position - cachedTransform.position;
				if (toTarget.magnitude < arrivalDistance) {
					// A node with no usable edges, or one marked unavailable, is a dead end, so
					// the car is removed there: moved out of the way first, as a stuck car is, so
					// the sensors it is in see it leave.
					if (targetNode.GetNrOfEdges() == 0) {
						Vector3 carPos = cachedTransform.position;
						carPos.y = -100f;
						cachedTransform.position = carPos;
						flagedForDestruction = true;
						return;
					} else {
						// Reaching a node resets the stuck timer and starts a turn toward the
						// newly chosen one.
						targetNode = targetNode.GetRandomEdge(out softTurn);
						timeAtLastWP = Time.time;
						initialAngleToTarget = FindAngleToTarget(targetNode.cachedTransform);
						turning = true;
					}
				}
			
				if (turning) {
					angleToTarget = FindAngleToTarget(targetNode.cachedTransform);
					// Within 5 degrees the car snaps to face the node and keeps only its yaw, so
					// LookAt cannot leave it pitched or rolled by a height difference.
					if (Mathf.Abs(angleToTarget) < 5f) {
						turning = false;
						cachedTransform.LookAt(targetNode.cachedTransform);
						cachedTransform.eulerAngles = new Vector3(0f, cachedTransform.eulerAngles.y, 0f);
					} else if (softTurn == true) {
						// The speed fraction times the sign factor equals |currentSpeed| /
						// maxSpeed, so the car turns toward the target both forwards and in
						// reverse, and not at all when stopped. At full speed a soft turn covers
						// its initial angle in about one second.
						cachedTransform.Rotate((Vector3.up * (initialAngleToTarget * Time.deltaTime * (currentSpeed / maxSpeed))) * (currentSpeed > 0 ? 1 : -1));
					} else {
						// A sharp turn rotates at twice the remaining angle per second, so it
						// slows as the heading lines up.
						cachedTransform.Rotate((Vector3.up * (angleToTarget * 2 * Time.deltaTime * (currentSpeed / maxSpeed))) * (currentSpeed > 0 ? 1 : -1));
					}
				}
			
				// Moves along the car's local forward axis; a negative speed backs it up.
				cachedTransform.Translate(0f, 0f, currentSpeed * Time.deltaTime);
			}
		}
	} // End update()
	
	float FindAngleToTarget(Transform target) {
		// Vector3.AngleBetween returns an unsigned angle in radians, hence the conversion below.
		float angleToTarget = Vector3.AngleBetween(cachedTransform.TransformDirection(Vector3.forward), target.position - cachedTransform.position);
		angleToTarget *= Mathf.Rad2Deg;
	        Vector3 cross = Vector3.Cross(cachedTransform.TransformDirection(Vector3.forward), target.position - cachedTransform.position);
		// The cross product's y is positive when the target lies to the right, the same sign
		// Rotate about up uses to turn right, so the result is a signed yaw in degrees.
		angleToTarget = cross.y < 0 ? -angleToTarget : angleToTarget;
		
		return angleToTarget;
	}
	
	/// <summary>
	/// Sets the first target and faces it at once; it must be called before the first Update.
	/// </summary>
	public void SetTargetNode(RoadNode node)
	{
		targetNode = node;
		cachedTransform.LookAt(targetNode.cachedTransform);
	}
	
	bool Failsafe() {
		if ((Time.time - timeAtLastWP) > failsafeTime) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Called by Unity or by the VisibilityNotifier set up in Start; the stuck-car removal checks
	/// the flag this sets.
	/// </summary>
	public void OnBecameVisible()
	{
		visible = true;
	}

	public void OnBecameInvisible()
	{
		visible = false;
	}
}
