using System.Collections;
using UnityEngine;

/// <summary>
/// Use area triggers to start new conversations or to
/// trigger in game events. Conversations are initiated through a
/// linked conversation agent and are triggered specifically
/// by the PersPlayer
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("Mission Building/Area Trigger")]
public class AreaTrigger : MonoBehaviour {
    /// <summary>
    /// General settings, the trigger type determines
    /// if we should enter/exit collision.
    /// 
    /// oneShot basically determin if this trigget is just to
    /// setup the trigger condition.
    /// </summary>
    public AREA_TRIGGER_TYPE triggerType;
    /// <summary>
    /// When set, each firing path works only until something has fired once; the fired flag is
    /// shared by the conversation and the signal paths.
    /// </summary>
    public bool oneShot = true;
    
    /// <summary>
    /// NPC related settings, the npc variable defines if the, if an
    /// NPC is set it will check its conversation and play any conversations
    /// related to the single NPC
    /// </summary>
    public ConversationAgent npc;

    public AREA_TRIGGER_CONDITION condition;
    
    /// <summary>
    /// Conditionals settings of this trigger, we can specify a variable
    /// and we can choose to either run this trigger if it's explicitly
    /// true or false.
    /// </summary>
    public string signal = "";
    public string variable = "";
    
    private bool bVariable;
    private bool fired = false;
    
    /* * * * * * * * * * * * * * * * * *
     *          Collider Calls         *
     * * * * * * * * * * * * * * * * * */
    
    /// <summary>
    /// The OnTriggerEnter executes the trigger only if the local player has entered
    /// the area and conditions are met.
    /// </summary>
    /// <param name="other">
    /// A <see cref="Collider"/>
    /// </param>
    void OnTriggerEnter(Collider other) {
        // Only the player's collider counts; other bodies entering are ignored.
        if (triggerType == AREA_TRIGGER_TYPE.ENTER && other.GetComponent(typeof(PersPlayer)) != null) {
            if (FireNPC()) {
                fired = true;
                npc.InitiateConversation();
            }
            
            if (FireSignal()) {
                fired = true; 
                MissionManager.get.FireMissionEvent(signal);
            }
        }
    }
    
    /// <summary>
    /// The OnTriggerExit executes the trigger only if the local player has left
    /// the area and conditions are met, the same way OnTriggerEnter does on entering.
    /// </summary>
    /// <param name="other">
    /// A <see cref="Collider"/>
    /// </param>
    void OnTriggerExit(Collider other) {
        if (triggerType == AREA_TRIGGER_TYPE.EXIT && other.GetComponent(typeof(PersPlayer)) != null) {
            if (FireNPC()) {
                fired = true;
                npc.InitiateConversation();
            }
            
            if (FireSignal()) {
                fired = true;
                MissionManager.get.FireMissionEvent(signal);
            }
        }
    }
    
    /* * * * * * * * * * * * * * * * * *
     *           Utility Method        *
     * * * * * * * * * * * * * * * * * */
     
    /// <summary>
    /// FireNPC Method, serves mostly as a final check to see wether the trigger
    /// should be executed. It sets the boolean value of the variables and checks
    /// the checks the conditions. This method is called if the NPC parameters are set.
    /// </summary>
    /// <returns>
    /// A <see cref="System.Boolean"/>
    /// </returns>
    private bool FireNPC() {
        foreach (DictionaryEntry entry in ConversationManager.get.globalVariables) {
		    if ((string)entry.Key == variable.ToLower()) {
			    // Matching variables are stored as floats, and any nonzero value counts as true.
			    // If no variable matches, bVariable keeps its value from earlier checks.
			    bVariable = (float)entry.Value != 0;
		    }
	    }
        
        // Don't play the npc looked at if there are no dialogue's
        if (condition == AREA_TRIGGER_CONDITION.ALWAYS 
            || (condition == AREA_TRIGGER_CONDITION.IF && bVariable)
            || (condition == AREA_TRIGGER_CONDITION.IF_NOT && !bVariable)) {
            
            // FireNPC runs first and can set fired, but FireSignal's check comes after that, so a
            // one-shot trigger with both an NPC and a signal fires only the conversation.
            if (!fired || !oneShot) {
                if (npc != null) {
                    if (npc.dialogue != null) {
                        return true;
                    } else {
                        Debug.LogWarning("NPC: " + npc.name + " has no valid conversations");
                    }
                }
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// FireSignal Method, serves mostly as a final check to see wether the trigger
    /// should be executed. It sets the boolean value of the variables and checks
    /// the checks the conditions. This method is called if the signal parameter is
    /// specified.
    /// </summary>
    /// <returns>
    /// A <see cref="System.Boolean"/>
    /// </returns>
    private bool FireSignal() {
        foreach (DictionaryEntry entry in ConversationManager.get.globalVariables) {
			if ((string)entry.Key == variable.ToLower()) {
				bVariable = (float)entry.Value != 0;
			}
		}
        
        // Only fire if a signal is set
        if (condition == AREA_TRIGGER_CONDITION.ALWAYS 
            || (condition == AREA_TRIGGER_CONDITION.IF && bVariable)
            || (condition == AREA_TRIGGER_CONDITION.IF_NOT && !bVariable)) {
            
            if (!fired || !oneShot) {
                if (signal != "") {
                    return true;
                }
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Start method forces the globalVariable dependency to have g_ appended as
    /// the first two characters.
    /// </summary>
    public void Start() {
        // Compared against lowercase keys in FireNPC and FireSignal, so a name already starting
        // with "g_" is kept as written and must already be lowercase to match.
        if (variable != "" && !variable.StartsWith("g_")) {
            variable = "g_" + variable.ToLower();
        }
    }
    
    /* * * * * * * * * * * * * * * * * *
     *           Editor Methods        *
     * * * * * * * * * * * * * * * * * */
    
    /// <summary>
    /// OnDrawGizmos Method, draws the area in place inside the editor.
    /// This function also consults SnapToGround to ensure the trigger
    /// can be placed on uneven terrains. The BoxCollider scale is also used for
    /// the draw.
    /// </summary>
    private void OnDrawGizmos() {
        BoxCollider boxCollider = GetComponent(typeof(BoxCollider)) as BoxCollider;
        if (boxCollider) {
	        Color oldColor = Gizmos.color;
	        Color newColor = new Color(0,0,0, .4f);
        
	        Gizmos.color = newColor;
	        Vector3 cube = new Vector3(boxCollider.size.x, boxCollider.size.y, boxCollider.size.z);
	        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
	        Gizmos.DrawCube(Vector3.zero, cube);
	        Gizmos.color = oldColor;
	    }
	    
	    // Runs on every editor redraw, so the trigger keeps being moved onto the ground while the
	    // scene is shown.
	    SnapToGround();
    }
    
    /// <summary>
    /// SnapToGround Method, simply performs a downwards raycast from transform
    /// to look for a valid collider in contact, it then changes the y property
    /// of the transform.
    /// </summary>
    [ContextMenu("Snap To Ground")]
    public virtual void SnapToGround() {
        Vector3 position = transform.position;
        
        float y = position.y;
        position.y = 0;
        RaycastHit hit;
                
        // Casts straight down from 100 units above y = 0 against layer 8 only; with no hit, the
        // original height is kept.
        if (Physics.Raycast(position + (Vector3.up * 100), Vector3.down, out hit, Mathf.Infinity, 1 << (int)GOLayer.kGround)) {
            y = hit.point.y;
        }
        
        position.y = y;
        transform.position = position;
    }
}
