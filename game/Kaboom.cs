/*
 * Plays a staged explosion each time the component is enabled. Detonate fires the assigned
 * emitters in steps 0.03 s apart, then spawns five flame shrapnel bodies. Disabling stops that
 * coroutine and turns off the continuous flame emitter. Any emitter or the shrapnel prefab can be
 * left unassigned and is skipped.
 */
using UnityEngine;
using System.Collections;

public class Kaboom : MonoBehaviour{
	/*
	p1 = Main explosion
	p2 = Shrapnel impact
	p3 = Main shockwave
	p4 = Main splash
	p5 = Flame splash component
	*/
	public ParticleEmitter p1, p2, p3, p4, p5;
	public Rigidbody flameShrapnel;

	/// <summary>
	/// Spreads minEmission particles evenly round a horizontal ring; with minEmission 8 the angles
	/// are 45 degrees apart. Each particle starts 0.3 from the origin, moves at the speed of
	/// localVelocity's length, and gets up to ±0.3 vertical jitter.
	/// </summary>
	void EmitSpherical(ParticleEmitter emitter){
		for(int i = 0; i < emitter.minEmission; i += 1){
			float angle = (float)i / emitter.minEmission * Mathf.PI * 2;
			Vector3 velocityDir = new Vector3 (Mathf.Cos (angle), (Random.Range(-0.3f, 0.3f)), Mathf.Sin (angle));
			emitter.Emit(
				Random.onUnitSphere * 0.3f,	// pos
				velocityDir * Vector3.Magnitude(emitter.localVelocity),		// velocity
				Random.Range(emitter.minSize, emitter.maxSize),							// size
				Random.Range(emitter.minEnergy, emitter.maxEnergy),						// energy
				Color.white);												// color
		}
	}
	
	IEnumerator Detonate(){
		
		// Main part of explosion
		if(p1)p1.Emit();
		if(p2)p2.Emit();
		
		yield return new WaitForSeconds(0.03f);
		
		// Shockwave
		if(p3)EmitSpherical(p3);
		
		yield return new WaitForSeconds(0.03f);
		
		// Water + flame particles
		if(p4)p4.Emit();
		// p5 emits continuously from here until OnDisable clears the flag.
		if(p5)p5.emit = true;
		
		yield return new WaitForSeconds(0.03f);
		
		// Shrapnel
		if(flameShrapnel) {
				for(int i = 0; i < 5; i++) {
					Rigidbody shrapnel = (Rigidbody)Instantiate(flameShrapnel, transform.position, transform.rotation);
					Vector3 velocity = Random.onUnitSphere * Random.Range(1f,2f);
					// Mirroring a downward y and then adding 1 makes every piece fly upward, with
					// y between 1 and 3.
					if(velocity.y < 0) velocity.y = -velocity.y;
					velocity.y += 1;
					shrapnel.velocity = velocity;
				}
		}
		
		yield return new WaitForSeconds(0.1f);
		
	}
	
	void OnEnable (){
		// Started by name so that OnDisable can stop it with the same string.
		StartCoroutine("Detonate");
	}
	void OnDisable (){
		StopCoroutine("Detonate");
		if(p5) p5.emit = false;
	}
}
