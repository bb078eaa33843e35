using UnityEngine;

/// <summary>
/// One named sound registered on the SoundManager's object. SoundManager plays copies of it
/// through new AudioSources, found by soundName or by correspondingAnimation.
/// </summary>
public class AUXAudioSource : MonoBehaviour
{
	public string soundName = "";
	public AudioClip clip;
	public float volume = 1f;
	public AnimationClip correspondingAnimation;
}
