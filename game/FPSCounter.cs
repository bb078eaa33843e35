using System;
using UnityEngine;

[Serializable]
public class FPSCounter : MonoBehaviour
{
    // Update is called once per frame
    public void Update()
    {
        // Smoothed delta keeps the reading steady; 0.02 s shows 50.0.
        float fps = (1 / Time.smoothDeltaTime);
        guiText.text = fps.ToString("#,##0.0");
    }
}
