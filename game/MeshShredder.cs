/*
 * Provides an editor context-menu action that breaks a mesh into MetaTriangle records and then
 * clears the mesh. Each record holds a triangle's three vertex positions and its submesh index.
 */
using UnityEngine;
using System.Collections;

public class MeshShredder : MonoBehaviour {
    public Mesh mesh;
    public GameObject obstacle;
    private ArrayList metaTriangles = new ArrayList();

    [ContextMenu("Shred Mesh")]
    public void ShredMesh () {
        Vector3[] vertices = mesh.vertices;
        
        for(int materialNum = 0; materialNum < mesh.subMeshCount; materialNum++){
            int[] tris =  mesh.GetTriangles(materialNum);
            // Steps through the index array in groups of three, one group per triangle.
            for(int i = 0; i < tris.Length; i+= 3){    
                metaTriangles.Add(new MetaTriangle(vertices[tris[i]], vertices[tris[i+1]], vertices[tris[i+2]], materialNum));
            }
        }
        // Records accumulate across calls because the list is never reset.
        mesh.Clear();
    }
}

public class MetaTriangle {
    public Vector3 v1, v2, v3;
    public int materialNumber;

    public MetaTriangle (Vector3 v1, Vector3 v2, Vector3 v3, int materialNumber) {
        this.v1 = v1; this.v2 = v2; this.v3 = v3;
        this.materialNumber = materialNumber;
    }
}
