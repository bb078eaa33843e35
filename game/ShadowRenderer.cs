using UnityEngine;

[ExecuteInEditMode]

public class ShadowRenderer : MonoBehaviour {

	public float size = 10.0f;
	public float xOffset;
	public float zOffset;
	
	public Material maskMaterial;

	public Texture testTexture;
	public Color shadowColor;

	private float scaleFac = 1;
    
    /// <summary>
    /// Places the shadow camera at height 50 over the centre of r (x, y as world x, z) and
    /// publishes _ShadowProj, which maps dest camera view space to shadow texture space.
    /// </summary>
    public static void SetupMatrix(Rect r, Camera shadowCam, Camera destCam, float xOffset, float zOffset)
    {
        Matrix4x4 orthoMatrix;
        Matrix4x4 orthoOffsetMatrix;

        Vector3 destPos = destCam.transform.position;
        destPos.y = 50;

        Transform shadowCamTrans = shadowCam.transform;

        // Set up the shadow camera position and all that.
        shadowCamTrans.position = new Vector3(
            (r.xMin + r.xMax) * 0.5f, 
            50.0f,     
            (r.yMin + r.yMax) * 0.5f);


        // Offsets scale with the fixed height of 50: an xOffset of 0.1 shifts the frustum by -5
        // units.
        float shiftX = -xOffset * destPos.y;
        float shiftZ = -zOffset * destPos.y;
        float w = r.width  * 0.5f;
        float h = r.height * 0.5f;

        orthoMatrix = Matrix4x4.Ortho(-w + shiftX, w  + shiftX, -h + shiftZ, h + shiftZ, 0.0f, 50.0f);
        orthoOffsetMatrix = Matrix4x4.identity;

        // nasty - this should be done by fixing the screen to world space coordinates in lower left corner of screen
        orthoOffsetMatrix[0, 2] = xOffset;
        orthoOffsetMatrix[1, 2] = zOffset;
        orthoMatrix *= orthoOffsetMatrix;

        shadowCam.projectionMatrix = orthoMatrix;

        // slap together device actual projection matrix
        Vector3 scale = new Vector3 (0.5f, 0.5f, 1.0f);
        // A scale and translation of 0.5 map clip range -1..1 to texture range 0..1.
        orthoOffsetMatrix.SetTRS(scale, Quaternion.identity, scale);

        // set texture projection matrix
        Shader.SetGlobalMatrix("_ShadowProj", orthoOffsetMatrix * orthoMatrix * shadowCam.worldToCameraMatrix * destCam.cameraToWorldMatrix);
        
    }
	void OnPreCull()
	{
        Shader.SetGlobalColor("_ShadowColor", shadowColor * scaleFac);
	}

	void Update(){
	
	if(Input.GetKeyDown("i"))
		{
				scaleFac += 0.1f;
		}
		if(Input.GetKeyDown("o"))
		{
				scaleFac -= 0.1f;
		}
	}
}
