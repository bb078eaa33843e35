/*
 * Turns an object that runs out of hit points into an explosion. The Detonate broadcast from the
 * base class schedules the detonation once, after a delay. The detonation then spawns the
 * explosion and wreck objects with the same motion, removes this object, and deals splash damage
 * to every other receiver within the outer radius.
 */
using UnityEngine;

public class Detonator : DamageReceiver
{
    public GameObject   explosion;
    public GameObject   wreck;
    public float        m_MinRadius    = 4;
    public float        m_MaxRadius    = 4;
    public float        m_Damage       = 10.0F;
    public float        m_DetonationDelay;
    
    bool m_IsDetonated = false;

    virtual public void Detonate()
    {
        if (m_IsDetonated)
            return;

        m_IsDetonated = true;
        // With a zero delay, Invoke still runs the detonation on a later update, not inside this
        // call.
        Invoke("DetonateImplementation", m_DetonationDelay);
    }

    void DetonateImplementation()
    {
        if (explosion != null)
            InstantiateWithMovement(explosion);
        GameObject wreckCopy = null;
        if (wreck != null)
            wreckCopy = InstantiateWithMovement(wreck);
    
        // Unity destroys the object at the end of the frame, so transform.position is still valid
        // for the splash damage below.
        GameObject.DestroyObject(gameObject);

        DamageReceiver exclude = null;
        // Excluding the new wreck keeps the blast from damaging its own debris.
        if (wreck != null)
            exclude = wreckCopy.GetComponent(typeof(DamageReceiver)) as DamageReceiver;

        ApplyDetonationDamage(exclude);
    }

    GameObject InstantiateWithMovement(GameObject go)
    {
        go = (GameObject)GameObject.Instantiate(go, transform.position, transform.rotation);
        if (go.rigidbody != null && rigidbody != null)
        {
            go.rigidbody.velocity = rigidbody.velocity;
            go.rigidbody.angularVelocity = rigidbody.angularVelocity;
        }
        return go;
    }

    // Could use inheritance and repositioning for this
    // But this is much cheaper
    void ApplyDetonationDamage(DamageReceiver exclude)
    {
        // A single message is shared by all receivers, and each one works out its own falloff by
        // distance. With the default equal radii of 4, every receiver inside the sphere takes full
        // damage.
        DamageMessage damage = new DamageMessage(DamageMessage.DamageType.kExplosionSplashDamage, m_Damage, transform.position, m_MinRadius, m_MaxRadius);

        Collider[] colliders = Physics.OverlapSphere(transform.position, m_MaxRadius);
        foreach (Collider col in colliders)
        {
            DamageReceiver receiver = col.GetComponent(typeof(DamageReceiver)) as DamageReceiver;
            if (receiver != null && receiver != this && receiver != exclude)
                receiver.ApplyDamage(damage);
        }
    }
}
