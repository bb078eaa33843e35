using UnityEngine;

public class PlaySound : MonoBehaviour {
	public string soundName = "";
	public float radius = 20;
	AudioSource sound;
	float maxVolume;
	
	void Start() {
		// The sound can be null, in which case Update does nothing.
		sound = SoundManager.get.GetSound(soundName, this);
		if (sound != null) {
			maxVolume = sound.volume;
			sound.Play();
		}
	}
	void Update() {
		if (sound) {
			float distance = (PersPlayer.get.transform.position - transform.position).magnitude;
			// Volume falls linearly from maxVolume at the source to 0 at radius. A radius of zero
			// or less gives maxVolume at any distance.
			if (radius > 0) {
				sound.volume = maxVolume*Mathf.Clamp01((radius-distance)/radius);
			} else {
				sound.volume = maxVolume;
			}
		}
	}
	
	void OnDrawGizmosSelected() {
		 Color oldColor = Gizmos.color;
		 Gizmos.color = Color.red;
		 Gizmos.DrawWireSphere(transform.position, radius);
		 Gizmos.color = oldColor;
	 }
}
