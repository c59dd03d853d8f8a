// #################################################################################
//
//  Description: put this script on parent of "projector" and drag the original in Prefabs
// 
// #################################################################################

using UnityEngine;

// ========================================================================
// script
// ========================================================================

public class ShadowMover : MonoBehaviour
{
	// ========================================================================
	// variables
	public	Transform		transformDog;
	/// <summary>
	/// Update copies position from this and rotation from transformDog, but checks only
	/// transformDog, so both must be set together.
	/// </summary>
	public	Transform		transformDogBack;
	// ========================================================================

	// ========================================================================
	// functions

	//AWAKE, UPDATE, START//
void Start () 
{
	// Looks up the scene object named "projector"; when it or its Projector is absent, nothing
	// changes.
	GameObject goProjector = GameObject.Find("projector");
	
	if( goProjector != null)
	{
		Projector projector = (Projector)goProjector.GetComponent (typeof (Projector));
		
		if( projector != null )
		{
			// XOR toggles layer 10: a mask of 0 becomes 1024, while a mask that already ignored
			// layer 10 stops ignoring it.
			projector.ignoreLayers = projector.ignoreLayers ^ (1 << 10);
		}
	}
}
	
void Update () 
{
	if (transformDog != null)
	{
		// Re-applied every frame so this object follows the two transforms.
		transform.position = transformDogBack.position;
		transform.rotation = transformDog.rotation;
	}
}
	
	//METHODS//
	// ========================================================================
}
// #################################################################################
// eof
// #################################################################################
