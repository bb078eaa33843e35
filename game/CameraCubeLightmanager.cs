/*
 * Publishes the current camera's rotation-only camera-to-world matrix as _ViewToWorld before
 * rendering.
 */
using UnityEngine;

public class CameraCubeLightManager : MonoBehaviour
{
 	void OnPreRender()
    {
        Matrix4x4 cameraMatrix = Camera.current.cameraToWorldMatrix;
        cameraMatrix.SetColumn(3, new Vector4(0,0,0,1));
        Shader.SetGlobalMatrix("_ViewToWorld", cameraMatrix);
    }
}
