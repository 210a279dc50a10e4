/*
 * Drives an Animator's hand IK and look-at target on every IK pass. Awake reads the owning
 * PlayerScript two parents up and finds scene objects by name. For a locally controlled Rift
 * player, Start reparents the hand targets under CamMover. Unless debugRiftHandPos is set, Start
 * also removes the debug controller models. OnAnimatorIK then picks the look target by ownership
 * and platform, and places both hands on Touch controller poses or on the follow objects.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class IKControl : MonoBehaviour {
	protected Animator animator;
	public bool ikActive;
	public Transform leftHandMoveObj;		//position of the left hand in space to follow.
	public Transform leftHandMoveObjOculusRift;
	public Transform rightHandMoveObj;
	public Transform rightHandMoveObjOculusRift;
	public Transform leftHandRotObj;		// also an object to follow, but controlling the rotation.
	public Transform leftHandRotObjOculusRift;
	public Transform rightHandRotObj;
	public Transform rightHandRotObjOculusRift;
	public Transform lookObj;
	public Vector3 betweenHands;
	public Transform lookUpDetector;
	private Transform cursor;

	[SerializeField] private Transform myViewSpot;

	private bool controlledLocally;
	private BuildSettings buildSettings;
	private GameObject oculusTouchLeft;
	private GameObject oculusTouchRight;
	private Transform camMover;

	/// <summary>
	/// The grandparent must carry a PlayerScript, and objects named BUILD_SETTINGS and CamMover
	/// must exist, or the chained calls here throw.
	/// </summary>
	void Awake () {
		//just the way structured.
		lookUpDetector = transform.parent.parent.GetComponent<PlayerScript>().lookUpDetector.transform;

		controlledLocally = transform.parent.parent.GetComponent<PlayerScript>().isControllable;

		buildSettings = GameObject.Find("BUILD_SETTINGS").GetComponent<BuildSettings>();
		oculusTouchLeft = GameObject.Find("OculusTouchLeft");
		oculusTouchRight = GameObject.Find("OculusTouchRight");
		camMover = GameObject.Find("CamMover").transform;
	}

	void Start () {
		animator = GetComponent<Animator> ();
		cursor = GameObject.Find("Cursor").transform;
		// With debugRiftHandPos off, the debug controller models are destroyed; OnAnimatorIK
		// writes to oculusTouchLeft and oculusTouchRight only when that flag is on.
		if(!buildSettings.debugRiftHandPos){
			Destroy (oculusTouchLeft);
			Destroy (oculusTouchRight);
			Destroy (GameObject.Find("hands_both"));
		}
		// Parenting the four target objects under CamMover lets OnAnimatorIK write the controller
		// poses as local values relative to that rig.
		if(RiftManager.isOculusRift){
			if(controlledLocally ){
				leftHandMoveObj.parent = camMover;
				leftHandRotObj.parent = camMover;
				rightHandMoveObj.parent = camMover;
				rightHandRotObj.parent = camMover;
			}
		}
	}

	void OnAnimatorIK () {
		if(animator){
			if(ikActive){
				animator.SetLookAtWeight(1);
				//according to the PhotonLookAt Script
				betweenHands = Vector3.Lerp(leftHandMoveObj.position, rightHandMoveObj.position, 0.5f); 

				// Remote copies look at myViewSpot. The local player looks at the cursor on Rift
				// or Android, and otherwise by player state. Any state other than normal or
				// lookingUp sets no look-at position this pass.
				if(!controlledLocally){
					animator.SetLookAtPosition(myViewSpot.position);
				}else{
					//controlled by you, the main player.

					if(RiftManager.isOculusRift){
						animator.SetLookAtPosition(cursor.position);
					}else {
						if(Application.platform == RuntimePlatform.Android){
							animator.SetLookAtPosition(cursor.position);
						}else{
							switch (PlayerScript.playerState){
								case ETypes.PlayerState.normal:
									// betweenHands is the midpoint of the two move targets, e.g.
									// hands at x=0 and x=2 give x=1.
									animator.SetLookAtPosition(betweenHands);
									break;
								case ETypes.PlayerState.lookingUp:
									animator.SetLookAtPosition(lookUpDetector.position);
									break;
							}
						}
					}
				}


				// Full weights let the hand IK goals override the animated hand pose completely.
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,  1);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1 );  
				if(RiftManager.isOculusRift){
					// For the local Rift player, the LTouch pose is written into the targets'
					// local space, and it is copied to the debug model when debugRiftHandPos is
					// set.
					if(controlledLocally){
						Vector3 leftHandPos = OVRInput.GetLocalControllerPosition(OVRInput.Controller.LTouch);
						Quaternion leftHandRotation = OVRInput.GetLocalControllerRotation(OVRInput.Controller.LTouch);
						leftHandMoveObj.localPosition = leftHandPos;
						leftHandRotObj.localRotation = leftHandRotation;
						if(buildSettings.debugRiftHandPos){
							oculusTouchLeft.transform.localPosition = leftHandPos;
							oculusTouchLeft.transform.localRotation = leftHandRotation;
						}
					}
				}
				// On Rift the goal is read from the OculusRift target objects, not from the
				// leftHandMoveObj that was just moved.
				if(RiftManager.isOculusRift){
					animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandMoveObjOculusRift.position); //sets to another object.
				}else{	
					animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandMoveObj.position);
				}
				if(RiftManager.isOculusRift){
					animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandRotObjOculusRift.rotation ); //also only moves.
				}else{	
					animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandRotObj.rotation ); //also only moves.
				}

				// The right hand repeats the left-hand steps with RTouch and the right-hand
				// targets.
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand,  1);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1 );
				if(RiftManager.isOculusRift){
					if(controlledLocally){
						Vector3 rightHandPos = OVRInput.GetLocalControllerPosition(OVRInput.Controller.RTouch);
						Quaternion rightHandRotation = OVRInput.GetLocalControllerRotation(OVRInput.Controller.RTouch);
						rightHandMoveObj.localPosition = rightHandPos;
						rightHandRotObj.localRotation = rightHandRotation;
						if(buildSettings.debugRiftHandPos){
							oculusTouchRight.transform.localPosition = rightHandPos;
							oculusTouchRight.transform.localRotation = rightHandRotation;
						}
					}
				}
				if(RiftManager.isOculusRift){
					animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandMoveObjOculusRift.position); //sets to another object.
				}else{	
					animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandMoveObj.position);
				}
				if(RiftManager.isOculusRift){
					animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandRotObjOculusRift.rotation ); //also only moves.
				}else{	
					animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandRotObj.rotation ); //also only moves.
				}
			}else{        
				// With ikActive false, every IK and look-at weight drops to zero, so animation
				// alone poses the body, and the message prints on every IK pass.
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand,  0);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0 );
				
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0 );
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand,  0 );
				animator.SetLookAtWeight(0);
				print ("IK not active");
			}       
		}
	}
}
