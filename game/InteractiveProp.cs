/*
 * Turns an object into a prop the player can use. Awake measures its renderer height, Start adds
 * it to IngameGUI.interactiveProps, and labelPosition gives the screen point one bounds-height
 * above its pivot. Activate sets a global conversation variable and fires a mission event. The
 * simulated mouse methods expect the order Enter, Over, Exit: Enter snapshots each child
 * renderer's _Color and allocates a pulse direction per renderer, Over pulses the tint while
 * playing, and Exit restores the snapshot.
 */
using UnityEngine;
using System;
using System.Collections;

public class InteractiveProp : MonoBehaviour{

  public string signal = "signal";
  public string helpText = "";
  
  private float height;
  private ArrayList originalColors;
  private bool[] colorDirection;
  public string setVariable = "";
  
  /// <summary>
  /// The result is in screen pixels from Camera.main, with z holding the depth from the camera. The
  /// offset is the full renderer-bounds height measured in Awake.
  /// </summary>
  public Vector3 labelPosition{
    get{
      Camera camera = Camera.main;
      Vector3 position = transform.position;
      Vector3 offset = new Vector3(0, height, 0);

      return camera.WorldToScreenPoint(position + offset);
    }
  }
  

  void Awake(){
    height = Utilities.GetRendererBounds(gameObject).size.y;
  }
  

	// Use this for initialization
	void Start(){
		IngameGUI.interactiveProps.Add(this);
	}
  
  public void Activate(){
    if(setVariable != ""){
      // The field itself is rewritten, so "door" becomes "g_door" once and later calls find the
      // prefix already present.
      if(!setVariable.StartsWith("g_")) setVariable = "g_"+setVariable;
      ConversationManager.get.globalVariables[setVariable] = 1f;
    }
    // An empty signal skips the mission event, so a prop can set a variable only.
    if(signal != "") MissionManager.get.FireMissionEvent(signal);
  }
  
  public void SimulatedOnMouseEnter(){
  	 originalColors = new ArrayList();
    Component[] renderers = GetComponentsInChildren(typeof(Renderer));
    foreach(Renderer renderer in renderers){
      originalColors.Add(renderer.material.GetColor("_Color"));
    }
    // A new bool array is all false, so the first Over frames fade downward from the current
    // value.
    colorDirection = new bool[renderers.Length];
  }

  public void SimulatedOnMouseOver(){
    Component[] renderers = GetComponentsInChildren(typeof(Renderer));
    if(MissionManager.gameMode == GameMode.PLAYING){
      foreach(Renderer renderer in renderers){
        Color color = renderer.material.GetColor("_Color");
        // The step is half of deltaTime in the current direction. At 60 fps that is about 0.0083
        // per frame, so one sweep between 1 and 0.5 takes about a second.
        float value = color.g + Time.deltaTime * 0.5f * (colorDirection[Array.IndexOf(renderers, renderer)] ? 1 : -1);
        if(value > 1){
          value = 1;
          colorDirection[Array.IndexOf(renderers, renderer)] = false;
        }else if(value < 0.5f){
          value = 0.5f;
          colorDirection[Array.IndexOf(renderers, renderer)] = true;
        }
        // Red stays 1 and green and blue share the value, so the tint moves between white and
        // pink; alpha is kept.
        color = new Color(1, value, value, color.a);
        renderer.material.SetColor("_Color",color);
      }
    }else{
      foreach(Renderer renderer in renderers){
        renderer.material.SetColor("_Color", (Color)originalColors[Array.IndexOf(renderers, renderer)]);
      }
    }
  }

  public void SimulatedOnMouseExit(){
    Component[] renderers = GetComponentsInChildren(typeof(Renderer));
    foreach(Renderer renderer in renderers){
      renderer.material.SetColor("_Color", (Color)originalColors[Array.IndexOf(renderers, renderer)]);
    }
  }
}
