/*
 * Draws a radar with one particle for each conversation agent whose dialogue is active. Each
 * LateUpdate it turns to match the main camera's heading, moves by that camera's centre view and
 * rebuilds its particles. The parent object is shown only while conversation events report
 * playing.
 */
using UnityEngine;

public class Radar : MonoBehaviour {
	PersCamera sourceCamera;
	ParticleEmitter particles;
		
	ConversationAgent[] conversationAgents;

	float colorLerpValue;

	void Start() {
		ConversationManager.get.ConversationEvent += new ConversationEventHandler(OnConversationEvent);

		sourceCamera = (PersCamera)Camera.main.GetComponent(typeof(PersCamera));
		if (sourceCamera == null) { Debug.LogError("Unable to find source camera", this); }

		particles = (ParticleEmitter)GetComponentInChildren(typeof(ParticleEmitter));
		if (particles == null) { Debug.LogError("Unable to find radar dot particle system", this); }
		
		UpdateParticles();
		
		MouseManager.get.AddBlockingCamera(transform.parent.camera);
	}
	
	void LateUpdate() {
		Vector3 front = sourceCamera.transform.TransformDirection(Vector3.up);
		// Maps the camera's up vector onto the radar plane so the radar turns with the view.
		front.y = -front.z;
		front.z = 0;
		
		transform.rotation = Quaternion.LookRotation(front, new Vector3(0, 0, -1));
		
		Vector3 pos = sourceCamera.centerView;
		pos *= 0.01f; // Apply zoom
		pos.y = -1;
		transform.localPosition = transform.TransformDirection(pos);
		
		// Pulsate color
		float colorLerp = 1.0f - Mathf.Repeat(Time.time, 2.0f);
		colorLerp *= colorLerp;
		particles.renderer.material.SetColor("_TintColor", new Color(colorLerp, colorLerp, colorLerp, 1));

		UpdateParticles();
	}
	
	void UpdateParticles() {
		// Particles have infinite lifetime, so clearing them each update keeps only the current
		// dots.
		particles.ClearParticles();
		
		// The agent list is cached and searched for again only while it is empty.
		if (conversationAgents == null || conversationAgents.Length == 0) {
			conversationAgents = (ConversationAgent[])FindObjectsOfType(typeof(ConversationAgent));
		}
		
		foreach (ConversationAgent agent in conversationAgents) {
			if (agent.dialogueActive) {
				Vector3 pos = agent.transform.position;
				pos *= -0.01f;
				
				particles.Emit(pos, new Vector3(0, 0, 0), 0.06f, Mathf.Infinity, Color.white);
			}
		}
	}
	
	public void OnConversationEvent(object sender, ConversationEventArgs arg) {
		// Any event type other than playing hides the whole radar.
		transform.parent.gameObject.active = arg.type== ConversationEventArgs.Type.playing;
	}
}
