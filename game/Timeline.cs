using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Timeline : MonoBehaviour{

	public abstract void HookUp();
	public abstract void ChangeState(string state);
	public string Name{ 
		get{ 
			return this.gameObject.name;
		} 
	}
	
	[NonSerialized]
	public string currentState = "";//Property to easily save which state is active. (could be achived with a hashtabel as well)
	/// <summary>
	/// Index i of this array selects _actionListi in GetActions, so a state's slot position must
	/// never move while its actions live.
	/// </summary>
	public string[] _states = new string[30];

	/// <summary>
	/// Fixed capacity of every action list; the last slot being non-null means the list is full.
	/// </summary>
	static int actionArraySize = 100;
	
	//The following used to be MonoBehaviourExt[] or some other list format. However, in order for the inspector to be able to save changeds to the arrays somehow, the arays need to be of a type that can be serialized (i.e. made persistent). List<> is very usefull, but can't be serialized by unity so I had to code a concrete solution using plain arrays. The concrete solution is obviously ugly, but a nice interface can be layed over it. Do Not Touch!!
	/////////////////////////////////////////////////////////////////////////////////
	public MonoBehaviourExt [] _actionList0 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList1 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList2 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList3 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList4 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList5 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList6 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList7 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList8 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList9 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList10 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList11 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList12 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList13 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList14 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList15 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList16 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList17 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList18 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList19 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList20 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList21 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList22 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList23 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList24 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList25 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList26 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList27 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList28 = new MonoBehaviourExt[actionArraySize];
	public MonoBehaviourExt [] _actionList29 = new MonoBehaviourExt[actionArraySize];
	static Timeline[] timelines = null;
	object originalTransform;//Typed object even tough it really is a Matrix4x4 since references of that type cause scripts to not compile in a standalone in the cmd. Yes! Unity 3.2f1
	
	public string stateName;//Name of state to be added or removed when right-clicking. Also used to add the first event.
	public bool drawInstantaneousComponents;//Gismo draws instantaneous components? (like camera shoots)
	/////////////////////////////////////////////////////////////////////////////////

	public virtual void Start(){
		// Captures the pose at start so gizmos and TransformPoint keep using it after the object
		// moves.
		originalTransform = transform.localToWorldMatrix;
		HookUp();
	}
	
	public void Signal(System.Object sender, string signalName){
		// Unknown signals are ignored; currentState only changes to a state this timeline holds.
		if(HasState(signalName)){
			currentState = signalName;
			ChangeState(signalName);
		}
	}

	public Vector3 TransformPoint(Vector3 point){
		if(originalTransform != null){
			return ((Matrix4x4)originalTransform).MultiplyPoint(point);
		}else{
			return transform.TransformPoint(point);
		}
	}

	/// <summary>
	/// Slot 0 of every state always holds the TimelineSetup added by AddState, so these casts
	/// depend on that slot never being shifted or deleted.
	/// </summary>
	public void SetStartPosition(Vector3 position, string stateName){
		((TimelineSetup)GetActions(stateName)[0]).startPosition = position;
	}
	public void SetStartDirection(Vector3 direction, string stateName){
		((TimelineSetup)GetActions(stateName)[0]).lookDirection = direction;
	}
	public void SetStartPosition(Vector3 position, bool apply, string stateName){
		((TimelineSetup)GetActions(stateName)[0]).startPosition = position;
		((TimelineSetup)GetActions(stateName)[0]).applyPosition = apply;
	}
	public void SetStartDirection(Vector3 direction, bool apply, string stateName){
		((TimelineSetup)GetActions(stateName)[0]).lookDirection = direction;
		((TimelineSetup)GetActions(stateName)[0]).applyRotation = apply;
	}

	public Vector3 GetStartPosition(){
		// With no current state the origin is returned; GetStartDirection returns forward.
		if(currentState != ""){//This really is an unneccessary; what good is a timeline without a current state....? Might be good when no state is active though.
			return ((TimelineSetup)GetActions(currentState)[0]).startPosition;
		}else{
			return Vector3.zero;
		}
	}
	public Vector3 GetStartDirection(){
		if(currentState == ""){
			return Vector3.forward;
		}
		return ((TimelineSetup)GetActions(currentState)[0]).lookDirection;
	}
	
	public void AddActionToState(MonoBehaviourExt action, string state, MonoBehaviourExt currentAction){
		if(!HasState(state)){//This really shouldn't happen, i mean.... The states comes from existing actions.
			stateName = state;
			AddState();			
		}
		MonoBehaviourExt [] actions = GetActions(state);
		// Insertion only proceeds when the final slot is free, so the shift below never drops a
		// non-null action.
		if(actions[actionArraySize-1] == null){
			int i = 0;
			// A null currentAction matches the first empty slot, which is where the action then
			// goes.
			while(actions[i] != currentAction){
				i++;
				if(i >= actionArraySize){
					Debug.LogError("This state [" + state + "] doesn't contain the action [" + ((currentAction != null)?currentAction.GetLabel(false):"null") + "]. Insertion failed in Timeline: " + Name + ". This should not be possible, TELL ME!");
					return;
				} 
			}
			if(currentAction != null){
				// Shift everything after position i one slot right, from the end backwards, to
				// open slot i+1 behind currentAction.
				for(int j = actions.Length-2; j > i; j--){
					actions[j+1] = actions[j];
				}
				actions[i+1] = action; 
			}else{//Actually the first ever action is added via a gamobject component editor (Tlsettup.cs CreateTimelineToolbar)
				actions[i] = action; 
			}
			MonoBehaviourExt.SetAllDirty();
		}else{
			Debug.Log("State " + state + " in " + Name + " already has " + actionArraySize + " (max) actions");//WELL TOO BAD!!!! I mean... that would really be an unreasonable amount of events per state...
		}
	}


	public bool HasState(string state){//Does the timeline have a state named something?
		foreach(string s in _states){
			// An empty name is never reported as an existing state, because empty slots in _states
			// hold "".
			if(s == state && state != ""){//(that an empty state is always true is exploited in the code)
				return true;
			}
		}
		return false;
	}
	
	public void ShiftLeft(string state, MonoBehaviourExt action){
		if(HasState(state)){
			MonoBehaviourExt [] actions = GetActions(state);
			int index = System.Array.IndexOf(actions, action);
			// Index 0 is the TimelineSetup and index 1 would swap with it, so neither moves left.
			if(index != 0 && index != 1){//The first one stored i Always TimleineSetup and cannot be shifted. 
				MonoBehaviourExt temp = actions[index-1];
				actions[index-1] = action;
				actions[index] = temp;
			}
			MonoBehaviourExt.SetAllDirty();
		}else{
			Debug.LogError(Name + " doesn't have state " + state);
		}
	}
	public void ShiftRight(string state, MonoBehaviourExt action){
		if(HasState(state)){
			MonoBehaviourExt [] actions = GetActions(state);
			int index = System.Array.IndexOf(actions, action);
			// Only swaps with a real neighbour, so an action never moves into the empty tail.
			if(index != actionArraySize-1 && actions[index+1] != null){
				MonoBehaviourExt temp = actions[index+1];
				actions[index+1] = action;
				actions[index] = temp;
			}
			MonoBehaviourExt.SetAllDirty();
		}else{
			Debug.LogError(Name + " doesn't have state " + state);
		}
	}
	
	public MonoBehaviourExt DeleteAction(string state, MonoBehaviourExt action){
		if(HasState(state)){
			MonoBehaviourExt [] actions = GetActions(state);
			int index = System.Array.IndexOf(actions, action);
			// Clearing then trimming keeps the actions packed from index 0 with no gaps.
			actions[index] = null;
			TrimState(state);
			GameObject.DestroyImmediate(action);//remove the component that otherwise would be unreachable.
			MonoBehaviourExt.SetAllDirty();
			// Returns the action that slid into the deleted slot, or the one before it when the
			// deleted action was last.
			return actions[index-((actions[index] != null)?0:1)];
		}else{
			Debug.LogError(Name + " doesn't have state " + state);
			return null;
		}
	}

	protected void SetupState(string state){
		((TimelineSetup)GetActions(state)[0]).Apply(transform);
	}

	//The trim in this function refers to cut away all nulls from, for instance "0000x000x0" to "11111000000" which occurs when an action has been removed.
	//It also maintains their relative placement in the array.
	void TrimState(string state){
		// Count of nulls seen so far; each kept action moves left by this amount, e.g. [a,null,b]
		// becomes [a,b,null].
		int nulls = 0;
		MonoBehaviourExt [] actions = GetActions(state);
		for(int i = 0; i < actions.Length; i++){
			if(actions[i] != null){
				actions[i-nulls] = actions[i];
				// With no nulls yet the element moves onto itself, so clearing it would erase it.
				if(nulls != 0){
					actions[i] = null;
				}
			}else{
				nulls++;
			}
		}
	}

	[ContextMenu("AddState")]
	public void AddState(){//Convenience method - discards a string parameter.
		AddState(stateName);
	}
	public void AddState(string stateName){
		if(stateName != ""){
			if(!HasState(stateName)){
				for(int i = 0; i < _states.Length; i++){
					// The first free slot is taken, so the new state's action list is the array
					// with that index.
					if(String.IsNullOrEmpty(_states[i])){
						_states[i] = stateName;//Add name.
						TimelineSetup setup = gameObject.AddComponent("TimelineSetup") as TimelineSetup;
						setup.ownedByState = stateName;
						setup.startPosition = transform.position;
						GetActions(stateName)[0] = setup;//Add an initial TimeLineSetup(component) to the state. It stores position, rotation and stuff. Can't be shifted or deleted.
						return;
					}
				}
				Debug.Log(Name + " already has 30 states. Either delete one or tell me that you need more");
			}else{
				Debug.Log(Name + " already has state " + stateName);
			}
		}else{//An empty state is used to denote a state that is nonexistent, and is thus used at ex MonoBehaviourExt.ShouldDrawGizmo.
			Debug.Log("\"\" isn't an acceptable state name");
		}
	}
	public void RemoveState(string stateName){
		if(HasState(stateName)){
			MonoBehaviourExt [] actions = GetActions(stateName);
			for(int i = 0; i < actions.Length; i++){
				if(actions[i] != null){
					GameObject.DestroyImmediate(actions[i]);//Destroy the object (removing it from the Unity scene gizmoscene)
				}
				actions[i] = null;//Completly remove the action. (Otherwise the name would be removed but all actions are left hanging)
			}
			// Freeing the name slot makes its action list reusable by the next AddState.
			_states[Array.IndexOf(_states, stateName)] = "";//Set state to empty for emmidiat refresh.
		}else{
			Debug.Log(Name + " does not have state " + stateName);
		}
	}
	
	public static bool StateExists(String state){
		foreach(Timeline tl in FindObjectsOfType(typeof(Timeline))){
			if(tl.HasState(state)){
				return true;
			}
		}
		return false;
	}

	public MonoBehaviourExt [] GetActions(string stateName){//The action list of each state
		if(HasState(stateName)){
			// The state's position in _states picks which fixed action array backs it.
			switch(Array.IndexOf(_states, stateName)){
			case 0: return _actionList0;
			case 1: return _actionList1;
			case 2: return _actionList2;
			case 3: return _actionList3;
			case 4: return _actionList4;
			case 5: return _actionList5;
			case 6: return _actionList6;
			case 7: return _actionList7;
			case 8: return _actionList8;
			case 9: return _actionList9;
			case 10: return _actionList10;
			case 11: return _actionList11;
			case 12: return _actionList12;
			case 13: return _actionList13;
			case 14: return _actionList14;
			case 15: return _actionList15;
			case 16: return _actionList16;
			case 17: return _actionList17;
			case 18: return _actionList18;
			case 19: return _actionList19;
			case 20: return _actionList20;
			case 21: return _actionList21;
			case 22: return _actionList22;
			case 23: return _actionList23;
			case 24: return _actionList24;
			case 25: return _actionList25;
			case 26: return _actionList26;
			case 27: return _actionList27;
			case 28: return _actionList28;
			case 29: return _actionList29;
			default: Debug.LogError("This cannot happen. There must be a rip in the fabric of space/time. If you are still alive then call me imidiatly!");return new MonoBehaviourExt[0];
			}
		}else{
			Debug.LogError(gameObject.name  + " doesn't have state" + stateName);
			return new MonoBehaviourExt[0];
		}
	}
	
	public static Timeline[] GetTimelines(){
		bool reloadData = false;
		// Cache is refreshed when any cached timeline was destroyed, which Unity reports as ==
		// null.
		if(timelines == null){
			reloadData = true;
		}else{
			foreach(Timeline tl in timelines){
				if(tl == null){
					reloadData = true;
					break;
				}
			}			
		}
		if(reloadData){
			timelines = FindObjectsOfType(typeof(Timeline)) as Timeline [];
			Array.Sort(timelines, new TimelineComparer());//Sort them by name so they are Timelines appear in a constant order. (which they wouldn't usualy do)
		}
		return timelines;
	}
	
	class TimelineComparer : System.Collections.IComparer{
		int IComparer.Compare(System.Object x, System.Object y){
 			// typecast both arguments and delegate the return call to the predefined
         	// CaseInsensitiveComparer object with the Name property 
         	if(x is Timeline && y is Timeline){
				return ((new CaseInsensitiveComparer()).Compare((x as Timeline).Name, (y as Timeline).Name));
			}else{
				Debug.LogError("Object x and/or y isn't a timeline!");
				return 0;
			}
 		}
	}





	public virtual void OnDrawGizmos(){
		Gizmos.DrawIcon(transform.position, "Timeline.png");
		DrawActionGizmos();
	}
	
	public void DrawActionGizmos(){
		if(HasState(currentState)){
			Vector3 startPos = default(Vector3);
			int moveBy = 0;//Moving text down if inline...
			if(originalTransform != null){
				Matrix4x4 oMat = (Matrix4x4)originalTransform;
				startPos = new Vector3(oMat.m03, oMat.m13, oMat.m23);
			}
			foreach(MonoBehaviourExt a in GetActions(currentState)){
				// Actions are packed from the front, so the first null ends the list.
				if(a == null){break;}
				a.DrawGizmo(ref startPos, ref moveBy);
			}
		}
	}
}
