/*
 * Plays one looping music track at a time on an object kept across scene loads, choosing among
 * five assigned clips by SoundTrack mode. get instantiates a Resources prefab when no instance is
 * cached, and Awake adds the looping AudioSource. ChangeMode cancels any running transition, then
 * ChangeTo awaits a StopSound fade before starting the new clip at full volume. Scene loads switch
 * to menu music or to silence.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// This script must be a component in an object that does not
/// go away when loading a new level (Such as a component of the camera)
/// </summary>
public class SoundTrackManager : MonoBehaviour {
	public AudioClip introSound;
	public AudioClip mainmenuSound;
	public AudioClip debriefSound;
	public AudioClip extroSound;
	public AudioClip creditsSound;
	
	private static SoundTrackManager instance;
	private AudioSource source;
		
	#region Singleton	
	public static SoundTrackManager get {
		get {
			if(instance == null) {
				GameObject go = (GameObject) Instantiate(Resources.Load("Managers/SoundTrackManager"));
				instance = go.GetComponent(typeof(SoundTrackManager)) as SoundTrackManager;
			}
			return instance;
		}
	}
	#endregion
	
	void Awake() {
		DontDestroyOnLoad(this);
		
		source = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		source.loop = true;
	}
	
	public void ChangeMode(SoundTrack mode) {
		ChangeMode(mode, 0);
	}
	
	public void ChangeMode(SoundTrack mode, float fadeOutTime) {
		// Cancelling an unfinished fade leaves the volume where it stopped, and the next StopSound
		// fades from that level.
		StopAllCoroutines();
		
		switch(mode) {
			case SoundTrack.NONE:			
				// NONE passes a null clip, so ChangeTo only fades out and stops.
				StartCoroutine("ChangeTo", new object[]{null, fadeOutTime});
				break;
			case SoundTrack.INTRO:				
				StartCoroutine("ChangeTo", new object[]{introSound, fadeOutTime});
				break;
			case SoundTrack.MAINMENU:
				StartCoroutine("ChangeTo", new object[]{mainmenuSound, fadeOutTime});
				break;
			case SoundTrack.DEBRIEF:			
				StartCoroutine("ChangeTo", new object[]{debriefSound, fadeOutTime});
				break;
			case SoundTrack.EXTRO:				
				StartCoroutine("ChangeTo", new object[]{extroSound, fadeOutTime});
				break;
			case SoundTrack.CREDITS:				
				StartCoroutine("ChangeTo", new object[]{creditsSound, fadeOutTime});
				break;
			default:
				Debug.LogError("Unhandled SoundTrack " + mode);
				break;
		}
	}
	
	private IEnumerator ChangeTo(object[] parameters) {
		AudioClip clip = parameters[0] as AudioClip;
		
		if(source.isPlaying) {
			float fadeOutTime = (float) parameters[1];			
			
			// The clip changes only after the nested fade has finished.
			yield return StartCoroutine("StopSound", fadeOutTime);
		}
		
		if(clip) {
			source.volume = 1;
			source.clip = clip;
			source.Play();
		}
	}
	
	private IEnumerator StopSound(float time) {
		if(time > 0) {
			// The rate is taken from the current volume, so the fade always lasts about time
			// seconds; at volume 0.5 and time 2 it is 0.25 per second. A time of zero or less
			// stops at once.
			float fadeRate = source.volume / time;
			while (source.volume > 0) {						
				source.volume = Mathf.Max(source.volume - (fadeRate) * Time.deltaTime, 0);
				yield return 0;
			}
		}
		
		source.Stop();
		// Resetting to 1 lets a later Play start at full volume.
		source.volume = 1;		
	}
	
	private void OnLevelWasLoaded(int level) {
		if(level == (int)GameLevel.kMenuLevel) { get.ChangeMode(SoundTrack.MAINMENU, 2f); }
		// The mission level should always be a scene 
		if(level == (int)GameLevel.kMissionLevel) { ChangeMode(SoundTrack.NONE, 2f); }
	}
}
