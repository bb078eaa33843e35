using UnityEngine;

//draws a blue box around the staticObstacles te debug

public class DrawStaticObstacles : MonoBehaviour {

	public bool draw;
	public Color color = new Color();
	// Draw a 3d cube in the the game view
	void OnDrawGizmos() {
		if(draw)
		{
			GameObject[] statObs = GameObject.FindGameObjectsWithTag("StaticObstacles");
			foreach(GameObject go in statObs)
			{
				Bounds bounds = Utilities.GetRendererBounds(go);
				// Layer 15 draws blue; other obstacles use the chosen colour.
				Gizmos.color= (go.layer == 15 ? Color.blue : color);//hardcoded static obaccle laayer
				// Boxes are drawn lowered by half their height, so the top sits at the bottom of
				// the renderer bounds.
				Gizmos.DrawWireCube(new Vector3(bounds.center.x,bounds.center.y-bounds.extents.y,bounds.center.z), bounds.size);
				Gizmos.color = Color.black;
				// Flat outline 1.2 units wider on x and z marks the ground footprint.
				Gizmos.DrawWireCube(new Vector3(bounds.center.x,bounds.center.y-bounds.extents.y,bounds.center.z), new Vector3(bounds.size.x+1.2f,0.0f,bounds.size.z+1.2f));
			}
		}
	}
	
	
	
	[ContextMenu("Toggle draw static obstacles")]
	void ToggleDraw()
	{
		draw = !draw;
	}
}
