using UnityEngine;

/// <summary>
/// Picks objects by raycasting from the main camera through a screen point, keeping the last hit in
/// hitInfo. The mouse and touch handlers record the object under the press, and on release they
/// send OnUserClick to that object if the same object is still under the point.
/// </summary>
public class ClickRayCast : MonoBehaviour
{
    private static GameObject downObject;
    private static RaycastHit hitInfo;

    void Awake()
    {
    }

	public void Update() 
	{
		if ( Input.touchCount > 0 )
			HandleTouchInput();
		else
			HandleMouseInput();
	}

    private void HandleMouseInput()
    {
        if ( Input.GetMouseButtonDown( 0 ) )
        {
            downObject = GetObjectUnderPoint( (int)Input.mousePosition.x, (int)Input.mousePosition.y );
        }
        else if ( Input.GetMouseButtonUp( 0 ) )
        {
            GameObject upObj = GetObjectUnderPoint( (int)Input.mousePosition.x, (int)Input.mousePosition.y );
            // If both picks miss, null equals null and OnObjectActivated returns without doing
            // anything.
            if ( upObj == downObject)
            {
                OnObjectActivated( upObj );
            }
        }
    }

    private void HandleTouchInput()
    {
        if ( Input.touches.Length == 0 )
            return;

        // Only the first touch is followed.
        Touch touch = Input.touches[ 0 ];
        if ( touch.phase == TouchPhase.Began )
        {
            downObject = GetObjectUnderPoint( (int)touch.position.x, (int)touch.position.y );
        }
        else if ( touch.phase == TouchPhase.Ended )
        {
            GameObject upObj = GetObjectUnderPoint( (int)touch.position.x, (int)touch.position.y );
            if ( upObj == downObject )
            {
                OnObjectActivated( upObj );
            }
        }
    }

    private void OnObjectActivated( GameObject _obj )
    {
        if ( _obj == null )
            return;

        _obj.SendMessage( "OnUserClick", SendMessageOptions.DontRequireReceiver );
    }

    /// <summary>
    /// hitInfo is shared and overwritten by every call, so GetHitInfo reflects the latest pick
    /// only.
    /// </summary>
    public static GameObject GetObjectUnderPoint( int _x, int _y, int _layerMask )
    {
        Ray ray = Camera.main.ScreenPointToRay( new Vector3( _x, _y, 0 ) );
        // Objects farther than 100 units along the ray are not hit.
        float fRayDist = 100;
        bool isHit = Physics.Raycast( ray, out hitInfo, fRayDist, _layerMask );

        if ( isHit )
            return hitInfo.collider.gameObject;

        return null;
    }

    public static GameObject GetObjectUnderPoint( int _x, int _y )
    {
        // The bit mask 1 << 8 allows hits on layer 8 only.
        return ClickRayCast.GetObjectUnderPoint( _x, _y, 1 << 8 );
    }

    public static GameObject GetDownObject()
    {
        return downObject;
    }

    public static RaycastHit GetHitInfo()
    {
        return hitInfo;
    }
}
