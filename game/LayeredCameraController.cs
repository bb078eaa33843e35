/*
 * Reconfigures the LayeredCamera on this object whenever the conversation manager raises an event.
 * Playing disables it. Talking and cutscene set its focus, mid and far distances from the matching
 * inspector values, scaled by the current quality level, and enable it.
 */
using UnityEngine;

class LayeredCameraController : MonoBehaviour
{
    public float dialogueFocusDist;
    public float dialogueMidDist;
    public float dialogueFarDist;
    public float cutsceneFocusDist;
    public float cutsceneMidDist;
    public float cutsceneFarDist;

    /// <summary>
    /// One factor per quality level, indices 0 to 5. For example, at level 0 a dialogueFocusDist of
    /// 10 becomes 7, and at level 5 it becomes 15.
    /// </summary>
    private float[] qualityDistanceModifier = new float[] { 0.7f, 0.8f, 0.9f, 1.0f, 1.2f, 1.5f };

    void Start()
    {
        ConversationManager.get.ConversationEvent += OnConversationEvent;
    }

    public void OnConversationEvent(object sender, ConversationEventArgs arg)
    {
        LayeredCamera layeredCamera = (LayeredCamera)GetComponent(typeof(LayeredCamera));
        float modifier = qualityDistanceModifier[(int)QualitySettings.currentLevel];
        // Event types other than the three listed leave the camera as it is.
        switch (arg.type)
        {
            case ConversationEventArgs.Type.playing: layeredCamera.enabled = false; break;
            case ConversationEventArgs.Type.talking:
                layeredCamera.focusDistance = dialogueFocusDist * modifier;
                layeredCamera.midDistance = dialogueMidDist * modifier;
                layeredCamera.farDistance = dialogueFarDist * modifier;
                layeredCamera.enabled = true;
                break;
            case ConversationEventArgs.Type.cutscene:
                layeredCamera.focusDistance = cutsceneFocusDist * modifier;
                layeredCamera.midDistance = cutsceneMidDist * modifier;
                layeredCamera.farDistance = cutsceneFarDist * modifier;
                layeredCamera.enabled = true;
                break;
        }
    }
}
