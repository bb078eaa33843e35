using UnityEngine;

public class CollisionSensor : MonoBehaviour {

	/// <summary>
	/// Counts of qualifying colliders inside the trigger; every enter must be matched by an exit or
	/// the counts drift.
	/// </summary>
	private int nrOfObstacles;
	private int nrOfCarsInObstacles;
	
	public bool isActive{
		get
		{
			if (nrOfObstacles > 0)
				return true;
			return false;
		}
	}
	
	public bool blockedByCar{
		get
		{
			if (nrOfCarsInObstacles > 0)
				return true;
			return false;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		//if other is a car,pc,npc then add obstruction
		if(other.GetComponent(typeof(CarDriving))!=null ||other.GetComponent(typeof(NPC))!=null || other.GetComponent(typeof(PersPlayer))!=null)
		{
		
			// Skips the collider on the parent object, so a sensor mounted on a vehicle does not
			// count the vehicle itself.
			if(transform.parent.GetComponent(typeof(Collider))!=other)
			{
				nrOfObstacles++;
				// Cars also count toward nrOfObstacles, so blockedByCar implies isActive.
				if(other.GetComponent(typeof(CarDriving))!=null)
				{
					nrOfCarsInObstacles++;
				}
			}
		}
	}
	
	void OnTriggerExit(Collider other) {
		//if other is a car,pc,npc then remove obstruction
		if(other.GetComponent(typeof(CarDriving))!=null ||other.GetComponent(typeof(NPC))!=null|| other.GetComponent(typeof(PersPlayer))!=null)
		{
			if(transform.parent.GetComponent(typeof(Collider))!=other)
			{
				// Uses the same filter as OnTriggerEnter so the counts return to zero once
				// everything has left.
				nrOfObstacles--;
				if(other.GetComponent(typeof(CarDriving))!=null)
				{
					nrOfCarsInObstacles--;
				}
			}
		}
	}
	
	// Draw a 3d cube in the the game view
	void OnDrawGizmosSelected() {
			
		Bounds bounds = collider.bounds;
	
		Gizmos.DrawCube(bounds.center, collider.bounds.size);
	}
}
