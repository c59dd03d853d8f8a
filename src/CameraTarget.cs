/// <summary>
/// Marks a pose for CamControl to zoom to: if a Camera sits on the same object, Awake copies its
/// field of view into fov and removes the Camera.
/// </summary>
public class CameraTarget : UnityEngine.MonoBehaviour
{
    [ UnityEngine.HideInInspector ]
    public float fov;

    private void Awake()
    {
        UnityEngine.Camera cam = GetComponent<UnityEngine.Camera>();
        if ( cam != null )
        {
            fov = cam.fieldOfView;
            Destroy( cam );
        }
    }
}
