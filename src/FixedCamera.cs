using UnityEngine;

/// <summary>
/// Requires a CameraTarget on the same GameObject; Activate and Deactivate take a fade flag.
/// </summary>
[ RequireComponent( typeof( CameraTarget ) ) ]
public class FixedCamera : MonoBehaviour 
{
    public void Activate( bool _fade )
    {
    }

    public void Deactivate( bool _fade )
    {
    }
}
