using System.Collections;
using UnityEngine;

/// <summary>
/// More flexible wrapper for the UnityEngine.AnimationState
/// </summary>
public class AUXAnimationState {
    /// <summary>
    /// Plain data holder copied onto a real AnimationState the first time the clip is added to the
    /// Animation component; changing these fields later does not affect a state that is already
    /// added.
    /// </summary>
    public float weight;
    public WrapMode wrapMode;
    public float speed;
    public float normalizedTime;
    public int layer;
    public AnimationClip clip;
    public AnimationBlendMode blendMode;
    public Transform mixingTransform;
    
    /// <summary>
    /// Same as the full constructor with no mixing transform, so the clip animates the whole rig.
    /// </summary>
    public AUXAnimationState( float weight,
                              WrapMode wrapMode,
                              float speed,
                              float normalizedTime,
                              int layer,
                              AnimationClip clip,
                              AnimationBlendMode blendMode):this(weight, wrapMode, speed, normalizedTime, layer, clip, blendMode, null) {}
    
    public AUXAnimationState( float weight,
                              WrapMode wrapMode,
                              float speed,
                              float normalizedTime,
                              int layer,
                              AnimationClip clip,
                              AnimationBlendMode blendMode,
                              Transform mixingTransform) {
        
        this.weight = weight;
        this.wrapMode = wrapMode;
        this.speed = speed;
        this.normalizedTime = normalizedTime;
        this.layer = layer;
        this.clip = clip;
        this.blendMode = blendMode;
        this.mixingTransform = mixingTransform;
    }
}

/// <summary>
/// Specialised animation controll for NPC's
/// </summary>
[AddComponentMenu("Character/Animation Controller")]
public class AnimationController : MonoBehaviour 
{		
    private enum EmotionState { NONE, LOWER, RAISE }
    
    /// <summary>
    /// Seconds per character of dialog used by GetSpeakLength; ten characters give one second.
    /// </summary>
    private const float dialogToTime = .1f;
    private const float articulationTime = .19f;
    /// <summary>
    /// Minimum gap between consumed dialog letters, so at most about twenty mouth shapes per
    /// second.
    /// </summary>
    private const float timeBetweenLetters = .05f;

    private const float timeToChangeEmotion = .5f;
    
    private const float blinkTime = .04f;
    private const float minTimeBetweenBlink = 3f;
    private const float maxTimeBetweenBlink = 5f;
    private const float likelihoodForDoubleBlink = .2f;

    /// <summary>
    /// The lower phase drops from weight 1 to minEmotionWeight in two seconds; the raise phase
    /// climbs back in under half a second.
    /// </summary>
    private const float timeToLower = 2.0f;
    private const float timeToRaise = .45f;
    private const float minEmotionWeight = .45f;
    
    private const float minEmotionVariationInterval = 2f;
    private const float maxEmotionVariationInterval = 6f;
   
    #region References
    
    private Transform headRoot;
    
    private AnimationState ani_BlankFace;
    
    private string dialog = "";
    
    #endregion
    
    #region Emotion Var
    
    [System.NonSerialized] public bool hasFacialAnimations = false;
    
    private AnimationState currentEmotion;
    
    private EmotionState emotionState = EmotionState.NONE;

    #endregion

    #region Playing field
    
    private Hashtable animations;
    private ArrayList facialAnimationIDs;

    /// <summary>
    /// Indexed by AnimationState.layer, so every layer used must be 0 to 5 or Play and Blend throw
    /// IndexOutOfRange.
    /// </summary>
    private int[] playing;
    private float lastLetterTime;

    private float timeForNextBlink;
    private float timeForUnblink;
    private bool unBlink;
    private bool mayDoubleBlink = true;
    
    /// <summary>
    /// All the variables below are to control
    /// timing of our emotion variance
    /// </summary>
    private float nextEmotionVariation;
    private float lastVariation;
    private bool applyVariation;

    #endregion
    
    // This value is becomming a critical limit. In Unity 1.0 there was s lack luster 64 MixTransform.
    // According to UnityGems: "we found Animation.MixTransform takes more time, when Animation has more than 64 states" --> 32 change recomended
    // According to the Link on Mixing the Unity global limit of animations is 256 (as of version < 2.6.1).
    #region Controll Values
    
    private static WrapMode defaultWrapMode = WrapMode.ClampForever;

    #endregion

#region Standard Unity Calls
    private void Awake() {
        animations = new Hashtable();
        
        // Six slots, one per usable layer; each holds the instance ID of the clip last started on
        // that layer.
        playing = new int[6];
        
        facialAnimationIDs = new ArrayList(); 
        
        // The rig should not play any animation during awake. Stop any autoplay animation.
		animation.Stop();

        // Entire rig clamps forever by default
        animation.wrapMode = defaultWrapMode;
    }

    /// <summary>
    /// This function is called by the character controller once all rigs are instantiated.
    /// The characters animation is sucessfully setup.
    /// </summary>
    public void Init() {
        // Play the blank face to create the asset. This method ensures no blinking or speaking is ongoing.
        if (hasFacialAnimations) {
            // Init must run after the facial clips are registered through AddFacialClip, or these
            // names are missing from the table and only an error is logged.
            Play("BlankFace");
            
            Play("BlankEmotion");
            // The emotion variation code reads currentEmotion every frame, so it must be set
            // before Update runs in a talk, cutscene or empty mode.
            currentEmotion = animation["BlankEmotion"];
        }
    }
    
    /// <summary>
    /// Propigate the updated animations that control all of our custom face animations
    /// </summary>
    private void Update() {
        // Facial processing runs in talks, cutscenes and empty mode; in other modes blinking, speech
        // and mood changes stay frozen.
        if (MissionManager.gameMode == GameMode.TALKING || MissionManager.gameMode == GameMode.CUTSCENE || MissionManager.gameMode == GameMode.EMPTY) {
            if (hasFacialAnimations) {
                foreach (AnimationState state in animation) {
                     // Facial clips are pinned to their last frame each frame, so every face pose
                     // is held fully rather than replayed.
                     if (facialAnimationIDs.Contains(state.clip.GetInstanceID())) {
                         state.normalizedTime = 1;
                     }
                }
            
                ProcessFacialAnimation();
            }
        }
    }
#endregion
    
#region Control Methods
    
    /// <summary>
    /// This function computes the amount of time it takes to say the current text
    /// </summary>
    public float GetSpeakLength() {
        // Based on the remaining text, which shrinks by one letter per step as
        // ProcessFacialAnimation consumes it.
        return dialogToTime * dialog.Length;
    }

    /// <summary>
    /// This function speaks the text input. This method works with facial animation component.
    /// Strips any XHTML formatting text.
    /// </summary>
    public void Speak(string newDialog) {
        // The trailing space makes the last letter spoken end on BlankMouth, closing the mouth.
        // Only paragraph tags are removed; other markup is spoken letter by letter. A null
        // argument throws.
        dialog = newDialog.Replace("<p>", "").Replace("</p>", "") + " ";
    }
    
    /// <summary>
    /// Some scripts require reference to current playing state. WARNING Please notice that if the animation is not there you are going to get a crash
    /// </summary>
    public AnimationState GetState(string animationName) {
        // Missing names only log a warning and return null, so callers must check the result.
        if (animation[animationName] == null) {
            Debug.LogWarning("Animation " + animationName + " not found");
        }
        
        return animation[animationName];
    }

    public void Play() {
        animation.Play();
    }
    
    public void Play(string animationName) {
        Play(animationName, PlayMode.StopSameLayer, false);
    }

    public void Play(string animationName, bool loopAnimation) {
        Play(animationName, PlayMode.StopSameLayer, loopAnimation);
    }
    
    public void PlayOnly(string animationName) {
        Play(animationName, PlayMode.StopAll, false);
    }

    public void PlayOnly(string animationName, bool loopAnimation) {
        Play(animationName, PlayMode.StopAll, loopAnimation);
    }

    private void Play(string animationName, PlayMode animationMode, bool loopAnimation) {
        if (animation) {
            // Insert the animation stored at animationName into the Animation array
      		InsertAnimationFromTable(animationName);
			
			// Read after insertion, so a name registered through AddClip or AddFacialClip is found
			// even on first use.
			AnimationState animationState = animation[animationName];
			
			// Null check
            if (animationState == null) {
                Debug.LogError(string.Format("GameObject {0} does not contain an animation named {1}", gameObject.name, animationName), this);
                return;
            }
            
         			// We still want to do a Play so that the correct regular victim animations are played.
            animation.clip = GetClip (animationName);

            // Legacy? Why would you query for this when it would have been an internal variable of the Animation Class
            if (loopAnimation) {
                animationState.wrapMode = WrapMode.Loop;
            }

            // Reset animation
            animation.Rewind(animationName);
            // Play animation, start at begining
            animation.Play(animationName, animationMode);
            
            // Records which clip owns this layer so IsPlaying can tell it from others sharing the
            // same layer.
            playing[animationState.layer] = animationState.clip.GetInstanceID();
        } else {
            Debug.LogError(string.Format("GameObject {0} does not have an animation attached", gameObject.name), this);
        }
    }

    public void Blend(string animationName, float fadingTime) {
        Blend(animationName, fadingTime, false);
    }
    
    public void Blend(string animationName, float fadingTime,  bool loopAnimation) {
        if (animation) {
            // Insert the animationState into the main array
      		InsertAnimationFromTable(animationName);

			AnimationState animationState = animation[animationName];
			
			// Null check
            if (animationState == null) {
                Debug.LogError(string.Format("GameObject {0} does not contain an animation named {1}", 
                                             gameObject.name, 
                                             animationName), 
                               this);
                return;
            }
       		
            // Setting the default clip is what currentLength and the context menu entries read.
            animation.clip = GetClip(animationName);

            // Legacy? Why would you query for this when it would have been an internal variable of the Animation Class
            if (loopAnimation) {
                animationState.wrapMode = WrapMode.Loop;
            }

            // If this animation isn't already playing, reset it (otherwise you can get ugly pops)
            // Infact this would be a pretty key point in pops. Say you intended to play a "run" loop animation each frame and have it blend to itself. The loop would go back to frame 0 and pop. Always.
            if (!animationState.enabled) {
            	animation.Rewind(animationName);
            }
            
            animation.CrossFade(animationName, fadingTime);
            
            playing[animationState.layer] = animationState.clip.GetInstanceID();        
        } else {
            Debug.LogWarning(string.Format("GameObject {0} does not have an animation named {1} attached", 
                                           gameObject.name, 
                                           animationName), 
                             this);
        }
    }
    
    public void Stop() {
        if (animation) {
            animation.Stop();
        } else {
            Debug.LogWarning(string.Format("GameObject {0} does not have an animation component attached", gameObject.name), this);
        }
    }
    
    public void StopAll() {
        if (animation) {
            foreach (AnimationState state in animation) {
		        // Stops each state by clip name, so a state added under a different name may not
		        // match.
		        animation.Stop(state.clip.name);
	        }
        } else {
            Debug.LogWarning(string.Format("GameObject {0} does not have an animation component attached", gameObject.name), this);
        }
    }
    
    /// <summary>
    /// Check if the requested animation exists on this rig AND if it's current playing
    /// </summary>
    public bool IsPlaying(string animationName) {
        // True only if the state exists, is enabled and is the last clip started on its layer
        // through Play or Blend.
        AnimationState state = animation[animationName];
        
        return state != null  &&
               playing[state.layer] == state.clip.GetInstanceID() && 
               state.enabled;
    }
#endregion

#region Animation Insertion methods
    /// <summary>
    /// Insert an animation from table main animation script.
    /// </summary>
    /// <param name="animationName">
    /// A <see cref="System.String"/>
    /// </param>
    private void InsertAnimationFromTable(string animationName) {
        // Only insert animation once
		if (animation[animationName] == null ) {
			if (animations.ContainsKey(animationName)) {
			    // We have to many animations so we have to clean up / replace the array to keep our zombies from
			    // becoming minions.
			    if (animation.GetClipCount() >= 32) {
 				    CleanUpAnimationArray();
				}
			    
                // The table is keyed by clip name and the state is added under that same name, so
                // the lookup name and the clip name must match.
                AUXAnimationState clipState = animations[animationName] as AUXAnimationState;

				animation.AddClip(clipState.clip, clipState.clip.name);
				
				AnimationState state = animation[clipState.clip.name];
				state.layer = clipState.layer;
                state.weight = clipState.weight;
                state.speed = clipState.speed;
                state.normalizedTime = clipState.normalizedTime;
                state.blendMode = clipState.blendMode;
                state.wrapMode = clipState.wrapMode;
                
                // Ensures we can blend animations alone a larger rig
                if (clipState.mixingTransform != null) {
				    // Limits the clip to this bone and its children so it can layer over body
				    // animation.
				    state.AddMixingTransform(clipState.mixingTransform);
				}
			} else {
				Debug.LogError(string.Format("GameObject {0} does not contain a animation named {1}", gameObject.name, animationName), this);
			}
		}
    }
    
#endregion

#region Facial Animation
    private void ProcessFacialAnimation() {
        // If there is a good amount of time between letters
        if (dialog != "" && Time.time - lastLetterTime > timeBetweenLetters) {
            // One letter per interval; the letter chooses the mouth shape and is then dropped from
            // the dialog.
            SpeakSound(dialog[0]);
            
            dialog = dialog.Remove(0, 1);

            lastLetterTime = Time.time;
        }
        
        // Blink!
        if (Time.time > timeForNextBlink) {
            if (Random.value < likelihoodForDoubleBlink && mayDoubleBlink)
            { // If random factor is met and we're allowed to
          			// Super Fast Double Blink!
                timeForNextBlink = Time.time + (blinkTime * 5); // Blink again really soon
                mayDoubleBlink = false; // Disallow consecutive double blinks
            } else { // Only blink one
                timeForNextBlink = Time.time + Random.Range(minTimeBetweenBlink, maxTimeBetweenBlink); // Blink again soon
                mayDoubleBlink = true; // Allow double blink
            }
            
            // Eyes reopen 0.12 seconds after closing, while the close crossfade takes 0.08
            // seconds.
            timeForUnblink = Time.time + (blinkTime * 3);
            
            Blend("Blink", (blinkTime * 2));
            
            unBlink = true;
        } else if (unBlink && Time.time > timeForUnblink) {
            Blend("BlankEyes", blinkTime);
            
            unBlink = false;
        } 
		
		// Variation starts only once the emotion blend reaches exactly 1; PlayEmotion turns it off
		// again until then.
		if (currentEmotion.weight == 1) {
			applyVariation = true;
		}
		
		// Should we play any mood variations?
        if (applyVariation) {
            if (emotionState == EmotionState.NONE && Time.time - lastVariation > nextEmotionVariation) {
                emotionState = EmotionState.LOWER;
            }
            
            switch(emotionState) {
                case EmotionState.NONE:
                    // do nothing
                    break;
                case EmotionState.LOWER:
                    // Rate of 0.55 / 2 per second, so weight falls from 1 to 0.45 in two seconds.
                    currentEmotion.weight -= ((1 - minEmotionWeight) / timeToLower) * Time.deltaTime;
                    // Updated during both phases, so the idle interval counts from when the last
                    // phase ended.
                    lastVariation = Time.time;
                
                    if (currentEmotion.weight < minEmotionWeight) {
                        currentEmotion.weight = minEmotionWeight;
                    
                        emotionState = EmotionState.RAISE;
                    }
                    break;
                case EmotionState.RAISE:
                    currentEmotion.weight += ((1 - minEmotionWeight) / timeToRaise) * Time.deltaTime;
                    lastVariation = Time.time;
                
                    if (currentEmotion.weight > 1) {
                        currentEmotion.weight = 1;
                    
                        // Start next emotion
                        nextEmotionVariation = Random.Range(minEmotionVariationInterval, maxEmotionVariationInterval);
                        emotionState = EmotionState.NONE;
                    }
                    break;
                default:
                    Debug.LogError("Unknown emotion state: " + emotionState);
                    break;
            }
        }
    }
    
    /// <summary>
    /// This function receives a sound and triggers the blendshapes for speech
    /// </summary>
    private void SpeakSound(char sound){
        //only test the first character of the sound
        sound = char.ToLower(sound);
        
        switch(sound) {
            // A sound examples are hello, act, and bag
            case 'a':
            case 'а':
            case 'я':
                Blend("A", articulationTime);
                break;
            // E_I sounds like bet, and pin
            case 'e':
            case 'i':
            case 'е':
            case 'и':
            case 'й':
                Blend("E_I", articulationTime);
                break;
            // O sounds like hot, or pop
            case 'o':
            case 'о':
            case 'ю':
                Blend("O", articulationTime);
                break;
            // F sounds like fire or full
            case 'f':
            case 'в':
                Blend("F", articulationTime);
                break;
            // M_P sound, like thumb and grape
            case 'm':
            case 'b':
            case 'p':
            case 'м':
            case 'п':
                // Closed lip sounds use half the blend time for a quicker, sharper shape.
                Blend("M_P", articulationTime * 0.5f);
                break;
            // If a space is found (no speech) just set the facial expression
            case ' ': 
                Blend("BlankMouth", articulationTime);
                break;
        }
    }
    
    public void PlayEmotion(string emotion) {
        if (hasFacialAnimations) {
	        // Just in case
	        emotion = emotion.ToLower();
	        
		    // # C O N T R O L
			switch(emotion) {
				case "":
				case "neutral":
                    Blend("BlankEmotion", timeToChangeEmotion);
                    currentEmotion = animation["BlankEmotion"];
                    break;
                case "angry":
                case "mad":
                    Blend("Anger", timeToChangeEmotion);
                    
                    currentEmotion = animation["Anger"];
                    break;
                case "sad":
                    Blend("Sadness", timeToChangeEmotion);
                    
                    currentEmotion = animation["Sadness"];
                    break;
                case "joy":
                case "happy":
                    Blend("Joy", timeToChangeEmotion);
					
                    currentEmotion = animation["Joy"];
                    break;
                case "worry":
                case "fear":
                    Blend("Worry", timeToChangeEmotion);
                    
                    currentEmotion = animation["Worry"];
                    break;
                case "disgusted":
                    Blend("Disgust", timeToChangeEmotion);
                    
                    currentEmotion = animation["Disgust"];
                    break;
                case "surprised":
                    Blend("Surprise", timeToChangeEmotion);
                    
                    currentEmotion = animation["Surprise"];
                    break;
                // Unknown names keep the current emotion, but variation is still reset below.
                default:
                    Debug.LogError("Unknown emotion in dialog: '" + emotion + "'");
                    break;
		    }
            
            // Reset the variation system
            applyVariation = false;
        } else {
            Debug.LogError("Character does not have the nessesary facial animations");
        }
    }
#endregion
    
#region Utility Methods
    /// <summary>
    /// Reads the clip most recently set by Play or Blend; throws if none was set.
    /// </summary>
    public float currentLength {
        get { return animation.clip.length; }
    }
    
    /// <summary>
    /// Allowing external code to query for specific clips is a good way to easily implement stuff like Panic mode events
    /// </summary>
    /// <param name="clipName">
    /// A <see cref="System.String"/>
    /// </param>
    public bool HasAnimation(string clipName) {
        // Checks the registration table, not the Animation component, so true does not mean the
        // clip is loaded yet.
        AUXAnimationState state = animations[clipName] as AUXAnimationState;
        
        if (state != null) {
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// In the current Unity Script API the "GetClip" function actually returns a clone, which is terrible, so we have this to work around it.
    /// </summary>
    /// <param name="clipName">
    /// A <see cref="System.String"/>
    /// </param>
	public AnimationClip GetClip(string clipName)
	{
	    AUXAnimationState state = animations[clipName] as AUXAnimationState;
	    
	    if (state != null) {
	        return state.clip;
	    }
	    
	    Debug.LogError(string.Format("GameObject {0} does not contain a clip name {1}", gameObject.name, clipName), gameObject);
	    return null;
	}
	
	/// <summary>
	/// The instance ID marks the clip as facial so Update pins it to its last frame.
	/// </summary>
	public void AddFacialClip(AUXAnimationState state) {
	    facialAnimationIDs.Add(state.clip.GetInstanceID());
	    // Hashtable.Add throws if a clip with the same name is already registered.
	    animations.Add(state.clip.name, state);
	}
	
	public void AddClip(AUXAnimationState state) {
	    animations.Add(state.clip.name, state);
	}
	
	/// <summary>
	/// The animation component only supports 64 animations at one time. This messy method will clean up any animations no longer
	/// playing to make way for incomming animations.
	/// </summary>
	private void CleanUpAnimationArray() {
	    ArrayList removeList = new ArrayList();
	    
	    bool first = true;
	    foreach (AnimationState state in animation) {
	        // The first enumerated state is always kept, even when stopped.
	        if (!state.enabled && !first) {
	            removeList.Add(state);
	        }
	        
	        first = false;
	    }
	    
	    // Remove items
	    foreach (AnimationState state in removeList) {
	        animation.RemoveClip(state.clip);
	    }
	}
	
#endregion
    
#region Context Menu
    [ContextMenu("PlayDefaultAnimation")]
	private void PlayDefaultAnimation() {
        Play(animation.clip.name, true);
    }
    
    [ContextMenu("BlendDefaultAnimation")]
	private void BlendDefaultAnimation() {
        Blend(animation.clip.name, 5, true);
    }
    
    [ContextMenu("DebugRunningAnimations")]
    private void DebugRunningAnimation() {
        
        string debug = "Animations playing \n";
        
        foreach (AnimationState state in animation) {
            if(state.enabled) {
                debug += string.Format("{0}:\t\t [{5}] wrapMode is {1}, layer is {2}, blendMode is {3}, weight is {4}, normalizedTime is {6}, , speed is {7}\n", 
                                       state.name,
                                       state.wrapMode,
                                       state.layer,
                                       state.blendMode,
                                       state.weight,
                                       (!state.enabled)?"Stopped":"Running",
                                       state.normalizedTime,
                                       state.speed);
            }
        }
        
        Debug.Log(debug);
    }
    
    [ContextMenu("FullAnimationDebug")]
    private void FullAnimationDebug() {
        string debug = "Animations in animation array \n";
        
        foreach (AnimationState state in animation) {
            debug += string.Format("{0}:\t\t [{5}] wrapMode is {1}, layer is {2}, blendMode is {3}, weight is {4}, normalizedTime is {6}, , speed is {7}\n", 
                                   state.name,
                                   state.wrapMode,
                                   state.layer,
                                   state.blendMode,
                                   state.weight,
                                   (!state.enabled)?"Stopped":"Running",
                                   state.normalizedTime,
                                   state.speed);
        }
        
        Debug.Log(debug);
        
        debug = "Animations in animation table \n";
        
        foreach (DictionaryEntry entry in animations) {
            AUXAnimationState state = entry.Value as AUXAnimationState;
            
            debug += entry.Key as string;
            debug += ":\t\t wrapMode is " + state.wrapMode;
            debug += ", layer is " + state.layer;
            debug += ", blendMode is " + state.blendMode;
            debug += ", weight is " + state.weight;
            debug += ", clip is " + state.clip.name + "\n";
        }
        
        Debug.Log(debug);
    }
#endregion
}
