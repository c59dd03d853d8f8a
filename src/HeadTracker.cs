using UnityEngine;

/// <summary>
/// Moves this camera with head-tracking data from HeadTrackingReceiver. On each frame with an
/// active tracking event, the camera's local position follows the event's x and y scaled by
/// scalingStd, the lookat object shifts the opposite way by a tenth, and the camera turns to face
/// it. Start disables the component when no receiver is available.
/// </summary>
public class HeadTracker : MonoBehaviour
{
    public Vector2 scalingStd = new Vector2( 1f, 1f );
    public Vector2 scalingGarden = new Vector2( 1f, 1f );
    public GameObject lookat;
    public bool emulateInEditor = true;

    private Vector2 trackingEmulation;
    private Transform lookatTrans;
    private static HeadTracker instance;

    private void Start()
    {
        instance = this;
        if ( !HeadTrackingReceiver.isAvailable )
            enabled = false;

        lookatTrans = lookat.transform;
    }

    private void Update()
	{
        // get tracking data
		if ( HeadTrackingReceiver.isAvailable && HeadTrackingReceiver.lastEvent != null && HeadTrackingReceiver.lastEvent.isTracking )
        {
            SetPosition( HeadTrackingReceiver.lastEvent.x, HeadTrackingReceiver.lastEvent.y );
        }    
    }

    private void SetPosition( float _x, float _y )
    {
        // An x of 2 puts the lookat object at local x -0.2 and the camera at 2 times scalingStd.x.
        lookatTrans.localPosition = new Vector3( -0.1f * _x, -0.1f * _y, lookatTrans.localPosition.z );
        transform.localPosition = new Vector3( _x * scalingStd.x, _y * scalingStd.y, 0f );
        transform.LookAt( lookatTrans );
    }

    public static Vector3 GetLookatPosition()
    {
        return instance.lookatTrans.position;
    }
}
