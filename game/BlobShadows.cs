using System.Collections;
using UnityEngine;

/// <summary>
/// Simple class to generate a poor-mans shadow for character rigs.
/// Places both the main player and all npc rigs at a fixed point. 
/// It builds on available data, not requiring any real-time raycasts
/// to update shadow positions.
/// 
/// Updated 6/6/2010 to use singleton convention
/// </summary>
public class BlobShadows : MonoBehaviour {

    #region References
    
    private Mesh mesh;
    private Vector3[] verts;
    private Vector2[] uvs;
    private int[] triangles;
    
    #endregion

    #region Tweaks

    // Control points for corners of shadow.
	private Vector3 p1, p2, p3, p4;
	
	// ArrayLists containing NPC objects.
	private ArrayList playerList;
	
	public float blobSize;
	public float blobOffset;
	public float blobWidth;
    
    // For saving counts from previous frames.
	private int lastTotalCount;
	private int lastShadowCount;
	
	// UV Coordinate Variables. UV variables defined for clarity: the blob texture's corners, in
	// the order the quad's corners are written (+x+z, +x-z, -x-z, -x+z).
    private Vector2 uv0 = new Vector2(1, 1);
	private Vector2 uv1 = new Vector2(1, 0);
	private Vector2 uv2 = new Vector2(0, 0);
	private Vector2 uv3 = new Vector2(0, 1);

    #endregion
   
#region Standard Unity Calls
    
    /// <summary>
    /// Instantiate Mesh.
    /// </summary>
    void Start() {
	    mesh = new Mesh();
    }
    
    /// <summary>
    /// Update triangle positions using the NPC's current position.
    /// </summary>
    public void LateUpdate () {  

        ArrayList npcs = NPCManager.get.GetNPCs();
        ArrayList conversationNPCs = NPCManager.get.GetConversationAgents();
	    
	    // Vertex buffers are sized for every NPC plus the player, whether or not each one is
	    // visible.
	    int npcCount = npcs.Count + conversationNPCs.Count;
        int totalCount = npcCount + 1; // Add 1 to consider player.

        // Calculate single-time coordinates in local space.

        // Local Calcs
        float width = blobSize * blobWidth;
        float length = blobSize;	
        Vector3 blobBackward = new Vector3(0, 0, blobOffset);
	
        // Quaternion used to rotate to world space.
        Quaternion noRotation = Quaternion.identity;

        // Calculate world space coordinates.
        p1 = noRotation * (new Vector3(-width, 0, -length) + blobBackward);
        p2 = noRotation * (new Vector3(-width, 0, length) + blobBackward);
        p3 = noRotation * (new Vector3(width, 0, length) + blobBackward);
        p4 = noRotation * (new Vector3(width, 0, -length)+ blobBackward);

        // Resize mesh if needed, arrays to new large count
        if (totalCount > lastTotalCount) {
            // Buffers only grow; after shrinking, leftover vertices from earlier frames stay in
            // the arrays and are sent with the mesh but not used by any triangle.
            verts = new Vector3[totalCount * 4];
            uvs = new Vector2[totalCount * 4];
        }
        
        // Records the largest count seen, so the buffer size never decreases.
        lastTotalCount = Mathf.Max(totalCount, lastTotalCount);
    
    	// Clear mesh before populating.
        mesh.Clear();

        // Array index, variable needed to store valid shadow position.
        int idx = 0;
        
        // Counter used to track triangleArray in case vertArray is resized
        int trianglesIdx = 0;

        // Add all NPC's to vertArray.
        AddAllNPCs(ref idx, ref trianglesIdx, npcs);
        AddAllNPCs(ref idx, ref trianglesIdx, conversationNPCs);
    	
        // Get player position and add to vert array.
	    PersPlayer player = PersPlayer.get;
	    
	    if (player.IsVisible()) {
            Vector3 position = player.cachedTransform.position;
            
            // Each corner is offset from the character's position, giving a quad of
            // 2*blobSize*blobWidth by 2*blobSize, shifted by blobOffset along z.
            verts[idx]     = position - p1;
            uvs[idx]       = uv0;
            verts[idx + 1] = position - p2;
            uvs[idx + 1]   = uv1;
            verts[idx + 2] = position - p3;
            uvs[idx + 2]   = uv2;
            verts[idx + 3] = position - p4;
            uvs[idx + 3]   = uv3;
            
            idx += 4;
        }
    	
        // Get mesh information.
        int shadowCount = idx / 4;
      
        // Build triangles
        if (shadowCount != lastShadowCount) {
	        // Rebuilt only when the visible count changes; two triangles per quad over vertices 4i
	        // to 4i+3.
	        triangles = new int[shadowCount * 6];
	        
	        for (int i = 0; i < shadowCount; i++) {
                // Array entries to create quad out of.
                int v0Index = i * 4;
                
                // First Triangle
                triangles[trianglesIdx] = v0Index;
                triangles[trianglesIdx + 1] = v0Index + 1;
                triangles[trianglesIdx + 2] = v0Index + 2;
    
                // Second Triangle
                triangles[trianglesIdx + 3] = v0Index;
                triangles[trianglesIdx + 4] = v0Index + 2;
                triangles[trianglesIdx + 5] = v0Index + 3;
                
                trianglesIdx += 6;
    	    }
	    }

        lastShadowCount = shadowCount;
	    
	    // Assign vertices.
        mesh.vertices = verts;
        mesh.uv = uvs;
        
	    // Assign triangles for rendering.
	    mesh.triangles = triangles;
        
        // Update current mesh with new mesh.
        ((MeshFilter)GetComponent(typeof(MeshFilter))).mesh = mesh;
        
    }
#endregion
   
#region Utility Methods
    
    /// <summary>
    /// Adds the positions of all visible npcs to the vert array.
    /// </summary>
    /// <param name="idx">Current position in array for triangle creation.</param>
    /// <param name="triangleIdx">Current position in the triangle array.</param>
    /// <param name="people">NPCs to acquire positions from.</param>
    private void AddAllNPCs(ref int idx, ref int triangleIdx, ArrayList people) {
        foreach (NPC person in people) {
            if (person.IsVisible()) {
                 Vector3 position = person.actualPosition;
                
                verts[idx]     = position - p1;
                uvs[idx]       = uv0;
                verts[idx + 1] = position - p2;
                uvs[idx + 1]   = uv1;
                verts[idx + 2] = position - p3;
                uvs[idx + 2]   = uv2;
                verts[idx + 3] = position - p4;
                uvs[idx + 3]   = uv3;
                
                idx += 4;
            }
        }
    }

#endregion

}
