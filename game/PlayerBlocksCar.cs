/*
 * Makes a car honk at the player with escalating sounds while the player stands in its trigger. A
 * static field lets one car honk at a time. Entering the trigger while no car holds that field
 * claims it and starts the PlayHorn coroutine. Leaving the trigger of the car that holds it stops
 * the coroutine, clears the field and silences all three clips. Start builds each clip's name by
 * appending a mood suffix to carName, and a clip that is not found only skips its stage of the
 * honking.
 */
using UnityEngine;
using System.Collections;

public class PlayerBlocksCar : MonoBehaviour
{
    public string carName;

    private AudioSource currentSound;
    /// <summary>
    /// Shared by every instance; null means no car is honking, so a trigger entered while another
    /// car is honking is ignored.
    /// </summary>
    private static PlayerBlocksCar blockedCar = null;
    private AudioSource annoyed, angry, rage;

    private void Start()
    {
        annoyed = SoundManager.get.GetSound(carName + "annoyed", this);
        angry = SoundManager.get.GetSound(carName + "angry", this);
        rage = SoundManager.get.GetSound(carName + "rage", this);

        if (!annoyed)
            Debug.LogWarning("Annoyed sound not found for CarName: " + carName, this);
        if (!angry)
            Debug.LogWarning("Angry sound not found for CarName: " + carName, this);
        if (!rage)
            Debug.LogWarning("Rage sound not found for CarName: " + carName, this);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent(typeof(PersPlayer)) != null && blockedCar == null)
        {
            blockedCar = this;
            // Started by name so that OnTriggerExit can stop it with StopCoroutine and the same
            // string.
            StartCoroutine("PlayHorn");
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.GetComponent(typeof(PersPlayer)) != null && blockedCar == this)
        {
            StopCoroutine("PlayHorn");
            blockedCar = null;
            if(annoyed)
                annoyed.Stop();
            if(angry)
                angry.Stop();
            if(rage)
                rage.Stop();
        }
    }

    private IEnumerator PlayHorn()
    {
        // Each round plays two annoyed honks, one angry and two rage, then waits 5 to 9 whole
        // seconds; the integer Random.Range excludes its upper bound, so the gap after the angry
        // honk is always 1 second.
        while (true)
        {
            if (annoyed != null)
            {
                for (int i = 0; i < 2; i++)
                {
                    annoyed.Play();
                    yield return new WaitForSeconds(annoyed.clip.length);
                    // Checked again after the wait because the source may have been destroyed
                    // meanwhile, and Unity's bool test is false for a destroyed object.
                    if (annoyed)
                        annoyed.Stop();

                    yield return new WaitForSeconds(Random.Range(1, 3));
                }
                if (annoyed)
                    annoyed.Stop();
            }

            if (angry != null)
            {
                for (int i = 0; i < 1; i++)
                {
                    angry.Play();
                    yield return new WaitForSeconds(angry.clip.length);
                    if (angry)
                        angry.Stop();

                    yield return new WaitForSeconds(Random.Range(1, 2));
                }
                if (angry)
                    angry.Stop();
            }

            if (rage != null)
            {
                for (int i = 0; i < 2; i++)
                {
                    rage.Play();
                    yield return new WaitForSeconds(rage.clip.length);
                    if (rage)
                        rage.Stop();

                    yield return new WaitForSeconds(Random.Range(2, 4));
                }
                if (rage)
                    rage.Stop();
            }

            yield return new WaitForSeconds(Random.Range(5, 10));
        }
    }
}
