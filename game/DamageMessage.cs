using UnityEngine;

public class DamageMessage
{
    public enum DamageType
    {
        kBullet,
        kExplosionSplashDamage,
        kBulletNoForce
    }

    public DamageType m_Type;
    public float m_Power;
    public Vector3 m_Position;
    public float m_MinRange;
    public float m_MaxRange;
    public float m_InvMaxRange;

    public DamageMessage(DamageType t, float power, Vector3 position, float min, float max)
    {
        m_Type = t;
        m_Power = power;
        m_Position = position;
        m_MinRange = min;
        m_MaxRange = max;
        float diff = m_MaxRange - m_MinRange;
        // Stores 1/(max-min) so percentage falls linearly from 1 at min to 0 at max; a span of
        // 0.0001 or less gives 0, so every hit beyond min does full damage.
        m_InvMaxRange = m_MaxRange - m_MinRange;
        if (diff > 0.0001F)
                m_InvMaxRange = 1/m_InvMaxRange;
        else
            m_InvMaxRange = 0.0F;
    }

    // returns a percentage between 0 and 1 based on distance to center
    // where 1 is full damage and 0 is no damage
    public float CalculatePercentage(DamageReceiver receiver)
    {
        float distance = (receiver.transform.position - m_Position).magnitude;
        if (distance < m_MinRange)
            return (1.0F);
        
        // Example: min 2, max 6, distance 4 gives 1 - 2*0.25 = 0.5.
        float percentage = 1.0F - (distance - m_MinRange) * m_InvMaxRange;

        return Mathf.Max(percentage, 0.0F);
    }
    public float CalculateDamage(DamageReceiver receiver)
    {
        // Assume we only get explosion splash damage when colliders are in radius.

        if (m_Type == DamageType.kExplosionSplashDamage)
            return (m_Power * CalculatePercentage(receiver));

        // Bullet types ignore distance and deal full power.
        return (m_Power);
    }
}
