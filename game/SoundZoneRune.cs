/*
 * Plays weighted random ambient sounds and an optional repeating main sound from a zone, fading
 * each with the player's distance. Start first normalises the elements' probabilities and fills
 * unset radii and times from the defaults. It then starts one coroutine for the main sound and one
 * that keeps picking an element, playing it and waiting. Both coroutines set the volume when a
 * sound starts, and Update adjusts it every frame from PersPlayer's position.
 */
using UnityEngine;
using System.Collections;

public class SoundZoneRune : SoundZone
{
    private AudioSource currentSound;
    private AudioSource mainSound;
    private float maxVolume; //volume of the currentSound (the one defined in the currentAudioElement
    private float maxMainVolume; //volume of the main sound

    public float masterVolume = 1f; //all sounds are multipled with this value (cannot be set below 0 or over 1)

    public float defaultRadius = 10f;
    public float defaultMaxRadius = 20f;
    public float defaultMinTime = 0f;
    public float defaultMaxTime = 10f;

    public string mainSoundName;
    [Range(0f, 1f)]
    public float mainSoundVolume = 1f; //the volume of the main sound (The radi for the main sound is the same as the masterzone)

    public float mainSoundMinPause;
    public float mainSoundMaxPause;

    public AudioElementRune[] sounds;

    private AudioElementRune currentAudioElement;

    private void Start()
    {
        SetupAudioElementRunes();

        if (mainSound != null)
            StartCoroutine("RunZoneMainSound");
        else if (mainSoundName != "")
            Debug.Log("The main sound " + mainSoundName + " could not be found. No Main sound will be played", this);

        // RunZone starts only if the first element names a sound.
        if (sounds[0].soundName != "")
            StartCoroutine("RunZone");
    }

    private void Update()
    {
        if (currentSound != null)
            SetVolume();

        if (mainSound != null)
            SetMainVolume();
    }

    /// <summary>
    /// checks validity of zone and sounds. sets defaults of audioelements
    /// </summary>
    private void SetupAudioElementRunes()
    {
        mainSound = SoundManager.get.GetSound(mainSoundName, this);

        //verify probabilities
        float sum = 0;
        foreach (AudioElementRune sound in sounds)
            sum += sound.probability;

        // Scales the weights so they sum to 1: probabilities 1 and 3 become 0.25 and 0.75.
        foreach (var sound in sounds)
            sound.probability /= sum;

        //check radii and times
        for (int i = 0; i < sounds.Length; i++)
        {
            AudioElementRune sound = sounds[i];
            // A zero in any of these four fields, even one set on purpose, is replaced by the zone
            // default.
            if (sound.radius == 0f)
                sound.radius = defaultRadius;

            if (sound.maxRadius == 0f)
                sound.maxRadius = defaultMaxRadius;

            if (sound.minTime == 0f)
                sound.minTime = defaultMinTime;

            if (sound.maxTime == 0f)
                sound.maxTime = defaultMaxTime;
        }
    }

    private IEnumerator RunZone()
    {
        currentAudioElement = GetRandomAudioElementRune();
        // Sets a random delay before the first sound; the element picked here supplies only its
        // times.
        if (currentAudioElement.maxTime > 0f)
            yield return new WaitForSeconds(Random.Range(currentAudioElement.minTime, currentAudioElement.maxTime));

        while (true)
        {
            currentAudioElement = GetRandomAudioElementRune();

            currentSound = SoundManager.get.GetSound(currentAudioElement.soundName, this);
            if (currentSound != null)
            {
                // The fetched source's volume becomes the ceiling that SetVolume scales down with
                // distance.
                maxVolume = currentSound.volume;
                SetVolume();
                currentSound.Play();
                yield return new WaitForSeconds(currentSound.clip.length);
                // The played source's game object is destroyed once its clip has run; the next
                // pass fetches a source again by name.
                Destroy(currentSound.gameObject);

                if (currentAudioElement.maxTime > 0f)
                    yield return new WaitForSeconds(Random.Range(currentAudioElement.minTime, currentAudioElement.maxTime));
            }
            else
            {
                // A sound that is not found ends this coroutine.
                Debug.Log("The sound " + currentAudioElement.soundName + " could not be found. Termination SoundZone", this);
                break;
            }
        }
    }

    private IEnumerator RunZoneMainSound()
    {
        maxMainVolume = mainSound.volume;
        while (true)
        {
            SetMainVolume();
            mainSound.Play();

            yield return new WaitForSeconds(mainSound.clip.length);
            mainSound.Stop();

            // The float Random.Range includes both ends, so the pause lies between the two pause
            // fields.
            yield return new WaitForSeconds(Random.Range(mainSoundMinPause, mainSoundMaxPause));
        }
    }

    /// <summary>
    /// returns random element
    /// </summary>
    /// <returns>AudioElementRune</returns>
    private AudioElementRune GetRandomAudioElementRune()
    {
        float value = Random.value;
        float sum = 0f;
        foreach (var sound in sounds)
        {
            sum += sound.probability;
            // Cumulative pick: with probabilities 0.2 and 0.8, a value of 0.5 returns the second
            // element. A sum that reaches 1 short by float rounding still takes a value of 1.
            if (value <= sum || sum >= 0.9999f)
            {
                return sound;
            }
        }
        Debug.LogError("This should not happen, perhaps this sound zone doesn't have any AudioElementRunes", this);
        return new AudioElementRune();
    }

    /// <summary>
    /// sets the volume of the main sound
    /// </summary>
    private void SetMainVolume()
    {
        float distance = (PersPlayer.get.transform.position - transform.position).magnitude;
        // The main sound uses the zone defaults: full volume inside defaultRadius, falling
        // linearly to zero at defaultMaxRadius, then scaled by mainSoundVolume.
        if (distance <= defaultRadius)
        {
            mainSound.volume = maxMainVolume * mainSoundVolume;
        }
        else
        {
            float difference = defaultMaxRadius - defaultRadius;
            float delta = distance - defaultRadius;
            float newVolume = Mathf.Max(maxMainVolume * (1 - (delta / difference)), 0);
            mainSound.volume = newVolume * mainSoundVolume;
        }
    }

    /// <summary>
    /// sets the volume of the current sound
    /// </summary>
    private void SetVolume()
    {
        float distance = (PersPlayer.get.transform.position - transform.position).magnitude;
        if (distance <= currentAudioElement.radius)
        {
            currentSound.volume = maxVolume * masterVolume;
        }
        else
        {
            // Linear falloff between the element's radius and maxRadius: with radius 10, maxRadius
            // 20 and the player 15 away, the volume is half of maxVolume before masterVolume is
            // applied, and Mathf.Max holds it at zero beyond maxRadius.
            float difference = currentAudioElement.maxRadius - currentAudioElement.radius;
            float delta = distance - currentAudioElement.radius;
            float newVolume = Mathf.Max(maxVolume * (1 - (delta / difference)), 0);
            currentSound.volume = newVolume * masterVolume;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // Red marks the default full-volume radius, and white the default radius where the volume
        // reaches zero.
        Gizmos.DrawWireSphere(transform.position, defaultRadius);
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, defaultMaxRadius);
    }

    [ContextMenu("Unfuck Array")]
    private void ArrayBugFix()
    {
        // Editor context menu action that resets sounds to a single default element.
        sounds = new AudioElementRune[1];
    }
}
