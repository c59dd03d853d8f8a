using UnityEngine;

/// <summary>
/// Moves the scene camera in two modes. While scrollingEnabled is true, drag gestures are projected
/// onto the ground plane as a per-frame offset, and Update clamps that offset, keeps the camera
/// inside moveRect and moveHeight, and lets it decay; a pinch adds a height change. While scrolling
/// is off, Update advances zoomCounter and lerps position, rotation and field of view from a start
/// pose to a target pose. Taps and drag starts only request medium focus, and OnGetFocus later
/// decides whether to pick an object or start scrolling. SetState saves the pose of the state being
/// left and starts a one-second zoom, and ParkManager is told when that zoom ends.
/// </summary>
public class CamControl : MonoBehaviour
{
    public Camera cam;
    public static CamControl instance;
    /// <summary>
    /// Bounds for the camera position: x to xMax limits world X, and y to yMax limits world Z.
    /// </summary>
    public Rect moveRect;
    /// <summary>
    /// Lowest (x) and highest (y) allowed camera height.
    /// </summary>
    public Vector2 moveHeight;
    public CameraTarget startPosition;
    public float sensitivity = 1.8f;
    public float border = 1f;
    /// <summary>
    /// Largest step per second on each axis taken from delta before the bounds are applied.
    /// </summary>
    public Vector2 speedMax = new Vector2(50f, 50f);
    public Vector2 damping = new Vector2(0.98f, 0.98f);
    /// <summary>
    /// Scales a pinch delta into the height change stored in deltaHeight.
    /// </summary>
    public float zoomFactor = 20f;

    public static CamState state
    { get; protected set; }

    public static bool scrollingEnabled
    { get; protected set; }

    /// <summary>
    /// Index of the finger that owns scrolling, set only once focus is granted; it is -1 when no
    /// finger owns scrolling, and then a bound hit reverses delta instead of only stopping it.
    /// </summary>
    private int fingerIndex = -1;
    /// <summary>
    /// Ground-plane offset per frame: x moves along world X and y moves along world Z.
    /// </summary>
    private Vector2 delta;
    private float deltaHeight;
    /// <summary>
    /// Frame time at which delta was measured; Update divides the current frame time by it.
    /// </summary>
    private float deltaBaseTime;
    private bool zoomIn;
    /// <summary>
    /// Zoom progress from 0 to 1, where 1 means the camera rests on zoomTargetPos.
    /// </summary>
    private float zoomCounter;
    private float zoomSpeed;
    private MovePosition zoomStartPos = new MovePosition();
    private MovePosition zoomTargetPos = new MovePosition();
    /// <summary>
    /// One saved pose per CamState, indexed by the enum value cast to int.
    /// </summary>
    private MovePosition[] savedPositions = new MovePosition[ (int)CamState.numStates ];
    private DragRecognizer dragRecognizer;
    private TapRecognizer tapRecognizer;
    private PinchRecognizer pinchRecognizer;
    /// <summary>
    /// Screen point where the last tap or drag began, kept until OnGetFocus decides what it means.
    /// </summary>
    private Vector2 inputPos;
    /// <summary>
    /// True for a drag start, false for a tap.
    /// </summary>
    private bool inputDrag;
    private int inputFinger;

    /// <summary>
    /// instance must be set before SetStartPosition, because every static method works through it.
    /// </summary>
    private void Awake() 
    {
        scrollingEnabled = true;
        instance = this;

        state = CamState.free;
        for ( int i = 0; i < (int)CamState.numStates; i++ )
        {
            savedPositions[ i ] = new MovePosition();
        }
        // Seeds the free pose with the start target so the free zoom takes its height, rotation
        // and fov from it; zoomCounter is still 0 here, so SetState does not overwrite this saved
        // pose.
        instance.savedPositions[ (int)CamState.free ].Set( startPosition.transform.position, startPosition.transform.rotation, startPosition.fov );

        SetStartPosition();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Scrolling mode; the else branch below is zoom mode.
        if ( scrollingEnabled )
        {
            // check if any movement happens
            if ( delta.magnitude < 0.005f && Mathf.Abs( deltaHeight ) < 0.001f )
            {
                // Below the thresholds, motion is cut to zero and the frame returns before the
                // decay at the end of Update.
                deltaHeight = 0f;
                delta = Vector2.zero;
                damping = new Vector2( 0.98f, 0.98f );
                return;
            }

            // Each axis step is clamped to speedMax times the frame time, so with speedMax.x 50
            // and a 0.02 s frame the step is at most 1 unit. Each step is first scaled by
            // timeFactor: delta measured in a 0.02 s frame and applied in a 0.01 s frame gives a
            // factor of 0.5.
            Vector3 pos = transform.position;
            float timeFactor = Time.deltaTime / deltaBaseTime;

            // compute new position
            Vector3 posNew = new Vector3(
				transform.position.x + Mathf.Clamp( delta.x * timeFactor, -speedMax.x * Time.deltaTime, speedMax.x * Time.deltaTime ),
                transform.position.y,
				transform.position.z + Mathf.Clamp( delta.y * timeFactor, -speedMax.y * Time.deltaTime, speedMax.y * Time.deltaTime ) );

            // limit right/left
			if ( posNew.x < moveRect.x )
            {
                posNew.x = moveRect.x;
                // With no finger down, the remaining glide is reversed at a tenth of its size, so
                // 0.5 becomes -0.05 and the camera eases back off the edge.
                if ( fingerIndex < 0 )
                    delta.x *= -0.1f;
            }
            else if ( posNew.x > moveRect.xMax )
            {
                posNew.x = moveRect.xMax;
                if ( fingerIndex < 0 )
                    delta.x *= -0.1f;
            }

            // limit forward/back
            if ( posNew.z < moveRect.y )
            {
                posNew.z = moveRect.y;
                if ( fingerIndex < 0 )
                    delta.y *= -0.1f;
            }
            else if ( posNew.z > moveRect.yMax )
            {
                posNew.z = moveRect.yMax;
                if ( fingerIndex < 0 )
                    delta.y *= -0.1f;
            }

            // height
            posNew.y = Mathf.Clamp( pos.y - deltaHeight, moveHeight.x, moveHeight.y );
            // A positive deltaHeight lowers the camera, and clearing it means each pinch event
            // changes the height once. The final position is clamped into moveRect.
            deltaHeight = 0f;

            // set position
            transform.position = new Vector3(
				Mathf.Clamp( posNew.x, moveRect.xMin, moveRect.xMax ),
                posNew.y,
				Mathf.Clamp( posNew.z, moveRect.yMin, moveRect.yMax ) );
        }
        else
        {
            // LerpZoom runs every frame even after zoomCounter reaches 1, so the camera stays
            // pinned to the target pose until scrolling is enabled again.
            if ( zoomIn && zoomCounter < 1f )
            {
                // zoomSpeed is 1 divided by the duration, so a 1 s zoom ends after about 60 frames
                // at 60 fps.
                zoomCounter += zoomSpeed * Time.deltaTime;
                if ( zoomCounter >= 1f )
                {
                    zoomCounter = 1f;
                    // The counter is capped at 1 so the final lerp lands exactly on the target;
                    // ParkManager is told first, and then the state decides what happens next.
                    ParkManager.CamAtTarget( CamControl.state );

                    if ( CamControl.state == CamState.free )
                    {
                        scrollingEnabled = true;
                    }
                    else if ( CamControl.state == CamState.transporter )
                    {
                        // Gives up the focus held by this camera object.
                        FocusManager.ReleaseFocus( gameObject );
                    }
                    else if ( CamControl.state == CamState.box && ParkManager.actAnimalBox != null )
                    {
                        ParkManager.actAnimalBox.OnCamAtBox();
                    }
                }
            }

            // zoom
            LerpZoom();
        }

        // Exponential decay of the glide: with a 0.02 s frame, delta keeps 96 percent of its size
        // each frame.
        delta *= 1f - 2f * Time.deltaTime;
    }

    /// <summary>
    /// The three recognizers must be on this GameObject; OnDisable removes the same handlers.
    /// </summary>
    private void OnEnable()
    {
        dragRecognizer = GetComponent<DragRecognizer>();
        dragRecognizer.OnGesture += OnDrag;
        tapRecognizer = GetComponent<TapRecognizer>();
        tapRecognizer.OnGesture += OnTap;
        pinchRecognizer = GetComponent<PinchRecognizer>();
        pinchRecognizer.OnGesture += OnPinch;
    }

    private void OnDisable()
    {
        dragRecognizer.OnGesture -= OnDrag;
        tapRecognizer.OnGesture -= OnTap;
        pinchRecognizer.OnGesture -= OnPinch;
    }

    public void OnPinch( PinchGesture _gesture )
    {
        OnPinch( _gesture.Delta );
    }

    /// <summary>
    /// Ignored while a box is open, a popup is showing or the game is not in play. For example,
    /// zoomFactor 20 and a pinch delta of 10 with GuiScaling.realDiagonal 1000 give a deltaHeight
    /// of 0.2.
    /// </summary>
    public void OnPinch( float _delta )
    {
        if ( ParkManager.actAnimalBox != null || HUD.IsPopupActive() || Game.state != Game.GameState.ingame )
            return;

        deltaHeight = zoomFactor * _delta / GuiScaling.realDiagonal;
    }

    /// <summary>
    /// Only records the tap; the object under it is picked in OnGetFocus.
    /// </summary>
    public void OnTap( TapGesture _gesture )
    {
        if ( ParkManager.actAnimalBox != null || HUD.IsPopupActive() || Game.state != Game.GameState.ingame )
            return;

        inputPos = _gesture.Position;
        inputDrag = false;

        FocusManager.RequestFocus( gameObject, FocusPriority.medium );
    }

    /// <summary>
    /// Started records the drag and asks for focus. Updated moves the camera only for the finger
    /// granted focus and only with one finger down, measuring from the previous position to the
    /// current one. Ended gives focus back if that finger lifts.
    /// </summary>
    public void OnDrag( DragGesture _gesture )
    {
        if ( !scrollingEnabled || Game.state != Game.GameState.ingame || HUD.IsPopupActive() )
            return;
        
        if ( _gesture.Phase == ContinuousGesturePhase.Started )
        {
            inputPos = _gesture.Position;
            inputDrag = true;
            inputFinger = _gesture.Fingers[ 0 ].Index;

            FocusManager.RequestFocus( gameObject, FocusPriority.medium );
        }
        else if ( _gesture.Phase == ContinuousGesturePhase.Updated )
        {
            // One finger movement -> Camera
            if ( fingerIndex == _gesture.Fingers[ 0 ].Index && _gesture.Fingers.Count == 1 )
                ComputeDelta( _gesture.Position - _gesture.DeltaMove, _gesture.Position );

            // pinch emulation for simulator
            if ( Input.GetKey( KeyCode.LeftControl ) )
                OnPinch( _gesture.DeltaMove.magnitude );
        }
        else if ( _gesture.Phase == ContinuousGesturePhase.Ended )
        {
            if ( _gesture.Fingers[ 0 ].Index == fingerIndex )
            {
                fingerIndex = -1;
                FocusManager.ReleaseFocus();
            }
        }
    }

    /// <summary>
    /// Only the free state accepts input; in any other state, focus is handed back at once.
    /// </summary>
    public void OnGetFocus()
    {
        if ( state != CamState.free )
        {
            FocusManager.ReleaseFocus();
            return;
        }

        if ( FocusManager.GetFocusPriority() == FocusPriority.medium )
        {
            if ( !inputDrag )
            {
                // The two-argument overload limits hits to layer 8.
                GameObject obj = ClickRayCast.GetObjectUnderPoint( (int)inputPos.x, (int)inputPos.y );
                if ( obj != null )
                {
                    // A delivery vehicle takes precedence over a box. A box is then looked up on
                    // the object itself, then through an Animal, then through a BoxEquipment.
                    if ( obj.GetComponent<AnimalDelivery>() != null )
                    {
                        ActionCounter.OnAction( ActionType.clickTransporter );
                        SetState( CamState.transporter, obj.GetComponent<AnimalDelivery>().camTarget );

                        // sound
                        Game.PlaySound( SoundType.btnPortal );
                    }
                    else if ( Tutorial.IsAllowedAction( ActionType.enterBox ) )
                    {
                        AnimalBox box = obj.GetComponent< AnimalBox >();
                        if ( box == null && obj.GetComponent<Animal>() != null )
                            box = obj.GetComponent<Animal>().box;
                        if ( box == null && obj.GetComponent<BoxEquipment>() != null )
                            box = obj.GetComponent<BoxEquipment>().box;

                        if ( box != null && Tutorial.IsBoxAllowed( box ) )
                            ParkManager.EnterBox( box );
                    }
                }
                // Focus is released after every tap, whether it hit something or not.
                FocusManager.ReleaseFocus();
            }
            else
            {
                // This finger now owns scrolling; identical start and target points give a zero
                // delta but still record deltaBaseTime.
                fingerIndex = inputFinger;
                ComputeDelta( inputPos, inputPos );
            }
        }
    }

    /// <summary>
    /// Each screen point's ray is extended to the y = 0 plane as origin minus (origin.y /
    /// direction.y) times direction. With origin height 10 and direction y -0.5, the factor is -20,
    /// which means 20 direction lengths forward and reaches y 0. delta is A minus B times
    /// sensitivity, so the camera moves against the finger; at sensitivity 1 the ground point stays
    /// under it.
    /// </summary>
    private void ComputeDelta( Vector2 _start, Vector2 _target )
    {
        Ray ray = instance.cam.ScreenPointToRay( new Vector3( _start.x, _start.y, 0f ) );
        Vector3 posA = ray.origin - ( ray.origin.y / ray.direction.y ) * ray.direction;
        ray = instance.cam.ScreenPointToRay( new Vector3( _target.x, _target.y, 0f ) );
        Vector3 posB = ray.origin - ( ray.origin.y / ray.direction.y ) * ray.direction;
            
		delta.x = ( posA.x - posB.x ) * sensitivity;
        delta.y = ( posA.z - posB.z ) * sensitivity;
        deltaBaseTime = Time.deltaTime;
    }

    public static void SetStartPosition()
    {
        SetState( CamState.free, instance.startPosition );
    }

    public static Vector3 GetPosition()
    {
        return instance.transform.position;
    }

	public static Transform GetTransform()
	{
		return instance.transform;
	}

    /// <summary>
    /// Zeroing delta stops any leftover glide from resuming when scrolling is turned back on.
    /// </summary>
    public static void EnableScrolling( bool _enable )
    {
        scrollingEnabled = _enable;
        if ( !scrollingEnabled )
            instance.delta = Vector2.zero;
    }

    /// <summary>
    /// Starts a zoom of _time seconds from the current pose; scrolling stays off until Update
    /// finishes a zoom in the free state.
    /// </summary>
    public static void ZoomIn( CameraTarget _target, float _time )
    {
        // set
        instance.zoomIn = true;
        instance.zoomSpeed = 1f / _time;

        instance.zoomStartPos.Set( instance.transform.position, instance.transform.rotation, instance.cam.fieldOfView );
        instance.zoomTargetPos.Set( _target );

        instance.zoomCounter = 0f;
        scrollingEnabled = false;
    }

    public static void ZoomIn( MovePosition _target, float _time )
    {
        // set
        instance.zoomIn = true;
        instance.zoomSpeed = 1f / _time;

        instance.zoomStartPos.Set( instance.transform.position, instance.transform.rotation, instance.cam.fieldOfView );
        instance.zoomTargetPos.Set( _target );

        instance.zoomCounter = 0f;
        scrollingEnabled = false;
    }

    /// <summary>
    /// True while a zoom in has not finished.
    /// </summary>
    public static bool IsZooming()
    {
        return ( instance.zoomIn && instance.zoomCounter < 1f ) || ( !instance.zoomIn && instance.zoomCounter > 0f );
    }

    /// <summary>
    /// Order matters: ParkManager is told while state still holds the old value, and state is
    /// assigned last.
    /// </summary>
    public static void SetState( CamState _state, CameraTarget _target )
    {
        ParkManager.CamStarts( state, _state );

        if ( _state != CamState.box )
            Inventory.Show( false );

        // save old cam position
        // The current pose is saved for the old state only when the previous zoom has finished, so
        // a pose from halfway through a lerp is never stored.
        if ( instance.zoomCounter >= 1f )
            instance.savedPositions[ (int)state ].Set( instance.transform.position, instance.transform.rotation, instance.cam.fieldOfView );

        // scroll or zoom to new position?
        if ( _state == CamState.free && _target != null )
        {
            // free scrolling is scroling in one plane
            Vector3 pos = _target.transform.position;
            // For the free state, the saved free height, rotation and fov are kept and only x and
            // z come from the target, so a target at (30, 0, 40) with a saved height of 25 zooms
            // to (30, 25, 40).
            CamControl.ZoomIn( new MovePosition()
            {
                pos = new Vector3( pos.x, instance.savedPositions[ (int)_state ].pos.y, pos.z ),
                fov = instance.savedPositions[ (int)_state ].fov,
                rot = instance.savedPositions[ (int)_state ].rot
            }, 1f );
        }
        else if ( _target != null )
        {
            CamControl.ZoomIn( _target, 1f );
        }
        else
        {
            // With no target, the camera returns to the pose last saved for the new state.
            CamControl.ZoomIn( instance.savedPositions[ (int)_state ], 1f );
        }

        Debug.Log( "CamState: " + _state.ToString() );
        state = _state;
    }

    private void LerpZoom()
    {
        transform.position = Vector3.Lerp( zoomStartPos.pos, zoomTargetPos.pos, zoomCounter );
        transform.rotation = Quaternion.Lerp( zoomStartPos.rot, zoomTargetPos.rot, zoomCounter );
        cam.fieldOfView = Mathf.Lerp( zoomStartPos.fov, zoomTargetPos.fov, zoomCounter );
    }

    /// <summary>
    /// Replaces a state's saved pose, which the next SetState to that state without a target will
    /// return to.
    /// </summary>
    public static void OverwriteSavedState( CamState _state, CameraTarget _target )
    {
        instance.savedPositions[ (int)_state ].Set( _target );
    }

    public void LateUpdate()
    {
        // A pinch still pending at the end of the frame cancels the drag glide and frees the
        // scrolling finger, so pinching and scrolling do not run together.
        if ( Mathf.Abs( deltaHeight ) > 0.01f )
        {

            delta = Vector2.zero;
            if ( fingerIndex >= 0 )
            {
                fingerIndex = -1;
                FocusManager.ReleaseFocus();
            }
        }
    }
}
