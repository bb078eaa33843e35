using UnityEngine;


/// <summary>
/// Keeps a separate face rig glued to the animated skeleton each frame, so the face follows
/// whatever pose the body animation produced.
/// </summary>
[AddComponentMenu("Character/Head To Body")]
public class HeadToBody : MonoBehaviour{
	/*
	 * In-order:
	 * 			faceHead = 				head, attached to neck in front and body in back
				faceNeck = 				neck, spine
				mouthGroup =			attached to head
				faceGroup = 			attached to head
				leftEyeGroup		attached to head
				rightEyeGroup		attached to head
	 */
	//set to head object
	private Transform faceHead;
	private Transform bodyHead;
	
	//neck assembly
	private Transform faceNeck;
	private Transform bodyNeck;
	
	private Transform mouthGroup;
	private Transform faceGroup;
	private Transform leftEyeGroup;
	private Transform rightEyeGroup;
	private Vector3 mouthGroupPos, faceGroupPos, leftEyeGroupPos, rightEyeGroupPos;
	private Quaternion mouthGroupRot, faceGroupRot, leftEyeGroupRot, rightEyeGroupRot;
	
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
		faceNeck = transform.Find("Face_Neck");
		faceHead = transform.Find("Face_Neck/Face_Head");
		
		//assing all neck objects to their transforms
		bodyNeck = transform.Find("Root/Root_ncl1_1/Spine_1/Spine_2/Spine_3/Neck");
		bodyHead = transform.Find("Root/Root_ncl1_1/Spine_1/Spine_2/Spine_3/Neck/Head");
		
		//debug warnings in-case the objects don't exist
		if(!faceNeck)Debug.LogError(transform.parent.gameObject.name + ": Could not find the head's neck");
		if(!faceHead)Debug.LogError(transform.parent.gameObject.name + ": Could not find the body's neck");
		
		if(!bodyNeck)Debug.LogError(transform.parent.gameObject.name + ": Could not find the head's head");
		if(!bodyHead)Debug.LogError(transform.parent.gameObject.name + ": Could not find the body's head");
		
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
		mouthGroupPos=mouthGroup.localPosition;
		faceGroupPos=faceGroup.localPosition;
		leftEyeGroupPos=leftEyeGroup.localPosition;
		rightEyeGroupPos=rightEyeGroup.localPosition;
		mouthGroupRot=mouthGroup.localRotation;
		faceGroupRot=faceGroup.localRotation;
		leftEyeGroupRot=leftEyeGroup.localRotation;
		rightEyeGroupRot=rightEyeGroup.localRotation;
		
		//find hipoly and low poly head of each variant
		highpolyHead = Utilities.GetObjectByTag(transform.parent.gameObject, "HIGH_HEAD");
		lowpolyHead = Utilities.GetObjectByTag(transform.parent.gameObject, "LOW_HEAD");
		
		//store the offset between wires and helmet, so we can move them about the head
		if(highpolyHead!=null && highpolyHead != faceHead){
			highTransformOffset = faceHead.InverseTransformPoint(highpolyHead.transform.position);
			// Rotation offset in the head's frame: inverse head rotation times variant rotation,
			// later reapplied as faceHead.rotation * offset.
			highRotationOffset = Quaternion.Inverse(faceHead.transform.rotation)*highpolyHead.transform.rotation;
		}
		if(lowpolyHead!=null && lowpolyHead != faceHead){
			lowTransformOffset = faceHead.InverseTransformPoint(lowpolyHead.transform.position);
			lowRotationOffset = Quaternion.Inverse(faceHead.transform.rotation)*lowpolyHead.transform.rotation;
		}
	}
	
	/// <summary>
	/// Runs after animation has posed the skeleton; in Update the bones would still hold last
	/// frame's pose.
	/// </summary>
	void LateUpdate()
	 {
		//it's a child of the neck, which is a child of the spine, and attached in-front,
		faceNeck.position = bodyNeck.position;
		faceNeck.rotation = bodyNeck.rotation;
		
		//and the head is attached to the back
		faceHead.position = bodyHead.position;
		faceHead.rotation = bodyHead.rotation;
		
		//reset the mouth, eye and face groups
		mouthGroup.localPosition=mouthGroupPos;
		faceGroup.localPosition=faceGroupPos;
		leftEyeGroup.localPosition=leftEyeGroupPos;
		rightEyeGroup.localPosition=rightEyeGroupPos;
		mouthGroup.localRotation=mouthGroupRot;
		faceGroup.localRotation=faceGroupRot;
		leftEyeGroup.localRotation=leftEyeGroupRot;
		rightEyeGroup.localRotation=rightEyeGroupRot;
		
		//move all helmeted models and their associated wires to the head
		if(highpolyHead!=null && highpolyHead != faceHead){
			highpolyHead.transform.position = faceHead.TransformPoint(highTransformOffset);
			highpolyHead.transform.rotation = faceHead.rotation*highRotationOffset;
		}
		if(lowpolyHead!=null && lowpolyHead != faceHead){
			lowpolyHead.transform.position = faceHead.TransformPoint(lowTransformOffset);
			lowpolyHead.transform.rotation = faceHead.rotation*lowRotationOffset;
		}
	}
}
