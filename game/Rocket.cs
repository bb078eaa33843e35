using UnityEngine;

public class Rocket : Detonator
{
	public float	m_AutoDetonateDelay = 10.0f;
	
	void Awake()
	{
		if ( m_AutoDetonateDelay > 0.0f )
			Invoke( "Detonate", m_AutoDetonateDelay );
	}

	void OnCollisionEnter()
	{
		// Calls Detonate on this object and on every child.
		BroadcastMessage( "Detonate" );
	}
	
	public override void Detonate()
	{
		//
		// Turn off the particle emitter and detach it from the rigid body
		//
		
		ParticleEmitter emitter = GetComponentInChildren( typeof( ParticleEmitter ) ) as ParticleEmitter;
		if ( emitter != null )
		{
			emitter.emit = false;
			// Detached so the emitted trail lingers independently of the rocket.
			emitter.transform.parent = null;
		}
		
		//
		// Call the default detonation code
		//
		
		base.Detonate();
	}
}
