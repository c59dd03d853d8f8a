using UnityEngine;

/// <summary>
/// Marks a pose for CamControl to zoom to: if a Camera sits on the same object, Awake copies its
/// field of view into fov and removes the Camera.
/// </summary>
public class CameraTarget : MonoBehaviour
{
    [ HideInInspector ]
    public float fov;

    private void Awake()
    {
        Camera cam = GetComponent<Camera>();
        if ( cam != null )
        {
            fov = cam.fieldOfView;
            Destroy( cam );
        }
    }
}
