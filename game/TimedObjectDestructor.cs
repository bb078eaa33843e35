/*
 * Destroys its object timeOut seconds after Awake, first unparenting its children when
 * detachChildren is set so they survive.
 */
using System;
using UnityEngine;

[Serializable]
public class TimedObjectDestructor : MonoBehaviour
{
    public float timeOut = 1f;
    public bool detachChildren = false;

    public void Awake()
    {
        Invoke("DestroyNow", timeOut);
    }

    public void DestroyNow()
    {
        if (detachChildren)
        {
            transform.DetachChildren();
        }
        DestroyObject(gameObject);
    }

}
