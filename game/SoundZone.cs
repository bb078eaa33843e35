using UnityEngine;

/// <summary>
/// Base of the sound zones (SoundZoneRune), so SoundManager.StopAllSounds can stop them all.
/// </summary>
public class SoundZone : MonoBehaviour
{
}
