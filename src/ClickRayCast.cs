/// <summary>
/// Picks objects by raycasting from the main camera through a screen point, keeping the last hit in
/// hitInfo. The mouse and touch handlers record the object under the press, and on release they
/// send OnUserClick to that object if the same object is still under the point.
/// </summary>
public class ClickRayCast : UnityEngine.MonoBehaviour
{
    private static UnityEngine.GameObject downObject;
    private static UnityEngine.RaycastHit hitInfo;

    void Awake()
    {
    }

	public void Update() 
	{
		if ( UnityEngine.Input.touchCount > 0 )
			HandleTouchInput();
		else
			HandleMouseInput();
	}

    private void HandleMouseInput()
    {
        if ( UnityEngine.Input.GetMouseButtonDown( 0 ) )
        {
            downObject = GetObjectUnderPoint( (int)UnityEngine.Input.mousePosition.x, (int)UnityEngine.Input.mousePosition.y );
        }
        else if ( UnityEngine.Input.GetMouseButtonUp( 0 ) )
        {
            UnityEngine.GameObject upObj = GetObjectUnderPoint( (int)UnityEngine.Input.mousePosition.x, (int)UnityEngine.Input.mousePosition.y );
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
        if ( UnityEngine.Input.touches.Length == 0 )
            return;

        // Only the first touch is followed.
        UnityEngine.Touch touch = UnityEngine.Input.touches[ 0 ];
        if ( touch.phase == UnityEngine.TouchPhase.Began )
        {
            downObject = GetObjectUnderPoint( (int)touch.position.x, (int)touch.position.y );
        }
        else if ( touch.phase == UnityEngine.TouchPhase.Ended )
        {
            UnityEngine.GameObject upObj = GetObjectUnderPoint( (int)touch.position.x, (int)touch.position.y );
            if ( upObj == downObject )
            {
                OnObjectActivated( upObj );
            }
        }
    }

    private void OnObjectActivated( UnityEngine.GameObject _obj )
    {
        if ( _obj == null )
            return;

        _obj.SendMessage( "OnUserClick", UnityEngine.SendMessageOptions.DontRequireReceiver );
    }

    /// <summary>
    /// hitInfo is shared and overwritten by every call, so GetHitInfo reflects the latest pick
    /// only.
    /// </summary>
    public static UnityEngine.GameObject GetObjectUnderPoint( int _x, int _y, int _layerMask )
    {
        UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay( new UnityEngine.Vector3( _x, _y, 0 ) );
        // Objects farther than 100 units along the ray are not hit.
        float fRayDist = 100;
        bool isHit = UnityEngine.Physics.Raycast( ray, out hitInfo, fRayDist, _layerMask );

        if ( isHit )
            return hitInfo.collider.gameObject;

        return null;
    }

    public static UnityEngine.GameObject GetObjectUnderPoint( int _x, int _y )
    {
        // The bit mask 1 << 8 allows hits on layer 8 only.
        return ClickRayCast.GetObjectUnderPoint( _x, _y, 1 << 8 );
    }

    public static UnityEngine.GameObject GetDownObject()
    {
        return downObject;
    }

    public static UnityEngine.RaycastHit GetHitInfo()
    {
        return hitInfo;
    }
}
