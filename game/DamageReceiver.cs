/*
 * Keeps hit points for an object and reacts to DamageMessage hits by lowering them and pushing its
 * rigidbody away from the damage point over several physics steps. ApplyDamage starts a coroutine
 * that applies a decaying force and torque. Once hit points reach zero it broadcasts Detonate,
 * which subclasses such as Detonator handle.
 */
using UnityEngine;
using System.Collections;

public class DamageReceiver : MonoBehaviour
{
    public float m_HitPoints = 100.0F;
    static Vector3 kDirectionOffset = 2 * Vector3.up;
    const float kApplyForceTime                 = 0.8F;
    const float kDamageForceScale               = 20.0F;
    const float kDamageTorqueScale              = 1.0F;
    const float kDamageForceFalloff             = 2.0F;
    const float kDamageTorqueOverForceScale     = 0.05F;

    void Awake()
    {
        if (collider == null)
            Debug.Log("Every Damage receiver needs to have a collider as well", this);
    }

    virtual public void ApplyDamage(DamageMessage damage)
    {
        // Hit points below -0.9 count as already destroyed: no more damage is taken and Detonate
        // is not sent again, yet force still applies. Detonate is sent once hit points run out.
        bool wasDetonated = m_HitPoints < -0.9F;
        if (!wasDetonated)
            m_HitPoints -= damage.CalculateDamage(this);
        
        if (rigidbody != null && damage.m_Type != DamageMessage.DamageType.kBulletNoForce)
        {
            Vector3 forceDirection = (transform.position - damage.m_Position).normalized;
            // Adding the fixed upward offset before normalizing tilts the push upward: (1,0,0)
            // becomes (1,2,0), about (0.45, 0.89, 0).
            forceDirection = (forceDirection + kDirectionOffset).normalized;

            ApplyForceEvent forceEvent = new ApplyForceEvent();
            forceEvent.force  = forceDirection * (damage.CalculateDamage(this) * kDamageForceScale);
            forceEvent.time = kApplyForceTime;
            forceEvent.position = damage.m_Position;

            // Each hit starts its own coroutine, so pushes from several hits run side by side.
            StartCoroutine("FixedUpdateApplyForce", forceEvent);
        }

        if (!wasDetonated && m_HitPoints <= 0.0F)
            BroadcastMessage("Detonate");
    }

    class ApplyForceEvent
    {
        public float    time;
        public Vector3  position;
        public Vector3  force;
    }

    IEnumerator FixedUpdateApplyForce(ApplyForceEvent forceEvent)
    {
        while (forceEvent.time > 0.0F)
        {
            rigidbody.AddForce(forceEvent.force);
            // An off-center damage point gives a nonzero lever arm, so the body spins as well as
            // moves.
            Vector3 torque = Vector3.Cross(forceEvent.position-this.transform.position, forceEvent.force) * kDamageTorqueOverForceScale;
            rigidbody.AddTorque(torque);

            // With a frame time of 0.02 the force keeps 4 percent each step.
            forceEvent.force *= (kDamageForceFalloff * Time.deltaTime);
            forceEvent.time -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
    }
}
