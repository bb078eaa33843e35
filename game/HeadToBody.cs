using UnityEngine;


/// <summary>
/// Keeps a separate face rig glued to the animated skeleton each frame, so the face follows
/// whatever pose the body animation produced.
/// </summary>
[AddComponentMenu("Character/Head To Body")]
public class HeadToBody : MonoBehaviour{
	/*
	 * In-order:
	 * 			headI = 				head, attached to neck in front and body in back
				neckI = 				neck, spine
				mouthGroup =			attached to head
				faceGroup = 			attached to head
				leftEyeGroup		attached to head
				rightEyeGroup		attached to head
	 */
	//set to head object
	private Transform headI;
	private Transform headII;
	
	//neck assembly
	private Transform neckI;
	private Transform neckII;
	
	private Transform mouthGroup;
	private Transform faceGroup;
	private Transform leftEyeGroup;
	private Transform rightEyeGroup;
	private Vector3 pos1, pos2, pos3, pos4;
	private Quaternion rot1, rot2, rot3, rot4;
	
	private GameObject highpolyHead;
	private GameObject lowpolyHead;
	private Vector3 highTransformOffset;
	private Vector3 lowTransformOffset;
	private Quaternion highRotationOffset;
	private Quaternion lowRotationOffset;
	
	/// <summary>
	/// Lookups are by fixed child paths, so renaming any bone or face node in the model leaves the
	/// field null; the errors below only log, and the following lines then throw.
	/// </summary>
	void Awake(){
		//assing all head objects to their transforms
		neckI = transform.Find("Face_Neck");
		headI = transform.Find("Face_Neck/Face_Head");
		
		//assing all neck objects to their transforms
		neckII = transform.Find("Root/Root_ncl1_1/Spine_1/Spine_2/Spine_3/Neck");
		headII = transform.Find("Root/Root_ncl1_1/Spine_1/Spine_2/Spine_3/Neck/Head");
		
		//debug warnings in-case the objects don't exist
		if(!neckI)Debug.LogError(transform.parent.gameObject.name + ": Could not find the head's neck");
		if(!headI)Debug.LogError(transform.parent.gameObject.name + ": Could not find the body's neck");
		
		if(!neckII)Debug.LogError(transform.parent.gameObject.name + ": Could not find the head's head");
		if(!headII)Debug.LogError(transform.parent.gameObject.name + ": Could not find the body's head");
		
		//get mouthGroup and faceGroup by path string
		mouthGroup = transform.Find("Face_Neck/Face_Head/Face_MouthGroup");
		faceGroup = transform.Find("Face_Neck/Face_Head/Face_FaceGroup");
		leftEyeGroup = transform.Find("Face_Neck/Face_Head/Face_L_EyeGroup");
		rightEyeGroup = transform.Find("Face_Neck/Face_Head/Face_R_EyeGroup");
		
		//debugger
		if(!mouthGroup)Debug.LogError(transform.parent.gameObject.name + ": Could not find the head's mouthGroup");
		if(!faceGroup)Debug.LogError(transform.parent.gameObject.name + ": Could not find the head's faceGroup");
		if(!leftEyeGroup)Debug.LogError(transform.parent.gameObject.name + ": Could not find the head's left eyeGroup");
		if(!rightEyeGroup)Debug.LogError(transform.parent.gameObject.name + ": Could not find the head's right eyeGroup");
		
		//store each of their original positions, rotations
		pos1=mouthGroup.localPosition;
		pos2=faceGroup.localPosition;
		pos3=leftEyeGroup.localPosition;
		pos4=rightEyeGroup.localPosition;
		rot1=mouthGroup.localRotation;
		rot2=faceGroup.localRotation;
		rot3=leftEyeGroup.localRotation;
		rot4=rightEyeGroup.localRotation;
		
		//find hipoly and low poly head of each variant
		highpolyHead = Utilities.GetObjectByTag(transform.parent.gameObject, "HIGH_HEAD");
		lowpolyHead = Utilities.GetObjectByTag(transform.parent.gameObject, "LOW_HEAD");
		
		//store the offset between wires and helmet, so we can move them about the head
		if(highpolyHead!=null && highpolyHead != headI){
			highTransformOffset = headI.InverseTransformPoint(highpolyHead.transform.position);
			// Rotation offset in the head's frame: inverse head rotation times variant rotation,
			// later reapplied as headI.rotation * offset.
			highRotationOffset = Quaternion.Inverse(headI.transform.rotation)*highpolyHead.transform.rotation;
		}
		if(lowpolyHead!=null && lowpolyHead != headI){
			lowTransformOffset = headI.InverseTransformPoint(lowpolyHead.transform.position);
			lowRotationOffset = Quaternion.Inverse(headI.transform.rotation)*lowpolyHead.transform.rotation;
		}
	}
	
	/// <summary>
	/// Runs after animation has posed the skeleton; in Update the bones would still hold last
	/// frame's pose.
	/// </summary>
	void LateUpdate()
	 {
		//it's a child of the neck, which is a child of the spine, and attached in-front,
		neckI.position = neckII.position;
		neckI.rotation = neckII.rotation;
		
		//and the head is attached to the back
		headI.position = headII.position;
		headI.rotation = headII.rotation;
		
		//reset the mouth, eye and face groups
		mouthGroup.localPosition=pos1;
		faceGroup.localPosition=pos2;
		leftEyeGroup.localPosition=pos3;
		rightEyeGroup.localPosition=pos4;
		mouthGroup.localRotation=rot1;
		faceGroup.localRotation=rot2;
		leftEyeGroup.localRotation=rot3;
		rightEyeGroup.localRotation=rot4;
		
		//move all helmeted models and their associated wires to the head
		if(highpolyHead!=null && highpolyHead != headI){
			highpolyHead.transform.position = headI.TransformPoint(highTransformOffset);
			highpolyHead.transform.rotation = headI.rotation*highRotationOffset;
		}
		if(lowpolyHead!=null && lowpolyHead != headI){
			lowpolyHead.transform.position = headI.TransformPoint(lowTransformOffset);
			lowpolyHead.transform.rotation = headI.rotation*lowRotationOffset;
		}
	}
}
