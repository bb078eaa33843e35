/*
 * Moves this object after each frame's updates toward a point set relative to a target, and turns
 * it toward a look point beside that target.
 */
using System;
using UnityEngine;

[Serializable]
public class FollowCamera : MonoBehaviour
{
    public Transform target;
    public Vector3 targetCameraPos = new Vector3(0, 5, -10);
    public Vector3 targetLookatOffset = new Vector3(0, 6, 2);
    public float positionDamping = 1f;
    public float rotationDamping = 1f;

    public void LateUpdate()
    {
        if (target)
        {
            // Only x and z pass through the target's transform; y is added after, so height stays
            // world-vertical when the target tilts.
            Vector3 newCameraPos = target.TransformPoint(new Vector3(targetCameraPos.x, 0, targetCameraPos.z));
            newCameraPos.y += targetCameraPos.y;
            transform.position = Vector3.Lerp(transform.position, newCameraPos, positionDamping * Time.deltaTime);

            Vector3 targetLookatPos = target.TransformPoint(new Vector3(targetLookatOffset.x, 0, targetLookatOffset.z));
            targetLookatPos.y += targetLookatOffset.y;
            Quaternion rotation = Quaternion.LookRotation(targetLookatPos - transform.position, Vector3.up);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, rotationDamping * Time.deltaTime);
        }
    }
}
