using UnityEngine;

// This script handles the visual representation of wires.
// It takes it's start position from the transform, then goes to wherever it's
// pointed to by the last child object of the transform.

// Put these scripts onto the start of a wire, and point each wire at the end of a wire.

public class LightWires : MonoBehaviour {
	
	/// <summary>
	/// Nine segments give ten line vertices, from start to end inclusive.
	/// </summary>
	const int kSegments = 9;
	/// <summary>
	/// Maximum sag as a fraction of the wire length.
	/// </summary>
	const float kHanging = 0.1f;
 		
	Vector3 m_LastPos =  Vector3.zero;

	Transform m_OtherEnd;
	
	public static bool drawDots = true;

	void Start () {
		SetupLines ();
	}

	void OnDrawGizmos()
	{
		SetupLines ();
		
		if (drawDots) {
			// The icon marks the straight-line midpoint of the wire.
			Gizmos.DrawIcon (transform.TransformPoint (m_LastPos * 0.5f), "GreenDot.png");
		}
	}

	void SetupLines () {
		Vector3 position = Vector3.zero;
		// Only the last child counts; with no children the wire ends at the local origin.
		foreach (Transform other in transform) {
			position = other.localPosition;
		}
	
		// Skipped when unchanged so the random sag is not re-rolled on every gizmo draw.
		if (m_LastPos == position)
			return;
		
		LineRenderer lineRenderer = GetComponent(typeof(LineRenderer)) as LineRenderer;
		lineRenderer.SetVertexCount (kSegments+1);
		// We want a curve that will have a local depth from zero to max hanging depth and back to zero
		// and the randomization will be between 0.5 and 1, just to avoid hanging-type uniformity
		
		float depth = kHanging * Vector3.Magnitude(position) * Random.Range(0.5f, 1.0f);
		for (int i = 0; i <= kSegments; i++) {
			float lerp = i/(float)kSegments;
			// Term is 1 at both ends and 0 in the middle, so the sag is parabolic: zero at the
			// ends, full depth at lerp 0.5.
			float term = Mathf.Abs(1 - (lerp * 2));
			term = (1-term*term) * depth;
			lineRenderer.SetPosition(i, position * lerp - new Vector3(0,term,0));
		}
		m_LastPos = position;
				
	 }
	
	[ContextMenu("Draw dots")]
	public void DrawDots ()
	{
		drawDots = true;
	}

	[ContextMenu("Don't Draw dots")]
	public void DontDrawDots()
	{
		drawDots = false;
	}
}
