/*
 * Exercises the damage and explosion scripts: damage falloff by distance, a receiver being pushed
 * and sent Detonate, a delayed Detonator that leaves a wreck and splash damage, rockets, Kaboom's
 * staged particle emitters and TimedObjectDestructor. Box places an object with a collider and the
 * given scripts. Prefab makes a template whose copies appear with "(Clone)" in their names. Count
 * counts scene transforms by name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DamageTests : World
{
	// A receiver's Detonate listener.
	public class DetonationCounter : MonoBehaviour
	{
		public int detonations;
		void Detonate() { detonations++; }
	}

	static GameObject Box(string name, Vector3 at, params System.Type[] scripts)
	{
		GameObject go = new GameObject(name);
		go.transform.position = at;
		go.AddComponent(typeof(BoxCollider));
		foreach (System.Type t in scripts) go.AddComponent(t);
		return go;
	}

	static GameObject Prefab(string name, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		Host.MakePrefab(go);
		foreach (System.Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Instantiated copies are named with "(Clone)", so Count("Boom(Clone)") counts explosions
	/// spawned.
	/// </summary>
	static int Count(string name) { return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name); }

	[Theory]
	[InlineData(DamageMessage.DamageType.kExplosionSplashDamage, 2, 6, 1, 40)]
	[InlineData(DamageMessage.DamageType.kExplosionSplashDamage, 2, 6, 4, 20)]
	[InlineData(DamageMessage.DamageType.kExplosionSplashDamage, 2, 6, 8, 0)]
	[InlineData(DamageMessage.DamageType.kExplosionSplashDamage, 4, 4, 5, 40)]
	[InlineData(DamageMessage.DamageType.kBullet, 2, 6, 8, 40)]
	public void DamageMessage_FallsOffFromMinToMax(DamageMessage.DamageType type, float min, float max, float distance, float expected)
	{
		DamageReceiver r = Get<DamageReceiver>(Box("r", new Vector3(distance, 0, 0), typeof(DamageReceiver)));
		Assert.Equal(expected, new DamageMessage(type, 40, Vector3.zero, min, max).CalculateDamage(r), 3);
	}

	[Fact]
	public void DamageReceiver_PushesUpAndDetonatesOnceHitPointsRunOut()
	{
		GameObject go = Box("crate", new Vector3(0, 0, 4), typeof(Rigidbody), typeof(DamageReceiver), typeof(DetonationCounter));
		DamageReceiver r = Get<DamageReceiver>(go);
		// kBulletNoForce damages without moving the body.
		r.ApplyDamage(new DamageMessage(DamageMessage.DamageType.kBulletNoForce, 40, Vector3.zero, 0, 0));
		Step();
		Assert.Equal(Vector3.zero, go.rigidbody.velocity);
		DamageMessage hit = new DamageMessage(DamageMessage.DamageType.kBullet, 40, Vector3.zero, 0, 0);
		r.ApplyDamage(hit);
		Step();
		Vector3 v = go.rigidbody.velocity;
		// 40 * 20 along (0, 2, 1) normalised, for one 0.02 s step.
		Assert.Equal(16 * 0.4472f, v.z, 3);
		Assert.Equal(2 * v.z, v.y, 3);
		Assert.NotEqual(Vector3.zero, go.rigidbody.angularVelocity);
		Assert.Equal(0, Get<DetonationCounter>(go).detonations);
		r.ApplyDamage(hit);
		r.ApplyDamage(hit);
		// After four hits of 40 the receiver holds -20 hit points and has sent Detonate once.
		Assert.Equal(-20, r.m_HitPoints);
		Assert.Equal(1, Get<DetonationCounter>(go).detonations);
		Assert.Empty(Errors());
	}

	[Fact]
	public void Detonator_ExplodesAfterDelayLeavesWreckAndSplashes()
	{
		GameObject barrel = Box("barrel", Vector3.zero, typeof(Rigidbody), typeof(Detonator));
		Detonator d = Get<Detonator>(barrel);
		// 0.5 s is 25 steps: the barrel still exists after 24 and is gone after the 25th.
		d.m_DetonationDelay = 0.5f;
		d.explosion = Prefab("Boom");
		d.wreck = Prefab("Wreck", typeof(BoxCollider), typeof(Rigidbody), typeof(DamageReceiver), typeof(DetonationCounter));
		barrel.rigidbody.velocity = new Vector3(1, 0, 0);
		Detonator near = Get<Detonator>(Box("near", new Vector3(3, 0, 0), typeof(Detonator)));
		near.m_DetonationDelay = 100;
		DamageReceiver far = Get<DamageReceiver>(Box("far", new Vector3(10, 0, 0), typeof(DamageReceiver)));
		d.Detonate();
		// A second Detonate call still yields one explosion.
		d.Detonate();
		Step(24);
		Assert.True(barrel && Count("Boom(Clone)") == 0);
		Step();
		Assert.False(barrel);
		Assert.Equal(1, Count("Boom(Clone)"));
		GameObject wreck = GameObject.Find("Wreck(Clone)");
		// The wreck takes the barrel's position after 0.5 s at speed 1 and also its velocity.
		Assert.Equal(0.5f, wreck.transform.position.x, 3);
		Assert.Equal(new Vector3(1, 0, 0), wreck.rigidbody.velocity);
		// The near object at 3 takes 10 splash damage; its delay of 100 s keeps it from exploding
		// during the test. The far one at 10 takes none.
		Assert.Equal(90, near.m_HitPoints);
		Assert.Equal(100, far.m_HitPoints);
		// The placed wreck is left out of the splash.
		Assert.Equal(100, Get<DamageReceiver>(wreck).m_HitPoints);
	}

	[Fact]
	public void Rocket_DetonatesOnTimerOrOnImpact()
	{
		Rocket timed = null, flying = null;
		ParticleEmitter trail = null;
		Host.RegisterScene(0, "r", () =>
		{
			GameObject boom = Prefab("Boom");
			// Placed far away so that only its timer of 0.2 s can set it off.
			timed = Get<Rocket>(Box("timed", new Vector3(100, 0, 0), typeof(Rocket)));
			timed.m_AutoDetonateDelay = 0.2f;
			timed.explosion = boom;
			GameObject t = new GameObject("trail");
			trail = (ParticleEmitter)t.AddComponent(typeof(ParticleEmitter));
			t.transform.parent = timed.transform;
			flying = Get<Rocket>(Box("flying", Vector3.zero, typeof(Rigidbody), typeof(Rocket)));
			flying.explosion = boom;
			// At 50 per second it reaches the wall at z = 3 within 5 steps and explodes on impact.
			flying.rigidbody.velocity = new Vector3(0, 0, 50);
			Box("wall", new Vector3(0, 0, 3));
		});
		Host.LoadLevel(0);
		Step(5);
		Assert.False(flying);
		Assert.True(timed);
		Assert.Equal(1, Count("Boom(Clone)"));
		Step(6);
		Assert.False(timed);
		Assert.Equal(2, Count("Boom(Clone)"));
		// The trail survives the rocket, detached from it and no longer emitting.
		Assert.True(trail && trail.transform.parent == null && !trail.emit);
	}

	[Fact]
	public void Kaboom_EmitsInStagesThenShrapnel()
	{
		ParticleEmitter[] p = new ParticleEmitter[5];
		Kaboom k = null;
		Host.RegisterScene(0, "k", () =>
		{
			GameObject go = new GameObject("kaboom");
			for (int i = 0; i < 5; i++)
			{
				p[i] = (ParticleEmitter)new GameObject("p" + i).AddComponent(typeof(ParticleEmitter));
				p[i].emit = false;
				// Distinct counts (4 to 8) show which emitter has fired; energy 10 keeps the
				// particles alive throughout.
				p[i].minEmission = 4 + i;
				p[i].minEnergy = p[i].maxEnergy = 10;
			}
			GameObject shrapnel = Prefab("Shrapnel", typeof(Rigidbody));
			k = (Kaboom)go.AddComponent(typeof(Kaboom));
			k.p1 = p[0]; k.p2 = p[1]; k.p3 = p[2]; k.p4 = p[3]; k.p5 = p[4];
			k.flameShrapnel = shrapnel.rigidbody;
		});
		Host.LoadLevel(0);
		int[] Counts() { return p.Select(e => e.particleCount).ToArray(); }
		// The first two emitters fire at once; the third follows after 2 steps, the fourth after
		// 4, and the fifth emits continuously.
		Assert.Equal(new[] { 4, 5, 0, 0, 0 }, Counts());
		Step(2);
		Assert.Equal(new[] { 4, 5, 6, 0, 0 }, Counts());
		Step(2);
		Assert.Equal(7, p[3].particleCount);
		Assert.True(p[4].emit);
		Assert.Equal(0, Count("Shrapnel(Clone)"));
		Step(2);
		Rigidbody[] bits = Object.FindObjectsOfType(typeof(Rigidbody)).Cast<Rigidbody>().ToArray();
		// After 6 steps 5 shrapnel bodies fly upward at 1 to 3.
		Assert.Equal(5, bits.Length);
		Assert.All(bits, b => Assert.InRange(b.velocity.y, 1, 3));
		// Disabling Kaboom stops the continuous emitter.
		k.enabled = false;
		Assert.False(p[4].emit);
		// With no shockwave emitter the later stages still come.
		k.p3 = null;
		k.enabled = true;
		Step(6);
		Assert.Empty(Errors());
		// Enabling it again runs the stages once more, adding 5 more bodies.
		Assert.Equal(10, Object.FindObjectsOfType(typeof(Rigidbody)).Length);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TimedObjectDestructor_DestroysAfterTimeOut(bool detach)
	{
		GameObject child = null, go = null;
		Host.RegisterScene(0, "t", () =>
		{
			go = new GameObject("smoke");
			TimedObjectDestructor d = (TimedObjectDestructor)go.AddComponent(typeof(TimedObjectDestructor));
			// 0.5 s: the object survives 24 steps and is gone after the 25th.
			d.timeOut = 0.5f;
			d.detachChildren = detach;
			child = new GameObject("puff");
			child.transform.parent = go.transform;
		});
		Host.LoadLevel(0);
		Step(24);
		Assert.True(go);
		Step();
		Assert.False(go);
		// The child outlives its parent only when the children are detached first.
		Assert.Equal(detach, (bool)child);
	}
}
