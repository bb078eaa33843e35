/*
 * Stores a state's starting position and look direction, which it can apply to an actor.
 */
using UnityEngine;

public class TimelineSetup : MonoBehaviourExt {

	public Vector3 startPosition;
	public Vector3 lookDirection = Vector3.forward;
	public bool applyPosition = true;
	public bool applyRotation = false;

	public override string GetLabel(bool adv){
        return "Setup" + ((adv)?(" " + startPosition.ToString()):"");
    }

	/// <summary>
	/// Moves t, the actor the setup is applied to.
	/// </summary>
	public void Apply(Transform t){
		if(applyPosition){
			t.position = startPosition;
		}
		if(applyRotation){
			// LookAt runs after the position is set, so it aims from the new position.
			t.LookAt(t.position+lookDirection);
		}
	}

	public override void DrawGizmo(ref Vector3 position, ref int stackNr){
		if(applyPosition){
			position = startPosition;
		}
		if(applyRotation){
			Color c = Gizmos.color;
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(position, position+lookDirection.normalized*3);
			Gizmos.color = c;
		}
		Gizmos.DrawIcon(position, "TimelineStart.png");
        // Resetting the counter makes later actions start stacking their gizmo text from the top
        // again.
        stackNr = 0;
	}
}
