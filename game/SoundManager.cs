/*
 * Registers the AUXAudioSource components on this object in Awake, keyed by sound name and by
 * paired animation clip. Each request then creates a new child GameObject under the caller, tagged
 * "Sound", carrying the registered clip and volume. One-shot playback is a coroutine that plays
 * that source once and destroys its object after the clip length. Start launches three looping
 * ambience sources at zero volume, and Update crossfades them every frame from the main camera's x
 * position. StopAllSounds fades the listener to silence, disables this component, halts zone
 * coroutines, destroys every "Sound"-tagged object, then restores the volume.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This script must be a component in an object that does not
/// go away when loading a new level (Such as a component of the camera)

/// Since only one sound for use with animation can be paired
/// with an animation, these sounds are to be played with the
/// recommended function. 
/// </summary>
public class SoundManager : MonoBehaviour {	
	public AudioClip defaultClip;	
	
	/// <summary>
	/// Each Awake overwrites this, so with several managers the last one awakened is returned by
	/// get.
	/// </summary>
	private static SoundManager instance;
	private static SoundManager auxInstance;		

	/// <summary>
	/// Each Max field keeps the volume configured on the registered source, captured in Start
	/// before muting; Update multiplies it by a 0 to 1 factor.
	/// </summary>
	private AudioSource palestinianCityAmbience;
	private float palestinianCityAmbienceMaxVolume;
		
	private AudioSource desertAmbience;
	private float desertAmbienceMaxVolume;
	
	private AudioSource israeliCityAmbience;
	private float israeliCityAmbienceMaxVolume;
	
	/// <summary>
	/// Half-width, in world x units, of the crossfade band centred on each desert line; the band is
	/// 2 * mixingZone wide.
	/// </summary>
	public float mixingZone = 50;
	/// <summary>
	/// Used only by the editor gizmos, which span z from -zBorder to +zBorder.
	/// </summary>
	private float zBorder = 300;
	private int crossLines = 30;
	
	/// <summary>
	/// Update's formulas put the Palestinian city at lower x than palestinianDesertLine and the
	/// Israeli city at higher x than israeliDesertLine, with desert between them.
	/// </summary>
	public float palestinianDesertLine;
	public float israeliDesertLine;
	
	/// <summary>
	/// Name-keyed and AnimationClip-keyed registries; a duplicate key keeps the component read last
	/// in Awake.
	/// </summary>
	private Hashtable sounds;
	private Hashtable animationSounds;
	
	void Awake() {
		instance = this;
				
		sounds = new Hashtable();
		animationSounds = new Hashtable();
		
		if(defaultClip == null) Debug.LogWarning("Then default clip in the SoundManager is NULL!"); 
		
		// Retrieve registered AudioSources via the editor.
		AUXAudioSource aas;
		// Only components on this GameObject are registered, not on children; an empty soundName
		// skips the name table but can still fill the animation table.
		Component[] auxSources = GetComponents(typeof(AUXAudioSource));
		for(int i = 0, len = auxSources.Length; i < len; i++) {
			aas = (AUXAudioSource) auxSources[i];
			if(aas.soundName != "") sounds[aas.soundName] = aas;
			if(aas.correspondingAnimation) animationSounds[aas.correspondingAnimation] = aas;
		}
	}
	
	void Start() {
		// Start runs after this object's Awake has filled the tables; these three names must be
		// registered, since GetSound returns null otherwise. Parenting to this object means
		// StopAllSounds' tag sweep also destroys them.
		palestinianCityAmbience = GetSound("PalestinianCityAmbience", this);
		palestinianCityAmbienceMaxVolume = palestinianCityAmbience.volume;
		palestinianCityAmbience.volume = 0;
		palestinianCityAmbience.Play();
			
		desertAmbience = GetSound("DesertAmbience", this);
		desertAmbienceMaxVolume = desertAmbience.volume;
		desertAmbience.volume = 0;
		desertAmbience.Play();
			
		israeliCityAmbience = GetSound("IsraeliCityAmbience", this);
		israeliCityAmbienceMaxVolume = israeliCityAmbience.volume;
		israeliCityAmbience.volume = 0;
		israeliCityAmbience.Play();
	}
		
	public void Update()
	{
		// Example with palestinianDesertLine 100, israeliDesertLine 400, mixingZone 50: at x 75
		// the Palestinian factor is (150 - 75) / 100 = 0.75; it is 1 at or below x 50 and 0 from x
		// 150. The desert plays at full volume only between x 150 and 350, where both factors are
		// 0.
		float cameraX = Camera.main.transform.position.x;
			
		float palestinianFactor = Mathf.Clamp01( (palestinianDesertLine + mixingZone - cameraX) / (mixingZone * 2) );
		palestinianCityAmbience.volume = palestinianFactor * palestinianCityAmbienceMaxVolume;		
				
		float israeliFactor = Mathf.Clamp01( (cameraX - (israeliDesertLine - mixingZone)) / (mixingZone * 2) );
		israeliCityAmbience.volume = israeliFactor * israeliCityAmbienceMaxVolume;		
				
		desertAmbience.volume = (1 - Mathf.Max(palestinianFactor, israeliFactor)) * desertAmbienceMaxVolume;
	}
		
	#region Singleton	
	public static SoundManager get {
		get {
			return instance;
		}
	}
	
	public static SoundManager auxGet {
		get {
			// Searches the scene only while nothing is cached, unlike get, which returns whatever
			// Awake stored.
			if(auxInstance == null) auxInstance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
			return auxInstance;
		}
	}
	#endregion
		
	#region Play	
	public void PlaySound(string soundName){ 
		PlaySound(soundName, this);
	}
	
	/// <summary>
	/// Plays a sound until it is done playing. This does not play sounds associated with an animation.
	/// </summary>
	/// <param name='soundName'>
	/// Name of sound.
	/// </param>
	/// <param name='caller'>
	/// Any object in current scene; This object will be the parent of the sound GameObject.
	/// </param>
	public void PlaySound(string soundName, Component caller) { 
		PlaySound(soundName, caller.gameObject);
	}
	
	public void PlaySound(string soundName, GameObject caller) {
		ParameterCollection parameters = new ParameterCollection(soundName, caller);
		// The string-based StartCoroutine passes a single argument, so name and caller travel
		// together in one ParameterCollection.
		StartCoroutine("AUXPlaySound", parameters);
	}
		
	private IEnumerator AUXPlaySound(ParameterCollection parameters) {
		AudioSource audioSource = GetSound(parameters.soundName, parameters.caller);
		if(audioSource != null)
		{		
			audioSource.loop = false;
			audioSource.Play();
			// Waits the clip length, then checks the source again, because StopAllSounds or
			// destroying the caller may already have removed it.
			yield return new WaitForSeconds(audioSource.clip.length);
			if(audioSource) Destroy(audioSource.gameObject);
		}
	}
	#endregion
		
	#region Control General
	/// <summary>
	/// Stop all sounds by quickly, but smoothly clearing all 
	/// sounds from the level.
	/// </summary>
	public IEnumerator StopAllSounds(float time) {				
		// The fade rate is startVolume / time per second, so with volume 1 and time 2 it drops 0.5
		// per second; a time of zero or less becomes 0.00001 and silences within one frame.
		// Callers must run this through StartCoroutine.
		float startVolume = AudioListener.volume;		
		while(AudioListener.volume > 0) {
			AudioListener.volume = Mathf.Max(AudioListener.volume - (startVolume / ((time > 0) ? time : 0.00001f) ) * Time.deltaTime, 0);
			yield return 0;
		}			
		
		// Disabling first stops Update, which would otherwise set volumes on the ambience sources
		// destroyed by the tag sweep below.
		this.enabled = false;
		
		Object[] soundZones = FindObjectsOfType(typeof(SoundZone));		
		for(int i=0; i<soundZones.Length; i++) {
			SoundZone sz = (SoundZone) soundZones[i];
			sz.StopAllCoroutines();
		}
		
		Object[] soundZoneRunes = FindObjectsOfType(typeof(SoundZoneRune));		
		for(int i=0; i<soundZoneRunes.Length; i++) {
			SoundZoneRune sz = (SoundZoneRune) soundZoneRunes[i];
			sz.StopAllCoroutines();
		}		
		
		GameObject[] sounds = GameObject.FindGameObjectsWithTag("Sound");
		for (int i=0; i < sounds.Length; i++) {
			Destroy(sounds[i]);
		}
		
		// The volume is restored only after the destruction, so the sweep happens while silent.
		AudioListener.volume = startVolume;
	}
	
	public void DecreaseVolume(float interval) {
		// Both volume steps keep the listener volume within 0 to 1.
		AudioListener.volume = Mathf.Max(AudioListener.volume - interval, 0);
	}
	
	public void IncreaseVolume(float interval) {
		AudioListener.volume = Mathf.Min(AudioListener.volume + interval, 1);	
	}
	#endregion
	
	public AudioSource GetSound(string soundName, Component caller) {
		return GetSound (soundName, caller.gameObject);
	}
	
	/// <summary>
	/// Gets a new AudioSource instance from a parent object.
	/// You have to set it's play mode yourself.
	/// </summary>		
	public AudioSource GetSound(string soundName, GameObject caller) {			
		// The Hashtable indexer yields null for an unknown key, so unregistered names return null
		// without throwing.
		AUXAudioSource registered = sounds[soundName] as AUXAudioSource;
		if (registered != null) return SetupSound(registered, caller);
		return null;
	}
	
	public AudioSource GetSoundByAnimation(AnimationClip animation, Component caller) {
		return GetSoundByAnimation(animation, caller.gameObject);
	}
	
	public AudioSource GetSoundByAnimation(AnimationClip animation, GameObject caller) {
		AUXAudioSource registered = animationSounds[animation] as AUXAudioSource;
		if (registered != null) return SetupSound(registered, caller);
		return null;
	}
	
	private AudioSource SetupSound(AUXAudioSource aas, GameObject caller) {				
		// Every call creates a new GameObject, even for the same sound; the caller must play, stop
		// or destroy it.
		GameObject go = new GameObject();
		go.name = (aas.clip != null) ? aas.clip.name : "Default sound";
		go.tag = "Sound";
		go.transform.parent = caller.transform;	
		go.transform.localPosition = Vector3.zero;
			
		AudioSource source = go.AddComponent(typeof(AudioSource)) as AudioSource;
		// A registered entry without a clip falls back to defaultClip, and its object is named
		// "Default sound".
		source.clip = (aas.clip != null) ? aas.clip : defaultClip;
		source.volume = aas.volume;
		// Looping is the default here; AUXPlaySound turns it off for one-shots.
		source.loop = true;
		return source;
	}
 
	/// <summary>
	/// Returns the length of the sound clip if it exists, otherwise 0.
	/// </summary>
	/// <returns></returns>
	public float GetSoundLength(string soundName) {
		// Outside play mode Awake has not filled the table, so this object and its children are
		// scanned and the last match wins. A missing sound or a missing clip logs and returns 0.
		AUXAudioSource found = null;
		// When not in editor, play mode, use the Hashtable since it's quicker.
		if(Application.isPlaying) found = sounds[soundName] as AUXAudioSource;
		else { // If playing in editor we have to cycle.
			AUXAudioSource aas;
			Component[] auxSources = GetComponentsInChildren(typeof(AUXAudioSource));
			for(int i = 0, len = auxSources.Length; i < len; i++) {
				aas = (AUXAudioSource) auxSources[i];
				if(aas.soundName == soundName) found = aas;
			}
		}
		
		if(found != null) {			
			 if(found.clip) return found.clip.length;
			 else Debug.LogWarning(soundName + " doesn't have a clip");
		}
		else Debug.LogError(soundName + " could not be found");	
		
		return 0;
	}
	
	public bool HasSound(string soundName) {
		// Checks only the name table, not the animation table.
		if(sounds[soundName] != null) return true;
		return false;
	}
	
	void OnDrawGizmosSelected(){			
		Color c = Gizmos.color;
		
		Gizmos.color = Color.red;
		Vector3 globalLineBegin1 = new Vector3(palestinianDesertLine - mixingZone, 0, zBorder);
		Vector3 globalLineEnd1   = new Vector3(palestinianDesertLine - mixingZone, 0, -zBorder);
		Gizmos.DrawLine(globalLineBegin1, globalLineEnd1);
		
		Gizmos.color = Color.white;
		Vector3 globalLineBegin2 = new Vector3(palestinianDesertLine, 0, zBorder);
		Vector3 globalLineEnd2   = new Vector3(palestinianDesertLine, 0, -zBorder);
		Gizmos.DrawLine(globalLineBegin2, globalLineEnd2);
		
		Gizmos.color = Color.red;
		Vector3 globalLineBegin3 = new Vector3(palestinianDesertLine + mixingZone, 0, zBorder);
		Vector3 globalLineEnd3   = new Vector3(palestinianDesertLine + mixingZone, 0, -zBorder);
		Gizmos.DrawLine(globalLineBegin3, globalLineEnd3);
		
		// The hatching has crossLines diagonals spaced 2 * zBorder / crossLines apart, 20 units by
		// default, from z -300 to 280. Each diagonal rises 2 * mixingZone in z across the band,
		// which gives 45-degree lines.
		for(int i=0; i<crossLines; i++)
		{
			float zPosition = -zBorder + i * (2 * zBorder / crossLines);
			
			Vector3 lineBegin = new Vector3(palestinianDesertLine - mixingZone, 0, zPosition);
			Vector3 lineEnd   = new Vector3(palestinianDesertLine + mixingZone, 0, zPosition + (2 * mixingZone));
			
			Gizmos.DrawLine(lineBegin, lineEnd );
		}
		
		Gizmos.color = Color.red;
		Vector3 globalLineBegin4 = new Vector3(israeliDesertLine - mixingZone, 0, zBorder);
		Vector3 globalLineEnd4   = new Vector3(israeliDesertLine - mixingZone, 0, -zBorder);
		Gizmos.DrawLine(globalLineBegin4, globalLineEnd4);
		
		Gizmos.color = Color.white;
		Vector3 globalLineBegin5 = new Vector3(israeliDesertLine, 0, zBorder);
		Vector3 globalLineEnd5   = new Vector3(israeliDesertLine, 0, -zBorder);
		Gizmos.DrawLine(globalLineBegin5, globalLineEnd5);
		
		Gizmos.color = Color.red;
		Vector3 globalLineBegin6 = new Vector3(israeliDesertLine + mixingZone, 0, zBorder);
		Vector3 globalLineEnd6   = new Vector3(israeliDesertLine + mixingZone, 0, -zBorder);
		Gizmos.DrawLine(globalLineBegin6, globalLineEnd6);
		
		for(int i=0; i<crossLines; i++)
		{
			float zPosition = -zBorder + i * (2 * zBorder / crossLines);
			
			Vector3 lineBegin = new Vector3(israeliDesertLine - mixingZone, 0, zPosition);
			Vector3 lineEnd   = new Vector3(israeliDesertLine + mixingZone, 0, zPosition + (2 * mixingZone));
			
			Gizmos.DrawLine(lineBegin, lineEnd);
		}
		
		Gizmos.color = c;	
	}
		
	/// <summary>
	/// Adds a sound component to the SoundManager.
	/// </summary>
	[ContextMenu("Add Sound")]
	private void AddSoundToManager() {
		// The new component is registered by the next Awake once its soundName is set.
		gameObject.AddComponent(typeof(AUXAudioSource));
	}
}
