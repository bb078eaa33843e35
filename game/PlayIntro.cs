/*
 * Plays the intro as one coroutine that steps through timed stages: a logo fades in, holds and
 * fades out while the intro music starts, then a movie plays, a title fades in and out with the
 * music, and the next level loads. Two texture layers, pixelTexture at native size and
 * screenTexture scaled to the screen, are drawn in OnGUI with their own colours. The fade
 * coroutines change only those colours' alpha. Update sets the skip flag, which cuts a stage's
 * wait short, and DoIntro clears it between stages so one press skips at most one stage.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the intro as one timed sequence: logo fade, music start, movie, title, fade out, next
/// scene. DoIntro starts when the script starts.
/// </summary>
public class PlayIntro : MonoBehaviourExt {

    public Texture syteVik;
    public Texture globalConflicts;
    public MovieTexture introMovie;

    /// <summary>
    /// Each layer is drawn only while its texture is non-null, so setting it to null hides the
    /// layer.
    /// </summary>
    Texture pixelTexture;
    Texture screenTexture;

    protected static Material pixelMaterial;
    protected static Material screenMaterial;
    Color pixelColor;
    Color screenColor;

    bool skip = false;

    /// <summary>
    /// Both values are in seconds.
    /// </summary>
    float logoShowTime=2.0f;
    float fadeTime=0.75f;

    void Start() {
        StartCoroutine(DoIntro());
    }

    void Update() {
        // Any of these presses sets skip, and it stays set until DoIntro clears it.
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Space)
            || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
            skip = true;
        }
    }

    IEnumerator DoIntro() {
        pixelTexture = syteVik;
        // The fades are started by name so that StopCoroutine by name can end them early when a
        // stage is skipped.
        StartCoroutine("FadeInPixel", new object[] { fadeTime });
        for (float timer = fadeTime; timer > 0.0f && !skip; timer -= Time.deltaTime) {
            yield return 0;
        }
        // If the fade-in was skipped, this stops it and leaves alpha where it had reached.
        StopCoroutine("FadeInPixel");
        for (float timer = logoShowTime; timer > 0.0f && !skip; timer -= Time.deltaTime) {
            yield return 0;
        }
        StartCoroutine("FadeOutPixel", new object[] { fadeTime });
        skip = false;

        SoundTrackManager.get.ChangeMode(SoundTrack.INTRO);

        for (float timer = fadeTime; timer > 0.0f && !skip; timer -= Time.deltaTime) {
            yield return 0;
        }
        // A press that cut the fade-out short does not also skip the movie.
        skip = false;
        pixelTexture = null;
        pixelColor = screenColor;
        screenTexture = introMovie;
        introMovie.Play();
        // With the defaults the movie gets 33 - 2 - 0.75 = 30.25 seconds before its fade-out
        // begins, unless skip is set.
        for (float timer = 33.0f - logoShowTime - fadeTime; timer > 0.0f && !skip; timer -= Time.deltaTime) {
            yield return 0;
        }
        StartCoroutine("FadeOutScreen", new object[] { fadeTime });
        // This wait does not check skip, so the fade-out always runs its full fadeTime.
        for (float timer = fadeTime; timer > 0.0f; timer -= Time.deltaTime) {
            yield return 0;
        }
        introMovie.Stop();
        screenTexture = null;
        // Clears a press made during the movie or its fade so it does not also skip the title.
        skip = false;

        screenTexture = globalConflicts;
        StartCoroutine("FadeInScreen", new object[] { fadeTime });
        // The title holds for 0.75 + 3 = 3.75 seconds with the defaults.
        for (float timer = fadeTime + 3.0f; timer > 0.0f && !skip; timer -= Time.deltaTime) {
            yield return 0;
        }
        StopCoroutine("FadeInScreen");


        StartCoroutine("FadeOutScreen", new object[] { fadeTime });
        // The music fades over the same time as the picture.
        SoundTrackManager.get.ChangeMode(SoundTrack.NONE, fadeTime);
        for (float timer = fadeTime; timer > 0.0f; timer -= Time.deltaTime) {
            yield return 0;
        }

        Screen.showCursor = true;
        Application.LoadLevel(" loader");
    }

    public void OnGUI() {
        if (screenTexture) {
            float width, height;
            CalculateWidthHeight(screenTexture, out width, out height);
            // Centres the layer on the current camera's pixel area.
            Rect rect = new Rect((Camera.current.pixelWidth - width) * .5f, (Camera.current.pixelHeight - height) * .5f, width, height);
            GUI.BeginGroup(rect);
            GUI.color = screenColor;
            Rect cordinate = new Rect(0, 0, width, height);
            GUI.DrawTexture(cordinate, screenTexture, ScaleMode.ScaleToFit);
            GUI.EndGroup();
        }
        // Drawn after the screen layer, so it appears on top.
        if (pixelTexture) {
            // Unlike the screen layer, this layer keeps the texture's own pixel size.
            float width = pixelTexture.width;
            float height = pixelTexture.height;
            Rect rect = new Rect((Camera.current.pixelWidth - width) * .5f, (Camera.current.pixelHeight - height) * .5f, width, height);
            GUI.BeginGroup(rect);
            GUI.color = pixelColor;
            Rect cordinate = new Rect(0, 0, width, height);
            GUI.DrawTexture(cordinate, pixelTexture, ScaleMode.ScaleToFit);
            GUI.EndGroup();
        }
    }

    /// <summary>
    /// Scales the texture by the smaller of the two screen-to-texture ratios, which keeps its
    /// aspect ratio and fits it on screen. For example, a 640x480 texture on a 1280x720 screen
    /// gives ratios 2 and 1.5, so height is 720 and width is 960.
    /// </summary>
    void CalculateWidthHeight(Texture texture, out float width, out float height) {
        float w_rate = (float)Screen.width / (float)texture.width;
        float h_rate = (float)Screen.height / (float)texture.height;
        // Determines which is smaller, width or height
        bool is_width;
        if (w_rate >= 0 && h_rate >= 0) {
            if (w_rate < h_rate) is_width = true; //Determines by width
            else is_width = false; //Determines by height
        } else {
            if (w_rate < h_rate) is_width = false; //Determines by height
            else is_width = true; //Determines by width
        }
        // Calculate width & height according to the result of is_width
        if (is_width) {
            width = Screen.width;
            height = width * ((float)texture.height / (float)texture.width);
        } else {
            height = Screen.height;
            width = height * ((float)texture.width / (float)texture.height);
        }
    }

    IEnumerator FadeInPixel(object[] parameters) {
        float time = (float)parameters[0];
        // The alpha moves by deltaTime/time each frame, so a full 0-to-1 change takes time
        // seconds. For example, with 0.75 it moves about 1.33 per second. The clamp stops it at
        // the limit.
        float ispeed = 1.0f / time;
        while (time > 0.0f) {
            pixelColor.a = Mathf.Min(pixelColor.a + Time.deltaTime * ispeed, 1.0f);

            time -= Time.deltaTime;
            yield return 0;
        }
    }
    /// <summary>
    /// Mirrors FadeInPixel and lowers the alpha toward 0.
    /// </summary>
    IEnumerator FadeOutPixel(object[] parameters) {
        float time = (float)parameters[0];
        float ispeed = 1.0f / time;
        while (time > 0.0f) {
            pixelColor.a = Mathf.Max(pixelColor.a - Time.deltaTime * ispeed, 0.0f);

            time -= Time.deltaTime;
            yield return 0;
        }
    }
    /// <summary>
    /// Same as FadeInPixel but for the screen layer's colour.
    /// </summary>
    IEnumerator FadeInScreen(object[] parameters) {
        float time = (float)parameters[0];
        float ispeed = 1.0f / time;
        while (time > 0.0f) {
            screenColor.a = Mathf.Min(screenColor.a + Time.deltaTime * ispeed, 1.0f);
            time -= Time.deltaTime;
            yield return 0;
        }
    }
    /// <summary>
    /// Mirrors FadeInScreen and lowers the screen alpha toward 0.
    /// </summary>
    IEnumerator FadeOutScreen(object[] parameters) {
        float time = (float)parameters[0];
        float ispeed = 1.0f / time;
        while (time > 0.0f) {
            screenColor.a = Mathf.Max(screenColor.a - Time.deltaTime * ispeed, 0.0f);

            time -= Time.deltaTime;
            yield return 0;
        }
    }
    /// <summary>
    /// Darkens the main camera's background at 1/time per second on each channel, clamps each
    /// channel at 0 and sets alpha to 0.
    /// </summary>
    IEnumerator FadeBackgroundToBlack(float time) {
        float ispeed = 1.0f / time;
        while (time >0.0f) {
            Color color = Camera.main.backgroundColor;
            Color diff = new Color(Time.deltaTime * ispeed, Time.deltaTime * ispeed, Time.deltaTime * ispeed, 0.0f);
            Color objective = color - diff;
            Camera.main.backgroundColor = objective;

            objective = new Color(Mathf.Max(objective.r, 0.0f), Mathf.Max(objective.g, 0.0f), Mathf.Max(objective.b, 0.0f), 0.0f);
            Camera.main.backgroundColor = objective; 

            time -= Time.deltaTime;
            yield return 0;
        }
    }
}
